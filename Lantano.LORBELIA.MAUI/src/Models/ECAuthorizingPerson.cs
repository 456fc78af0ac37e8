/*
 * Holds one authorizing person with their status code, description and list of history entries.
 */
using System;
using System.Collections.Generic;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class ECAuthorizingPerson:BaseModel
    {
        public Guid ID { get; set; }
        public String PersonName { get; set; }
        public String AuthStatus { get; set; }
        public String AuthDesc { get; set; }
        public List<ECAuthHistory> AuthHistoryList { get; set; }

        public DAAuthStatus AuthStatusState
        {
            // Maps the code through DAAuthStatus rather than ECAuthStatus. Both give identical
            // results for A, R and every other code.
            get { return new DAAuthStatus(AuthStatus); }
        }
    }
}

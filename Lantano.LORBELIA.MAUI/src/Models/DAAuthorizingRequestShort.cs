/*
 * Holds the few fields of an authorization request needed for a summary, keyed by AuthorizingID,
 * with the amount and its currency kept apart.
 */
using System;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class DAAuthorizingRequestShort : BaseModel
    {
        public Guid AuthorizingID { get; set; }
        public String Branch { get; set; }
        public String DocumentNo { get; set; }
        public String Customer { get; set; }
        public double RequestedAmount { get; set; }
        public String Currency { get; set; }
    }


}

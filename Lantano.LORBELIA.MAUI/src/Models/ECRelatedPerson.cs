/*
 * Links a record to a person by PersonID, keeping the display PersonName.
 */
using System;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class ECRelatedPerson : BaseModel
    {
        public Guid ID { get; set; }
        public Guid PersonID { get; set; }
        public string PersonName { get; set; }
    }
}

/*
 * Links a record to another object by ObjectID, with that object's Type and display Name.
 */
using System;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class ECRelatedObject : BaseModel
    {
        public Guid ID { get; set; }
        public Guid ObjectID { get; set; }
        public string Type { get; set; }
        public string Name { get; set; }
    }
}

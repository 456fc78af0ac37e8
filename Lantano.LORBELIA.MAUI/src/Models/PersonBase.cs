/*
 * Person reference with an ID, a display PersonName and an InternalName.
 */
using System;
using System.Text.Json;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class PersonBase : BaseModel
    {
        public Guid ID { get; set; }
        public string PersonName { get; set; }
        public string InternalName { get; set; }
    }
}

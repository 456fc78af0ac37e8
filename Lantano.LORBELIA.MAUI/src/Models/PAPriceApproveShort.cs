/*
 * Condensed price approval row for lists: ID, document row number, customer, project, material,
 * quantity with its unit, and description.
 */
using System;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class PAPriceApproveShort : BaseModel
    {
        public Guid ID { get; set; }
        public string DocRowNo { get; set; }
        public string Customer { get; set; }
        public string Project { get; set; }
        public string Material { get; set; }
        public double Quantity { get; set; }
        public string UOM { get; set; }
        public string Description { get; set; }
    }
}

/*
 * Holds one credit note row as plain data. NetAmount is stored as given and is not computed from
 * Quantity and UnitPrice.
 */
using System;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class DACreditNoteRow : BaseModel
    {
        public Guid ID { get; set; }
        public String RowNo { get; set; }
        public String RowItem { get; set; }
        public double Quantity { get; set; }
        public String UOM { get; set; }
        public String RowText { get; set; }
        public double UnitPrice { get; set; }
        public double NetAmount { get; set; }
        public String Currency { get; set; }
    }


}

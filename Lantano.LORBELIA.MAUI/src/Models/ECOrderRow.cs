/*
 * Order row with production and panel detail fields, whose Product text is split at the first
 * Environment.NewLine into Material, Characteristics and a summary RowText.
 */
using System;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class ECOrderRow : BaseModel
    {
        public Guid ID { get; set; }
        public int RowNo { get; set; }
        public string Product { get; set; }
        public int Quantity { get; set; }
        public double QuantityClaimed { get; set; }
        public string Supplier { get; set; }
        public string ProductionOrderNo { get; set; }
        public int ProductionOrderRowNo { get; set; }
        public DateTime? ProductionDate { get; set; }
        public DateTime? MountingDate { get; set; }
        public string ProductionLine { get; set; }
        public string SteelCoils { get; set; }
        public string PanType { get; set; }
        public string PanCore { get; set; }
        public string PanProfileExt { get; set; }
        public string PanColorExt { get; set; }
        public string PanProfileInt { get; set; }
        public string PanColorInt { get; set; }
        public string PanThickness { get; set; }
        
        /// <summary>
        /// Returns empty when Product has no Environment.NewLine; otherwise a Substring from 0
        /// whose length is the newline index minus one. Product must not be null, since IndexOf is
        /// called on it.
        /// </summary>
        public string Material
        {
            get { return Product.IndexOf(Environment.NewLine) > -1 ? Product.Substring(0, Product.IndexOf(Environment.NewLine) - 1) : string.Empty; }
        }

        public string Characteristics
        {
            get 
            {
                string ret = string.Empty;
                if (Product.IndexOf(Environment.NewLine) > -1)
                {
                    ret = Product;
                    // Start lies one character past the newline index; with Product "A\nB" and a
                    // "\n" newline, start is 2 and the result is "B".
                    int start = Product.IndexOf(Environment.NewLine) + 1;
                    ret = ret.Substring(start, ret.Length - start);
                }
                return ret;
            }
        }

        public string RowText
        {
            // Always begins with "Item No. " and the row number, and appends the Material-style
            // prefix after a comma only when Product contains a newline. Example: RowNo 3 with a
            // single-line Product gives "Item No. 3".
            get { return "Item No. " + RowNo.ToString() + (Product.IndexOf(Environment.NewLine) > -1 ? ", " + Product.Substring(0, Product.IndexOf(Environment.NewLine) - 1) : string.Empty); }
        }
    }
}

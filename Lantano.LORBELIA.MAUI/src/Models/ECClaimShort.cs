/*
 * Condensed claim row for list display that turns raw fields into ready-made text lines and a
 * color.
 */
using System;
using Microsoft.Maui.Graphics;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class ECClaimShort : BaseModel
    {
        public Guid ID { get; set; }
        public string ClaimNo { get; set; }
        public string ExtInt { get; set; }
        public string OrderNo { get; set; }
        public string SalesOffice { get; set; }
        public string Customer { get; set; }
        public string Status { get; set; }
        public string StatusColor { get; set; }
        public string Supplier { get; set; }

        public string ExtIntText
        {
            // Only the exact string "E" yields "External"; any other value, null included, shows
            // "Internal".
            get { return ExtInt == "E" ? "External" : "Internal"; }
        }

        public string Row2Text
        {
            // String concatenation turns a null Supplier or OrderNo into empty text; Supplier "S1"
            // and OrderNo "42" give "Supplier: S1, Order No.: 42".
            get { return "Supplier: " + Supplier + ", Order No.: " + OrderNo; }
        }

        public string Row3Text
        {
            get { return "SO: " + SalesOffice + ", Sold-to party: " + Customer; }
        }

        /// <summary>
        /// Parsed anew from the StatusColor string by Color.FromArgb on every read.
        /// </summary>
        public Color ColorForStatus => Color.FromArgb(StatusColor);
    }
}

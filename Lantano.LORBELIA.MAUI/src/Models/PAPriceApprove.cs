/*
 * Price approval row with pricing fields and computed figures: the requested price from gross
 * price and discount percentage, the gap to the recommended price, and the real margin against
 * RealCost.
 */
using System;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class PAPriceApprove : BaseModel
    {
        public Guid ID { get; set; } // Header ID
        public Guid RowID { get; set; }
        public string DocRowNo { get; set; }
        public Guid CustomerID { get; set; }
        public string Customer { get; set; }
        public Guid ProjectID { get; set; }
        public string Project { get; set; }
        public int Line { get; set; }
        public int PPLine { get; set; }
        public int KitLine { get; set; }
        public string Option { get; set; }
        public string Section { get; set; }
        public string Material { get; set; }
        public Guid SupplierID { get; set; }
        public string Supplier { get; set; }
        public string SupplyType { get; set; }
        public double Quantity { get; set; }
        public string UOM { get; set; }
        public double UnitPrice { get; set; }
        public double TotalPrice { get; set; }
        public double RecomendedPrice { get; set; }
        public double Discount { get; set; }
        public double TransferCost { get; set; }
        public string Currency { get; set; }
        public string Status { get; set; }
        public string Description { get; set; }
        public string MaterialMask { get; set; }
        public string Characteristics { get; set; }
        public double PriceGross { get; set; }
        public double PriceDiscount { get; set; }
        public string PriceDiscountCode { get; set; }
        public string PriceDiscountName { get; set; }
        public string ApprovalReason { get; set; }
        public string RejectReason { get; set; }
        public double UserDiscountLimit { get; set; }
        public string ResponseStatus { get; set; }
        public double RealCost { get; set; }

        /// <summary>
        /// PriceDiscount acts as a signed percentage of PriceGross: PriceGross 200 with
        /// PriceDiscount -10 gives 200 + 200 * -0.1 = 180, and +10 would give 220.
        /// </summary>
        public double RequestedPrice
        {
            get => PriceGross + PriceGross * (PriceDiscount / 100);
        }

        public double PriceDifference
        {
            // Percentage by which PriceGross lies below RecomendedPrice: RecomendedPrice 250 and
            // PriceGross 200 give 20. A zero RecomendedPrice yields infinity or NaN in double
            // arithmetic rather than an exception.
            get => ((RecomendedPrice - PriceGross) / RecomendedPrice) * 100;
        }

        public double RealMargin
        {
            // A RealCost of exactly zero returns 0 in place of a margin; otherwise RequestedPrice
            // 180 and RealCost 150 give 30.
            get
            {
                if (RealCost.Equals(0))
                    return 0;
                else
                    return RequestedPrice - RealCost;
            }
        }

        public double RealMarginProc
        {
            // The same zero guard also keeps the division finite; RequestedPrice 180 and RealCost
            // 150 give (1.2 - 1) * 100 = 20.
            get
            {
                if (RealCost.Equals(0))
                    return 0;
                else
                    return (RequestedPrice / RealCost - 1) * 100;
            }
        }

        public string SupplyTypeText
        {
            get => SupplyType == "E" ? "External" : "Internal";
        }
    }
}

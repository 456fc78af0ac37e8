/*
 * Holds one quotation line with material, supplier, quantity, pricing and status, and adds a
 * readable supply type.
 */
namespace Lantano.LORBELIA.MAUI.Models;

public class QuotationRow : BaseModel
{
    public Guid ID { get; set; }
    public int Line { get; set; }
    public int PPLine { get; set; }
    public int KitLine { get; set; }
    public string Option { get; set; }
    public string Section { get; set; }
    public string Material { get; set; }
    public Guid? SupplierID { get; set; }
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
    public string SupplyTypeText
    {
        get {
            // Only the exact value "E" counts as External. Any other value, including null, shows
            // as "Internal".
            return SupplyType == "E" ? "External" : "Internal";
        }
    }
}

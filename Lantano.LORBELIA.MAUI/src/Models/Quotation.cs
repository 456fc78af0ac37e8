/*
 * Holds a full quotation: parties, delivery, dates, payment terms and totals, each reference
 * stored as an optional ID beside its display text. The totals feed IsTotalExist, which tells
 * whether any amount is present. IsExpanded holds the UI's expand state. Its setter also raises a
 * change for ExpandImage, so a bound icon switches between the expanded and collapsed images
 * whenever the flag changes.
 */
namespace Lantano.LORBELIA.MAUI.Models;

public class Quotation : BaseModel
{
    public Guid ID { get; set; }
    public string DocNo { get; set; }
    public bool CanEditQuotation { get; set; }
    public string ExtDocNo { get; set; }
    public Guid? StatusID { get; set; }
    public string Status { get; set; }
    public int StatusParam { get; set; }
    public Guid? CustomerID { get; set; }
    public string Customer { get; set; }
    public Guid? PayerID { get; set; }
    public string Payer { get; set; }
    public Guid? BillToPartyID { get; set; }
    public string BillToParty { get; set; }
    public Guid? CustContactID { get; set; }
    public string CustContact { get; set; }
    public Guid? SalesmanID { get; set; }
    public string Salesman { get; set; }
    public Guid? ProjectID { get; set; }
    public string Project { get; set; }
    public Guid? CustServiceID { get; set; }
    public string CustService { get; set; }
    public Guid? ProjectEngineerID { get; set; }
    public string ProjectEngineer { get; set; }
    public Guid? SupplierID { get; set; }
    public string Supplier { get; set; }
    public string DeliveryArea { get; set; }
    public string DeliveryPlace { get; set; }
    public string DeliveryDetail { get; set; }
    public string DeliveryCondition { get; set; }
    public DateTime? IssueDate { get; set; }
    public int Validity { get; set; }
    public DateTime? DueDate { get; set; }
    public DateTime? PriceValidity { get; set; }
    public DateTime? FollowUpDate { get; set; }
    public string PaymentCondition { get; set; }
    public string Currency { get; set; }
    public double BaseSum { get; set; }
    public double VATSum { get; set; }
    public double Rounding { get; set; }
    public double TotalPrice { get; set; }
    public double TransportCost { get; set; }
    public string EstDeliveryMonth { get; set; }
    public DateTime? WhenUpdated { get; set; }
    /// <summary>
    /// This is true when at least one of the five amounts is non-zero. A quotation whose amounts
    /// are all zero reports no totals.
    /// </summary>
    public bool IsTotalExist
    {
        get
        {
            return BaseSum != 0 || VATSum != 0 || Rounding != 0 || TotalPrice != 0 || TransportCost != 0;
        }
    }
    public string StatusDescription { get; set; }
    public bool IsKeyQuotation { get; set; }

    bool isExpanded;
    /// <summary>
    /// Setting this raises two notifications. ExpandImage is derived from it and has no setter of
    /// its own, so without the second notification a bound image would keep its old file.
    /// </summary>
    public bool IsExpanded
    {
        get { return isExpanded; }
        set
        {
            isExpanded = value;
            OnPropertyChanged("IsExpanded");
            OnPropertyChanged("ExpandImage");            
        }
    }

    public string ExpandImage
    {
        get
        {
            return IsExpanded ? "pageexpanded.png" : "pagecolapsed.png";
        }
    }
}

/*
 * Holds the filter criteria for searching quotations: lookups, a number, a delivery area and a
 * follow-up date range.
 */
using Lantano.LORBELIA.MAUI.Services;

namespace Lantano.LORBELIA.MAUI.Models;

public class QuotationSearch : BaseModel
{
    public GuidRecord Customer { get; set; }
    public GuidRecord Status { get; set; }
    public string DeliveryArea { get; set; }
    public GuidRecord Project { get; set; }
    public string QuotationNumber { get; set; }
    public DateTime? FollowUpDateFrom { get; set; }
    public DateTime? FollowUpDateTo { get; set; }
    public GuidRecord Branch { get; set; }
    public GuidRecord Division { get; set; }
    public GuidRecord Territory { get; set; }
    public GuidRecord Salesman { get; set; }

    /// <summary>
    /// KeyQuotation starts as the text "2", while every other criterion starts null.
    /// </summary>
    public string KeyQuotation { get; set; } = "2";
}

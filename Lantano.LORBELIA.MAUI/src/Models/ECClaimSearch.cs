/*
 * Search criteria for claims: free-text ClaimNumber, OrderNumber and Customer strings, plus
 * record-typed picks for ExtInt, Supplier, SalesOffice, Responsible and Status, with no logic of
 * its own.
 */
using System.Text.Json;

namespace Lantano.LORBELIA.MAUI.Models;

public class ECClaimSearch : BaseModel
{
    public string ClaimNumber { get; set; }
    public string OrderNumber { get; set; }
    public StringRecord ExtInt { get; set; }
    public GuidRecord Supplier { get; set; }
    public GuidRecord SalesOffice { get; set; }
    public string Customer { get; set; }
    public GuidRecord Responsible { get; set; }
    public GuidRecord Status { get; set; }
}

/*
 * Holds one numbered row of five text fields. Each sits beside a nullable double that starts null.
 */
namespace Lantano.LORBELIA.MAUI.Models;

public class TMLamellaWidthCheckRow : BaseModel
{
    public int RowNo { get; set; }
    public string S1 { get; set; }
    public double? S1D { get; set; } = default;
    public string S2 { get; set; }
    public double? S2D { get; set; } = default;
    public string C1 { get; set; }    
    public double? C1D { get; set; } = default;
    public string E2 { get; set; }    
    public double? E2D { get; set; } = default;
    public string E1 { get; set; }    
    public double? E1D { get; set; } = default;
}

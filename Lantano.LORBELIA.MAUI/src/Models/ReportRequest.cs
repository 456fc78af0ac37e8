/*
 * Holds a report request: an ID, a type, a report name, parameters and a file name.
 */
namespace Lantano.LORBELIA.MAUI.Models;

public class ReportRequest : BaseModel
{
    public Guid ID { get; set; }
    public string Type { get; set; }
    public string ReportName { get; set; }
    public string Parameters { get; set; }
    public string FileName { get; set; }
}

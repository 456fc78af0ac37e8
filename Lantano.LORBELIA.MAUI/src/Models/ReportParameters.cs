/*
 * Holds a report name, a document ID, a file name, a parameter string and a cancel flag.
 */
namespace Lantano.LORBELIA.MAUI.Models;

public class ReportParameters : BaseModel
{
    public string ReportName { get; set; }
    public Guid? DocumentID { get; set; }
    public string FileName { get; set; }
    public string Parameters { get; set; }
    public bool IsCancel { get; set; }
}

/*
 * Holds error details: a type, a title, an optional status, a detail and a trace ID.
 */
namespace Lantano.LORBELIA.MAUI.Models;

public class SQLError
{
    public string Type { get; set; }
    public string Title { get; set; }
    public int? Status { get; set; }
    public string Detail { get; set; }
    public string TraceID { get; set; }
}

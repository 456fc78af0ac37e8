/*
 * Groups a report name, a language and its list of parameters.
 */
using System.Collections.Generic;

namespace Lantano.LORBELIA.MAUI.Models;

public class ReportParameterPage : BaseModel
{
    public string ReportName { get; set; }
    public Lang RepLang { get; set; }
    public List<ReportParameter> Parameters { get; set; } = new List<ReportParameter>();
}

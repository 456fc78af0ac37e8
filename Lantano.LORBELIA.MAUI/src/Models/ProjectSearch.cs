/*
 * Holds project search criteria: a SAP code and a name as free text, plus territory, salesman,
 * specifier and status lookups.
 */
namespace Lantano.LORBELIA.MAUI.Models;

public class ProjectSearch : BaseModel
{
    public string ProjectSAPCode { get; set; }
    public string ProjectName { get; set; }
    public GuidRecord Territory { get; set; }
    public GuidRecord Salesman { get; set; }
    public GuidRecord Specifier { get; set; }
    public GuidRecord Status { get; set; }
}

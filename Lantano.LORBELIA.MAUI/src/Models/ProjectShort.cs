/*
 * Holds a compact project row for lists and builds its display strings and status colour.
 */
namespace Lantano.LORBELIA.MAUI.Models;

public class ProjectShort : BaseModel
{
    public Guid ID { get; set; }
    public string ProjectSAPCode { get; set; }
    public string ProjectName { get; set; }
    public string Salesman { get; set; }
    public string Specifier { get; set; }
    public string Territory { get; set; }
    public string Status { get; set; }
    public string StatusColor { get; set; }
    public string NameTerritory
    {
        get
        {
            // The territory is appended after a comma only when it is not empty, for example
            // "Tower, North".
            return ProjectName + (!Territory.Equals(string.Empty) ? ", " + Territory : string.Empty);
        }
    }
    public string SalesmanSpecif
    {
        get
        {
            string result = "";
            // Each part is added only when it is non-empty. A comma is added only when both are
            // present, giving for example "Sales Group: A, Specifier: B".
            if (!Salesman.Equals(string.Empty))
            {
                result += "Sales Group" + ": " + Salesman;
            }
            if (!Specifier.Equals(string.Empty))
            {
                if (!Salesman.Equals(string.Empty))
                {
                    result += ", ";
                }
                result += "Specifier" + ": " + Specifier;
            }
            return result;
        }
    }
    public Color ColorForStatus
    {
        get
        {
            // StatusColor must be a colour string that Color.FromArgb can parse, such as
            // "#FF0000".
            return Color.FromArgb(StatusColor);
        }
    }
}

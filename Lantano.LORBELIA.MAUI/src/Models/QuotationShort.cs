/*
 * Holds a quotation row for lists and derives a combined delivery-area and project caption and a
 * status colour.
 */
namespace Lantano.LORBELIA.MAUI.Models;

public class QuotationShort : BaseModel
{
    public Guid ID { get; set; }
    public string DocNo { get; set; }
    public string Customer { get; set; }
    public DateTime? IssueDate { get; set; }
    public string Status { get; set; }
    public string StatusColor { get; set; }
    public string DeliveryArea { get; set; }
    public string Project { get; set; }
    public string DeliveryAreaProject
    {
        get
        {
            // Each part appears only if non-empty, and they are joined by a comma, for example
            // "Delivery Area: North, Project: Tower".
            string result = "";
            if (!string.IsNullOrEmpty(DeliveryArea))
            {
                result += "Delivery Area" + ": " + DeliveryArea;
            }
            if (!string.IsNullOrEmpty(Project))
            {
                if (!string.IsNullOrEmpty(result))
                {
                    result += ", ";
                }
                result += "Project" + ": " + Project;
            }
            return result;
        }
    }
    public Color ColorForStatus
    {
        get
        {
            // StatusColor must be a string that Color.FromArgb can parse.
            return Color.FromArgb(StatusColor);
        }
    }
}

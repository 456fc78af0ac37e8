/*
 * Holds a short quotation line and builds a caption from its line numbers.
 */
namespace Lantano.LORBELIA.MAUI.Models;

public class QuotationRowShort : BaseModel
{
    public Guid ID { get; set; }
    public int Line { get; set; }
    public int PPLine { get; set; }
    public int KitLine { get; set; }
    public string Material { get; set; }
    public double Quantity { get; set; }
    public string UOM { get; set; }
    public string Description { get; set; }

    public string LineCaption
    {
        get
        {
            string lineCaption = "Line " + Line;
            if (PPLine > 0)
            {
                lineCaption += ", PP Line " + PPLine;
            }
            if (KitLine > 0)
            {
                lineCaption += ", KIT Line " + KitLine;
            }
            return lineCaption;
        }
    }
}

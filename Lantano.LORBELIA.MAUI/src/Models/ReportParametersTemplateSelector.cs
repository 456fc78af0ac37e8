/*
 * Chooses the editor template for each ReportParameter from its Type code. The codes match the
 * ones GetParamValue switches on.
 */
namespace Lantano.LORBELIA.MAUI.Models;

public class ReportParametersTemplateSelector : DataTemplateSelector
{    
    public DataTemplate IsTextTemplate { get; set; }
    public DataTemplate IsNumberTemplate { get; set; }
    public DataTemplate IsBoolTemplate { get; set; }
    public DataTemplate IsDateTimeTemplate { get; set; }
    public DataTemplate IsLookupTemplate { get; set; }
    public DataTemplate IsMemoTemplate { get; set; }

    /// <summary>
    /// Codes 1–5 and 7 have their own templates. Code 6 and any unknown code fall back to the text
    /// template. Items that are not a ReportParameter throw NotImplementedException.
    /// </summary>
    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        if (item is ReportParameter param)
        {
            switch (param.Type)
            {
                case 1:
                    return this.IsTextTemplate;
                case 2:
                    return this.IsNumberTemplate;
                case 3:
                    return this.IsBoolTemplate;
                case 4:
                    return this.IsDateTimeTemplate;
                case 5:
                    return this.IsLookupTemplate;
                case 7:
                    return this.IsMemoTemplate;
                default:
                    return this.IsTextTemplate;
            }
        }
        else
        {
            throw new NotImplementedException();
        }
    }
}

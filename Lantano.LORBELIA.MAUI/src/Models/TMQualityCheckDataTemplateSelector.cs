/*
 * Chooses the editor template for each TMQualityCheckDetail from its EditorType code.
 */
using System;

namespace Lantano.LORBELIA.MAUI.Models;
public class TMQualityCheckDataTemplateSelector : DataTemplateSelector
{
    public DataTemplate IsSeparatorTemplate { get; set; }
    public DataTemplate IsNumberTemplate { get; set; }
    public DataTemplate IsTextTemplate { get; set; }
    public DataTemplate IsLookupTemplate { get; set; }
    public DataTemplate IsDateTimeTemplate { get; set; }
    public DataTemplate IsStateTemplate { get; set; }
    public DataTemplate IsCalculatedTemplate { get; set; }

    /// <summary>
    /// Codes 1 to 6 map to number, text, lookup, date-time, state and calculated templates. Any
    /// other code shows a separator. Items of another type throw NotImplementedException.
    /// </summary>
    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        if (item is TMQualityCheckDetail qualityCheck)
        {
            switch (qualityCheck.EditorType)
                {
                    case 1:
                    return this.IsNumberTemplate;
                    case 2:
                    return this.IsTextTemplate;
                    case 3:
                    return this.IsLookupTemplate;
                    case 4:
                    return this.IsDateTimeTemplate;
                    case 5:
                    return this.IsStateTemplate;
                    case 6:
                    return this.IsCalculatedTemplate;
                    default:
                    return this.IsSeparatorTemplate;
                }
        }
        else
        {
            throw new NotImplementedException();
        }
    }
}

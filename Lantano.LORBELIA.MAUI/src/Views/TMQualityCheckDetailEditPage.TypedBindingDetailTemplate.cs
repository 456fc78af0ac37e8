/*
 * Builds the row template for quality-check details: each row shows the name, an editable value
 * and, when ranges exist, the lower and upper bound side by side, with the name turning red when
 * the detail has a bad definition.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class TMQualityCheckDetailEditPage : BasePage<TMQualityCheckDetailEditViewModel>
{
    /// <summary>
    /// Each time the factory lambda runs, it creates a fresh set of controls, so no two rows share
    /// a control.
    /// </summary>
    private static DataTemplate CreateDetailItemTemplate()
    {
        return new DataTemplate(() =>
        {
            var nameLabel = new Label();
            nameLabel.SetBinding(Label.TextProperty, static (TMQualityCheckDetail d) => d.Name);

            // The trigger uses a string-path binding, so the property name is resolved at runtime
            // against the row's data.
            var badDefinitionTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding(nameof(TMQualityCheckDetail.HasBadDefinition)),
                Value = true
            };
            badDefinitionTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Colors.Red });
            nameLabel.Triggers.Add(badDefinitionTrigger);

            var valueEntry = new Entry();
            valueEntry.SetBinding(Element.ClassIdProperty, static (TMQualityCheckDetail d) => d.ID);
            // Entry.Text binds two-way by default, so typed edits flow back into Value.
            valueEntry.SetBinding(Entry.TextProperty, static (TMQualityCheckDetail d) => d.Value);

            var rangeFromLabel = new Label();
            // Both range labels hide when HasRanges is false, leaving the horizontal row empty.
            rangeFromLabel.SetBinding(VisualElement.IsVisibleProperty, static (TMQualityCheckDetail d) => d.HasRanges);
            rangeFromLabel.SetBinding(Label.TextProperty, static (TMQualityCheckDetail d) => d.RangeFrom);

            var rangeToLabel = new Label();
            rangeToLabel.SetBinding(VisualElement.IsVisibleProperty, static (TMQualityCheckDetail d) => d.HasRanges);
            rangeToLabel.SetBinding(Label.TextProperty, static (TMQualityCheckDetail d) => d.RangeTo);

            return new VerticalStackLayout
            {
                Children =
                {
                    nameLabel,
                    valueEntry,
                    new HorizontalStackLayout
                    {
                        Children = { rangeFromLabel, rangeToLabel }
                    }
                }
            };
        });
    }
}

/*
 * Builds in code the visual tree for one date-valued quality check detail. The tree is a bordered
 * grid holding the detail's name, an error label, a nullable date picker and two range cells in
 * columns 1 and 2. Every style is a dynamic resource, so the look follows the resource dictionary
 * in scope. All bindings are relative paths read from whatever detail item becomes the binding
 * context.
 */
using Microsoft.Maui.Controls;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class TMQualityCheckDetailEditPage : BasePage<TMQualityCheckDetailEditViewModel>
{
    private sealed partial class DetailItemTemplate
    {
        /// <summary>
        /// Each call creates new controls, so items never share elements. The result is typed
        /// object, but its root is the Border built at the end.
        /// </summary>
        internal object LoadDataTemplate()
        {
            var detailGrid = new Grid();
            detailGrid.SetDynamicResource(VisualElement.StyleProperty, "LorbeliaQCDetailGridStyle");

            // None of the name label, error label or picker gets Grid.SetColumn, so all three sit
            // in column 0.
            var nameLabel = new Label();
            nameLabel.SetDynamicResource(VisualElement.StyleProperty, "LorbeliaQCDetailLabelStyle");
            nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
            detailGrid.Children.Add(nameLabel);

            var badDefinitionLabel = new Label();
            badDefinitionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasBadDefinition"));
            badDefinitionLabel.SetDynamicResource(VisualElement.StyleProperty, "LorbeliaQCDetailErrorLabelStyle");
            // The text is fixed; only its visibility follows HasBadDefinition.
            badDefinitionLabel.Text = "Incorrect Check Definition";
            detailGrid.Children.Add(badDefinitionLabel);

            var datePicker = new global::Maui.NullableDateTimePicker.NullableDateTimePicker();
            // Exposes the detail's ID on the picker through ClassId.
            datePicker.SetBinding(Element.ClassIdProperty, new Binding("ID"));
            datePicker.SetBinding(global::Maui.NullableDateTimePicker.NullableDateTimePicker.SelectedDateTimeProperty, new Binding("DateValue"));
            datePicker.SetDynamicResource(VisualElement.StyleProperty, "LorbeliaQCDetailNullableDateTimePickerStyle");
            detailGrid.Children.Add(datePicker);

            detailGrid.Children.Add(CreateRangeBorder(1, "RangeFrom"));
            detailGrid.Children.Add(CreateRangeBorder(2, "RangeTo"));

            var detailBorder = new Border();
            detailBorder.SetDynamicResource(VisualElement.StyleProperty, "LorbeliaQCDetailBorderStyle");
            detailBorder.Content = detailGrid;
            return detailBorder;
        }

        /// <summary>
        /// Both range cells bind to the same HasRanges flag, so they show or hide together.
        /// </summary>
        private static Border CreateRangeBorder(int column, string rangePath)
        {
            var rangeBorder = new Border();
            Grid.SetColumn(rangeBorder, column);
            rangeBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasRanges"));
            rangeBorder.SetDynamicResource(VisualElement.StyleProperty, "LorbeliaQCDetailRangeBorderStyle");

            var rangeLabel = new Label();
            rangeLabel.SetDynamicResource(VisualElement.StyleProperty, "LorbeliaQCDetailRangeLabelStyle");
            // With "#,0.##", 12345.678 shows as 12,345.68 and 5 as 5, using the current culture's
            // separators.
            rangeLabel.SetBinding(Label.TextProperty, new Binding(rangePath, stringFormat: "{0:#,0.##}"));

            rangeBorder.Content = rangeLabel;
            return rangeBorder;
        }
    }
}

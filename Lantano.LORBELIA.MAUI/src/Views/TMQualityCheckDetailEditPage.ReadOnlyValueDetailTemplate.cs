/*
 * Builds, in code, a read-only item template for quality-check details on an edit page. The page's
 * view model is created with a TMService taken from the service provider. The template wraps a
 * styled grid in a border. The grid holds the detail's name, an error label shown when the
 * definition is bad, a disabled entry showing the value, and two range boxes shown only when the
 * detail has ranges. Styles are found by key in the page's resources and then the application's.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Services;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class TMQualityCheckDetailEditPage : BasePage<TMQualityCheckDetailEditViewModel>
{
    /// <summary>
    /// Thousands separators and at most two decimals, so 1234.567 shows as "1,234.57", 1234.5 as
    /// "1,234.5" and 0 as "0".
    /// </summary>
    private const string RangeStringFormat = "{0:#,0.##}";

    public TMQualityCheckDetailEditPage()
    {
        InitializeComponent();

        // GetService returns null when TMService is not registered, so the view model may receive
        // null.
        AddViewModel(new TMQualityCheckDetailEditViewModel(_serviceProvider.GetService<TMService>()));
    }

    private DataTemplate CreateQualityCheckDetailTemplate()
    {
        return new DataTemplate(() =>
        {
            var border = new Border
            {
                Style = FindResource("LorbeliaQCDetailBorderStyle") as Style
            };

            var grid = new Grid
            {
                Style = FindResource("LorbeliaQCDetailGridStyle") as Style
            };

            var nameLabel = new Label
            {
                Style = FindResource("LorbeliaQCDetailLabelStyle") as Style
            };
            nameLabel.SetBinding(Label.TextProperty, nameof(TMQualityCheckDetail.Name));
            // The name and error labels get no row or column here, so they sit in row 0, column 0
            // unless their styles place them.
            grid.Children.Add(nameLabel);

            var errorLabel = new Label();
            errorLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(TMQualityCheckDetail.HasBadDefinition));
            errorLabel.Style = FindResource("LorbeliaQCDetailErrorLabelStyle") as Style;
            errorLabel.Text = "Incorrect Check Definition";
            grid.Children.Add(errorLabel);

            var valueEntry = new Entry();
            Grid.SetRow(valueEntry, 2);
            Grid.SetColumn(valueEntry, 0);
            // ClassId carries the detail's ID, tagging each entry with the item it shows.
            valueEntry.SetBinding(Element.ClassIdProperty, nameof(TMQualityCheckDetail.ID));
            // Disabled, so the bound value is shown but cannot be edited in this template.
            valueEntry.IsEnabled = false;
            valueEntry.Style = FindResource("LorbeliaQCDetailEntryStyle") as Style;
            valueEntry.SetBinding(Entry.TextProperty, nameof(TMQualityCheckDetail.Value));
            grid.Children.Add(valueEntry);

            var rangeFromBorder = new Border();
            // The range borders set only a column, leaving them in row 0 beside the name.
            Grid.SetColumn(rangeFromBorder, 1);
            rangeFromBorder.SetBinding(VisualElement.IsVisibleProperty, nameof(TMQualityCheckDetail.HasRanges));
            rangeFromBorder.Style = FindResource("LorbeliaQCDetailRangeBorderStyle") as Style;

            var rangeFromLabel = new Label
            {
                Style = FindResource("LorbeliaQCDetailRangeLabelStyle") as Style
            };
            rangeFromLabel.SetBinding(Label.TextProperty, new Binding(nameof(TMQualityCheckDetail.RangeFrom), stringFormat: RangeStringFormat));
            rangeFromBorder.Content = rangeFromLabel;
            grid.Children.Add(rangeFromBorder);

            var rangeToBorder = new Border();
            Grid.SetColumn(rangeToBorder, 2);
            rangeToBorder.SetBinding(VisualElement.IsVisibleProperty, nameof(TMQualityCheckDetail.HasRanges));
            rangeToBorder.Style = FindResource("LorbeliaQCDetailRangeBorderStyle") as Style;

            var rangeToLabel = new Label
            {
                Style = FindResource("LorbeliaQCDetailRangeLabelStyle") as Style
            };
            rangeToLabel.SetBinding(Label.TextProperty, new Binding(nameof(TMQualityCheckDetail.RangeTo), stringFormat: RangeStringFormat));
            rangeToBorder.Content = rangeToLabel;
            grid.Children.Add(rangeToBorder);

            border.Content = grid;
            return border;
        });
    }

    /// <summary>
    /// Returns null when neither dictionary has the key, so the "as Style" casts yield null and the
    /// element keeps its default look.
    /// </summary>
    private object FindResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value;

        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value;

        return null;
    }
}

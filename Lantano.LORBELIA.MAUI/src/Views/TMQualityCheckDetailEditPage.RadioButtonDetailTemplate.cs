/*
 * Builds the item template for quality-check detail rows, where each row is a styled border around
 * a grid that shows the detail's name, a warning for a bad definition, three radio buttons and two
 * range boxes. The radio buttons write the chosen value back to the bound detail through a two-way
 * group binding. All styles come through FindStyle, which looks in page resources first and then
 * in application resources.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

using Lantano.LORBELIA.MAUI.Configuration;
using Lantano.LORBELIA.MAUI.Intents;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class TMQualityCheckDetailEditPage : BasePage<TMQualityCheckDetailEditViewModel>
{
    /// <summary>
    /// Formats range values with group separators and at most two decimals, so 1234.5 shows as
    /// "1,234.5" and 7 as "7".
    /// </summary>
    private const string RangeStringFormat = "{0:#,0.##}";

    private DataTemplate CreateQualityCheckDetailTemplate()
    {
        // The factory runs once for each item view that is created, so every row gets its own
        // controls and bindings.
        return new DataTemplate(() =>
        {
            var nameLabel = new Label
            {
                Style = FindStyle("LorbeliaQCDetailLabelStyle")
            };
            nameLabel.SetBinding(Label.TextProperty, nameof(TMQualityCheckDetail.Name));

            var errorLabel = new Label
            {
                Style = FindStyle("LorbeliaQCDetailErrorLabelStyle"),
                Text = "Incorrect Check Definition"
            };
            errorLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(TMQualityCheckDetail.HasBadDefinition));

            var valueGrid = new Grid
            {
                Margin = new Thickness(8, 0),
                Padding = new Thickness(6, 0),
                ColumnDefinitions =
                {
                    new ColumnDefinition(new GridLength(50)),
                    new ColumnDefinition(new GridLength(50)),
                    new ColumnDefinition(new GridLength(50))
                }
            };
            Grid.SetRow(valueGrid, 2);
            Grid.SetColumn(valueGrid, 0);
            // Using the detail's ID as the group name keeps each row's buttons in their own group,
            // so checking a button in one row leaves the other rows unchanged.
            valueGrid.SetBinding(RadioButtonGroup.GroupNameProperty, nameof(TMQualityCheckDetail.ID));
            // Checking a button writes its Value ("1", "0" or "N") to StringValue, and a
            // StringValue equal to one of those checks the matching button.
            valueGrid.SetBinding(RadioButtonGroup.SelectedValueProperty, new Binding(nameof(TMQualityCheckDetail.StringValue), BindingMode.TwoWay));
            valueGrid.Children.Add(CreateValueRadioButton(0, "1"));
            valueGrid.Children.Add(CreateValueRadioButton(1, "0"));
            valueGrid.Children.Add(CreateValueRadioButton(2, "N"));

            var contentGrid = new Grid
            {
                Style = FindStyle("LorbeliaQCDetailGridStyle")
            };
            contentGrid.Children.Add(nameLabel);
            contentGrid.Children.Add(errorLabel);
            contentGrid.Children.Add(valueGrid);
            // The range borders take columns 1 and 2, and no row is set on them.
            contentGrid.Children.Add(CreateRangeBorder(1, nameof(TMQualityCheckDetail.RangeFrom)));
            contentGrid.Children.Add(CreateRangeBorder(2, nameof(TMQualityCheckDetail.RangeTo)));

            return new Border
            {
                Style = FindStyle("LorbeliaQCDetailBorderStyle"),
                Content = contentGrid
            };
        });
    }

    private RadioButton CreateValueRadioButton(int column, string value)
    {
        var radioButton = new RadioButton
        {
            Value = value
        };
        Grid.SetColumn(radioButton, column);
        // The handler is attached to every button that the template creates.
        radioButton.CheckedChanged += RadioButton_CheckedChanged;
        radioButton.SetBinding(VisualElement.IsEnabledProperty, nameof(TMQualityCheckDetail.CanEdit));
        return radioButton;
    }

    private Border CreateRangeBorder(int column, string path)
    {
        var rangeLabel = new Label
        {
            Style = FindStyle("LorbeliaQCDetailRangeLabelStyle")
        };
        rangeLabel.SetBinding(Label.TextProperty, new Binding(path, stringFormat: RangeStringFormat));

        var rangeBorder = new Border
        {
            Style = FindStyle("LorbeliaQCDetailRangeBorderStyle"),
            Content = rangeLabel
        };
        Grid.SetColumn(rangeBorder, column);
        // Both range boxes are shown or hidden together, following HasRanges.
        rangeBorder.SetBinding(VisualElement.IsVisibleProperty, nameof(TMQualityCheckDetail.HasRanges));
        return rangeBorder;
    }

    private Style FindStyle(string key)
    {
        // A key found here is used even when it is not a Style, and in that case the result is
        // null with no fallback to application resources.
        if (Resources.TryGetValue(key, out object value))
            return value as Style;
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value as Style;
        // Null leaves the control with its default appearance.
        return null;
    }
}

using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;
using Lantano.LORBELIA.MAUI.Models;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class PopupReportParamsPage : Popup<ReportParameters>
{
    public PopupReportParamsPage()
    {
        InitializeComponent();
    }

    private DataTemplate CreateReportParameterTemplate()
    {
        return new DataTemplate(() =>
        {
            var grid = new Grid
            {
                Style = FindStyle("ReportParamsGridStyle")
            };

            var nameLabel = new Label
            {
                Style = FindStyle("ReportParamsLabelStyle")
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding(nameof(ReportParameter.Name)));
            grid.Children.Add(nameLabel);

            var valuePicker = new Picker();
            valuePicker.SetBinding(Element.ClassIdProperty, new Binding(nameof(ReportParameter.ID)));
            // "." shows each list entry as itself, using its ToString.
            valuePicker.ItemDisplayBinding = new Binding(".");
            valuePicker.SetBinding(Picker.ItemsSourceProperty, new Binding(nameof(ReportParameter.ValueList)));
            // SelectedItem binds two-way by default, so the picked entry is written back to the
            // parameter's Value.
            valuePicker.SetBinding(Picker.SelectedItemProperty, new Binding(nameof(ReportParameter.Value)));
            valuePicker.Style = FindStyle("ReportParamsPickerStyle");
            grid.Children.Add(valuePicker);

            return grid;
        });
    }

    /// <summary>
    /// The popup's own resources win over the application's. Returns null when the key is missing
    /// or not a Style, leaving the default look.
    /// </summary>
    private Style? FindStyle(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value as Style;

        if (Application.Current is not null && Application.Current.Resources.TryGetValue(key, out value))
            return value as Style;

        return null;
    }
}

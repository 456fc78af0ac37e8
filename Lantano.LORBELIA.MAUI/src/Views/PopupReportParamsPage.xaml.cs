/*
 * Shows a popup that collects report parameters and returns them to the opener as a
 * ReportParameters result. The constructor builds the picker template for lookup parameters, binds
 * the view model, loads it from the shared popup dictionary and initializes it. Each button closes
 * the popup, either with a cancel marker or with the values the view model gathered.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class PopupReportParamsPage : Popup<ReportParameters>
{
    private ReportParametersViewModel _viewModel { get; set; }
    public PopupReportParamsPage(ReportParametersViewModel viewModel)
    {
        // This must run first, because the next line reads the selector from the Resources loaded
        // from XAML.
        InitializeComponent();
        // Lookup parameters get the picker built below; the other templates are in the XAML.
        ((ReportParametersTemplateSelector)Resources["TemplateSelector"]).IsLookupTemplate = CreateReportParameterTemplate();
        _viewModel= viewModel;
        this.BindingContext = viewModel;
        // The report comes from the page that opens the popup, under "ReportParams".
        _viewModel.Prepare(Guid.Empty, Global.PopupDictionary);
        _viewModel.Initialize();
    }

    private async void Cancel_Clicked(object sender, EventArgs e)
    {
        // IsCancel tells the caller to print nothing.
        await CloseAsync(new ReportParameters { IsCancel = true });
    }

    private async void Print_Clicked(object sender, EventArgs e)
    {
        await CloseAsync(_viewModel.GetReportParameters());
    }

    private DataTemplate CreateReportParameterTemplate()
    {
        // The factory runs for each lookup item shown, so each item gets its own grid, label and
        // picker bound to its ReportParameter.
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
            // The path "." shows each list item itself as the picker text.
            valuePicker.ItemDisplayBinding = new Binding(".");
            valuePicker.SetBinding(Picker.ItemsSourceProperty, new Binding(nameof(ReportParameter.ValueList)));
            // SelectedItem binds two-way by default, so a choice is written back to Value.
            valuePicker.SetBinding(Picker.SelectedItemProperty, new Binding(nameof(ReportParameter.Value)));
            valuePicker.Style = FindStyle("ReportParamsPickerStyle");
            grid.Children.Add(valuePicker);

            return grid;
        });
    }

    /// <summary>
    /// Page resources take precedence over application ones; a missing key, or a value that is not
    /// a Style, gives null.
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

/*
 * Builds a report-parameter popup in code and prints the report from it. InitializeComponent
 * registers one DataTemplate per parameter kind plus a selector that chooses among them. It then
 * lays out a language picker, a parameter list and Cancel and Print buttons, all bound to the
 * session's report-parameter view model. Print sends the record, language and non-null parameter
 * values to the report client, and closing hands the cleanup to PopupManager.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Maui.Views;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.ListView;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Services;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class PopupReportParamsPage : Popup<ReportParameters>
{
    private SfListView ParamsList;

    public PopupReportParamsPage()
    {
        InitializeComponent();
        // The popup shares the session-wide view model, so values entered here remain there after
        // it closes.
        BindingContext = SessionContext.Instance.ReportParamsViewModel;
        this.Closed += PopupReportParamsPage_Closed;
    }

    /// <summary>
    /// MemberNotNull tells the compiler that ParamsList is assigned here, so the constructor needs
    /// no null check for it. The selector is added to Resources before ParamsList reads it back by
    /// key; in the reverse order the list would get null as its template.
    /// </summary>
    [MemberNotNull(nameof(ParamsList))]
    private void InitializeComponent()
    {
        SetValue(StyleProperty, FindStaticResource("LorbeliaPopupStyle"));

        var textTemplate = new DataTemplate(CreateTextParameterView);
        Resources.Add("IsText", textTemplate);
        var numberTemplate = new DataTemplate(CreateNumberParameterView);
        Resources.Add("IsNumber", numberTemplate);
        var boolTemplate = new DataTemplate(CreateBoolParameterView);
        Resources.Add("IsBool", boolTemplate);
        var dateTimeTemplate = new DataTemplate(CreateDateTimeParameterView);
        Resources.Add("IsDateTime", dateTimeTemplate);
        var lookupTemplate = new DataTemplate(CreateLookupParameterView);
        Resources.Add("IsLookup", lookupTemplate);
        var memoTemplate = new DataTemplate(CreateMemoParameterView);
        Resources.Add("IsMemo", memoTemplate);

        var templateSelector = new ReportParametersTemplateSelector
        {
            IsBoolTemplate = boolTemplate,
            IsDateTimeTemplate = dateTimeTemplate,
            IsLookupTemplate = lookupTemplate,
            IsMemoTemplate = memoTemplate,
            IsNumberTemplate = numberTemplate,
            IsTextTemplate = textTemplate
        };
        Resources.Add("TemplateSelector", templateSelector);

        var rootLayout = new VerticalStackLayout
        {
            Margin = new Thickness(0),
            Padding = new Thickness(10),
            WidthRequest = 300
        };

        var mainGrid = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto))
        };

        var scrollView = new ScrollView();
        Grid.SetRow(scrollView, 0);

        var contentLayout = new VerticalStackLayout();

        var languageGrid = new Grid();
        languageGrid.SetValue(StyleProperty, FindStaticResource("ReportParamsGridStyle"));

        var languageLabel = new Label();
        languageLabel.SetValue(StyleProperty, FindStaticResource("ReportParamsLabelStyle"));
        languageLabel.Text = "Language";
        languageGrid.Children.Add(languageLabel);

        var languagePicker = new Picker
        {
            ItemDisplayBinding = new Binding("Code")
        };
        languagePicker.SetBinding(Picker.ItemsSourceProperty, new Binding("ReportLangList"));
        languagePicker.SetBinding(Picker.SelectedItemProperty, new Binding("ParameterPage.RepLang"));
        languagePicker.SetValue(StyleProperty, FindStaticResource("ReportParamsPickerStyle"));
        languageGrid.Children.Add(languagePicker);

        contentLayout.Children.Add(languageGrid);

        var paramsGrid = new Grid();

        ParamsList = new SfListView
        {
            StyleId = "ParamsList",
            AutoFitMode = AutoFitMode.DynamicHeight,
            IsVisible = false
        };
        ParamsList.SetValue(SfListView.ItemTemplateProperty, FindStaticResource("TemplateSelector"));
        ParamsList.SetBinding(SfListView.ItemsSourceProperty, new Binding("ParameterPage.Parameters"));
        ParamsList.SelectionMode = Syncfusion.Maui.ListView.SelectionMode.None;
        paramsGrid.Children.Add(ParamsList);

        contentLayout.Children.Add(paramsGrid);
        scrollView.Content = contentLayout;
        mainGrid.Children.Add(scrollView);

        var buttonsGrid = new Grid();
        Grid.SetRow(buttonsGrid, 1);
        buttonsGrid.SetValue(StyleProperty, FindStaticResource("LorbeliaButtonsGridStyle"));

        var cancelButton = new SfButton();
        Grid.SetColumn(cancelButton, 0);
        cancelButton.SetValue(SfButton.BackgroundProperty, FindStaticResource("LightButtonColor"));
        cancelButton.Clicked += Cancel_Clicked;
        cancelButton.HeightRequest = 50;
        cancelButton.SetValue(StyleProperty, FindStaticResource("LorbeliaPopupsfButtonStyle"));
        cancelButton.Text = "Cancel";
        buttonsGrid.Children.Add(cancelButton);

        var printButton = new SfButton();
        Grid.SetColumn(printButton, 1);
        printButton.Background = Brush.Green;
        printButton.Clicked += Print_Clicked;
        printButton.HeightRequest = 50;
        printButton.SetValue(StyleProperty, FindStaticResource("LorbeliaPopupsfButtonStyle"));
        printButton.Text = "Print";
        buttonsGrid.Children.Add(printButton);

        mainGrid.Children.Add(buttonsGrid);
        rootLayout.Children.Add(mainGrid);

        Content = rootLayout;
    }

    private object? FindStaticResource(string key)
    {
        // Only the popup's own resources and the application's are searched, so a style defined on
        // a parent element is not found, and a missing key yields null.
        if (Resources.TryGetValue(key, out var value))
            return value;
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value;
        return null;
    }

    private void PopupReportParamsPage_Closed(object sender, CommunityToolkit.Maui.Core.PopupClosedEventArgs e)
    {
        if (SessionContext.Instance._deviceType == DeviceType.Windows) PopupManager.closePopupLogic();
        else PopupManager.closePopup(SessionContext.Instance.filtersPage);
    }
    private void Cancel_Clicked(object? sender, EventArgs e) { this.Close(); }

    /// <summary>
    /// Print closes the popup, with an empty ReportParameters, when the result carries no
    /// error; on failure the popup stays open. The handler is async void, so an exception from
    /// PrintReport is not observed by any caller.
    /// </summary>
    private async void Print_Clicked(object? sender, EventArgs e)
    {
        // This is the same instance the constructor set as BindingContext, read again from the
        // session.
        var vm = SessionContext.Instance.ReportParamsViewModel;
        var pageVm = vm.ParameterPage;
        var lorbeliaClient = SessionContext.Instance.LorbeliaClient;

        // Convert.ToInt32 throws if Object is not numeric, and RepLang must already be chosen in
        // the picker or reading Code fails.
        var input = new PrintReportInputParam
        {
            RecId = Convert.ToInt32(pageVm.Object),
            ReportLang = pageVm.RepLang.Code
        };

        // Adição de parâmetros dinâmicos do SfListView
        foreach (var param in vm.Parameters)
        {
            // Parameters left null are not sent at all, so the report receives no key for them.
            if (param.Value != null)
            {
                // Code is the key the report receives. ToString uses the current culture, so a
                // date or number value arrives in the device's format.
                input.AddKey(param.Code, param.Value.ToString()!);
            }
        }

        // Chamada ao método do LorbeliaClient
        var result = await lorbeliaClient.PrintReport(input);

        if (result.Error == null)
        {
            this.Close(new ReportParameters());
        }
    }
}

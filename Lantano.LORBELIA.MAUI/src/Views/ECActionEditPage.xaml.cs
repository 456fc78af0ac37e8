/*
 * Code-behind for an action edit form: small buttons reset single fields, Clear resets all five,
 * and Cancel and Save pass control to the view model.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls.Compatibility;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls.Xaml;
using CommunityToolkit.Maui.Views;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ECActionEditPage : BasePage<ECActionEditViewModel>
{
    /// <summary>
    /// The view model goes to the base page constructor, and InitializeComponent builds the named
    /// XAML controls that every handler below uses.
    /// </summary>
    public ECActionEditPage(ECActionEditViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();            
    }
    private void TypeClearBtn_Clicked(object sender, EventArgs e)
    {
        // An index of -1 leaves no item selected, whereas 0 would pick the first entry.
        TypeCbo.SelectedIndex = -1;
    }
    private void ActionDescClearBtn_Clicked(object sender, EventArgs e)
    {
        ActionDescEditor.Text = "";
    }
    private void TargetDateClearBtn_Clicked(object sender, EventArgs e)
    {
        TargetDateDatePicker.SelectedDateTime = null;
    }
    private void RootCauseClearBtn_Clicked(object sender, EventArgs e)
    {
        RootCauseCbo.SelectedIndex = -1;
    }
    private void ResponsibleClearBtn_Clicked(object sender, EventArgs e)
    {
        ResponsibleCbo.SelectedIndex = -1;
    }
    private async void CancelButton_Clicked(object sender, EventArgs e)
    {
        await BindingContext.CancelButtonClicked();
    }
    private void ClearButton_Clicked(object sender, EventArgs e)
    {
        // Repeats each single-field reset above, so a field added to the form needs its reset here
        // as well.
        TypeCbo.SelectedIndex = -1;
        ActionDescEditor.Text = "";
        TargetDateDatePicker.SelectedDateTime = null;
        RootCauseCbo.SelectedIndex = -1;
        ResponsibleCbo.SelectedIndex = -1;
    }
    private async void SaveButton_Clicked(object sender, EventArgs e)
    {
        // The page checks no fields before this call.
        await BindingContext.SaveButtonClicked();
    }
}

/*
 * Forwards user edits on the material addition page to its view model: material picker and balance
 * text changes ask it to refresh, and a code typed into a popup is passed to it as a
 * DataWedgeMessage.
 */
using CommunityToolkit.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Lantano.PELREVO.Mobile.Messages;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.ViewModels;

namespace Lantano.PELREVO.Mobile.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MachinesMaterialAdditionPage : BasePage<MachinesMaterialAdditionViewModel>
{
	public MachinesMaterialAdditionPage(MachinesMaterialAdditionViewModel viewModel)
        : base(viewModel)
    {
        InitializeComponent();
    }
    private void MaterialCbo_SelectedIndexChanged(object sender, EventArgs e)
    {
        BindingContext.MaterialChanged();
    }
    private void MaterialClearBtn_Clicked(object? sender, EventArgs e)
    {
        // MaterialChanged is called directly because no change event fires when the picker was
        // already cleared.
        MaterialCbo.SelectedIndex = -1;
        BindingContext.MaterialChanged();
    }
    private void PreviouslyUsedMaterialBalance_TextChanged(object sender, TextChangedEventArgs e)
    {
        BindingContext.InfoChanged();
    }
    private async void EnterCode_Clicked(object sender, EventArgs e)
    {
        var result = await PopupService.ShowPopupAsync<PopupEnterCodePage, EnterCodeParam>(this.Navigation, Global.DefaultPopupOptions);
        // A cancelled popup leaves the view model untouched.
        if (!result.Result.IsCanceled)
        {
            BindingContext.Receive(new DataWedgeMessage(result.Result.Code));
        }
    }
}

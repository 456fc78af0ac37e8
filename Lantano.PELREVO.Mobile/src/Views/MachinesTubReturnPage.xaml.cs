/*
 * Shows a code-entry popup and hands any confirmed code to the page's view model through its
 * Receive method, wrapped in a DataWedgeMessage.
 */
using Lantano.PELREVO.Mobile.Messages;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.ViewModels;
using CommunityToolkit.Maui.Core;

namespace Lantano.PELREVO.Mobile.Views;


public partial class MachinesTubReturnPage : BasePage<MachinesTubReturnViewModel>
{
    public MachinesTubReturnPage(MachinesTubReturnViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }

    private async void EnterCode_Clicked(object sender, EventArgs e)
    {
        var result = await PopupService.ShowPopupAsync<PopupEnterCodePage, EnterCodeParam>(Navigation, Global.DefaultPopupOptions);

        // A canceled popup sends nothing, so the view model only receives codes the user
        // confirmed.
        if (!result.Result.IsCanceled)
        {
            BindingContext.Receive(new DataWedgeMessage(result.Result.Code));
        }
    }
}

/*
 * Lets the user enter a code in a popup and hands it to the view model as a DataWedgeMessage;
 * leaving the page first clears any selected location.
 */
using CommunityToolkit.Maui.Core;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.ViewModels;

namespace Lantano.PELREVO.Mobile.Views;

public partial class BlueBoxTransferToStockPage : BasePage<BlueBoxTransferToStockViewModel>
{
    public BlueBoxTransferToStockPage(BlueBoxTransferToStockViewModel viewModel):base(viewModel)
    {
        InitializeComponent();
    }

    private async void EnterCode_Clicked(object sender, EventArgs e)
    {
        var result = await PopupService.ShowPopupAsync<PopupEnterCodePage, EnterCodeParam>(Navigation, Global.DefaultPopupOptions);
        // A cancelled popup sends nothing.
        if (!result.Result.IsCanceled)
        {
            BindingContext.Receive(new Messages.DataWedgeMessage(result.Result.Code));
        }
    }

    public override async Task<bool> UserCanLeavePage()
    {
        // With a location set, leaving only resets it and keeps the page open; once LocationCode
        // is null, the next attempt leaves.
        if (BindingContext.LocationCode != null)
        {
            await BindingContext.ResetLocation();
            return false;
        }
        return true;
    }
}

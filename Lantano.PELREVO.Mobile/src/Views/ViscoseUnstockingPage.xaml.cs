/*
 * Code-behind for the viscose unstocking page, passing user actions to its view model. A
 * stockout-type change triggers the view model's StockoutTypeChanged, and a code typed into a
 * popup is handed to the view model's Receive wrapped in a DataWedgeMessage.
 */
using CommunityToolkit.Maui.Core;
using Lantano.PELREVO.Mobile.Code;
using Lantano.PELREVO.Mobile.Messages;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Resources;
using Lantano.PELREVO.Mobile.ViewModels;

namespace Lantano.PELREVO.Mobile.Views;

public partial class ViscoseUnstockingPage : BasePage<ViscoseUnstockingViewModel>
{
    public ViscoseUnstockingPage(ViscoseUnstockingViewModel viewModel)
        : base(viewModel)
    {
        InitializeComponent();
    }

    private void StockoutTypeCbo_SelectedIndexChanged(object sender, EventArgs e)
    {
        this.BindingContext.StockoutTypeChanged();
    }

    /// <summary>
    /// Returns the user's answer to the stop-loading question unchanged.
    /// </summary>
    public async override Task<bool> UserCanLeavePage()
    {
        return await Utils.DisplayQuestion(AppRes.StopLoadingBatchQuestion);
    }

    private async void EnterCode_Clicked(object sender, EventArgs e)
    {
        IPopupResult<EnterCodeParam> result =
            await PopupService.ShowPopupAsync<PopupEnterCodePage, EnterCodeParam>(Navigation, Global.DefaultPopupOptions);
        // A canceled popup sends nothing to the view model.
        if (!result.Result.IsCanceled)
        {
            BindingContext.Receive(new DataWedgeMessage(result.Result.Code));
        }
    }
}

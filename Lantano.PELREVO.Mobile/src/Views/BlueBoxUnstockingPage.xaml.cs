/*
 * Forwards picker selection changes to the view model, and lets the user type a code in a popup
 * that is then handed to the view model wrapped in a DataWedgeMessage.
 */
using CommunityToolkit.Maui.Core;
using Lantano.PELREVO.Mobile.Messages;
using Lantano.PELREVO.Mobile.Resources;
using Lantano.PELREVO.Mobile.ViewModels;

namespace Lantano.PELREVO.Mobile.Views;

public partial class BlueBoxUnstockingPage : BasePage<BlueBoxUnstockingViewModel>
{
    public BlueBoxUnstockingPage(BlueBoxUnstockingViewModel viewModel)
        : base(viewModel)
    {
        InitializeComponent();
    }

    private void StockoutTypeCbo_SelectedIndexChanged(object sender, EventArgs e)
    {
        BindingContext.StockoutTypeChanged();
    }

    private async void EnterCode_Clicked(object sender, EventArgs e)
    {
        var result = await PopupService.ShowPopupAsync<
            PopupEnterCodePage,
            Models.EnterCodeParam
        >(this.Navigation, Global.DefaultPopupOptions, CancellationToken.None);

        // A canceled popup leaves the view model untouched; only a confirmed code is passed on.
        if (!result.Result.IsCanceled)
        {
            BindingContext.Receive(new DataWedgeMessage(result.Result.Code));
        }
    }
}

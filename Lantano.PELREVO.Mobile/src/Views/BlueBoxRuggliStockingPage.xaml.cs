/*
 * Hosts the stocking view model. It clears a chosen location before the page may be left, and
 * passes a code typed into a popup to the view model through the same DataWedgeMessage path that a
 * scan uses.
 */
using Lantano.PELREVO.Mobile.Messages;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.ViewModels;

namespace Lantano.PELREVO.Mobile.Views;

public partial class BlueBoxRuggliStockingPage : BasePage<BlueBoxRuggliStockingViewModel>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="BlueBoxRuggliStockingPage"/> class.
    /// </summary>
    /// <param name="viewModel">The view model.</param>
    public BlueBoxRuggliStockingPage(BlueBoxRuggliStockingViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }
    
    public override async Task<bool> UserCanLeavePage()
    {
        // While a location is set, leaving takes two steps: the first attempt only resets the
        // location and returns false, so the page stays open.
        if (BindingContext.LocationCode != null)
        {
            await BindingContext.ResetLocation();
            return false;
        }

        return true;
    }

    private async void EnterCode_Clicked(object sender, EventArgs e)
    {
        var result = await PopupService.ShowPopupAsync<PopupEnterCodePage, EnterCodeParam>(Navigation, Global.DefaultPopupOptions);
        // A canceled popup sends nothing to the view model.
        if (!result.Result.IsCanceled)
            BindingContext.Receive(new DataWedgeMessage(result.Result.Code));

    }    
}

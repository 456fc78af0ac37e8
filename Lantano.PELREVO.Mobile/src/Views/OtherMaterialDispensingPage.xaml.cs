/*
 * Passes user actions on the dispensing page to its view model: picker selection changes and clear
 * buttons call the view model's change handlers, and a popup lets a code be typed in and handed on
 * as a message.
 */
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using Lantano.PELREVO.Mobile.Messages;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Resources;
using Lantano.PELREVO.Mobile.Services;
using Lantano.PELREVO.Mobile.ViewModels;

namespace Lantano.PELREVO.Mobile.Views;

public partial class OtherMaterialDispensingPage : BasePage<OtherMaterialDispensingViewModel>
{
    public OtherMaterialDispensingPage(OtherMaterialDispensingViewModel viewModel)
        : base(viewModel)
    {
        InitializeComponent();
    }

    private async void EnterCode_Clicked(object sender, EventArgs e)
    {
        var result = await PopupService.ShowPopupAsync<PopupEnterCodePage, EnterCodeParam>(Navigation, Global.DefaultPopupOptions);

        // Only a popup closed without cancelling is acted on; a cancelled popup leaves the view
        // model untouched.
        if (!result.Result.IsCanceled)
        {
            // The typed code is wrapped in a DataWedgeMessage and given to the view model's
            // Receive method.
            BindingContext.Receive(new DataWedgeMessage(result.Result.Code));
        }
    }

    private void StockoutTypeCbo_SelectedIndexChanged(object sender, EventArgs e)
    {
        BindingContext.StockoutTypeChanged();
    }

    private void StockoutTypeClearBtn_Clicked(object sender, EventArgs e)
    {
        // Index -1 leaves the picker with no selection before the view model is told the stockout
        // type changed.
        StockoutTypeCbo.SelectedIndex = -1;
        BindingContext.StockoutTypeChanged();
    }

    private void LocationCbo_SelectedIndexChanged(object sender, EventArgs e)
    {
        BindingContext.StockoutTypeChanged();
    }

    private void LocationClearBtn_Clicked(object sender, EventArgs e)
    {
        // Only the picker is cleared here; unlike the other clear buttons, this one calls no view
        // model handler directly.
        LocationCbo.SelectedIndex = -1;
    }

    private void MaterialPackagingCbo_SelectedIndexChanged(object sender, EventArgs e)
    {
        BindingContext.MaterialPackagingChanged();
    }

    private void MaterialPackagingClearBtn_Clicked(object sender, EventArgs e)
    {
        MaterialPackagingCbo.SelectedIndex = -1;
        BindingContext.MaterialPackagingChanged();
    }
}

/*
 * Routes user input on the receipt page to its view model: a code typed into a popup goes through
 * the same Receive path as scanner input, and packaging selection changes or clears tell the view
 * model to react.
 */
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using Lantano.PELREVO.Mobile.Messages;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.ViewModels;

namespace Lantano.PELREVO.Mobile.Views;

public partial class OtherMaterialReceiptPage : BasePage<OtherMaterialReceiptViewModel>
{
    public OtherMaterialReceiptPage(OtherMaterialReceiptViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }

    private async void EnterCode_Clicked(object sender, EventArgs e)
    {
        IPopupResult<EnterCodeParam> result = await PopupService.ShowPopupAsync<PopupEnterCodePage, EnterCodeParam>(
            Navigation, Global.DefaultPopupOptions);

        // A canceled popup sends nothing.
        if (result.Result.IsCanceled) return;

        // Wrapping the typed code as a DataWedgeMessage lets manual entry reuse scanner handling.
        BindingContext.Receive(new DataWedgeMessage(result.Result.Code));
    }

    private void MaterialPackagingCbo_SelectedIndexChanged(object sender, EventArgs e)
    {
        BindingContext.MaterialPackagingChanged();
    }

    private void MaterialPackagingClearBtn_Clicked(object sender, EventArgs e)
    {
        // An index of -1 clears the picker's selection.
        MaterialPackagingCbo.SelectedIndex = -1;
        BindingContext.MaterialPackagingChanged();
    }

    private void StockLocationClearBtn_Clicked(object sender, EventArgs e)
    {
        // Only the picker is cleared here; the view model is not called.
        StockLocationCbo.SelectedIndex = -1;
    }
}

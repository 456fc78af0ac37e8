/*
 * Code-behind that forwards page events to its view model. A manually entered code is wrapped in a
 * DataWedgeMessage and passed to Receive. Changing or clearing the packaging, or leaving the batch
 * field, makes the view model refresh asynchronously.
 */
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.ViewModels;

namespace Lantano.PELREVO.Mobile.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class OtherMaterialTransferPage : BasePage<OtherMaterialTransferViewModel>
{
    public OtherMaterialTransferPage(OtherMaterialTransferViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }

    private async void EnterCode_Clicked(object? sender, EventArgs e)
    {
        var result = await PopupService.ShowPopupAsync<PopupEnterCodePage, EnterCodeParam>(Navigation, Global.DefaultPopupOptions);

        // A cancelled popup sends nothing, so the view model only sees codes that were confirmed.
        if (!result.Result.IsCanceled)
        {
            BindingContext.Receive(new Messages.DataWedgeMessage(result.Result.Code));
        }
    }

    private async void MaterialPackagingCbo_SelectedIndexChanged(object sender, EventArgs e)
    {
        await BindingContext.MaterialPackagingChanged();
    }

    private async void MaterialPackagingClearBtn_Clicked(object sender, EventArgs e)
    {
        // An index of -1 leaves the picker with no selection.
        MaterialPackagingCbo.SelectedIndex = -1;
        // The view model is refreshed explicitly after the selection is cleared.
        await BindingContext.MaterialPackagingChanged();
    }

    private void LocationFromClearBtn_Clicked(object sender, EventArgs e)
    {
        LocationFromCbo.SelectedIndex = -1;
    }

    private void LocationToClearBtn_Clicked(object sender, EventArgs e)
    {
        LocationToCbo.SelectedIndex = -1;
    }

    private async void BatchSerNo_Unfocused(object sender, FocusEventArgs e)
    {
        await BindingContext.MaterialPropertiesChanged();
    }
}

/*
 * Page that lets the user type a code in a popup and hands it to its view model wrapped in a
 * DataWedgeMessage, and starts pickup from a button.
 */
using CommunityToolkit.Maui.Core;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.ViewModels;

namespace Lantano.PELREVO.Mobile.Views;

public partial class OtherMaterialPickingPickUpPage : BasePage<OtherMaterialPickingPickUpViewModel>
{
    public OtherMaterialPickingPickUpPage(OtherMaterialPickingPickUpViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }

    private async void EnterCode_Clicked(object sender, EventArgs e)
    {
        var result = await PopupService.ShowPopupAsync<PopupEnterCodePage, EnterCodeParam>(Navigation, Global.DefaultPopupOptions);
        // A canceled popup sends nothing, so the view model sees no code.
        if (result.Result.IsCanceled == false)
        {
            BindingContext.Receive(new Messages.DataWedgeMessage(result.Result.Code));
        }
    }

    private async void PickupButton_Clicked(object sender, EventArgs e)
    {
        // The view model does the pickup.
        await BindingContext.Pickup();
    }
}

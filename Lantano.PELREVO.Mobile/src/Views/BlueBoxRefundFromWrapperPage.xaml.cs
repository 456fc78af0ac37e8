/*
 * Shows a code-entry popup when the button is clicked and forwards the typed code to the bound
 * view model as a DataWedgeMessage.
 */
using CommunityToolkit.Maui;
using Microsoft.Maui.Controls.Xaml;
using Lantano.PELREVO.Mobile.Messages;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.ViewModels;
using Lantano.PELREVO.Mobile.Resources;

namespace Lantano.PELREVO.Mobile.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class BlueBoxRefundFromWrapperPage : BasePage<BlueBoxRefundFromWrapperViewModel>
{
    public BlueBoxRefundFromWrapperPage(BlueBoxRefundFromWrapperViewModel viewModel)
        : base(viewModel)
    {
        InitializeComponent();
    }

    private async void EnterCode_Clicked(object? sender, EventArgs e)
    {
        var result= await PopupService.ShowPopupAsync<PopupEnterCodePage, EnterCodeParam>(Navigation, options: Global.DefaultPopupOptions);
        // A canceled popup sends nothing, so the view model gets no message.
        if (!result.Result.IsCanceled)
        {
            // Wrapping the typed code in a DataWedgeMessage hands it to the view model through its
            // Receive method.
            this.BindingContext.Receive(new DataWedgeMessage(result.Result.Code));
        }
    }
}

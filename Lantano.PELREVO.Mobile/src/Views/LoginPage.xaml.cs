/*
 * Code-behind for the login page that opens two popups: one shows the view model's notification
 * ID, and the other scans a user barcode and then logs the user in or out. The service site
 * reaches the barcode popup through the shared popup dictionary.
 */
using CommunityToolkit.Maui.Extensions;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.ViewModels;

namespace Lantano.PELREVO.Mobile.Views;

public partial class LoginPage : BasePage<LoginViewModel>
{
    public LoginPage(LoginViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();  
    }

    private async void ShowNotificationID_Tapped(object sender, EventArgs e) {
        var popup = new PopupNotificationIDPage(BindingContext.NotificationID);
        await this.ShowPopupAsync(popup);	
    }

    private async void DoLoginByBarcode_Clicked(object sender, EventArgs e) {


        // Clearing first keeps entries from earlier popups out of this one.
        Global.PopupDictionary.Clear();
        Global.PopupDictionary.Add("ServiceSite", BindingContext.ServiceSite);

        var popupLogin = await PopupService.ShowPopupAsync<PopupLogUserByBarcodePage, DBLoginResult>(
            Navigation,
            Global.DismisablePopupOptions);

        // A null result ends the handler with neither login nor logout.
        if (popupLogin.Result == null) return;

        if (popupLogin.Result.UserLogin != null) {
            await BindingContext.Login(popupLogin.Result, "");
        } else {
            // No user matched the barcode, so the message is shown and then Logout runs.
            await Code.Utils.DisplayInfo(Lantano.PELREVO.Mobile.Resources.AppRes.UserWithBarcodeNotFound);
            await BindingContext.Logout();
    }

    }
}

/*
 * Login screen code-behind: its handlers check the bound view model's fields, open popups and hand
 * a popup's result back to the view model.
 */
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using Lantano.LORBELIA.MAUI.ViewModels;
namespace Lantano.LORBELIA.MAUI.Views;

public partial class LoginPage : BasePage<LoginViewModel>
{
    public LoginPage(LoginViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }

    private async void ChangePassword_Clicked(object sender, EventArgs e)
    {

        // Only an empty login stops here; any other text goes on to the popup.
        if (BindingContext.UserLogin.Equals(""))
        {
            await Utils.DisplayInfo("Please fill User Login first");
            return;
        }
        var result = await this.PopupService.ShowPopupAsync<PopupChangePasswordPage, Models.ChangePassword>(this.Navigation, Global.DefaultPopupOptions);
        // The popup returns a ChangePassword model, which reaches the view model only when the
        // user did not cancel.
        if (!result.Result.IsCancel)
        {
            await BindingContext.ChangePassword(result.Result);            
        }
            
    }

    private async void ShowNotificationID_Tapped(object sender, EventArgs e)
    {
        // Launch your popup

        var popup = new PopupNotificationIDPage(BindingContext.NotificationID);
        await this.ShowPopupAsync(popup);

    }
}

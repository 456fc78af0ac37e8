/*
 * A password change popup bound to itself. Change checks the new password against its confirmation
 * and closes with both passwords; Cancel closes with IsCancel set and no passwords.
 */
using CommunityToolkit.Maui.Views;
using Lantano.LORBELIA.MAUI.Models;

namespace Lantano.LORBELIA.MAUI.Views;

/// <summary>
/// Asks for the current and the new password; Cancel returns a result with IsCancel set.
/// </summary>
public partial class PopupChangePasswordPage : Popup<ChangePassword>
{
    public PopupChangePasswordPage()
    {
        BindingContext = this;
        InitializeComponent();
    }

    private async void Change_Clicked(object sender, EventArgs e)
    {
        // For example, "abc" against "abd" shows the message and the popup stays open.
        if (string.IsNullOrEmpty(NewPasswordEntry.Text) || NewPasswordEntry.Text != ConfirmPasswordEntry.Text)
        {
            await Utils.DisplayInfo("The new password and its confirmation must be filled in and match.");
            return;
        }
        // A null current password is sent as an empty string, while the new password is known to
        // be non-empty here.
        await CloseAsync(new ChangePassword { CurrPassword = CurrPasswordEntry.Text ?? "", NewPassword = NewPasswordEntry.Text });
    }

    private async void Cancel_Clicked(object sender, EventArgs e)
    {
        await CloseAsync(new ChangePassword { IsCancel = true });
    }
}

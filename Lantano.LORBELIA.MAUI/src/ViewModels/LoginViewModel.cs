/*
 * Handles sign-in, sign-out and password change against the REST service, and keeps the session in
 * Settings. The constructor fills the form from the saved site and login, and leaves the password
 * empty. DoLogin verifies the credentials, removes the old notification token, writes the new user
 * into Settings, clears queued tasks and files, registers a new token and opens the menu. DoLogout
 * removes the token and clears the user fields. Failures are shown in Utils dialogs and are not
 * rethrown.
 */
namespace Lantano.LORBELIA.MAUI.ViewModels;

public partial class LoginViewModel : BaseViewModel
{
    private string serviceSite;
    private string userLogin;
    private string userPassword;

    /// <summary>
    /// Computed once at construction from Settings. Only DoLogout changes it afterwards.
    /// </summary>
    public string State { get; private set; } = !string.IsNullOrEmpty(Settings.UserID) ? $"User {Settings.UserName} connected" : $"No user connected";
    public LoginViewModel()
    {
        serviceSite = Settings.ServiceSiteRest;
        userLogin = Settings.UserLogin;
        userPassword = string.Empty;

        // IsUserLogged is a stored snapshot. Unlike IsUserEmpty, it is refreshed only here, in
        // DoLogin and in DoLogout.
        IsUserLogged = !string.IsNullOrEmpty(Settings.UserID);
    }

    protected override Task LoadData(bool initializing)
    {
        return Task.CompletedTask;
    }

    [RelayCommand]
    public async Task DoLogin()
    {

        IsBusy = true;
        try
        {
            // The inner try reports errors, and the outer finally clears IsBusy on every path,
            // including the early return after a failed verification.
            try
            {
                DBLoginResult dbResult = await LORBELIARestApi.Verify(serviceSite, userLogin, userPassword);

                // A failed verification returns before any Settings value is written.
                if (!dbResult.Success)
                {
                    await Utils.DisplayError(dbResult.Message);
                    return;
                }

                // The previous token is deleted while Settings still hold the old user. A failure
                // here only shows a message, and the login goes on.
                try
                {
                    await LORBELIARestApi.NotificationDeleteToken();
                }
                catch
                {
                    await Utils.DisplayInfo("Cannot Unregister Notification token.");
                }

                // The site is stored only after a successful verification.
                Settings.ServiceSiteRest = serviceSite;
                Settings.UserID = dbResult.UserID;
                Settings.UserLogin = userLogin;
                Settings.UserName = dbResult.UserName;
                Settings.UserLang = dbResult.Language;
                Settings.UserLangID = dbResult.LanguageID.ToString();
                Settings.UserLangCode = dbResult.LanguageCode;

                // Queued tasks and files of the previous user are dropped so they are not sent
                // under the new account, even if a step below fails.
                Global.BackgroundTaskList.Clear();
                Global.DMSFiles.Clear();

                userPassword = "";
                IsUserLogged = !string.IsNullOrEmpty(Settings.UserID);
                OnPropertyChanged("IsUserLogged");

                // If registering the token throws, the outer catch shows the error and the menu is
                // not opened, while the new user stays saved in Settings.
                await LORBELIARestApi.NotificationAddToken();

                string popupResult = $"User {dbResult.UserName} successfuly connected.";
                // An accessibility failure does not abort the login, and its message is appended
                // to the success popup instead.
                try
                {
                    await LORBELIARestApi.CheckAccessibility();
                }
                catch (Exception ex)
                {
                    popupResult += Environment.NewLine + Environment.NewLine + (ex.InnerException?.Message ?? ex.Message);
                }

                await Utils.DisplayInfo(popupResult);

                await NavigationService.CloseAllAndShowPage<MenuPage>();
            }
            catch (Exception ex)
            {
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
        }
        finally
        {
            IsBusy = false;
        }
    }

    [RelayCommand]
    public async Task DoLogout()
    {
        IsBusy = true;
        try
        {
            try
            {
                await LORBELIARestApi.NotificationDeleteToken();
            }
            catch
            {
                await Utils.DisplayInfo("Cannot Unregister Cloud Messaging token.");
            }

            // The site field is written back, while the user ID, login, name and language fields
            // are set to null.
            Settings.ServiceSiteRest = serviceSite;
            Settings.UserID = null;
            Settings.UserLogin = null;
            Settings.UserName = null;
            Settings.UserLang = null;
            Settings.UserLangID = null;

            IsUserLogged = false;
            OnPropertyChanged("IsUserLogged");

            State = "No user connected";
            OnPropertyChanged("State");
            // NotificationID is raised so that bound views re-read the token from Settings.
            OnPropertyChanged("NotificationID");

            NavigationService.CloseAllButActivePage();
            await Utils.DisplayInfo("The user has been logged out.");
        }
        catch (Exception ex)
        {
            await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
        }
        finally
        {
            IsBusy = false;
        }
    }

    public async Task ChangePassword(ChangePassword parameter)
    {
        // Accessibility is checked before the change request. Errors here show ex.Message only,
        // not the inner exception's message.
        try
        {
            await LORBELIARestApi.CheckAccessibility();

            DBChangePassResult dbResult = await LORBELIARestApi.ChangePassword(parameter.CurrPassword, parameter.NewPassword);

            if (!dbResult.Success)
            {
                await Utils.DisplayError(dbResult.Message);
                return;
            }
            else
            {
                await Utils.DisplayInfo("Password was succesfully changed.");
            }
        }
        catch (Exception ex)
        {
            await Utils.DisplayError(ex.Message);
        }
    }

    #region Getters and Setters
    public string ServiceSite
    {
        get => serviceSite;
        set
        {
            serviceSite = value;
            OnPropertyChanged();
        }
    }

    public string UserLogin
    {
        get => userLogin;
        set
        {
            userLogin = value;
            OnPropertyChanged();
        }
    }

    public string UserPassword
    {
        get => userPassword;
        set
        {
            userPassword = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Reads Settings on each access, so it reflects the current user without any notification.
    /// </summary>
    public bool IsUserEmpty
    {
        get => string.IsNullOrEmpty(Settings.UserID);
    }

    public string Version
    {
        get => $"Version {AppInfo.Version.Major}.{AppInfo.Version.Minor}.{AppInfo.Version.Build}";
    }

    public string NotificationID
    {
        get => Settings.CMToken;
    }

    public string NotificationCheck
    {
        // Only null reports empty, so an empty token string shows as OK.
        get => Settings.CMToken == null ? "Notification ID is empty" : "Notification ID is OK";
    }

    public bool IsUserLogged { get; private set; }

    public bool DoPasswordChange { get; private set; }

    #endregion
}

/*
 * Drives the login page. DoLogin sends the entered site, login and password to RestApi.Verify and
 * passes the result to Login. On failure, Login maps the server's code to a localized error. On
 * success, it stores the user's identity and language in Code.Settings, replaces the push
 * notification token and opens the menu page. Logout clears the stored user fields and the token,
 * then closes all but the active page. Stored settings seed the site and login fields on
 * construction.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Lantano.PELREVO.Mobile.Code;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Resources;
using Lantano.PELREVO.Mobile.Services;
using Lantano.PELREVO.Mobile.Views;

namespace Lantano.PELREVO.Mobile.ViewModels;

public partial class LoginViewModel : BaseViewModel
{
    private string serviceSite;
    private string userLogin;
    private string userPassword;
    private IDataWedgeService dataWedgeService;

    /// <summary>
    /// Computed once from stored settings when the instance is created; Logout resets it, while
    /// Login leaves it unchanged.
    /// </summary>
    public string State { get; private set; } = !string.IsNullOrEmpty(Code.Settings.UserID) ?
                                                    string.Format(AppRes.UserConnected, Code.Settings.UserName) : AppRes.NoUserConected;

    public LoginViewModel(IDataWedgeService dataWedgeService)
    {
        serviceSite = Code.Settings.ServiceSiteRest;
        userLogin = Code.Settings.UserLogin;
        // Only the site and login are prefilled from settings; the password always starts empty.
        userPassword = string.Empty;
        IsUserLogged = !string.IsNullOrEmpty(Code.Settings.UserID);
        this.dataWedgeService = dataWedgeService;
        this.dataWedgeService.DisableProfile();
    }


    protected override Task LoadData(bool initializing)
    {
        return Task.CompletedTask;
    }

    public async Task Login(DBLoginResult result, string password)
    {
        try
        {
            if (!result.Success)
            {
                string message;
                // For example, "Password" shows LoginErrPassword, while any other code, including
                // null, falls through to LoginErrorUnknown.
                if (result.Message == "Unknown")
                {
                    message = AppRes.LoginErrLogin;
                }
                else if (result.Message == "Password")
                {
                    message = AppRes.LoginErrPassword;
                }
                else if (result.Message == "Locked")
                {
                    message = AppRes.LoginErrLocked;
                }
                else if (result.Message == "Security")
                {
                    message = AppRes.LoginErrSecurity;
                }
                else
                {
                    message = AppRes.LoginErrorUnknown;
                }
                await Utils.DisplayError(message);
            }
            else
            {


                    // The auth user is stored and RestApi refreshed before the old notification
                    // token is deleted; a failure of that delete is ignored so the login goes on.
                    Code.Settings.BaseAuthUser = Cryptography.Encrypt(result.UserLogin);
                    RestApi.RefreshUserData();
                    try
                    {
                        await RestApi.NotificationDeleteToken();
                    }
                    catch { }
                    Code.Settings.ServiceSiteRest = serviceSite;
                    Code.Settings.UserID = result.UserID;
                    Code.Settings.UserLogin = result.UserLogin;
                    Code.Settings.UserName = result.UserName;
                    Code.Settings.UserLangID = result.LanguageID.ToString();
                    Code.Settings.UserLangCode = result.LanguageCode;
                    Code.Settings.UserIsForeman = result.IsForeman;
                    Code.Settings.LastLoginTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    RestApi.RefreshUserData();
                // The password is cleared only after a successful login; a failed attempt keeps
                // it.
                userPassword = "";
                IsUserLogged = !string.IsNullOrEmpty(Code.Settings.UserID);
                OnPropertyChanged(nameof(IsUserLogged));
                // Unlike the delete, a failure here is not caught locally. It goes to the outer
                // catch, which shows the error and skips the accessibility check and navigation.
                await RestApi.NotificationAddToken();
  
                string message = string.Format(AppRes.UserConnected, result.UserName);
                try
                {
                    // An accessibility failure does not undo the login; the inner exception
                    // message, or else the exception's own, is added below a blank line in the
                    // welcome text.
                    await RestApi.CheckAccessibility();
                }
                catch (Exception ex)
                {
                    message += Environment.NewLine + Environment.NewLine + (ex.InnerException?.Message ?? ex.Message);
                }
                await Utils.DisplayInfo(message);
                // The culture is read before SetCultureInfo. If it changed, the menu opens with a
                // reset so pages are rebuilt in the new language; otherwise it opens normally.
                string culture = Code.Settings.UserCultureInfo;
                Global.SetCultureInfo();
                if (culture != Code.Settings.UserCultureInfo)
                {
                    await NavigationService.CloseAllAndShowPageWithReset<MenuPage>();
                }
                else
                {
                    await NavigationService.CloseAllAndShowPage<MenuPage>();
                }
            }
        }
        catch (Exception ex)
        {
            await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
        }
    }

    public async Task Logout()
    {
        try
        {
            // The token is deleted while the user settings are still set, and a failure is
            // ignored, so the local logout always completes.
            await RestApi.NotificationDeleteToken();
        }
        catch { }
        // Only these fields are cleared; ServiceSiteRest, UserIsForeman and LastLoginTime keep
        // their values.
        Code.Settings.BaseAuthUser = null;
        Code.Settings.UserID = null;
        Code.Settings.UserLogin = null;
        Code.Settings.UserName = null;
        Code.Settings.UserLangID = null;
        Code.Settings.UserLangCode = null;
        RestApi.RefreshUserData();
        IsUserLogged = false;
        OnPropertyChanged(nameof(IsUserLogged));
        State = AppRes.NoUserConected;
        OnPropertyChanged(nameof(State));
        // NotificationID reads CMToken directly, so this refreshes it after the token deletion.
        OnPropertyChanged(nameof(NotificationID));
        NavigationService.CloseAllButActivePage();
    }

    [RelayCommand]
    public async Task DoLogin()
    {
        // The finally block resets IsBusy even when Verify throws; that exception is not caught
        // here and propagates out of the command.
        IsBusy = true;
        try
        {
            DBLoginResult result = await RestApi.Verify(serviceSite, userLogin, userPassword);
            await Login(result, userPassword);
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
            await Logout();
            await Utils.DisplayInfo(AppRes.UserLoggedOut);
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

    [RelayCommand]
    public async Task CopyDataWedgeProfile()
    {
        // The confirmation is shown whenever CopyFile returns without throwing.
        dataWedgeService.CopyFile();
        await Utils.DisplayInfo(AppRes.DataWedgeProfileCreated);
    }

    public string ServiceSite 
    { 
        get => serviceSite; 
        set 
        { 
            serviceSite = value;
            OnPropertyChanged(nameof(ServiceSite));
        } 
    }
    public string UserLogin 
    { 
        get => userLogin; 
        set 
        { 
            userLogin = value; 
            OnPropertyChanged(nameof(UserLogin));
        } 
    }
    public string UserPassword 
    { 
        get => userPassword; 
        set 
        {
            userPassword = value;
            OnPropertyChanged(nameof(UserPassword));
        } 
    }
    /// <summary>
    /// Static and read straight from settings, so it shows the stored state rather than this
    /// instance's IsUserLogged.
    /// </summary>
    public static bool IsUserEmpty
    {
        get
        {
            return string.IsNullOrEmpty(Code.Settings.UserID);
        }
    }

    public string Version
    {
        get
        {
            return $"{AppRes.AppVersion} {Microsoft.Maui.ApplicationModel.AppInfo.Current.Version.Major}.{Microsoft.Maui.ApplicationModel.AppInfo.Current.Version.Minor}.{Microsoft.Maui.ApplicationModel.AppInfo.Current.Version.Build}";
        }
    }

    public string NotificationID
    {
        get { return Code.Settings.CMToken; }
    }

    public string NotificationCheck
    {
        get
        {
            // A null or empty token gives NotificationEmpty.
            if (!string.IsNullOrEmpty(Code.Settings.CMToken))
            {
                return AppRes.NotificationOK;
            }
            else return AppRes.NotificationEmpty;
        }
    }
    public bool IsUserLogged { get; private set; }
    public bool DoPasswordChange { get; }
}

using System.Collections.ObjectModel;
using System.Globalization;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using Lantano.PELREVO.Mobile.Code;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Resources;
using Lantano.PELREVO.Mobile.Services;
using Lantano.PELREVO.Mobile.Views;

namespace Lantano.PELREVO.Mobile
{
    /// <summary>
    /// State shared by the whole app: the scans made since the start, the values handed to popups
    /// and the popup options.
    /// </summary>
    public static class Global
    {
        /// <summary>
        /// Every scan since the app started, newest first; the scanning screens restore from it.
        /// </summary>
        public static ObservableCollection<ScanBarCode> ScannedCodes { get; } = new();

        public static Dictionary<string, object> PopupDictionary { get; } = new();

        public static PopupOptions DefaultPopupOptions { get; } = new PopupOptions { CanBeDismissedByTappingOutsideOfPopup = false };

        public static PopupOptions DismisablePopupOptions { get; } = new PopupOptions { CanBeDismissedByTappingOutsideOfPopup = true };

        public static async Task ShowMessage(string message, int seconds = 2)
        {
            var duration = seconds > 2 ? ToastDuration.Long : ToastDuration.Short;
            await Toast.Make(message, duration).Show();
        }

        /// <summary>
        /// The device's beep. The console stand-in for the device has no sound, so the beep is a line
        /// on its output.
        /// </summary>
        public static Task ErrorBeep()
        {
            Console.WriteLine("* beep (error)");
            return Task.CompletedTask;
        }

        public static Task OKBeep()
        {
            Console.WriteLine("* beep (OK)");
            return Task.CompletedTask;
        }

        public static DateTime GetCurrentDateTime() => DateTime.Now;

        /// <summary>
        /// Makes the user's language the app's culture and stores its name in UserCultureInfo.
        /// </summary>
        public static void SetCultureInfo()
        {
            var culture = new CultureInfo(Settings.UserLangCode);
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            CultureInfo.CurrentCulture = culture;
            CultureInfo.CurrentUICulture = culture;
            Settings.UserCultureInfo = culture.Name;
        }

        /// <summary>
        /// A locked user, or one who logged in before the last forced logout, is logged out and
        /// sent to the login page; the exception stops the caller's load there.
        /// </summary>
        public static async Task CheckIfUserIsLocked()
        {
            var api = Resolver.Resolve<IKCCLRestApiClient>();
            DateTime.TryParseExact(Settings.LastLoginTime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var lastLogin);
            if (!await api.CheckIfUserIsLocked() && !(await api.GetLastForcedLogoutDate() > lastLogin))
                return;

            Settings.BaseAuthUser = null;
            Settings.UserID = null;
            Settings.UserLogin = null;
            Settings.UserName = null;
            Settings.UserLangID = null;
            Settings.UserLangCode = null;
            api.RefreshUserData();

            await Resolver.Resolve<INavigationService>().CloseAllAndShowPage<LoginPage>();
            throw new Exception(AppRes.UserLoggedOut);
        }
    }
}

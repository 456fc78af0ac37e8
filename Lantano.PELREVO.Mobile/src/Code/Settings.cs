/*
 * Keeps the app's settings in MAUI Preferences, with one string key per property; each getter
 * falls back to a fixed default when nothing is stored under its key. Other code reads and writes
 * these properties directly: Global.SetCultureInfo builds the culture from UserLangCode and writes
 * UserCultureInfo, Global.CheckIfUserIsLocked compares LastLoginTime with the last forced logout,
 * and MainMenu reads UserIsForeman.
 */
using Microsoft.Maui.Storage;

namespace Lantano.PELREVO.Mobile.Code
{
    /// <summary>
    /// The app's settings, each read from and written to Preferences on every access.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// These strings are the stored keys; changing one leaves values saved under the old key
        /// unread, so the getter returns its default instead.
        /// </summary>
        private const string keyServiceSiteRest = "service_site_rest";
        private const string keyBaseAuthUser = "base_auth_user";
        private const string keyBaseAuthPass = "base_auth_pass";
        private const string keyUserID = "user_id";
        private const string keyUserLogin = "user_login";
        private const string keyUserName = "user_name";
        private const string keyUserLangID = "user_language_id";
        private const string keyUserLangCode = "user_language_code";
        private const string keyUserCultureInfo = "user_culture_info";
        private const string keyUserIsForeman = "user_is_foreman";
        private const string keyLastLoginTime = "last_login_time";
        private const string keyCMToken = "cm_token";
        private const string keyCMTokenOld = "cm_token_old";
        private const string keyDataWedgeImportFolder = "datawedge_import_folder";

        public static string ServiceSiteRest
        {
            // The default applies only while no value is stored, so once a value has been set it
            // wins from then on.
            get { return Preferences.Default.Get(keyServiceSiteRest, "https://app-server.example/Mobile"); }
            set { Preferences.Default.Set(keyServiceSiteRest, value); }
        }

        public static string BaseAuthUser
        {
            get { return Preferences.Default.Get(keyBaseAuthUser, "BASE_AUTH_USER_PLACEHOLDER"); }
            set { Preferences.Default.Set(keyBaseAuthUser, value); }
        }

        public static string BaseAuthPass
        {
            get { return Preferences.Default.Get(keyBaseAuthPass, "BASE_AUTH_PASS_PLACEHOLDER"); }
            set { Preferences.Default.Set(keyBaseAuthPass, value); }
        }

        public static string UserID
        {
            // When no user ID has been stored, the getter gives an empty string, not null.
            get { return Preferences.Default.Get(keyUserID, string.Empty); }
            set { Preferences.Default.Set(keyUserID, value); }
        }

        public static string UserLogin
        {
            get { return Preferences.Default.Get(keyUserLogin, string.Empty); }
            set { Preferences.Default.Set(keyUserLogin, value); }
        }

        public static string UserName
        {
            get { return Preferences.Default.Get(keyUserName, string.Empty); }
            set { Preferences.Default.Set(keyUserName, value); }
        }

        public static string UserLangID
        {
            // Stored as a string, so the default is the text "1" rather than a number.
            get { return Preferences.Default.Get(keyUserLangID, "1"); }
            set { Preferences.Default.Set(keyUserLangID, value); }
        }

        /// <summary>
        /// The language code the server gives the user ("en"); Global.SetCultureInfo turns it into
        /// the app's culture.
        /// </summary>
        public static string UserLangCode
        {
            // Global.SetCultureInfo passes this to new CultureInfo, so with nothing stored the app
            // runs in the "en" culture.
            get { return Preferences.Default.Get(keyUserLangCode, "en"); }
            set { Preferences.Default.Set(keyUserLangCode, value); }
        }

        /// <summary>
        /// The name of the culture last set by Global.SetCultureInfo.
        /// </summary>
        public static string UserCultureInfo
        {
            get { return Preferences.Default.Get(keyUserCultureInfo, string.Empty); }
            set { Preferences.Default.Set(keyUserCultureInfo, value); }
        }

        public static bool UserIsForeman
        {
            // False when unset, so MainMenu hides the foreman group until a true value is stored.
            get { return Preferences.Default.Get(keyUserIsForeman, false); }
            set { Preferences.Default.Set(keyUserIsForeman, value); }
        }

        /// <summary>
        /// Local time of the last login as "yyyy-MM-dd HH:mm:ss".
        /// </summary>
        public static string LastLoginTime
        {
            // Global.CheckIfUserIsLocked parses this with TryParseExact; an empty or badly formed
            // value parses as DateTime.MinValue, so any forced logout date later than that logs
            // the user out.
            get { return Preferences.Default.Get(keyLastLoginTime, string.Empty); }
            set { Preferences.Default.Set(keyLastLoginTime, value); }
        }

        public static string CMToken
        {
            get { return Preferences.Default.Get(keyCMToken, string.Empty); }
            set { Preferences.Default.Set(keyCMToken, value); }
        }

        public static string CMTokenOld
        {
            get { return Preferences.Default.Get(keyCMTokenOld, string.Empty); }
            set { Preferences.Default.Set(keyCMTokenOld, value); }
        }

        /// <summary>
        /// The folder DataWedge imports profiles from; DataWedgeService.CopyFile writes the app's
        /// profile there.
        /// </summary>
        public static string DataWedgeImportFolder
        {
            // Read on every access, so a newly set folder takes effect on the next call that asks
            // for it.
            get { return Preferences.Default.Get(keyDataWedgeImportFolder, "/enterprise/device/settings/datawedge/autoimport"); }
            set { Preferences.Default.Set(keyDataWedgeImportFolder, value); }
        }
    }
}

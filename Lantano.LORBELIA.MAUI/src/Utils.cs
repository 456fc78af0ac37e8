using System.Globalization;
using Lantano.LORBELIA.MAUI.Services;

namespace Lantano.LORBELIA.MAUI
{
    public static class Utils
    {
        /// <summary>The page on top: the last popup or modal page, else the last pushed page.</summary>
        private static Page CurrentPage
        {
            get
            {
                var root = Application.Current.Windows[0].Page;
                return root.Navigation.ModalStack.LastOrDefault()
                    ?? root.Navigation.NavigationStack.LastOrDefault()
                    ?? root;
            }
        }

        private static Task OnMainThread(Func<Task> action) => MainThread.InvokeOnMainThreadAsync(action);

        public static Task DisplayError(string message, string title = null)
            => OnMainThread(() => CurrentPage.DisplayAlertAsync(title ?? "Error", message, "OK"));

        public static Task DisplayInfo(string message)
            => OnMainThread(() => CurrentPage.DisplayAlertAsync("Information", message, "OK"));

        public static Task DisplayAlert(string message)
            => OnMainThread(() => CurrentPage.DisplayAlertAsync("Warning", message, "OK"));

        public static Task<bool> DisplayQuestion(string message)
            => MainThread.InvokeOnMainThreadAsync(() => CurrentPage.DisplayAlertAsync("Question", message, "Yes", "No"));

        public static T FindResource<T>(string key)
        {
            if (Application.Current.Resources.TryGetValue(key, out var value) && value is T typed)
                return typed;
            return default;
        }

        // SQL literals for the commands that the server sends and the app fills in.
        public static string FormatString(string value)
            => value == null ? "NULL" : "'" + value.Replace("'", "''") + "'";

        public static string FormatNumber(double? value)
            => value == null ? "NULL" : value.Value.ToString(CultureInfo.InvariantCulture);

        public static string FormatDateTime(DateTime? value)
            => value == null ? "NULL" : "'" + value.Value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";

        /// <summary>
        /// Called by the push service with a new token; the old one is kept so the server can
        /// replace it, and a logged-in user has it replaced at once.
        /// </summary>
        public static async void NotificationRefreshToken(string token)
        {
            Settings.CMTokenOld = Settings.CMToken;
            Settings.CMToken = token;
            if (string.IsNullOrEmpty(Settings.UserID))
                return;
            try
            {
                await Resolver.Resolve<IFABSRestApiClient>().NotificationRefreshToken();
            }
            catch
            {
                // The menu registers the token again when the server lacks it.
            }
        }
    }
}

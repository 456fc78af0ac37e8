using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.Messaging;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Services;
using Lantano.LORBELIA.MAUI.Views;

namespace Lantano.LORBELIA.MAUI
{
    /// <summary>
    /// State shared by the whole app: values handed to popups, the background tasks, the local copies
    /// of DMS files and the quality-check commands sent by the server.
    /// </summary>
    public static class Global
    {
        public static Dictionary<string, object> PopupDictionary { get; } = new();

        public static ObservableCollection<BTBackgroundTask> BackgroundTaskList { get; } = CreateBackgroundTaskList();

        public static List<DMSFileShort> DMSFiles { get; } = new();

        public static ObservableCollection<TMQualityCheckSQL> QualityCheckSQLList { get; } = new();

        public static PopupOptions DefaultPopupOptions { get; } = new PopupOptions { CanBeDismissedByTappingOutsideOfPopup = false };

        public static PopupOptions DismisablePopupOptions { get; } = new PopupOptions { CanBeDismissedByTappingOutsideOfPopup = true };

        private static int? jpgQuality;

        /// <summary>The JPG quality that the server requires (GetRequiredJPGQuality), asked once.</summary>
        public static int JPGQuality() => jpgQuality ??= Task.Run(() => Resolver.Resolve<IFABSRestApiClient>().GetRequiredJPGQuality()).GetAwaiter().GetResult();

        /// <summary>
        /// The icon of the pages' background-task button: none without tasks, an error sign when a
        /// task failed, pending while tasks wait or run, approved when all are done.
        /// </summary>
        public static string GetBackTaskIcon()
        {
            if (BackgroundTaskList.Count == 0)
                return null;
            if (BackgroundTaskList.Any(x => x.Status == BackgroundTaskStatus.Error || x.Status == BackgroundTaskStatus.Paused))
                return "rejected.png";
            if (BackgroundTaskList.Any(x => x.Status != BackgroundTaskStatus.Finished))
                return "pending.png";
            return "approved.png";
        }

        /// <summary>
        /// A new task starts the platform's background processing; every change updates the icon.
        /// </summary>
        private static ObservableCollection<BTBackgroundTask> CreateBackgroundTaskList()
        {
            var list = new ObservableCollection<BTBackgroundTask>();
            list.CollectionChanged += (s, e) =>
            {
                WeakReferenceMessenger.Default.Send(new IconMessage(GetBackTaskIcon()));
                if (e.NewItems?.Count > 0)
                    WeakReferenceMessenger.Default.Send(new StartBackgroundTaskMessage());
            };
            return list;
        }

        /// <summary>
        /// A locked user is logged out and sent to the login page; the exception stops the caller's
        /// load there.
        /// </summary>
        public static async Task CheckIfUserIsLocked()
        {
            var api = Resolver.Resolve<IFABSRestApiClient>();
            if (!await api.CheckIfUserIsLocked())
                return;

            Settings.UserID = null;
            Settings.UserLogin = null;
            Settings.UserName = null;
            Settings.UserLang = null;
            Settings.UserLangID = null;
            BackgroundTaskList.Clear();
            DMSFiles.Clear();

            await Resolver.Resolve<INavigationService>().CloseAllAndShowPage<LoginPage>();
            throw new Exception("The user is locked.");
        }

        public static async Task ShowMessage(string message, int seconds = 2)
        {
            var duration = seconds > 2 ? ToastDuration.Long : ToastDuration.Short;
            await Toast.Make(message, duration).Show();
        }
    }
}

/*
 * Hosts the MAUI app on Android and wires up its platform services. At creation it tints the
 * system bars and subscribes to messenger messages that start or stop BackgroundTaskService. It
 * also registers the notification channel and, on Android 13+, asks for notification permission
 * when Play Services are present. The static Instance lets CheckPermission run a callback either
 * at once or after the user grants a runtime permission. The callback is parked in
 * doPermissionGranted and run from OnRequestPermissionsResult.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Maui.Core.Platform;
using Android.Content;
using Android.Graphics;
using Microsoft.Maui.Graphics.Platform;
using Firebase.Messaging;
using Microsoft.Maui.ApplicationModel;
using AndroidX.Core.View;
using AndroidX.Core.App;
using Android;
using AndroidX.Core.Content;
using Android.Gms.Common;

namespace Lantano.LORBELIA.MAUI
{
    [Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
    public class MainActivity : MauiAppCompatActivity
    {
        /// <summary>
        /// Request code used for both permission requests in this class; OnRequestPermissionsResult
        /// matches on it to recognise their answers.
        /// </summary>
        internal const int RequestPermissionId = 1977;

        /// <summary>
        /// Set by the constructor so static helpers can reach the current activity; the finalizer
        /// clears it when it still refers to that instance.
        /// </summary>
        static MainActivity instance;
        public static MainActivity Instance => instance;

        /// <summary>
        /// Callback stored by CheckPermission while a permission dialog is pending, run when the
        /// grant arrives.
        /// </summary>
        Action doPermissionGranted;

        public MainActivity()
        {
            instance = this;
        }

        ~MainActivity()
        {
            if (ReferenceEquals(instance, this))
                instance = null;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The MAUI color resource is converted to an ARGB int so the same Android color can be
            // applied to both system bars.
            var brush = Utils.FindResource<Microsoft.Maui.Graphics.Color>("LightSeventhColor");
            var color = new Android.Graphics.Color(brush.ToInt());
            Window.SetNavigationBarColor(color);
            Window.SetStatusBarColor(color);

            // WeakReferenceMessenger holds this activity weakly as the recipient, so these
            // registrations do not by themselves keep it alive.
            WeakReferenceMessenger.Default.Register<MainActivity, StartBackgroundTaskMessage>(this, HandleStartBackgroundTaskMessage);
            WeakReferenceMessenger.Default.Register<MainActivity, StopBackgroundTaskMessage>(this, HandleStopBackgroundTaskMessage);

            FCMService.CreateNotificationChannel(this);

            // POST_NOTIFICATIONS is a runtime permission only from API 33. The Play Services check
            // runs first, so a device without it shows its message and no request is made.
            if (IsPlayServicesAvailable() && OperatingSystem.IsAndroidVersionAtLeast(33))
            {
                const string permission = Manifest.Permission.PostNotifications;
                if (PackageManager.CheckPermission(permission, Android.App.Application.Context.PackageName) != Permission.Granted)
                {
                    RequestPermissions(new[] { permission }, RequestPermissionId);
                }
            }
        }

        private void HandleStartBackgroundTaskMessage(object recipient, StartBackgroundTaskMessage message)
        {
            var serviceIntent = new Intent(this, typeof(BackgroundTaskService));
            StartService(serviceIntent);
        }

        private void HandleStopBackgroundTaskMessage(object recipient, StopBackgroundTaskMessage message)
        {
            var serviceIntent = new Intent(this, typeof(BackgroundTaskService));
            StopService(serviceIntent);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            // Only a single-permission result that was granted runs the stored callback. A denial,
            // another request code, or a multi-permission result falls through to the base
            // handler.
            if (requestCode == RequestPermissionId && doPermissionGranted != null && grantResults.Length == 1 && grantResults[0] == Permission.Granted)
            {
                doPermissionGranted.Invoke();
                return;
            }
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// An empty name or a null callback does nothing. Below API 33, or when the permission is
        /// already granted, the callback runs at once. Otherwise the activity asks the user, and
        /// the callback runs only if the grant comes back.
        /// </summary>
        internal static void CheckPermission(string permissionName, Action doPermissionGranted)
        {
            if (string.IsNullOrEmpty(permissionName) || doPermissionGranted == null)
                return;

            if (OperatingSystem.IsAndroidVersionAtLeast(33))
            {
                var context = Android.App.Application.Context;
                if (context.PackageManager.CheckPermission(permissionName, context.PackageName) != Permission.Granted)
                {
                    Instance.doPermissionGranted = doPermissionGranted;
                    Instance.RequestPermissions([permissionName], RequestPermissionId);
                    return;
                }
            }
            
            doPermissionGranted.Invoke();
        }

        public bool IsPlayServicesAvailable()
        {
            int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (resultCode != ConnectionResult.Success)
            {
                string msg = GoogleApiAvailability.Instance.IsUserResolvableError(resultCode)
                    ? GoogleApiAvailability.Instance.GetErrorString(resultCode)
                    : "This device does not support Cloud Notification.";

                // The async lambda starts without being awaited, so the dialog is shown after this
                // method has already returned false.
                new Action(async () =>
                {
                    await Utils.DisplayInfo(msg);
                })();

                return false;
            }
            else
                return true;
        }
    }
}

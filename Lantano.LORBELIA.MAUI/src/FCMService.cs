/*
 * Receives Firebase Cloud Messaging events on Android. Token refreshes are handed to Utils.
 * Incoming messages that carry a notification payload become a local notification that opens
 * DummyActivity, with the message data as intent extras. Notifications are posted on CHANNEL_ID,
 * which CreateNotificationChannel registers on Android 8.0 and later; MainActivity.OnCreate calls
 * it at start-up.
 */
using System.Collections.Generic;
using Firebase.Messaging;
using AndroidX.Core.App;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Util;
using Android.Graphics;

namespace Lantano.LORBELIA.MAUI
{
    /// <summary>
    /// Exported = false keeps other apps from starting the service, while the intent filter lets
    /// Firebase deliver MESSAGING_EVENT intents to it.
    /// </summary>
    [Service(Exported = false)]
    [IntentFilter(["com.google.firebase.MESSAGING_EVENT"])]
    public class FCMService : FirebaseMessagingService
    {
        const string TAG = "FCMService";
        /// <summary>
        /// The builder in SendNotification and the channel created in CreateNotificationChannel
        /// must use this same ID, or the notification has no matching channel on Android 8.0+.
        /// </summary>
        internal static readonly string CHANNEL_ID = "lorbelia_notification_channel";

        public override void OnNewToken(string token)
        {
            // Called when Firebase issues or rotates the registration token, which is passed on
            // before it is logged.
            Utils.NotificationRefreshToken(token);
            Log.Debug(TAG, $"New token: {token}");
        }

        /// <summary>
        /// Data-only messages have no notification payload, so GetNotification returns null and no
        /// notification is posted for them.
        /// </summary>
        public override void OnMessageReceived(RemoteMessage message)
        {
            var notification = message.GetNotification();
            if (notification == null) return;
            Log.Debug(TAG, $"Notification Message From {message.From} Title '{notification.Title}' Body '{notification.Body}'");

            SendNotification(notification.Title, notification.Body, message.Data);
        }

        void SendNotification(string messageTitle, string messageBody, IDictionary<string, string>? data)
        {
            var intent = new Intent(this, typeof(DummyActivity));
            // Each data entry becomes a string extra, so the activity launched from the
            // notification can read the message payload.
            foreach (var key in data.Keys)
            {
                intent.PutExtra(key, data[key]);
            }
            // The ID is fixed, so a new notification replaces one still on screen. UpdateCurrent
            // reuses the PendingIntent with the same request code and swaps in the latest
            // message's extras. OneShot lets it be sent once.
            var notifId = 77;
            var pendingIntent = PendingIntent.GetActivity(this, notifId, intent, PendingIntentFlags.OneShot | PendingIntentFlags.Immutable | PendingIntentFlags.UpdateCurrent);

            var notification = new NotificationCompat.Builder(this, CHANNEL_ID)
                .SetContentIntent(pendingIntent)
                .SetSmallIcon(Resource.Drawable.notification_icon_white)
                .SetContentTitle(messageTitle)
                .SetContentText(messageBody)
                .SetAutoCancel(true)
                .Build();

            var notificationManager = NotificationManagerCompat.From(this);
            notificationManager.Notify(notifId, notification);
        }

        internal static void CreateNotificationChannel(Context context)
        {
            // Notification channels exist only from API 26 (O); older versions post notifications
            // without one.
            if (Build.VERSION.SdkInt < BuildVersionCodes.O) return;

            var channel = new NotificationChannel(CHANNEL_ID, "LORBELIA Notifications", NotificationImportance.Default)
            {
                Description = "Show Cloud Messages from LORBELIA"
            };

            var notificationManager = NotificationManager.FromContext(context);
            // Calling this again with the same ID does not create a second channel.
            notificationManager.CreateNotificationChannel(channel);
        }
    }
}

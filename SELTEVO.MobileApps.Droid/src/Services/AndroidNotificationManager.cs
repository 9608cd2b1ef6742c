/*
 * Shows local notifications on Android through one channel created at construction. Each
 * SendNotification builds an intent back to MainActivity carrying the action, account number and
 * count. It wraps that intent in a pending intent with a fresh request code and posts a
 * notification that opens it when tapped.
 */
using Android.App;
using Android.Content;
using AndroidX.Core.App;
using SELTEVO.MobileApps.Services;

namespace SELTEVO.MobileApps.Droid.Services
{
    public class AndroidNotificationManager : INotificationManager
    {
        const string channelId = "default";
        const string channelName = "Мой дом";

        /// <summary>
        /// Static and shared by all instances. Each notification takes the next number as both its
        /// id and its pending-intent request code, so notifications do not replace one another. The
        /// counter restarts at 0 with the process and is not locked.
        /// </summary>
        static int messageId = 0;

        readonly Context context;
        readonly NotificationManagerCompat manager;

        public AndroidNotificationManager(Context context)
        {
            this.context = context;
            manager = NotificationManagerCompat.From(context);
            manager.CreateNotificationChannel(new NotificationChannel(channelId, channelName, NotificationImportance.Default));
        }

        public bool HasPermission => manager.AreNotificationsEnabled();

        /// <summary>
        /// A tap opens MainActivity with the action, account number and unseen count in the intent.
        /// </summary>
        public void SendNotification(int count, string title, string message, string action, int occId)
        {
            var intent = new Intent(context, typeof(MainActivity))
                .PutExtra(Constants.NotificationAction, action)
                .PutExtra(Constants.OccId, occId)
                .PutExtra(Constants.NewPushMessageCount, count)
                .AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            var id = messageId++;
            // A distinct request code per notification keeps the extras apart; with a shared code,
            // UpdateCurrent would overwrite the extras of an earlier pending intent.
            var pendingIntent = PendingIntent.GetActivity(context, id, intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);
            manager.Notify(id, Builder(title, message)
                .SetNumber(count)
                .SetAutoCancel(true)
                .SetContentIntent(pendingIntent)
                .Build());
        }

        public void CancelAll() => manager.CancelAll();

        NotificationCompat.Builder Builder(string title, string message) =>
            new NotificationCompat.Builder(context, channelId)
                .SetContentTitle(title)
                .SetContentText(message);
    }
}

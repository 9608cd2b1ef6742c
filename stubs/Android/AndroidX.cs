// Stand-in for AndroidX's AndroidX.AppCompat.App, AndroidX.Core.App, AndroidX.Core.Content,
// AndroidX.Core.OS and AndroidX.Core.Hardware.Fingerprint namespaces, for running the app without
// Android. The host reads the posted notifications and answers fingerprint scans through the static
// members of NotificationManagerCompat and FingerprintManagerCompat.
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Javax.Crypto;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Activity
    {
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        // Every permission the app declares is granted on the stand-in phone.
        public static Permission CheckSelfPermission(Context context, string permission) => Permission.Granted;
    }
}

namespace AndroidX.Core.OS
{
    public class CancellationSignal : Java.Lang.Object
    {
        public bool IsCanceled { get; private set; }

        public void Cancel() => IsCanceled = true;
    }
}

namespace AndroidX.Core.App
{
    public class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            readonly string channelId;
            string title, text;
            int number;
            bool autoCancel;
            PendingIntent contentIntent;

            public Builder(Context context, string channelId)
            {
                this.channelId = channelId;
            }

            public Builder SetContentTitle(string title)
            {
                this.title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                this.text = text;
                return this;
            }

            /// <summary>
            /// The icon is ignored, so the built notification carries none, whereas AndroidX sets
            /// it on the notification.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;

            public Builder SetAutoCancel(bool autoCancel)
            {
                this.autoCancel = autoCancel;
                return this;
            }

            public Builder SetNumber(int number)
            {
                this.number = number;
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                contentIntent = intent;
                return this;
            }

            public Notification Build() => new Notification
            {
                ChannelId = channelId,
                Title = title,
                Text = text,
                Number = number,
                AutoCancel = autoCancel,
                ContentIntent = contentIntent,
            };
        }
    }

    public sealed class NotificationManagerCompat : Java.Lang.Object
    {
        static readonly SortedDictionary<int, Notification> posted = new SortedDictionary<int, Notification>();

        NotificationManagerCompat()
        {
        }

        /// <summary>The notifications now in the status bar, by id.</summary>
        public static IReadOnlyDictionary<int, Notification> Posted
        {
            get
            {
                lock (posted)
                    return new SortedDictionary<int, Notification>(posted);
            }
        }

        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();

        /// <summary>
        /// Always true here, whereas AndroidX reports whether the user has turned off the app's
        /// notifications.
        /// </summary>
        public bool AreNotificationsEnabled() => true;

        /// <summary>
        /// Does nothing here, whereas on Android 8 and later AndroidX registers the channel with
        /// the system.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel)
        {
        }

        public void Notify(int id, Notification notification)
        {
            lock (posted)
                posted[id] = notification;
        }

        public void Cancel(int id)
        {
            lock (posted)
                posted.Remove(id);
        }

        public void CancelAll()
        {
            lock (posted)
                posted.Clear();
        }
    }
}

namespace AndroidX.Core.Hardware.Fingerprint
{
    public sealed class FingerprintManagerCompat : Java.Lang.Object
    {
        static readonly object gate = new object();
        static Scan pending;

        /// <summary>Whether the phone has a fingerprint sensor.</summary>
        public static bool HardwareDetected { get; set; } = true;

        /// <summary>Whether at least one finger is enrolled.</summary>
        public static bool EnrolledFingerprints { get; set; } = true;

        FingerprintManagerCompat()
        {
        }

        public static FingerprintManagerCompat From(Context context) => new FingerprintManagerCompat();

        public bool IsHardwareDetected => HardwareDetected;

        public bool HasEnrolledFingerprints => EnrolledFingerprints;

        /// <summary>
        /// The flags and the handler are ignored, and no sensor is used. The scan only waits for
        /// the host to call Answer, and a new call replaces any scan still waiting.
        /// </summary>
        public void Authenticate(CryptoObject crypto, int flags, AndroidX.Core.OS.CancellationSignal cancel, AuthenticationCallback callback, Handler handler)
        {
            lock (gate)
                pending = new Scan(crypto, cancel, callback);
        }

        /// <summary>
        /// A finger on the sensor: reports to the waiting scan whether it was recognised. A
        /// recognised finger ends the scan; a failed one leaves it waiting. Returns false when no
        /// scan is waiting (none started, or it was cancelled or has succeeded).
        /// </summary>
        public static bool Answer(bool recognised)
        {
            Scan scan;
            lock (gate)
            {
                scan = pending;
                if (scan == null)
                    return false;
                if (recognised || scan.Cancel.IsCanceled)
                    pending = null;
                if (scan.Cancel.IsCanceled)
                    return false;
            }
            if (recognised)
                scan.Callback.OnAuthenticationSucceeded(new AuthenticationResult(scan.Crypto));
            else
                scan.Callback.OnAuthenticationFailed();
            return true;
        }

        sealed class Scan
        {
            public readonly CryptoObject Crypto;
            public readonly AndroidX.Core.OS.CancellationSignal Cancel;
            public readonly AuthenticationCallback Callback;

            public Scan(CryptoObject crypto, AndroidX.Core.OS.CancellationSignal cancel, AuthenticationCallback callback)
            {
                Crypto = crypto;
                Cancel = cancel ?? new AndroidX.Core.OS.CancellationSignal();
                Callback = callback;
            }
        }

        public sealed class CryptoObject : Java.Lang.Object
        {
            public CryptoObject(Cipher cipher)
            {
                Cipher = cipher;
            }

            public Cipher Cipher { get; }
        }

        public sealed class AuthenticationResult : Java.Lang.Object
        {
            public AuthenticationResult(CryptoObject crypto)
            {
                CryptoObject = crypto;
            }

            public CryptoObject CryptoObject { get; }
        }

        /// <summary>
        /// Only success and failure exist here, whereas AndroidX's callback also has
        /// OnAuthenticationError and OnAuthenticationHelp.
        /// </summary>
        public abstract class AuthenticationCallback : Java.Lang.Object
        {
            public virtual void OnAuthenticationSucceeded(AuthenticationResult result)
            {
            }

            public virtual void OnAuthenticationFailed()
            {
            }
        }
    }
}

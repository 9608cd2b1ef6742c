// Stand-in for Android's Android.Content, Android.Content.PM and Android.Content.Res namespaces, for
// running the app without Android. Broadcast receivers are kept for the whole process, as the system
// keeps them, until the context that registered them is destroyed; SendBroadcast hands an intent to every receiver whose filter has its action.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.App.Job;
using Android.Content.PM;
using Android.Content.Res;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string KeyguardService = "keyguard";
        public const string JobSchedulerService = "jobscheduler";

        static readonly List<(BroadcastReceiver Receiver, IntentFilter Filter, Context Owner)> receivers = new List<(BroadcastReceiver, IntentFilter, Context)>();
        static readonly Resources resources = new Resources();
        static readonly PackageManager packageManager = new PackageManager();
        static readonly ContentResolver contentResolver = new ContentResolver();

        public virtual Resources Resources => resources;

        public virtual PackageManager PackageManager => packageManager;

        public virtual ContentResolver ContentResolver => contentResolver;

        /// <summary>
        /// Derived from the lowercased namespace of the context's type, whereas Android returns the
        /// package name from the app manifest.
        /// </summary>
        public virtual string PackageName => GetType().Namespace?.ToLowerInvariant();

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            // Each call gives a new KeyguardManager, and every name but these two gives null,
            // while Android also serves notification, alarm and other system services.
            switch (name)
            {
                case KeyguardService:
                    return new KeyguardManager();
                case JobSchedulerService:
                    return JobScheduler.Instance;
                default:
                    return null;
            }
        }

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (receivers)
                receivers.Add((receiver, filter, this));
            return null;
        }

        /// <summary>
        /// A destroyed activity's receivers go, as Android unregisters a leaked receiver.
        /// </summary>
        internal void DropReceivers()
        {
            lock (receivers)
                receivers.RemoveAll(r => r.Owner == this);
        }

        /// <summary>
        /// Receivers run at once on the calling thread, before SendBroadcast returns, whereas
        /// Android delivers broadcasts asynchronously on the main thread.
        /// </summary>
        public virtual void SendBroadcast(Intent intent)
        {
            List<BroadcastReceiver> targets;
            lock (receivers)
                targets = receivers.Where(r => r.Filter.HasAction(intent.Action)).Select(r => r.Receiver).ToList();
            foreach (var receiver in targets)
                receiver.OnReceive(this, intent);
        }
    }

    public class ContextWrapper : Context
    {
    }

    public class ContentResolver : Java.Lang.Object
    {
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x4000000,
        NewTask = 0x10000000,
        SingleTop = 0x20000000,
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionScreenOff = "android.intent.action.SCREEN_OFF";
        public const string ActionScreenOn = "android.intent.action.SCREEN_ON";
        public const string ActionUserPresent = "android.intent.action.USER_PRESENT";

        readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(Context packageContext, Type type)
        {
        }

        public string Action { get; set; }

        public ActivityFlags Flags { get; set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, int value)
        {
            extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name) => extras.TryGetValue(name, out var value) ? value as string : null;

        public int GetIntExtra(string name, int defaultValue) => extras.TryGetValue(name, out var value) && value is int i ? i : defaultValue;
    }

    public class IntentFilter : Java.Lang.Object
    {
        readonly List<string> actions = new List<string>();

        public IntentFilter()
        {
        }

        public IntentFilter(string action)
        {
            AddAction(action);
        }

        public void AddAction(string action) => actions.Add(action);

        public bool HasAction(string action) => actions.Contains(action);
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context context, Java.Lang.Class cls)
        {
            PackageName = context.PackageName;
            Class = cls;
        }

        internal Java.Lang.Class Class { get; }

        public string PackageName { get; }

        public string ClassName => Class.Name;
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenLayout = 0x100,
        UiMode = 0x200,
        ScreenSize = 0x400,
        SmallestScreenSize = 0x800,
    }

    [Flags]
    public enum PackageInfoFlags
    {
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        /// <summary>The versionName of the installed app (the manifest's android:versionName).</summary>
        public static string AppVersionName { get; set; } = "1.0";

        /// <summary>
        /// Returns AppVersionName for any package name and ignores the flags, whereas Android
        /// throws NameNotFoundException for a package that is not installed.
        /// </summary>
        public virtual PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) =>
            new PackageInfo { VersionName = AppVersionName };
    }
}

namespace Android.Content.Res
{
    /// <summary>The device configuration handed to OnConfigurationChanged.</summary>
    public class Configuration : Java.Lang.Object
    {
    }

    public class Resources : Java.Lang.Object
    {
        // Density of the stand-in phone (1080x2340 px, 420 dpi).
        const float Density = 2.625f;

        // System dimensions, in dp: (name, type, package) -> value.
        static readonly List<(string Name, string Type, string Package, float Dp)> dimens = new List<(string, string, string, float)>
        {
            ("status_bar_height", "dimen", "android", 24),
        };

        const int FirstId = 0x01050000;

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            var index = dimens.FindIndex(d => d.Name == name && d.Type == defType && d.Package == defPackage);
            return index < 0 ? 0 : FirstId + index;
        }

        public int GetDimensionPixelSize(int id)
        {
            var index = id - FirstId;
            // An unknown id throws ArgumentException here, where Android throws
            // Resources.NotFoundException.
            if (index < 0 || index >= dimens.Count)
                throw new ArgumentException("Resource ID #0x" + id.ToString("x") + " not found", nameof(id));
            return (int)(dimens[index].Dp * Density + 0.5f);
        }
    }
}

// Stand-in for Android's Android (Manifest), Android.OS, Android.Provider, Android.Runtime, Android.Views
// and Android.Graphics namespaces, for running the app without Android.
using System;
using System.Security.Cryptography;
using System.Text;
using Android.Content;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string UseFingerprint = "android.permission.USE_FINGERPRINT";
        }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }

    public class Handler : Java.Lang.Object
    {
    }

    public enum BuildVersionCodes
    {
        M = 23,
        N = 24,
        O = 26,
        P = 28,
        Q = 29,
        R = 30,
        S = 31,
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed at S (31), whereas Android reports the API level of the running device.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.S;
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            // The phone's Android id: 16 hex digits that stay the same for this machine and user.
            static readonly string androidId = Convert.ToHexString(
                SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName)), 0, 8).ToLowerInvariant();

            /// <summary>
            /// Any name but AndroidId gives null here, while Android returns the stored value of
            /// that setting.
            /// </summary>
            public static string GetString(ContentResolver resolver, string name) => name == AndroidId ? androidId : null;
        }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        // Resource ids are constants here; there is nothing to update.
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Views
{
    public class Window : Java.Lang.Object
    {
        public virtual int StatusBarColor { get; set; }

        public virtual void SetStatusBarColor(Graphics.Color color) => StatusBarColor = color.ToArgb();
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        public Color(byte r, byte g, byte b, byte a)
        {
            argb = a << 24 | r << 16 | g << 8 | b;
        }

        public byte A => (byte)(argb >> 24);
        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;

        public static Color Argb(int alpha, int red, int green, int blue) => new Color((byte)red, (byte)green, (byte)blue, (byte)alpha);

        public int ToArgb() => argb;

        public static implicit operator int(Color color) => color.argb;

        public override string ToString() => "#" + argb.ToString("X8");
    }
}

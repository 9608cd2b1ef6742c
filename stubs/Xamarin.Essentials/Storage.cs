// Stand-in for Xamarin.Essentials' Preferences, SecureStorage, FileSystem and VersionTracking, for
// running the app without a phone. The served package's netstandard build throws for every call the
// app makes, so this assembly of the same name replaces it. The phone's storage is a device folder:
// HostEnvironment.DeviceDirectory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    /// <summary>What the host program sets in place of the phone and its user.</summary>
    public static class HostEnvironment
    {
        static string deviceDirectory;

        /// <summary>
        /// The phone's storage: the SELTEVO_DEVICE_DIR environment setting, else a folder
        /// "seltevo-device" in the temp folder.
        /// </summary>
        public static string DeviceDirectory
        {
            get
            {
                if (deviceDirectory != null)
                    return deviceDirectory;
                var dir = Environment.GetEnvironmentVariable("SELTEVO_DEVICE_DIR");
                return string.IsNullOrEmpty(dir) ? Path.Combine(Path.GetTempPath(), "seltevo-device") : dir;
            }
            set => deviceDirectory = value;
        }

        /// <summary>The installed app's version name.</summary>
        public static string AppVersion { get; set; } = "1.0";

        /// <summary>
        /// The file the user picks in the next file or photo picker (or takes with the camera);
        /// null means the user cancels. It is used once.
        /// </summary>
        public static string PickedFile { get; set; }

        internal static string TakePickedFile()
        {
            var file = PickedFile;
            PickedFile = null;
            return file;
        }
    }

    /// <summary>A JSON object in a file of the device folder, read and written on each call.</summary>
    sealed class DeviceFile
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
        readonly string name;

        public DeviceFile(string name)
        {
            this.name = name;
        }

        string FullPath => Path.Combine(HostEnvironment.DeviceDirectory, name);

        public object Get(string key)
        {
            lock (this)
                return Load().TryGetValue(key, out var value) ? value : null;
        }

        public void Set(string key, object value)
        {
            lock (this)
            {
                var values = Load();
                values[key] = value;
                Save(values);
            }
        }

        public bool Remove(string key)
        {
            lock (this)
            {
                var values = Load();
                if (!values.Remove(key))
                    return false;
                Save(values);
                return true;
            }
        }

        Dictionary<string, object> Load() => File.Exists(FullPath)
            ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FullPath), settings)
            : new Dictionary<string, object>();

        void Save(Dictionary<string, object> values)
        {
            Directory.CreateDirectory(HostEnvironment.DeviceDirectory);
            File.WriteAllText(FullPath, JsonConvert.SerializeObject(values, Formatting.Indented));
        }
    }

    public static class Preferences
    {
        static readonly DeviceFile file = new DeviceFile("preferences.json");

        public static string Get(string key, string defaultValue) => (string)file.Get(key) ?? defaultValue;

        public static int Get(string key, int defaultValue) => file.Get(key) is object value ? Convert.ToInt32(value) : defaultValue;

        public static bool Get(string key, bool defaultValue) => file.Get(key) is object value ? (bool)value : defaultValue;

        // Stored as DateTime.ToBinary, as on Android.
        public static DateTime Get(string key, DateTime defaultValue) => file.Get(key) is object value ? DateTime.FromBinary(Convert.ToInt64(value)) : defaultValue;

        public static void Set(string key, string value)
        {
            if (value == null)
                file.Remove(key);
            else
                file.Set(key, value);
        }

        public static void Set(string key, int value) => file.Set(key, value);

        public static void Set(string key, bool value) => file.Set(key, value);

        public static void Set(string key, DateTime value) => file.Set(key, value.ToBinary());

        public static void Remove(string key) => file.Remove(key);
    }

    // The phone encrypts these with its keystore; the stand-in device keeps them as they are.
    public static class SecureStorage
    {
        static readonly DeviceFile file = new DeviceFile("secure_storage.json");

        public static Task<string> GetAsync(string key) => Task.FromResult((string)file.Get(key));

        public static Task SetAsync(string key, string value)
        {
            file.Set(key, value);
            return Task.CompletedTask;
        }

        public static bool Remove(string key) => file.Remove(key);
    }

    public static class FileSystem
    {
        public static string AppDataDirectory
        {
            get
            {
                var dir = Path.Combine(HostEnvironment.DeviceDirectory, "files");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
    }

    public static class VersionTracking
    {
        public static void Track()
        {
        }

        public static string CurrentVersion => HostEnvironment.AppVersion;
    }
}

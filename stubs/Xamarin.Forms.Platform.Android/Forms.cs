// Stands in for Xamarin.Forms' Android platform start-up (Forms.Init), done headless: the main loop on
// the calling thread, the platform services, a 1080x2340 phone at density 2.625, the system styles,
// Application.Properties storage and a Ticker whose animations finish at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            // The activity and bundle are not used here, unlike Forms on Android, which keeps the
            // activity as its context; each call builds a new main loop and new platform services.
            HeadlessForms.Init();
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public static class HeadlessForms
    {
        public static MainLoop Loop { get; private set; }

        /// <summary>The phone's light/dark setting (Application.RequestedTheme).</summary>
        public static OSAppTheme Theme { get; set; } = OSAppTheme.Light;

        public static void Init()
        {
            Loop = new MainLoop { Busy = Screen.Busy };
            Device.PlatformServices = new PlatformServices(Loop);
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IDeserializer, Deserializer>();
            Ticker.SetDefault(new HeadlessTicker());
            HttpWatch.Start();
        }
    }

    sealed class PlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();
        readonly MainLoop loop;

        public PlatformServices(MainLoop loop)
        {
            this.loop = loop;
        }

        public bool IsInvokeRequired => Thread.CurrentThread != loop.Owner;

        public OSAppTheme RequestedTheme => HeadlessForms.Theme;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => loop.Post(action);

        public Ticker CreateTicker() => new HeadlessTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        // Android's sizes (sp).
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                default:
                    return typeof(InputView).IsAssignableFrom(targetElementType) ? 18 : 14;
            }
        }

        /// <summary>
        /// Every name gives Color.Default in this stub, whereas Forms on Android resolves its named
        /// platform colours.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await http.GetAsync(uri, cancellationToken);
            return response.IsSuccessStatusCode ? await response.Content.ReadAsStreamAsync() : null;
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStorage();

        /// <summary>
        /// Nothing is launched; the address is only printed, where Android would hand it to another
        /// app.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("[opened] " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => loop.Post(() =>
            {
                if (callback())
                    timer.Change(interval, System.Threading.Timeout.InfiniteTimeSpan);
                else
                    timer.Dispose();
            }), null, interval, System.Threading.Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => HeadlessPlatform.Current?.Activity?.Finish();

        // Nothing is measured on this phone; a label gets a rough size from its text.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            var length = ((view as Label)?.Text ?? "").Length;
            return new SizeRequest(new Size(Math.Min(widthConstraint, length * 8), 20));
        }
    }

    sealed class PhoneInfo : DeviceInfo
    {
        public PhoneInfo()
        {
            // The orientation stays Portrait here; on Android Forms updates it when the phone
            // turns.
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        public override Size PixelScreenSize => new Size(1080, 2340);

        /// <summary>
        /// Fixed here rather than read from the display: 1080 / 2.625 gives about 411.4 and 2340 /
        /// 2.625 about 891.4 device-independent units.
        /// </summary>
        public override Size ScaledScreenSize => new Size(1080 / ScalingFactor, 2340 / ScalingFactor);

        public override double ScalingFactor => 2.625;
    }

    sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            void Add(string key, double size) => resources.Add(key, new Style(typeof(Label))
            {
                Setters = { new Setter { Property = Label.FontSizeProperty, Value = size } }
            });
            Add(Device.Styles.TitleStyleKey, 24);
            Add(Device.Styles.SubtitleStyleKey, 16);
            Add(Device.Styles.BodyStyleKey, 16);
            Add(Device.Styles.CaptionStyleKey, 12);
            Add(Device.Styles.ListItemTextStyleKey, 16);
            Add(Device.Styles.ListItemDetailTextStyleKey, 14);
            return resources;
        }
    }

    /// <summary>Animation clock: with Instant (the default) animations finish at once, as on a phone
    /// with animations off; otherwise it ticks every 16 ms on the main loop.</summary>
    public sealed class HeadlessTicker : Ticker
    {
        Timer timer;

        public static bool Instant { get; set; } = true;

        public override bool SystemEnabled => !Instant;

        protected override void EnableTimer() =>
            timer = new Timer(_ => HeadlessForms.Loop.Post(() => SendSignals(-1)), null, 16, 16);

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    /// <summary>Application.Properties, kept as Android keeps them: a DataContract file in the app's storage.</summary>
    sealed class Deserializer : IDeserializer
    {
        const string FileName = "PropertyStore.forms";
        static readonly DataContractSerializer serializer = new DataContractSerializer(typeof(Dictionary<string, object>));

        public async Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            var store = new FolderStorage();
            if (!await store.GetFileExistsAsync(FileName))
                return null;
            using (var stream = await store.OpenFileAsync(FileName, FileMode.Open, FileAccess.Read))
                return stream.Length == 0 ? null : (IDictionary<string, object>)serializer.ReadObject(stream);
        }

        public async Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            using (var stream = await new FolderStorage().OpenFileAsync(FileName, FileMode.Create, FileAccess.Write))
                serializer.WriteObject(stream, new Dictionary<string, object>(properties));
        }
    }

    /// <summary>The app's storage: a folder of the device folder (SELTEVO_DEVICE_DIR).</summary>
    sealed class FolderStorage : IIsolatedStorageFile
    {
        static string Root => Directory.CreateDirectory(Path.Combine(
            Environment.GetEnvironmentVariable("SELTEVO_DEVICE_DIR") is string dir && dir.Length > 0 ? dir : Path.Combine(Path.GetTempPath(), "seltevo-device"),
            "isolated")).FullName;

        static string Full(string path) => Path.Combine(Root, path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) =>
            Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
            Task.FromResult<Stream>(new FileStream(Full(path), mode, access));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }
}

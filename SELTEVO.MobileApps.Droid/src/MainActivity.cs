using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using SELTEVO.MobileApps.Droid.Services;
using SELTEVO.MobileApps.Models;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace SELTEVO.MobileApps.Droid
{
    [Activity(Label = "SELTEVO", Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
    public class MainActivity : FormsAppCompatActivity
    {
        StartingAction startingAction;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Forms.Init(this, savedInstanceState);

            // A tap on a notification starts the app with the notification's action in the intent.
            startingAction = new StartingAction
            {
                Action = Intent.GetStringExtra(Constants.NotificationAction),
                OccId = Intent.GetIntExtra(Constants.OccId, 0)
            };
            var statusBarId = Resources.GetIdentifier("status_bar_height", "dimen", "android");
            var natinveFunctions = new NatinveFunctions
            {
                CloseApp = FinishAffinity,
                NativeId = Android.Provider.Settings.Secure.GetString(ContentResolver, Android.Provider.Settings.Secure.AndroidId),
                NotificationService = new NotificationService(this),
                FingerprintService = new FingerprintService(this),
                ScreenListener = new ScreenListener(this),
                StatusBar = new StatusBarFrame { Heigth = statusBarId > 0 ? Resources.GetDimensionPixelSize(statusBarId) : 0 },
                AppVersion = PackageManager.GetPackageInfo(PackageName, 0).VersionName
            };

            // App sends its status bar colour from its constructor, so the subscription comes first.
            MessagingCenter.Subscribe<App, Color>(this, "ModeChanged", (app, color) => Window.SetStatusBarColor(color.ToAndroid()));
            LoadApplication(new App(startingAction, new AndroidNotificationManager(this), natinveFunctions));
            // The push service knows this device by NativeId (its external user id): App keeps it as the
            // push id, and the main page sends it to the server.
            natinveFunctions.ChengePushToken(natinveFunctions.NativeId, false);
        }

        /// <summary>
        /// A notification tapped while the app is open: its action runs on the next load of the main page.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            startingAction.Action = intent.GetStringExtra(Constants.NotificationAction);
            startingAction.OccId = intent.GetIntExtra(Constants.OccId, 0);
            startingAction.Complite = false;
        }
    }
}

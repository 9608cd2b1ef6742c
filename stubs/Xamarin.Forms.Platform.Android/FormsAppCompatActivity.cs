// Stands in for Xamarin.Forms' FormsAppCompatActivity and ColorExtensions (Android), done headless: the
// activity loads the Application into HeadlessPlatform and passes on its lifecycle, the back key and
// a theme change.
using Android.Content.Res;
using Android.OS;
using AndroidX.AppCompat.App;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AppCompatActivity
    {
        Application application;
        bool stopped;

        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Application.ClearCurrent();
            base.OnCreate(savedInstanceState);
        }

        protected void LoadApplication(Application application)
        {
            this.application = application;
            new HeadlessPlatform { Activity = this }.LoadApplication(application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (stopped)
                application?.SendResume();
            else
                application?.SendStart();
            stopped = false;
        }

        protected override void OnStop()
        {
            base.OnStop();
            stopped = true;
            application?.SendSleep();
        }

        // As Forms does: the app hears of the phone's new theme (Application.RequestedThemeChanged).
        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            application?.TriggerThemeChanged(new AppThemeChangedEventArgs(application.RequestedTheme));
        }

        public override void OnBackPressed()
        {
            if (HeadlessPlatform.Current?.SendBackButtonPressed() == true)
                return;
            base.OnBackPressed();
        }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self) =>
            new global::Android.Graphics.Color((byte)(255 * self.R), (byte)(255 * self.G), (byte)(255 * self.B), (byte)(255 * self.A));
    }
}

/*
 * Sets up the application: it scales named and style font sizes to the device's screen width,
 * reports light or dark mode with the matching primary color whenever the OS theme changes, and
 * builds the service provider from platform-supplied services. The parameterized constructor runs
 * the parameterless one first, so resources are already scaled before the native status-bar height
 * and the services are added. A screen-off event followed by screen-on opens the lock screen, and
 * push tokens from the platform are stored in user settings. OnStart hands control to the
 * navigator's start page.
 */
using System;
using Xamarin.Forms;
using SELTEVO.MobileApps.Services;
using SELTEVO.MobileApps.Models;
using Microsoft.Extensions.DependencyInjection;
using System.Linq;
using Xamarin.Essentials;
using SELTEVO.MobileApps.Components;

namespace SELTEVO.MobileApps
{
    public partial class App : Application
    {
        public static bool WasEntered = false;
        public static bool EnterError = false;


        public Theme AppTheme { get; set; }

        public App()
        {
            Device.SetFlags(new string[] { "AppTheme_Experimental" });
            InitializeComponent();


            // The reference device is 1080 px wide at density 2.57, about 420 density-independent
            // units; devices with fewer pixels are scaled by their own dp width against that.
            double baseScreenWidth = 1080;
            double baseScreenDentesty = 2.57;
            double baseScreenScaleedWidth = baseScreenWidth / baseScreenDentesty;

            var info = DeviceDisplay.MainDisplayInfo;
            double deviceScreenWidth = info.Width;
            double deviceDensity = info.Density;
            double screenScaledDeviceWidth = deviceScreenWidth / deviceDensity;

            double scaleFactor = 1;
            // Example: 720 px at density 2 gives 360 dp, so the factor is 360 / 420.2 ≈ 0.86;
            // devices 1080 px or wider keep 1, and tablets are reset to 1 below.
            if (baseScreenWidth>deviceScreenWidth)
            {
                scaleFactor = screenScaledDeviceWidth/ baseScreenScaleedWidth;
            }
            if (Device.Idiom==TargetIdiom.Tablet)
            {
                scaleFactor = 1;
            }


            var larg = Device.GetNamedSize(NamedSize.Large, typeof(Label));
            var med = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            var def = Device.GetNamedSize(NamedSize.Default, typeof(Label));
            var small = Device.GetNamedSize(NamedSize.Small, typeof(Label));

            // Scaled named sizes are stored under these keys so XAML can reference them.
            Current.Resources["Large"] = larg * scaleFactor;
            Current.Resources["Medium"] = med * scaleFactor;
            Current.Resources["Default"] = def * scaleFactor;
            Current.Resources["Small"] = small * scaleFactor;

            // Every FontSize setter in a style held directly in the application resources is
            // multiplied by the same factor; the cast requires each such value to be a double.
            foreach (var item in Current.Resources.Values)
            {
                if (item is Style style)
                {
                    foreach (var setter in style.Setters)
                    {
                        if (setter.Property.PropertyName.Equals("FontSize"))
                        {
                            setter.Value = (double)setter.Value * scaleFactor;
                        }
                    }
                }
            }


            Current.Resources.OfType<Style>().ForEach(style => style.Setters.Where(setter => setter.Property.PropertyName.Equals("FontSize")).ForEach(setter => setter.Value = (double)setter.Value * scaleFactor));




            // Subscribing and then applying the current theme sends the ModeChanged messages at
            // launch as well as on later changes.
            Current.RequestedThemeChanged += Current_RequestedThemeChanged;
            SetStatusBarColor(Current.RequestedTheme);
        }
        private void SetStatusBarColor(OSAppTheme appTheme)
        {
            var colorLight = (Color)Current.Resources["Primary"];
            var colorDark = (Color)Current.Resources["PrimaryDark"];
            // Two ModeChanged messages go out, one carrying the Theme and one the Color, so
            // subscribers choose by argument type.
            if (appTheme == OSAppTheme.Dark)
            {
                this.AppTheme = Theme.Dark;
                MessagingCenter.Send(this, "ModeChanged", Theme.Dark);
                MessagingCenter.Send(this, "ModeChanged", colorDark);
            }
            else
            {
                this.AppTheme = Theme.Light;
                MessagingCenter.Send(this, "ModeChanged", Theme.Light);
                MessagingCenter.Send(this, "ModeChanged", colorLight);
            }
        }
        private void Current_RequestedThemeChanged(object sender, AppThemeChangedEventArgs e)
        {
            var osTheme = Current.RequestedTheme;
            SetStatusBarColor(osTheme);
        }

        public readonly IServiceProvider Services;
        public App(StartingAction startingAction, INotificationManager notificationManager, NatinveFunctions natinveFunctions) : this()
        {
            var info = DeviceDisplay.MainDisplayInfo;
            var screenDentesty = info.Density;
            // The native status-bar height is divided by density to turn pixels into the units
            // Xamarin.Forms layouts use.
            var statusBarHeigth = natinveFunctions.StatusBar.Heigth / screenDentesty;
            Current.Resources["StatusBarHeigth"] = (float)statusBarHeigth;
            
            var services = new AppServicesBuilder(new XamarinFormsUserSettingsFuctory());

            services.UseFingerprintService( natinveFunctions.FingerprintService);
            services.UseNatinveFunctions(natinveFunctions);
            services.UseNotifications(notificationManager);
            services.UseStartingAction(startingAction);

            var screenListener = natinveFunctions.ScreenListener;

            screenListener.OnScreenOff += ScreenListener_OnScreenOff;
            screenListener.OnScreenOn += ScreenListener_OnScreenOn;
            screenListener.OnUserPresent += ScreenListener_OnUserPresent;

            Services = services.BuildServiceProvider();
            // The connection flag is cleared on each launch, once the provider exists.
            Services.GetService<UserSettings>().WasConnect.Set(false);


            natinveFunctions.OnChengePushToken += NatinveFunctions_OnChengePushToken;

        }

        private void NatinveFunctions_OnChengePushToken(string token, bool isChenged)
        {
            var userSittings = Services.GetService<UserSettings>();
            // The token is saved when none is stored yet or the platform reports a change, and the
            // changed flag is raised together with it.
            if (string.IsNullOrWhiteSpace(userSittings.PushDiviceId.Get()) | isChenged)
            {
                userSittings.PushDiviceIdChenged.Set(true);
                userSittings.PushDiviceId.Set(token);
            }
        }

        /// <summary>
        /// Set only by a screen-off event, so screen-on shows the lock screen just after the
        /// display was actually off, and clearing it avoids locking again without another off.
        /// </summary>
        private bool screenWasOffed = false;
        private void ScreenListener_OnUserPresent()
        {
        }
        private async void ScreenListener_OnScreenOn()
        {
            if (screenWasOffed)
            {
                screenWasOffed = false;
                await Navigator.LockScreeen();
            }
        }

        private void ScreenListener_OnScreenOff()
        {
            screenWasOffed = true;
        }

        protected override void OnStart()
        {
            Navigator.NavigatToStartPage();
        }

        protected override void OnSleep()
        {

        }

        protected override void OnResume()
        {
        }
    }
}

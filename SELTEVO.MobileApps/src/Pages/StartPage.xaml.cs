/*
 * A Shell page that, when Load is awaited, chooses which login state to navigate to. It reads a
 * recovery flag from user settings, two App-level flags and whether a PIN is installed. If any
 * step of that choice throws, it shows an error message page with one button that quits the app.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SELTEVO.MobileApps.ViewModels;
using SELTEVO.MobileApps.Services;
using SELTEVO.MobileApps.Models;

namespace SELTEVO.MobileApps.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartPage : Shell
    {
        public StartPage()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the hardware back button does
            // nothing here.
            return true;
        }

        public async Task Load()
        {
            // These are built before the try so the catch block can pass them to the error page.
            var buttons = new MessagePageButton[]
                {
                    new MessagePageButton("Выйти", async () => { Navigator.Quit(); })
                };

            try
            {
                var settings = Application.Current.GetService<UserSettings>();
                var pinStorage = Application.Current.GetService<PinCodeStorage>();

                // A pending recovery takes priority over both the PIN and the default login.
                if (settings.BeginRecoverry.Get())
                {
                    Navigator.LoginPage(LoginStates.BeginRecoverry);
                }
                else if (!App.EnterError && !App.WasEntered && pinStorage.Installed)
                {
                    // PIN login is chosen only when both App flags are false and a PIN is
                    // installed.
                    Navigator.LoginPage(LoginStates.PinCodeInstalled);
                }
                else
                {
                    Navigator.LoginPage(LoginStates.DefaultLoginPage);
                }
            }
            catch (Exception)
            {
                // Any exception from service lookup or navigation lands here and gets the same
                // connection-error text.
                await Navigator.MessagePage("Ошибка", "Ошибка соединения с сервером. Пожалуйста попытайтесь позже.", buttons);
            }
        }
    }
}

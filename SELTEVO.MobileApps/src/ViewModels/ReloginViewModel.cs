/*
 * Signs the user in again with the stored refresh token while the loading page is shown, then
 * opens the main page. LoadingAction runs the sign-in and then the step that opens the main page;
 * the sign-in returns a dummy object because only its success matters. App.WasEntered becomes true
 * only after the refresh-token login returns without throwing.
 */
using SELTEVO.MobileApps.Services;
using System.Threading;

namespace SELTEVO.MobileApps.ViewModels
{
    public class ReloginViewModel : BaseViewModel
    {
        private readonly UserSettings userSettings;
        private readonly LoginService loginService;

        public ReloginViewModel(UserSettings userSettings, LoginService loginService)
        {
            this.userSettings = userSettings;
            this.loginService = loginService;
        }

        public async System.Threading.Tasks.Task Load()
        {
            await LoadingAction(new CancellationTokenSource(), async (token) =>
            {
                Navigator.LoadingPage();
                await loginService.LoginByRefreshToken(token);                
                App.WasEntered = true;
                return default(object);
            }, async (_) => 
            {
                await Navigator.MainPage();
            });
        }
    }
}

/*
 * Keeps the LoginService passed in and exposes nothing beyond what BaseViewModel provides.
 */
using SELTEVO.MobileApps.Services;

namespace SELTEVO.MobileApps.ViewModels
{
    public class CustomTitleViewModel : BaseViewModel
    {
        private readonly LoginService loginService;

        public CustomTitleViewModel(LoginService loginService)
        {
            this.loginService = loginService;
        }
    }
}

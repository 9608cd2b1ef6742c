/*
 * Exposes one command that opens the login page in its default login state; the command is built
 * once in the constructor.
 */
using SELTEVO.MobileApps.Models;
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels
{
    public class CantLoginViewModel : BaseViewModel
    {
        private ICommand loginWithEmailAndPassword;
        public CantLoginViewModel()
        {
            loginWithEmailAndPassword = new Command(
                  () =>
                  {
                      Navigator.LoginPage(LoginStates.DefaultLoginPage);
                  });
        }

        public ICommand LoginWithEmailAndPassword
        {
            get { return loginWithEmailAndPassword; }
        }
    }
}

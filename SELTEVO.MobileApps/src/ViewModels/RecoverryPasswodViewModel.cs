/*
 * Runs the first step of password recovery: it collects an account number and an email and asks
 * the API for a recovery token. Afterwards it saves both values together with a flag that marks
 * recovery as begun. It then shows the server's response and opens the login page in its recovery
 * state. GlobalLoadingAction runs the request and passes its result to the response handler.
 */
using SELTEVO.MobileApps.Services;
using System;
using System.Threading;
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels
{
    public class RecoverryPasswodViewModel : BaseViewModel
    {
        private readonly Api api;
        private readonly UserSettings userSettings;
        private string occId;
        private string email;
        private ICommand next;

        /// <summary>
        /// Input that is not an integer leaves the previous value in place; typing "12a" over "12"
        /// keeps "12". The change is still raised, so a bound field can read back the kept value.
        /// </summary>
        public string OccId
        {
            get => occId;
            set
            {
                if (value.IsInteger())
                    occId = value;

                OnPropertyChanged();
            }
        }

        public string Email
        {
            get => email;
            set => SetProperty(ref email, value);
        }

        public ICommand Next => next ??
            (next = new Command(async () =>
            {
                // Each press creates a new CancellationTokenSource for its request.
                await GlobalLoadingAction(new CancellationTokenSource(), async (token) =>
                {
                    var result = await api.RecoveryPasswordTokenReqest(token, Email);
                    // The email and the account are saved only after the request returns, so the
                    // token input page can prefill them; it opens again on the next start.
                    userSettings.Email.Set(Email);
                    userSettings.OccId.Set(OccId);
                    userSettings.BeginRecoverry.Set(true);
                    return result;
                }, async (response) =>
                {
                    await Navigator.MessagePage("Восстановление пароля", response, new[] 
                    { 
                        Models.MessagePageButton.Ok(async () => 
                        {
                            // Whatever the response, the OK button opens the token input page.
                            Navigator.LoginPage(Models.LoginStates.BeginRecoverry);
                        })
                    });
                });
            }));

        public RecoverryPasswodViewModel(Api api, UserSettings userSettings)
        {
            this.api = api;
            this.userSettings = userSettings;
        }
    }
}

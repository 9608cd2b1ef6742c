/*
 * Runs the second step of password recovery and fills a RecoveryPasswordReqest. Email and account
 * number come from the values the first step saved; the user adds the token and a new password.
 * Every property except the confirmation writes straight into that request object, so Save sends
 * exactly what the fields hold. Save marks recovery as over by setting the flag to false after a
 * response arrives. Cancel removes the flag and returns to the default login page.
 */
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Services;
using System.Threading;
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels
{
    public class RecoverryPasswordTokenInputViewModel : BaseViewModel
    {
        private readonly Api api;
        private readonly UserSettings userSettings;

        /// <summary>
        /// Created in the constructor before any property is assigned, because every setter except
        /// the confirmation's writes into it.
        /// </summary>
        private RecoveryPasswordReqest reqest;
        private string сonfirmationPassword;
        private ICommand save;
        private ICommand cancel;

        public string Email
        {
            get => reqest.Email;
            set
            {
                reqest.Email = value;
                OnPropertyChanged();
            }
        }

        public string OccId
        {
            get => reqest.OccId.ToString();
            set
            {
                // Text that is not an integer leaves the stored number unchanged, though a change
                // is still raised.
                if (value.IsInteger())
                    reqest.OccId = int.Parse(value);

                OnPropertyChanged();
            }
        }

        public string Token
        {
            get => reqest.Token;
            set
            {
                reqest.Token = value;
                OnPropertyChanged();
            }
        }

        public string NewPassword
        {
            get => reqest.NewPassword;
            set
            {
                reqest.NewPassword = value;
                OnPropertyChanged();
            }
        }

        public string СonfirmationPassword
        {
            get => сonfirmationPassword;
            set
            {
                сonfirmationPassword = value;
                OnPropertyChanged();
            }
        }

        public ICommand Save => save ?? (save = new Command(async () =>
        {
            // Only a new password that matches its confirmation is sent.
            if (NewPassword != СonfirmationPassword)
            {
                await Navigator.ErrorMessage("Пароль не совпадает.");
                return;
            }
            // The response handler sets BeginRecoverry to false whatever the server replied, then
            // shows the reply.
            await GlobalLoadingAction(new CancellationTokenSource(), (token) => api.RecoveryPasswordReqest(token, reqest), async (response) =>
            {
                userSettings.BeginRecoverry.Set(false);
                await Navigator.MessagePage("Восстановление пароля", response);
            });

        }));

        public ICommand Cancel => cancel ?? (cancel = new Command(() =>
        {
            userSettings.BeginRecoverry.Remove();
            Navigator.LoginPage(LoginStates.DefaultLoginPage);
        }));

        /// <summary>
        /// The request must exist before the Email and OccId setters run. The api is needed only
        /// once Save runs, so assigning it last is harmless.
        /// </summary>
        public RecoverryPasswordTokenInputViewModel(Api api, UserSettings userSettings)
        {
            this.userSettings = userSettings;
            reqest = new RecoveryPasswordReqest();
            Email = userSettings.Email.Get();
            OccId = userSettings.OccId.Get();
            this.api = api;
        }
    }
}

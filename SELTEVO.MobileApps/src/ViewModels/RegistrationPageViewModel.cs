/*
 * Holds the registration form and sends it to the API to create an account. CreateAccaunt checks
 * the passwords first, and any failure shows the same mismatch error and stops. Otherwise it
 * builds a CreateAccountReqest and sends it under GlobalLoadingAction, then shows the returned
 * message as information. AuthCodeHelp only opens the help screen for the confirmation code.
 */
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Services;
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels
{
    public class RegistrationPageViewModel : BaseViewModel
    {
        Api api;

        private int? occId;
        private int? authCode;
        private string eMail;
        private string password;
        private string сonfirmationPassword;

        #region Properties
        /// <summary>
        ///    Номер лицевого счета
        /// </summary>
        public int? OccId { get => occId; set => SetProperty(ref occId, value); }

        ///<summary>
        ///    Отправленный код подтверждения из письма
        ///</summary>
        public int? AuthCode { get => authCode; set => SetProperty(ref authCode, value); }

        /// <summary>
        ///    e-mail адрес для регистрации и последующей аутентификации
        /// </summary>
        public string EMail { get => eMail; set => SetProperty(ref eMail, value); }

        ///<summary>
        ///    Пароль от личного кабинета[обязательный для значения]
        ///</summary>
        public string Password { get => password; set => SetProperty(ref password, value); }
        /// <summary>
        ///    Подтверждение пароля от личного кабинета[обязательный для значения]
        /// </summary>
        public string СonfirmationPassword { get => сonfirmationPassword; set => SetProperty(ref сonfirmationPassword, value); }
        #endregion

        private ICommand createAccaunt;
        private ICommand authCodeHelp;

        public RegistrationPageViewModel(Api api)
        {
            this.api = api;

            Title = "Регистрация";
            // This command is built once in the constructor, while AuthCodeHelp is created lazily
            // on first access.
            createAccaunt = new Command(async () =>
            {
                // An empty or whitespace-only field is rejected before Equals, so Equals never
                // runs on null. The comparison is exact and case-sensitive: "abc" and "abc " pass
                // the whitespace test but fail Equals.
                if (string.IsNullOrWhiteSpace(Password)
                    || string.IsNullOrWhiteSpace(СonfirmationPassword)
                    || !Password.Equals(СonfirmationPassword))
                {
                    await Navigator.ErrorMessage("Пароль не совпадает.");
                    return;
                }

                // An empty account number or confirmation code is sent as 0; the email is sent as
                // typed, even if null.
                var registerReqest = new CreateAccountReqest
                {
                    OccId = OccId ?? 0,
                    AuthCode = AuthCode ?? 0,
                    Email = EMail,
                    Password = Password
                };

                // A new CancellationTokenSource is created for each press.
                await GlobalLoadingAction(new System.Threading.CancellationTokenSource(), (token) => api.CreateAccountSELTEVO(token, registerReqest), async (message) =>
                {
                    await Navigator.InfoMessage(message);
                });
            });
        }

        public ICommand CreateAccaunt => createAccaunt;

        public ICommand AuthCodeHelp => authCodeHelp ?? (authCodeHelp = new Command(async () =>
        {
            await Navigator.ShowAuthCodeHelp();
        }));
    }

}

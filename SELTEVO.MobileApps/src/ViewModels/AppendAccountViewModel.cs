/*
 * Links another account to the user. The user enters OccId and Code, and the AppendAccount command
 * sends both to Api.AppendLinkedAccount inside GlobalLoadingAction, using a new cancellation
 * source. When the call completes, both fields are reset to zero and the returned result is shown
 * on a message page whose Ok button opens the main page. AuthCodeHelp opens a help screen about
 * the code.
 */
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Services;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using static SELTEVO.MobileApps.Models.MessagePageButton;

namespace SELTEVO.MobileApps.ViewModels
{
    public class AppendAccountViewModel : BaseViewModel
    {
        private int code;
        private int occId;
        private ICommand appendAccount;
        readonly Api api;
        readonly Func<Task> reloadAccounts;

        public AppendAccountViewModel(Api api, Func<Task> reloadAccounts)
        {
            this.api = api;
            this.reloadAccounts = reloadAccounts;
            appendAccount = new Command(async () =>
            {
                await GlobalLoadingAction(new CancellationTokenSource(), async token =>
                {
                    return await api.AppendLinkedAccount(token, OccId, Code);
                }, async result =>
                {
                    // Both inputs are cleared through their setters before the message page opens,
                    // so bound views are told they are now zero.
                    Code = 0;
                    OccId = 0;
                    await Navigator.MessagePage("Добавление аккаунта", result, Ok(async () =>
                    {
                        await Navigator.MainPage();
                    }));
                });
            });
        }

        public int Code
        {
            get => code; set => SetProperty(ref code, value);
        }

        public int OccId
        {
            get => occId; set => SetProperty(ref occId, value);
        }

        public ICommand AppendAccount
        {
            get { return appendAccount; }
        }

        ICommand authCodeHelp;

        public ICommand AuthCodeHelp
        {
            get
            {
                // The command is created on first read and the same instance is returned
                // afterwards.
                return authCodeHelp ?? (authCodeHelp = new Command(async () =>
                {
                    await Navigator.ShowAuthCodeHelp();
                }));
            }
        }
    }
}

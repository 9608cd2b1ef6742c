using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Models;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        string title = string.Empty;
        States state = States.Normal;
        bool isRefreshing;

        public string Title
        {
            get => title;
            set => SetProperty(ref title, value);
        }

        public States State
        {
            get => state;
            set => SetProperty(ref state, value);
        }

        public bool IsRefreshing
        {
            get => isRefreshing;
            set => SetProperty(ref isRefreshing, value);
        }

        /// <summary>
        /// Work shown on the page itself: State is Loading while it runs, then Normal, or Cancel,
        /// NoInternet (no connection to the server) or LoadError. onSuccess runs after State is
        /// Normal again.
        /// </summary>
        protected async Task LoadingAction<T>(CancellationTokenSource cancellationTokenSource, LongActionHendler<T> action,
            Action<T> onSuccess = null, Action<Exception> onError = null)
        {
            State = States.Loading;
            T result;
            try
            {
                result = await Run(cancellationTokenSource, action);
            }
            catch (Exception ex)
            {
                State = ex is OperationCanceledException ? States.Cancel
                    : ex is WebException webException && webException.Status != WebExceptionStatus.ProtocolError ? States.NoInternet
                    : States.LoadError;
                Relogin(ex);
                onError?.Invoke(ex);
                return;
            }
            State = States.Normal;
            onSuccess?.Invoke(result);
        }

        /// <summary>
        /// Work behind the loading modal, whose Cancel button cancels the token source. The modal
        /// closes before onSuccess runs, and before the cancel or error message is shown.
        /// </summary>
        protected async Task GlobalLoadingAction<T>(CancellationTokenSource cancellationTokenSource, LongActionHendler<T> action,
            Action<T> onSuccess = null, Action<Exception> onError = null)
        {
            var loadingPage = await Navigator.LoadingModal(cancellationTokenSource);
            T result;
            try
            {
                result = await Run(cancellationTokenSource, action);
            }
            catch (Exception ex)
            {
                await CloseLoading(loadingPage);
                if (ex is OperationCanceledException)
                    await Navigator.CancelMessage("Операция отменена.");
                else if (!Relogin(ex))
                    await Navigator.ErrorMessage(ex.Message);
                onError?.Invoke(ex);
                return;
            }
            await CloseLoading(loadingPage);
            onSuccess?.Invoke(result);
        }

        /// <summary>
        /// Ends with OperationCanceledException as soon as the token is cancelled, even when the
        /// work itself does not watch the token.
        /// </summary>
        static async Task<T> Run<T>(CancellationTokenSource cancellationTokenSource, LongActionHendler<T> action)
        {
            var token = cancellationTokenSource.Token;
            token.ThrowIfCancellationRequested();
            var work = action(token);
            var canceled = new TaskCompletionSource<bool>();
            using (token.Register(() => canceled.TrySetResult(true)))
            {
                if (await Task.WhenAny(work, canceled.Task) != work)
                    throw new OperationCanceledException(token);
            }
            return await work;
        }

        static async Task CloseLoading(Page loadingPage)
        {
            if (Application.Current.MainPage.Navigation.ModalStack.LastOrDefault() == loadingPage)
                await Navigator.PopModalAsync(false);
        }

        /// <summary>
        /// A rejected token leads to signing in again with the stored refresh token; no token at
        /// all leads to the login page.
        /// </summary>
        static bool Relogin(Exception ex)
        {
            if (ex is NoBearerAuthorizationException)
                Navigator.LoginPage(LoginStates.DefaultLoginPage);
            else if (ex is AuthorizationException)
                Navigator.LoginPage(LoginStates.Relogin);
            else
                return false;
            return true;
        }

        protected bool SetProperty<T>(ref T backingStore, T value, Action onChanged = null,
            [CallerMemberName] string propertyName = "")
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

/*
 * Switches the app's root page and pushes or pops pages and modal pages on the current root's
 * navigation, for login, PIN, main, message, loading and picker screens. Services are fetched from
 * Application.Current each time they are read, not cached. The public NeedLockScreeen flag is
 * shared state: the login, PIN setup, confirmation, registration and recovery flows clear it,
 * MainPage sets it, and LockScreeen reads and clears it. Every message helper ends in the
 * MessagePage overload that pushes a modal and plays its show animation, and PopModalAsync fades
 * message pages out before popping them. Several methods queue their work on the main thread and
 * return before it runs.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Internals;

using SELTEVO.MobileApps.Pages;
using SELTEVO.MobileApps.ViewModels;
using SELTEVO.MobileApps.Services;
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Views;
using static SELTEVO.MobileApps.ViewModels.RecoverryPasswodViewModel;
using System.Threading;
using SELTEVO.MobileApps.Views.ModalMessages;

namespace SELTEVO.MobileApps
{
    public static class Navigator
    {
        /// <summary>
        /// Each property calls GetService on every read, so it always goes through the Application
        /// instance current at that moment.
        /// </summary>
        private static LoginService loginService => Application.Current.GetService<LoginService>();
        private static UserSettings userSettings => Application.Current.GetService<UserSettings>();
        private static PinCodeStorage pinCodeStorage => Application.Current.GetService<PinCodeStorage>();
        private static AccountService accountService => Application.Current.GetService<AccountService>();
        private static Api api => Application.Current.GetService<Api>();

        /// <summary>
        /// Set true only by MainPage and by the PIN unlock callback. Every other writer clears it,
        /// so LockScreeen does nothing while login, PIN entry, confirmation, registration or
        /// recovery screens are showing.
        /// </summary>
        public static bool NeedLockScreeen = false;

        public static async Task LockScreeen()
        {
            // The flag is cleared before the PIN page is pushed, so a second call during unlock
            // shows no second lock page. The success callback sets it again before closing the
            // lock page and any message still over it, which re-arms the lock.
            if (NeedLockScreeen)
            {
                NeedLockScreeen = false;
                LoginByPinCodeView page = new LoginByPinCodeView();
                page.BindingContext = new LoginByPinCodeViewModel(loginService, userSettings, pinCodeStorage,
                    async () =>
                    {
                        NeedLockScreeen = true;
                        // Each PopModalAsync removes only the topmost modal, so the loop keeps
                        // popping until the lock page itself is gone. With two messages above the
                        // lock page, three pops run.
                        while (Application.Current.MainPage.Navigation.ModalStack.Contains(page))
                            await PopModalAsync();
                    });
                // Pushed without animation; LockScreeen returns once the push finishes, not when
                // the user unlocks.
                await ModalPage(page, false);
            }
        }
        public static async Task ShowAuthCodeHelp()
           => await MessagePage("Код активации личного кабинета", new AuthCodeMessageContent());

        public static void NavigatToStartPage()
        {
            StartPage startPage = new StartPage();
            Application.Current.MainPage = startPage;
            // The root is replaced first and Load is queued afterwards, so this method returns
            // before Load runs. Callers cannot await or catch its failures; any exception is shown
            // in a message whose OK button quits the app.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    await startPage.Load();
                }
                catch (Exception ex)
                {
                    await MessagePage("Ошибка", ex.Message, MessagePageButton.Ok(async () => { Quit(); }));
                }
            });
        }

        /// <summary>
        /// Clears the lock flag so the lock page cannot cover PIN setup, then pushes the setup view
        /// modally without animation.
        /// </summary>
        public static async Task GotoSetPinCodePage(LoginService loginService,UserSettings userSettings, PinCodeStorage pinCodeStorage)
        {
            NeedLockScreeen = false;
            await Navigator.PushModalAsync(new SetPinCodeView() { BindingContext = new SetPinCodeViewModel(loginService, userSettings, pinCodeStorage) }, false);
        }
        /// <summary>
        /// Same pattern as PIN setup, for the PIN confirmation step.
        /// </summary>
        public static async Task GotoConfirmationPinCode(LoginService loginService, UserSettings userSettings, PinCodeStorage pinCodeStorage)
        {
            NeedLockScreeen = false;
            await Navigator.PushModalAsync(new ConfirmationPinCodeView() { BindingContext = new ConfirmationPinCodeViewModel(loginService, userSettings, pinCodeStorage) }, false);
        }
        public static bool IsLastPage()
        {
            var navigation = Application.Current.MainPage.Navigation;
            int pageCount = navigation.NavigationStack.Count();
            int modalCount = navigation.ModalStack.Count();
            // True only when the root's navigation stack holds exactly one page and there are no
            // modals, meaning nothing is left to pop.
            return pageCount == 1 && modalCount == 0;

        }
        public static void Quit() => Application.Current.GetService<NatinveFunctions>().CloseApp();

        public static void TestPage()
        {
            Application.Current.MainPage = new TestPage();
        }
        /// <summary>
        /// Unlike ModalPage, this overload accepts only a ContentPage and returns nothing.
        /// </summary>
        internal static async Task PushModalAsync(ContentPage detailPage, bool animated)
         => await Application.Current.MainPage.Navigation.PushModalAsync(detailPage, animated);

        /// <summary>
        /// Replaces the root page, so navigation then starts from the login page bound to the given
        /// view model.
        /// </summary>
        internal static void DefaultLoginPage(LoginPageViewModel viewModel)
        {
            LoginPage loginPage = new LoginPage();
            loginPage.BindingContext = viewModel;
            Application.Current.MainPage = loginPage;
        }
        internal static void LoginByPinCodePage(LoginPageViewModel viewModel)
        {
            LoginByPinCodePage page = new LoginByPinCodePage();
            page.BindingContext = viewModel;
            Application.Current.MainPage = page;
        }
        /// <summary>
        /// The App.EnterError flag and the lock flag change at once, but the view model and page
        /// are built later on the main thread, so this method returns before anything is shown. A
        /// LoginStates value not listed throws NotImplementedException inside the queued delegate,
        /// not to the caller.
        /// </summary>
        public static void LoginPage(LoginStates loginState)
        {
            App.EnterError = true;
            NeedLockScreeen = false;
            Device.BeginInvokeOnMainThread(async () =>
            {
                var loginPageViewModel = new LoginPageViewModel(api, loginService, accountService,
                    userSettings, pinCodeStorage);
                switch (loginState)
                {
                    case LoginStates.DefaultLoginPage:
                        DefaultLoginPage(loginPageViewModel);
                        break;
                    case LoginStates.PinCodeInstalled:
                        LoginByPinCodePage(loginPageViewModel);
                        break;
                    // This case sets no root page itself; it only creates a ReloginViewModel and
                    // awaits its Load.
                    case LoginStates.Relogin:
                        var reloginViewModel = new ReloginViewModel(userSettings, loginService);
                        await reloginViewModel.Load();
                        break;
                    case LoginStates.BeginRecoverry:
                        // The root must be replaced first, because the next line reads
                        // Application.Current.MainPage to give the new page the token input view
                        // model.
                        RecoverryPasswordTokenInputPage();
                        Application.Current.MainPage.BindingContext = loginPageViewModel.RecoverryPasswordTokenInputViewModel;
                        break;

                    default:
                        throw new NotImplementedException();
                }
            });
        }
        /// <summary>
        /// Unlike the overload taking a view model, this one leaves the new root without a binding
        /// context.
        /// </summary>
        public static void LoginByPinCodePage()
        {
            NeedLockScreeen = false;
            Application.Current.MainPage = new LoginByPinCodePage();
        }

        public static async Task MainPage()
        {
            App.EnterError = false;
            NeedLockScreeen = true;
            // ReloadNumber is raised before loading and reset to 0 only after the whole
            // main-thread block below completes. Starting at 0, three calls whose loading never
            // finishes leave it at 3. A fourth call then sees 3 > 2, shows a connection error
            // whose OK button quits, and returns without changing the root page.
            if (loginService.ReloadNumber > 2)
            {
                await MessagePage("Ошибка", "Ошибка соединения с сервером. Пожалуйста попытайтесь позже.",
                    MessagePageButton.Ok(async () => { Quit(); }));
                return;
            }

            loginService.ReloadNumber += 1;

            // These locals hide the static properties of the same names for the rest of the
            // method.
            var accountService = Application.Current.GetService<AccountService>();
            var api = Application.Current.GetService<Api>();
            var startAction = Application.Current.GetService<StartingAction>();
            var nativeFunctions = Application.Current.GetService<NatinveFunctions>();

            // Push messages are enabled and the native notification service is started before the
            // main page is built.
            userSettings.TakePushMessages.Set(true);
            nativeFunctions.NotificationService.Start();
            var viewmodel = new MainPageViewModel(loginService, api, accountService, startAction, userSettings);
            var page = new MainPage(loginService)
            {
                BindingContext = viewmodel,
            };

            Application.Current.MainPage = page;

            // Awaited, so MainPage completes only after the view model load and both notification
            // hub calls. An exception in any step reaches the caller and leaves ReloadNumber
            // raised, which counts toward the limit above.
            await Device.InvokeOnMainThreadAsync(async () =>
            {
                Application.Current.GetService<UserSettings>().WasConnect.Set(true);
                await viewmodel.Load();
                var notificationsHub = Application.Current.GetService<PushNotificationsHub>();
                await notificationsHub.GetMessages();
                await notificationsHub.InitNotification(nativeFunctions.NativeId);
                loginService.ReloadNumber = 0;
            });
        }


        public static void RegistrationPage()
        {
            NeedLockScreeen = false;
            Application.Current.MainPage = new RegistrationPage();
        }
        public static async Task PopAsync(bool animate = true)
         => await Application.Current.MainPage.Navigation.PopAsync(animated: animate);
        public static async Task ToPage(Page page, bool animate = true)
            => await Application.Current.MainPage.Navigation.PushAsync(page, animate);
        /// <summary>
        /// Returns the same page it pushed, so callers such as LoadingModal can keep a reference
        /// and remove it later.
        /// </summary>
        public static async Task<Page> ModalPage(Page page, bool animate = true)
        {
            await Application.Current.MainPage.Navigation.PushModalAsync(page, animate);
            return page;
        }

        /// <summary>
        /// ShowAnimation is queued on the main thread and the page is returned at once, so the
        /// animation can start after the caller has already pushed the page.
        /// </summary>
        public static Page CreateLoadingPage(CancellationTokenSource sourse)
        {
            LodingModalPage page = new LodingModalPage(sourse);
            Device.BeginInvokeOnMainThread(async () =>
            {
                await page.ShowAnimation();
            });
            return page;
        }

        /// <summary>
        /// The token source is created here and held by no caller, and the page goes onto the
        /// navigation stack instead of the modal stack.
        /// </summary>
        public static void LoadingPage()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await ToPage(CreateLoadingPage(new CancellationTokenSource()), false);
            });
        }
        /// <summary>
        /// The caller keeps the token source and gets back the pushed modal page.
        /// </summary>
        public static async Task<Page> LoadingModal(CancellationTokenSource sourse)
        {
            return await ModalPage(CreateLoadingPage(sourse), false);
        }

        /// <summary>
        /// Clears the lock flag, then pushes a modal whose view model receives onSuccess and the
        /// PIN storage.
        /// </summary>
        public static async Task ConfirmationAction(Func<Task> onSuccess)
        {
            NeedLockScreeen = false;
            await ModalPage(new ConfirmationActionView()
            {
                BindingContext = new ConfirmationActionViewModel(onSuccess, pinCodeStorage)
            }, false);
        }
        /// <summary>
        /// All message helpers end here. The page is pushed without animation, then its own show
        /// animation runs; the await finishes when that animation ends, not when the user presses a
        /// button.
        /// </summary>
        public static async Task MessagePage(string title, View content, MessagePageButton[] buttons,
            View titleView = null)
        {
            var viewModel = new MessagePageViewModel(new MessagePageModel(title, content, buttons, titleView));
            MessagePage page = new MessagePage();
            page.BindingContext = viewModel;
            await ModalPage(page, false);
            await page.ShowAnimation();
        }
        public static async Task MessagePage(string title, string message, params MessagePageButton[] buttons)
        {
            // Wraps the text in a transparent scroll view and label. The font size comes from the
            // "Medium" application resource, and the cast to double throws if that entry is
            // missing or holds a different type.
            await MessagePage(title, new ScrollView { BackgroundColor = Color.Transparent, Padding = 10, Content = new Label { BackgroundColor = Color.Transparent, Text = message, FontSize = (double)Application.Current.Resources["Medium"] } }, buttons);
        }

        public static async Task PopModalAsync(bool animated = true)
        {
            // Only a MessagePage on top gets a transparent background and a 150 ms fade to opacity
            // 0 before the pop; other modals are popped directly.
            var pageModal = Application.Current.MainPage.Navigation.ModalStack.LastOrDefault();
            if (pageModal != null)
            {
                if (pageModal is MessagePage _)
                {
                    pageModal.BackgroundColor = Color.Transparent;
                    await pageModal.FadeTo(0, 150);
                }
            }
            await Application.Current.MainPage.Navigation.PopModalAsync(animated);
        }
        public static async Task PopToRootAsync(bool animated)
        {
            await Application.Current.MainPage.Navigation.PopToRootAsync(animated);
        }
        /// <summary>
        /// A content view alone gets a single Close button.
        /// </summary>
        public static async Task MessagePage(string title, View content) => await MessagePage(title, content, new MessagePageButton[] { MessagePageButton.Close() });
        /// <summary>
        /// With only a title and a message, C# picks this overload over the params one, so the
        /// message gets a single OK button with a null action.
        /// </summary>
        public static async Task MessagePage(string title, string message) => await MessagePage(title, message, new MessagePageButton[] { MessagePageButton.Ok(null) });
        /// <summary>
        /// These three pass fixed titles to the text overload above.
        /// </summary>
        public static async Task InfoMessage(string message) => await Navigator.MessagePage("Сообщение", message);
        public static async Task ErrorMessage(string message) => await Navigator.MessagePage("Ошибка", message);
        public static async Task CancelMessage(string message) => await Navigator.MessagePage("Отмена", message);
        /// <summary>
        /// Clears the lock flag, then pushes the recovery request view onto the navigation stack
        /// with animation.
        /// </summary>
        public static async Task RecoverryPasswodReqestView()
        {
            NeedLockScreeen = false;
            await ToPage(new RecoverryPasswodReqestView(), true);
        }

        /// <summary>
        /// Replaces the root. LoginPage's BeginRecoverry case depends on this and sets the binding
        /// context afterwards.
        /// </summary>
        public static void RecoverryPasswordTokenInputPage()
        {
            Application.Current.MainPage = new RecoverryPasswordTokenInputPage();
        }

        public static void Remove(Page page) => Application.Current.MainPage.Navigation.RemovePage(page);
        public static async Task DirectoryView(string path)
        {
            var viewModel = new DirectoryViewModel();
            // Load runs synchronously before the page is pushed; its result is not awaited here.
            viewModel.Load(path);
            await ToPage(new DirectoryView() { BindingContext = viewModel, }, true);
        }
        public static INavigation CurrentNavigation()
        {
            return Application.Current.MainPage.Navigation;
        }
        public static async Task ShowIntervalSelectPeage(DateTimeInterval initValues, IntervalSelectHendler ok, Func<Task> cancel)
        {
            // The picker is pushed as an animated modal, and its OnLoad runs only after the push
            // completes.
            var dateSelectPage = new DateSelectPage(initValues, ok, cancel);
            await Navigator.ModalPage(dateSelectPage);
            await dateSelectPage.OnLoad();
        }
        /// <summary>
        /// Both OK and cancel finish by popping the top modal, which is the date page unless
        /// something else was pushed over it. OK first runs the applay handler when one is given.
        /// </summary>
        public static async Task ShowIntervalSelectPeage(DateTimeInterval interval, IntervalSelectHendler applay)
        {
            Func<Task> close = async () => await Navigator.PopModalAsync();
            IntervalSelectHendler ok = async selectInterval =>
            {
                if (applay != null)
                    await applay(selectInterval);
                if (close != null)
                    await close();
            };

            await Navigator.ShowIntervalSelectPeage(interval, ok, close);
        }
    }

    /// <summary>
    /// Pairs a property name with a new value, both held in public mutable fields set by the
    /// constructor.
    /// </summary>
    public class Property
    {
        public string PropertyName;
        public object NewValue;

        public Property(string propertyName, object newValue)
        {
            PropertyName = propertyName;
            NewValue = newValue;
        }
    }
}

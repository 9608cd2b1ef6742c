/*
 * Walks the app's login flows on a phone driven by AppSession: e-mail login, PIN setup and PIN
 * login, fingerprint, screen lock, logout and main page loads that fail. Tokens counts the
 * server's stored tokens of kind "a" or "r", so tests can check that a failed login issues none, a
 * login issues two, and logout leaves none.
 */
using AndroidHost;
using SELTEVO.MobileApps;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Seltevo.Tests;

[Collection(nameof(AppSession))]
public class LoginJobTests
{
    /// <summary>
    /// Counts under the store's lock, since the server changes the dictionary from its own threads.
    /// </summary>
    static int Tokens(AppSession app)
    {
        lock (app.Server.Store)
            return app.Server.Store.Tokens.Count(t => t.Value.Kind is "a" or "r");
    }

    [Fact]
    public void EmailLoginChecksFieldsShowsTheRefusalAndGoesOnToPinSetup()
    {
        using var app = new AppSession();
        // An empty e-mail and an empty password are caught on the page; the wrong password is
        // refused by the server and leaves no token.
        Assert.Contains("Не указан email", app.TapText("Войти"));
        app.TapText("ОК");
        app.TypeInto("электронная почта", "ivanov@mail.example");
        Assert.Contains("Не указан пароль.", app.TapText("Войти"));
        app.TapText("ОК");
        Assert.Contains("Неверный e-mail или пароль.", app.LogIn("wrong"));
        Assert.Contains("=== LoginView", app.TapText("ОК"));
        Assert.Equal(0, Tokens(app));
        Assert.Contains("=== SetPinCodeView", app.LogIn());
        Assert.Equal(2, Tokens(app));
        app.TapText("Назад");
        // Back from PIN setup returns to login, and after a restart the e-mail is filled in again.
        Assert.Contains("Entry \"ivanov@mail.example\" (электронная почта)", app.Restart());
    }

    [Fact]
    public void PinSetupStoresAMatchingPinStartsAgainOnAMismatchAndCancelLogsOut()
    {
        using var app = new AppSession();
        app.LogIn();
        Assert.Contains("=== ConfirmationPinCodeView", app.Pin("1234"));
        // A confirmation that does not match starts setup over after OK.
        Assert.Contains("Введенный пин код не соответствует сохраненному.", app.Pin("4321"));
        Assert.Contains("=== SetPinCodeView", app.TapText("ОК"));
        app.Pin("5678");
        Assert.Contains(AppSession.Main, app.Pin("5678"));
        Assert.Contains("=== LoginByPinCodeView", app.Restart());

        app.TapText("Не могу войти");
        app.TapText("Войти по адресу электронной почты и паролю");
        app.LogIn();
        // Logging in by e-mail from the PIN screen leads to PIN setup again; going back from there
        // returns to login, and after a restart the app still opens on login rather than on PIN
        // login.
        Assert.Contains("=== LoginView", app.TapText("Назад"));
        Assert.Contains("=== LoginView", app.Restart());
    }

    [Fact]
    public void PinLoginOnTheNextStartRenewsTheStoredTokenOrLeadsToEmailLogin()
    {
        using var app = new AppSession();
        app.LogInWithPin();
        var store = app.Server.Store;
        string[] old;
        lock (store)
            old = store.Tokens.Keys.ToArray();
        app.Restart();
        Assert.Contains("Введен не верный пин код.", app.Pin("4321"));
        app.TapText("ОК");
        Assert.Contains(AppSession.Main, app.Pin("1234"));
        // The correct PIN after a restart renews the tokens: none of those held before the restart
        // are left in the store.
        lock (store)
            Assert.DoesNotContain(store.Tokens.Keys, old.Contains);

        lock (store)
            store.Tokens.Clear();
        app.Restart();
        // With every token gone from the server, even the right PIN leads to e-mail login.
        Assert.Contains("=== LoginView", app.Pin("1234"));
    }

    [Fact]
    public void FingerprintTypesTheStoredPinOrSaysItFailed()
    {
        using var app = new AppSession();
        app.LogInWithPin();
        app.Restart();
        Assert.Contains("Нажмите на датчик отпечатков пальцев", app.TapImage("fingerprint.png"));
        Assert.Contains("Не удалось распознать отпечаток пальца.", app.Do("finger fail"));
        app.TapText("ОК");
        app.TapImage("fingerprint.png");
        // A failed scan shows its message; a good one enters the stored PIN and opens the main
        // page.
        Assert.Contains(AppSession.Main, app.Do("finger ok"));

        app.Do("screen off");
        app.Do("screen on");
        app.TapImage("fingerprint.png");
        Assert.Contains("Не удалось распознать отпечаток пальца.", app.Do("finger fail"));
        // After a screen lock, the fingerprint must unlock straight to the main page, with no lock
        // page left open as a modal.
        var screen = app.Do("finger ok");
        Assert.StartsWith(AppSession.Main, screen);
        Assert.DoesNotContain("(modal", screen);
    }

    [Fact]
    public void CantLoginLeadsToEmailLoginAndQuitClosesTheApp()
    {
        using var app = new AppSession();
        app.LogInWithPin();
        app.Restart();
        Assert.Contains("Войти по адресу электронной почты и паролю", app.TapText("Не могу войти"));
        Assert.Contains("=== LoginView", app.TapText("Войти по адресу электронной почты и паролю"));
        app.Restart();
        app.TapText("Выйти");
        Assert.True(Phone.Closed);
    }

    [Fact]
    public void ScreenOffAndOnLocksTheMainPageUntilThePinIsEntered()
    {
        using var app = new AppSession();
        app.LogInWithPin();
        app.Do("screen off");
        // Turning the screen back on puts the PIN page over the main page as the first modal.
        Assert.Contains("=== LoginByPinCodeView (modal 1)", app.Do("screen on"));
        Assert.Contains("Введен не верный пин код.", app.Pin("4321"));
        app.TapText("ОК");
        var screen = app.Pin("1234");
        Assert.StartsWith(AppSession.Main, screen);
        Assert.DoesNotContain("(modal", screen);
    }

    [Fact]
    public void LogoutRevokesTheTokensAndOpensTheLoginPage()
    {
        using var app = new AppSession();
        app.LogInWithPin();
        Assert.Contains("Вы действительно хотите выйти?", app.TapImage("exit.png"));
        Assert.Contains("=== LoginView", app.TapText("Да"));
        Assert.Equal(0, Tokens(app));
    }

    [Fact]
    public void MainPageLoadsThatNeverFinishEndInAConnectionErrorAndOkQuits()
    {
        using var app = new AppSession();
        app.LogInWithPin();
        // Starts four main page loads on the app thread and drops their tasks without awaiting
        // them; the app then shows a connection error, and OK closes it.
        Headless.Run(() =>
        {
            for (var i = 0; i < 4; i++)
                _ = Navigator.MainPage();
        });
        Assert.Contains("Ошибка соединения с сервером. Пожалуйста попытайтесь позже.", app.Show());
        app.TapText("ОК");
        Assert.True(Phone.Closed);
    }
}

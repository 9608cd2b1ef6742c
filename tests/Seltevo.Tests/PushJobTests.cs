using System.Text.RegularExpressions;
using AndroidHost;
using OneSignalSDK.Xamarin;
using SELTEVO.MobileApps;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Seltevo.Tests;

[Collection(nameof(AppSession))]
public class PushJobTests
{
    const string Ivanov = "ivanov@mail.example";
    const string Seeded = "Квитанция за МАРТ 2024 по лицевому счету 100201 сформирована.";

    /// <summary>The supplier sends the user a message (off the app's thread, whose loop waits).</summary>
    static void Send(AppSession app, string text) =>
        Task.Run(() => app.Server.Store.AddMessage(Ivanov, "Сообщение", text)).GetAwaiter().GetResult();

    [Fact]
    public void MessagesAreFetchedAfterLoginAndByTheBackgroundJobEachOnce()
    {
        using var app = new AppSession();
        app.LogInWithPin();
        var screen = app.Show();
        Assert.Contains($": Мой дом: {Seeded} (1)", screen);
        Assert.Contains("[1] 1\n", screen);
        Send(app, "Плановое отключение 5 мая.");
        screen = app.Do("job 1");
        Assert.Contains(": Мой дом: Плановое отключение 5 мая. (2)", screen);
        Assert.DoesNotContain(": тест", screen);
        lock (app.Server.Store)
            Assert.All(app.Server.Store.Messages, m => Assert.True(m.Delivered));
        Assert.DoesNotContain("(3)", app.Do("job 1"));
    }

    [Fact]
    public void TheBellListsTheMessagesNewestFirstAndClearsTheCountAndTheNotifications()
    {
        using var app = new AppSession();
        Send(app, "Плановое отключение 5 мая.");
        Assert.Contains("[1] 2\n", app.LogInWithPin());
        var screen = app.TapText("2");
        Assert.Matches("(?s)=== PushNotificationsView.*Плановое отключение 5 мая.*" + Regex.Escape(Seeded), screen);
        Assert.DoesNotContain("--- notification", screen);
        Assert.Contains("[1] notification.png", app.Do("back"));
    }

    [Fact]
    public void TheFirstMainPageLoadRegistersThePushIdAndLogoutRemovesIt()
    {
        using var app = new AppSession();
        app.LogInWithPin();
        string id;
        lock (app.Server.Store)
            id = app.Server.Store.UserByEmail(Ivanov).PushDeviceId;
        Assert.NotNull(id);
        Assert.Equal(id, OneSignal.Default.ExternalUserId);
        app.TapImage("exit.png");
        app.TapText("Да");
        Assert.Null(OneSignal.Default.ExternalUserId);
        app.LogInWithPin();
        Assert.Equal(id, OneSignal.Default.ExternalUserId);
    }

    [Fact]
    public void ANotificationTappedAfterTheAppClosedOpensItsPaymentPageOnce()
    {
        using var app = new AppSession();
        app.LogInWithPin();
        var id = Regex.Match(app.Show(), @"--- notification (\d+): Мой дом: " + Regex.Escape(Seeded)).Groups[1].Value;
        app.Restart();
        app.TapText("Выйти");
        Assert.Contains("=== LoginByPinCodeView", app.Do("notification " + id));
        var screen = app.Pin("1234");
        Assert.Contains("=== SelectToPayView \"Оплата\"", screen);
        Assert.Contains("лицевой счет № 100201", screen);
        app.Do("back");
        Headless.Run(() => Navigator.MainPage());
        Assert.StartsWith(AppSession.Main, app.Show());
    }
}

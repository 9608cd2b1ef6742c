/*
 * Drives the app as a user would through AppSession: it logs in with the PIN, taps numbered
 * targets found by their text or image, and types into fields found by their hint. Each test then
 * checks two things: the rendered screen text, and the records the app left on its server. The
 * server store is read only under a lock on the store itself. The xUnit collection makes these
 * tests run one after another with the other AppSession tests, never in parallel.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Seltevo.Tests;

[Collection(nameof(AppSession))]
public class AccountJobTests
{
    /// <summary>
    /// Returns null once the user with this e-mail is gone, which the deletion tests assert on.
    /// </summary>
    static int[] Accounts(AppSession app)
    {
        lock (app.Server.Store)
            return app.Server.Store.UserByEmail("ivanov@mail.example")?.Accounts.ToArray();
    }

    /// <summary>
    /// Assumes the user still exists; a null Phone means the number was deleted.
    /// </summary>
    static string Phone(AppSession app)
    {
        lock (app.Server.Store)
            return app.Server.Store.UserByEmail("ivanov@mail.example").Phone;
    }

    /// <summary>Taps the card's "Все операции" button of the given card, counted from 0.</summary>
    static string AllOperations(AppSession app, int card) =>
        app.Do("tap " + Regex.Matches(app.Show(), @"\[(\d+)\] Все / Операции")[card].Groups[1].Value);

    [Fact]
    public void MainPageShowsACardPerAccountWithItsReceiptOrAnErrorWithoutOne()
    {
        using var app = new AppSession();
        var screen = app.LogInWithPin();
        Assert.Contains("Лицевой счет: 100201\nАдрес: г. Энск, ул. Ленина, д. 10, кв. 5\n", screen);
        Assert.Contains("Лицевой счет: 100202\nАдрес: г. Энск, ул. Мира, д. 3\n", screen);
        // The screen joins a label's text lines with " / ", so each card's three-line pay button
        // matches once; two matches means both accounts have a March receipt.
        Assert.Equal(2, Regex.Matches(screen, @"\] Оплатить / Квитанцию за / МАРТ 2024\n").Count);
        var second = screen.IndexOf("Лицевой счет: 100202");
        // The payment note must lie before the second card's heading, so it belongs to 100201; the
        // next assertion shows 100202 has none.
        Assert.InRange(screen.IndexOf("В месяце МАРТ 2024 года оплачено 1520.40 рублей."), 0, second);
        Assert.DoesNotContain("оплачено", screen[second..]);

        // Without receipts, 100202 gives no card after a restart, and the main page shows exactly
        // one load error in its place.
        lock (app.Server.Store)
            app.Server.Store.Receipts.RemoveAll(r => r.OccId == 100202);
        app.Restart();
        screen = app.Pin("1234");
        Assert.Contains("Лицевой счет: 100201", screen);
        Assert.DoesNotContain("Лицевой счет: 100202", screen);
        Assert.Single(Regex.Matches(screen, "Ошибка загрузки данных"));
    }

    [Fact]
    public void LinkingAnAccountRefusesAWrongCodeAndAddsACardWithTheRightOne()
    {
        using var app = new AppSession();
        app.LogInWithPin();
        app.TapImage("add.png");
        Assert.Contains("Пожалуйста введите код активации, указанный в квитанции.", app.TapText("helpicon.png"));
        app.TapText("ЗАКРЫТЬ");
        app.TypeInto("Номер лицевого счета", "100204");
        app.TypeInto("Код активации", "123456");
        Assert.Contains("Неверный номер лицевого счета или код активации.", app.TapText("Далее"));
        app.TapText("ОК");
        // A refused code links nothing; the store still holds only the first two accounts.
        Assert.Equal(new[] { 100201, 100202 }, Accounts(app));
        // The account number typed before stays in its field, so only the code is retyped.
        app.TypeInto("Код активации", "444444");
        Assert.Contains("Лицевой счет 100204 привязан.", app.TapText("Далее"));
        var screen = app.TapText("ОК");
        Assert.StartsWith(AppSession.Main, screen);
        Assert.Contains("Лицевой счет: 100204\nАдрес: г. Энск, пр. Победы, д. 7, кв. 12\n", screen);
        Assert.Equal(new[] { 100201, 100202, 100204 }, Accounts(app));
    }

    [Fact]
    public void OperationsMenuListsTheOperationsAndTheMeteringPortalOnlyWhereTheAccountHasIt()
    {
        using var app = new AppSession();
        app.LogInWithPin();
        var screen = AllOperations(app, 0);
        Assert.Contains("ЛС: 100201", screen);
        foreach (var button in new[] { "Квитанция", "Оплатить ЖКУ картой", "Передать показания", "История начислений", "История платежей",
            "История онлайн-платежей", "История показаний", "Интеллектуальные приборы учета", "Отсоединить лицевой счет" })
            Assert.Contains("] " + button + "\n", screen);
        app.Do("back");
        // Cards are counted from 0, so 1 is the second account, 100202, which lacks the metering
        // portal button.
        screen = AllOperations(app, 1);
        Assert.Contains("ЛС: 100202", screen);
        Assert.Contains("] Отсоединить лицевой счет\n", screen);
        Assert.DoesNotContain("Интеллектуальные приборы учета", screen);
    }

    [Fact]
    public void DetachingAnAccountAsksThePinAndDetachingTheLastOneDeletesTheUserAndLogsOut()
    {
        using var app = new AppSession();
        app.LogInWithPin();
        AllOperations(app, 1);
        app.TapText("Отсоединить лицевой счет");
        app.TapText("ДА");
        Assert.Contains("Введен не верный пин код.", app.Pin("4321"));
        app.TapText("ОК");
        Assert.Equal(new[] { 100201, 100202 }, Accounts(app));
        for (var i = 0; i < 4; i++)
            app.TapImage("deletButton.png");
        app.TapImage("fingerprint.png");
        // The fingerprint confirms once: one request, one message over the confirmation page.
        Assert.Contains("(modal 2)\nОтсоединение лицевого счета\nЛицевой счет 100202 отвязан.", app.Do("finger ok"));
        var screen = app.TapText("ОК");
        Assert.StartsWith(AppSession.Main, screen);
        Assert.DoesNotContain("100202", screen);
        Assert.Equal(new[] { 100201 }, Accounts(app));

        AllOperations(app, 0);
        // With 100201 the only account left, the app warns that detaching it deletes the whole
        // user.
        Assert.Contains("Внимание! После отсоединения лицевого счета, аккаунт будет удален!", app.TapText("Отсоединить лицевой счет"));
        app.TapText("ДА");
        Assert.Contains("Учетная запись удалена.", app.Pin("1234"));
        Assert.Contains("=== LoginView", app.TapText("ОК"));
        // Null, not an empty array: the user record itself is gone from the store.
        Assert.Null(Accounts(app));
    }

    [Fact]
    public void DeletingTheUserAccountLogsOutAndTheOldPasswordIsRefused()
    {
        using var app = new AppSession();
        app.LogInWithPin();
        app.TapText("Настройки");
        app.TapText("Удалить аккаунт");
        app.TapText("ДА");
        Assert.Contains("Учетная запись удалена.", app.Pin("1234"));
        Assert.Contains("=== LoginView", app.TapText("ОК"));
        // AppSession's stored credentials are refused after the deletion, so the old password no
        // longer logs in.
        Assert.Contains("Неверный e-mail или пароль.", app.LogIn());
        Assert.Null(Accounts(app));
    }

    [Fact]
    public void SettingsMenuOpensThePhoneEmailingAutopayAndDeletePages()
    {
        using var app = new AppSession();
        app.LogInWithPin();
        app.TapText("Настройки");
        Assert.Contains("=== SetPhoneNumberView", app.TapText("Номер для SMS-уведомлений"));
        app.Do("back");
        Assert.Contains("=== PaymentEmailing", app.TapText("Электронная рассылка платежных документов"));
        app.Do("back");
        Assert.Contains("=== UseRecurentPaymentsView", app.TapText("Автоплатеж"));
        app.Do("back");
        Assert.Contains("Вы действительно хотите удалить аккаунт?", app.TapText("Удалить аккаунт"));
    }

    [Fact]
    public void SmsPhoneNumberIsShownChangedOnceADayAndDeletedAfterThePin()
    {
        using var app = new AppSession();
        app.LogInWithPin();
        app.TapText("Настройки");
        Assert.Contains("(900) 123-45-67", app.TapText("Номер для SMS-уведомлений"));
        app.TapText("Изменить");
        // The phone field is found by its placeholder mask, and the typed ten digits come back
        // formatted as "(916) 111-22-33".
        app.TypeInto("(000) 000-00-00", "9161112233");
        app.TapText("ИЗМЕНИТЬ");
        Assert.Contains("Номер телефона для SMS-уведомлений сохранен.", app.Pin("1234"));
        app.TapText("ОК");
        var screen = app.TapText("ЗАКРЫТЬ");
        Assert.Contains("(916) 111-22-33", screen);
        Assert.Contains("возможно не чаще, чем 1 раз в сутки", screen);
        // Right after a change, the once-a-day rule hides the Изменить button.
        Assert.DoesNotContain("] Изменить\n", screen);
        Assert.Equal("9161112233", Phone(app));

        app.TapText("Удалить");
        Assert.Contains("Номер телефона удален.", app.Pin("1234"));
        Assert.Contains("Номер телефона для отправки информационных SMS-уведомлений не указан", app.TapText("ОК"));
        Assert.Null(Phone(app));
    }
}

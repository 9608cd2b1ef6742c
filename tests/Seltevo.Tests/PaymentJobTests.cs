using System.Text.RegularExpressions;
using Seltevo.Server;
using SELTEVO.ApiClasses;
using Xunit;

namespace Seltevo.Tests;

[Collection(nameof(AppSession))]
public class PaymentJobTests
{
    /// <summary>Ticks the check box of the line that starts with the text.</summary>
    static string Tick(AppSession app, string line) =>
        app.Do("tap " + Regex.Match(app.Show(), @"\[(\d+)\] CheckBox \[.\]\n\[\d+\] " + Regex.Escape(line)).Groups[1].Value);

    /// <summary>The main page, then "Оплатить" of account 100201 with the АО «Энергосбыт» line ticked.</summary>
    static string SelectToPay(AppSession app)
    {
        app.LogInWithPin();
        app.TapText("Оплатить");
        return Tick(app, "АО «Энергосбыт»");
    }

    static User Ivanov(AppSession app) => app.Server.Store.UserByEmail("ivanov@mail.example");

    [Fact]
    public void ChoosingALineShowsItsPaymentAndEachPlatformOpensItsUnpaidPage()
    {
        using var app = new AppSession();
        var screen = SelectToPay(app);
        Assert.Contains("Горячая вода\nПоследнее показания прибора: 108.3", screen);
        Assert.Contains("Сумма к оплате*:1520.40 руб.", screen);
        Assert.Contains("Будет использована платежная платформа: Банковская карта (Газпромбанк)", screen);
        Assert.Contains("Оплата произойдет с ранее привязанной карты: 4276 **** **** 1234", screen);
        app.TypeInto("Текущее значение", "115");
        app.Do("type " + Regex.Match(app.Show(), @"\[(\d+)\] Entry """" \(Текущее значение\)").Groups[1].Value + " 65");
        screen = app.TapText("перейти к оплате");
        Assert.Contains("=== WebView", screen);
        Assert.Contains("Сумма: 1520.40 руб.\nПоказания: счетчик 1: 115, счетчик 5: 65\nЗаказ не оплачен.", screen);
        Assert.Contains("=== SelectToPayView", app.TapText("Вернуться в приложение"));

        Tick(app, "УК «Уютный дом»");
        screen = app.TapText("перейти к оплате");
        Assert.Contains("/pay/a3/2/provider/", screen);
        Assert.Contains("Сумма: 2310.00 руб.\nЗаказ не оплачен.", screen);
        Assert.StartsWith(AppSession.Main, app.TapText("Вернуться в приложение"));
        lock (app.Server.Store)
        {
            var orders = app.Server.Store.Orders;
            Assert.Equal(new[] { 1520.40m, 2310.00m }, orders.Select(o => o.Basket.BasketRecord.UserPrice));
            Assert.Equal(115m, orders[0].Basket.BasketRecord.Sch1);
            Assert.DoesNotContain(orders, o => o.Paid);
        }
    }

    [Fact]
    public void ALineOnTheThirdLevelCanBeChosenForPayment()
    {
        using var app = new AppSession();
        lock (app.Server.Store)
            app.Server.Store.Receipts.Where(r => r.OccId == 100201).MaxBy(r => r.FinId).Detals[1].Detals.First().Detals = new[]
            {
                new PaymentReceiptDetals { OrganizationName = "Лифт", OrganizationInn = "7700000004", Summ = 300m, TypeId = 211, PaidPlatform = new PaidPlatformDetals { Type = PaidPlatforms.Acquirer4 } }
            };
        app.LogInWithPin();
        app.TapText("Оплатить");
        app.TapText("Поставщики/исполнители");
        app.Do("tap " + Regex.Matches(app.Show(), @"\[(\d+)\] Поставщики/исполнители")[1].Groups[1].Value);
        var screen = Tick(app, "Лифт");
        Assert.Contains("Сумма к оплате*:300.00 руб.", screen);
        Assert.Contains("Будет использована платежная платформа: Банковская карта (Газпромбанк)", screen);
    }

    [Fact]
    public void UnlinkingTheCardRemovesItAndTurnsAutopayOff()
    {
        using var app = new AppSession();
        lock (app.Server.Store)
            app.Server.Store.Account(100201).UseReccurentPayment = true;
        SelectToPay(app);
        Assert.Contains("будет отключен автоплатёж", app.TapText("Отвязать карту"));
        Assert.Contains("Карта отвязана, автоплатеж отключен.", app.TapText("ОК"));
        var screen = app.TapText("ОК");
        Assert.Contains("Банковская карта (Газпромбанк)", screen);
        Assert.DoesNotContain("4276", screen);
        lock (app.Server.Store)
        {
            Assert.Empty(Ivanov(app).Cards);
            Assert.DoesNotContain(app.Server.Store.Accounts, a => a.UseReccurentPayment);
        }
    }

    [Fact]
    public void AutopayNeedsConsentAndThePinAndIsThenOnForTheDay()
    {
        using var app = new AppSession();
        app.LogInWithPin();
        app.TapText("Настройки");
        app.TapText("Автоплатеж");
        app.TapText("Подключить/Отключить");
        Assert.Contains("Вы не выразили свое согласие на подключение/отключение автоплатежа", app.TapText("ПРИМЕНИТЬ"));
        app.TapText("ОК");
        lock (app.Server.Store)
            Assert.Null(app.Server.Store.Account(100201).ReccurentChanged);
        app.Do("tap 1");
        app.Do("tap 2");
        app.TapText("ПРИМЕНИТЬ");
        Assert.Contains("Автоплатеж по лицевому счету 100201 подключен.", app.Pin("1234"));
        var screen = app.TapText("ОК");
        Assert.Contains("Автоптатеж по л/с 100201 (г. Энск, ул. Ленина, д. 10, кв. 5) подключен\n" +
            "Подключить/Отключать автоплатежи возможно не чаще, чем 1 раз в сутки", screen);
        lock (app.Server.Store)
            Assert.True(app.Server.Store.Account(100201).UseReccurentPayment);
    }

    [Fact]
    public void EmailingNeedsConsentAndThePinAndANewAddressNeedsConfirmation()
    {
        using var app = new AppSession();
        app.LogInWithPin();
        app.TapText("Настройки");
        app.TapText("Электронная рассылка платежных документов");
        app.TapText("Подключить/Отключить");
        Assert.Contains("Вы не выразили свое согласие на изменение получения счетов", app.TapText("ПРИМЕНИТЬ"));
        app.TapText("ОК");
        app.Do("tap 2");
        app.TapText("ПРИМЕНИТЬ");
        Assert.Contains("Рассылка квитанций по лицевому счету 100201 отключена.", app.Pin("1234"));
        Assert.Contains("по л/с 100201, (г. Энск, ул. Ленина, д. 10, кв. 5) отключена", app.TapText("ОК"));

        app.TapText("Изменить адрес электронной почты");
        app.TypeInto("Адрес электронной почты", "new@mail.example");
        app.TapText("ИЗМЕНИТЬ");
        Assert.Contains("На адрес new@mail.example отправлено письмо для подтверждения.", app.Pin("1234"));
        app.TapText("ОК");
        var screen = app.TapText("ЗАКРЫТЬ");
        Assert.DoesNotContain("Адрес для рассылки", screen);
        Assert.Equal(2, Regex.Matches(screen, "необходимо подтверждение указываемого адреса").Count);
        lock (app.Server.Store)
        {
            Assert.False(app.Server.Store.Account(100201).UseEmailind);
            Assert.Equal("new@mail.example", Ivanov(app).PaymentEmail);
            Assert.Contains(app.Server.Store.Mails, m => m.To == "new@mail.example");
        }
    }
}

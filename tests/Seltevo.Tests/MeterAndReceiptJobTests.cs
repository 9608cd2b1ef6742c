using System.Text;
using Seltevo.Server;
using Xamarin.Essentials;
using Xunit;

namespace Seltevo.Tests;

[Collection(nameof(AppSession))]
public class MeterAndReceiptJobTests
{
    /// <summary>The main page, then "Все операции" of account 100201.</summary>
    static string Ops(AppSession app)
    {
        app.LogInWithPin();
        return app.TapText("Операции");
    }

    /// <summary>A file the app saved in the device folder, read as the PDF's one-byte Cyrillic text.</summary>
    static string Pdf(string folder, string name)
    {
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        var bytes = File.ReadAllBytes(Path.Combine(FileSystem.AppDataDirectory, folder, name));
        return Encoding.GetEncoding(1251).GetString(bytes);
    }

    /// <summary>What the phone printed while the action ran (the files it opened in another app).</summary>
    static string Printed(Action action)
    {
        var console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return printed.ToString();
    }

    [Fact]
    public void MeterValueIsRefusedWhenEmptyAcceptedOnceAndTheMeterThenShowsTheOnceADayNotice()
    {
        using var app = new AppSession();
        app.LogInWithPin();
        app.TapText("Передать / Показания");
        app.TapText("Передать текущее показания прибора");
        Assert.Contains("Показание должно быть числом.", app.TapText("ПЕРЕДАТЬ"));
        app.TapText("ОК");
        Assert.Equal(108.3m, app.Server.Store.Readings("ГВ-1001").Last().Value);
        app.TapText("Передать текущее показания прибора");
        app.TypeInto("Текущее значение", "112,4");
        Assert.Contains("Показание 112.4 прибора Горячая вода (ГВ-1001) принято.", app.TapText("ПЕРЕДАТЬ"));
        var screen = app.TapText("ОК");
        Assert.Equal(112.4m, app.Server.Store.Readings("ГВ-1001").Last().Value);
        Assert.Contains("Передавать показания приборов учета возможно не более 1 раза в сутки.", screen);
        Assert.Single(screen.Split('\n'), l => l.Contains("Передать текущее показания прибора"));
    }

    [Fact]
    public void MeterValueHistoryListsTheValueSentThisMonth()
    {
        using var app = new AppSession();
        Ops(app);
        app.TapText("Передать показания");
        app.TapText("Передать текущее показания прибора");
        app.TypeInto("Текущее значение", "112,4");
        app.TapText("ПЕРЕДАТЬ");
        app.TapText("ОК");
        app.Do("back");
        app.TapText("История показаний");
        var period = Store.FinName(Store.FinId(DateTime.Today)).Split(' ');
        app.TapText(period[1]);
        var screen = app.TapText(period[0]);
        Assert.Contains($"за {period[0]} {period[1]} года", screen);
        Assert.Contains("Горячая вода\n112.4\n", screen);
    }

    [Fact]
    public void CurrentReceiptIsSavedAsAPdfListedInTheFolderAndOpened()
    {
        using var app = new AppSession();
        Ops(app);
        Assert.Contains("- [2] Квитанция за МАРТ 2024.PDF", app.TapText("Квитанция"));
        var pdf = Pdf("Квитанция по ЛС 100201", "Квитанция за МАРТ 2024.PDF");
        Assert.StartsWith("%PDF-", pdf);
        Assert.Contains("(Квитанция за МАРТ 2024)", pdf);
        Assert.Contains("(АО «Энергосбыт» \\(ИНН 7700000001\\): 1520.40 руб.)", pdf);
        Assert.Contains("(Итого к оплате: 4240.65 руб.)", pdf);
        var opened = Printed(() => app.TapText("Квитанция за МАРТ 2024.PDF"));
        Assert.Contains("[opened] " + Path.Combine(FileSystem.AppDataDirectory, "Квитанция по ЛС 100201", "Квитанция за МАРТ 2024.PDF"), opened);
    }

    [Fact]
    public void ReceiptHistorySavesThePdfOfTheChosenPeriod()
    {
        using var app = new AppSession();
        Ops(app);
        app.TapText("История начислений");
        app.TapText("2024");
        Assert.Contains("История начислений за ФЕВРАЛЬ 2024.PDF", app.TapText("Февраль"));
        var pdf = Pdf("История начислений по ЛС 100201", "История начислений за ФЕВРАЛЬ 2024.PDF");
        Assert.Contains("(Квитанция за ФЕВРАЛЬ 2024)", pdf);
        Assert.Contains("(Итого к оплате: 3808.10 руб.)", pdf);
    }

    [Fact]
    public void PaymentHistoryShowsThePaidSumOfThePeriod()
    {
        using var app = new AppSession();
        Ops(app);
        app.TapText("История платежей");
        app.TapText("2024");
        Assert.Contains("в месяце МАРТ 2024 года оплачено 1520.40 руб.", app.TapText("Март"));
    }

    [Fact]
    public void OnlinePaymentHistoryShowsTheCheckAndSavesItsPdf()
    {
        using var app = new AppSession();
        Ops(app);
        app.TapText("История онлайн-платежей");
        app.TapText("2024");
        var screen = app.TapText("Март");
        Assert.Contains("Чек: 3\nДата: 03.04.2024 11:05\nТип платежа: 1\nОплачено: 1520.40 руб.", screen);
        Assert.Contains("- [2] Сведения об оплате чек 3.PDF", app.TapText("Сведения об оплате"));
        var pdf = Pdf("Сведения об оплате", "Сведения об оплате чек 3.PDF");
        Assert.Contains("(Сумма: 1520.40 руб.)", pdf);
        Assert.Contains("(Номер операции: GPB-000117)", pdf);
    }
}

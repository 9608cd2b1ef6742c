/*
 * Checks the app's intelligent metering pages against the portal data in the server's store: the
 * list of meter points, consumption per tariff zone, electricity parameters with and without the
 * ratio, and saved reports. Tests change the store under its lock before they open the page, so
 * the app reads the changed data.
 */
using System.IO.Compression;
using System.Text.RegularExpressions;
using Seltevo.Server;
using Xamarin.Essentials;
using Xunit;

namespace Seltevo.Tests;

[Collection(nameof(AppSession))]
public class IntelligentSystemJobTests
{
    /// <summary>The first account's "Все / Операции" ▸ "Интеллектуальные приборы учета".</summary>
    static string OpenIntelligentSystem(AppSession app)
    {
        app.LogInWithPin();
        app.TapText("Все / Операции");
        return app.TapText("Интеллектуальные приборы учета");
    }

    /// <summary>The first building's first meter point, "Квартира 5".</summary>
    static MeterPointData Flat(AppSession app) => app.Server.Store.Portal.Buildings[0].Points[0];

    [Fact]
    public void IntelligentSystemListsTheBuildingsMeterPointsWithTheirButtons()
    {
        using var app = new AppSession();
        // Drops the "[n] " tap indices so the screen can be matched as plain text.
        var screen = Regex.Replace(OpenIntelligentSystem(app), @"\[\d+\] ", "");
        string[] points;
        lock (app.Server.Store)
            points = app.Server.Store.Portal.Buildings.Where(b => b.OccId == 100201).SelectMany(b => b.Points).Select(p => p.caption).ToArray();
        Assert.Contains("Номер лицевого счета: 100201", screen);
        // Each point of account 100201 must appear in store order, followed by its three buttons.
        Assert.Contains(string.Concat(points.Select(p => $"{p}\nРасход\nПараметры электроэнергии\nОтчеты\n")), screen);
    }

    [Fact]
    public void ConsumptionShowsTheLastValueOfEachTariffZone()
    {
        using var app = new AppSession();
        lock (app.Server.Store)
            Flat(app).Readings.Add(new PortalReading { Date = DateTime.Today, Parameter = 1, Zone = 2, Value = 1600250 });
        OpenIntelligentSystem(app);
        var screen = app.TapText("Расход");
        Assert.Contains($"Тарифная зона День\nАктивная энергия, прием: 1600.250, кВт·ч\nДата показаний {DateTime.Today:dd.MM.yyyy}", screen);
        Assert.Contains("Тарифная зона Ночь\nАктивная энергия, прием: 671.400, кВт·ч\nДата показаний 31.03.2024", screen);
    }

    [Fact]
    public void ElectricityParametersShowAPhaseTableAndTheSwitchAppliesTheRatio()
    {
        using var app = new AppSession();
        lock (app.Server.Store)
            Flat(app).Ratio = 40;
        OpenIntelligentSystem(app);
        var screen = app.TapText("Параметры электроэнергии");
        Assert.Contains("Дата измерения 31.03.2024 12.00", screen);
        Assert.Contains("- Напряжение, кВ\n  Сумма фаз\n  --\n  Фаза C (CA)\n  0.22\n  Фаза B (BC)\n  0.22\n  Фаза А (АВ)\n  0.22", screen);
        Assert.Contains("- Коэффициент мощности\n  Сумма фаз\n  0.93\n", screen);
        screen = app.TapText("off");
        Assert.Contains("- Напряжение, кВ\n  Сумма фаз\n  --\n  Фаза C (CA)\n  8.8\n  Фаза B (BC)\n  8.87\n  Фаза А (АВ)\n  8.82", screen);
        Assert.Contains("- Коэффициент мощности\n  Сумма фаз\n  0.93\n", screen);
    }

    [Fact]
    public void ReportOfTheTickedPointIsSavedAsPdfAndXlsx()
    {
        using var app = new AppSession();
        OpenIntelligentSystem(app);
        app.TapText("Отчеты");
        app.TapText("Потребление за период");
        // Ticks the first unticked box on the report page.
        app.TapText("[ ]");
        Assert.Contains("Потребление за период.pdf", app.TapText("Сохранить PDF"));
        // Reports are saved under AppDataDirectory, in the folder "Отчеты", and named after the
        // report.
        var folder = Path.Combine(FileSystem.AppDataDirectory, "Отчеты");
        var pdf = System.Text.Encoding.Latin1.GetString(File.ReadAllBytes(Path.Combine(folder, "Потребление за период.pdf")));
        Assert.StartsWith("%PDF-", pdf);
        Assert.Contains("01.01.2024 - 31.03.2024", pdf);
        Assert.Contains("| - | 1570.80 ", pdf);
        Assert.DoesNotContain("342.70", pdf);

        // Back returns from the save result to the report page, where the tick still applies to
        // the XLSX export.
        app.Do("back");
        app.TapText("Сохранить XLSX");
        using var xlsx = ZipFile.OpenRead(Path.Combine(folder, "Потребление за период.xlsx"));
        // An XLSX file is a zip archive; the first sheet's XML holds the title with the period and
        // only the ticked point.
        var sheet = new StreamReader(xlsx.GetEntry("xl/worksheets/sheet1.xml").Open()).ReadToEnd();
        Assert.Contains("<t>Потребление за период 01.01.2024 - 31.03.2024</t>", sheet);
        Assert.Contains("<t>Квартира 5</t>", sheet);
        Assert.DoesNotContain("Гараж", sheet);
    }
}

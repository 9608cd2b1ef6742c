/*
 * Files an appeal through the app with two images and a PDF attached, removes one attachment, and
 * checks the fields and files the server stored.
 */
using Xunit;

namespace Seltevo.Tests;

/// <summary>
/// Shares the AppSession collection, so it never runs alongside another app test.
/// </summary>
[Collection(nameof(AppSession))]
public class AppealJobTests
{
    [Fact]
    public void AnAppealWithAPhotoAndAPdfIsStoredWithItsFields()
    {
        // The picker is fed files written to a temporary folder: a small PNG and a bare PDF.
        var folder = Directory.CreateTempSubdirectory("seltevo-files").FullName;
        var png = Path.Combine(folder, "photo.png");
        var pdf = Path.Combine(folder, "bill.pdf");
        File.WriteAllBytes(png, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC"));
        File.WriteAllText(pdf, "%PDF-1.4\n%%EOF\n");
        using var app = new AppSession();
        app.LogInWithPin();
        app.TapText("Обращение");
        app.TapText("г. Энск, ул. Ленина, д. 10, кв. 5");
        Assert.Contains("Не указан текст обращения.", app.TapText("Отправить"));
        app.TapText("ОК");
        app.TypeInto("Фамилия", "Иванов");
        app.TypeInto("Имя", "Иван");
        app.TypeInto("Контактный телефон", "9001234567");
        app.TypeInto("Тема", "Счетчик");
        app.TypeInto("Текст", "Прошу проверить счетчик.");
        // Each pick queues a file that the next button then attaches; the PNG goes in twice, once
        // as an image and once as a photo.
        foreach (var (file, button) in new[] { (png, "Изображение"), (pdf, "PDF документ"), (png, "Фотографию") })
        {
            app.Do("pick " + file);
            app.TapText(button);
        }
        // The camera's shot is copied into app data on a worker thread before it is listed.
        app.Do("wait");
        // TapImage taps the first delete icon, which leaves two attachments; the store then holds
        // the PDF and the PNG, in that order.
        var screen = app.TapImage("delete.png");
        Assert.Equal(2, screen.Split("delete.png").Length - 1);
        Assert.Contains("Обращение №1 принято.", app.TapText("Отправить"));

        // The server writes the store from its own threads, so reads hold its lock.
        lock (app.Server.Store)
        {
            var appeal = app.Server.Store.Appeals.Single().Reqest;
            Assert.Equal((100201, "Иванов", "Иван", "9001234567", "Счетчик", "Прошу проверить счетчик."),
                (appeal.OccId, appeal.Surname, appeal.Name, appeal.PfoneNumber, appeal.Theme, appeal.Text));
            Assert.Equal(new[] { File.ReadAllBytes(pdf), File.ReadAllBytes(png) }, appeal.Files.Select(f => f.Data));
        }
        Directory.Delete(folder, true);
    }
}

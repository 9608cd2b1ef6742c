using System.Text.RegularExpressions;
using AndroidHost;
using AndroidX.Core.App;
using Seltevo.Server;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Seltevo.Tests;

/// <summary>
/// The app on a phone with a fresh device folder, started through MainActivity as AndroidHost starts
/// it, against the stand-in server started here (or a loopback port nothing listens on). Forms state
/// is global, so these tests run one at a time, on the thread that started the app.
/// </summary>
sealed class AppSession : IDisposable
{
    /// <summary>The header of the main page.</summary>
    public const string Main = "=== ReceiptAndPay \"Главная\"";

    readonly string device = Directory.CreateTempSubdirectory("seltevo-device").FullName;

    public Running Server { get; }

    public AppSession(bool server = true)
    {
        Server = server ? StubServer.Start() : null;
        Environment.SetEnvironmentVariable("SELTEVO_DEVICE_DIR", device);
        Environment.SetEnvironmentVariable("SELTEVO_API_URL", Server?.BaseUrl ?? "http://127.0.0.1:9/");
        // A new phone: no notifications left from another session.
        NotificationManagerCompat.From(null).CancelAll();
        Phone.Start();
    }

    public string Show() => Phone.Show();

    public string TapText(string text) => Headless.TapText(text);

    public string TypeInto(string hintOrCaption, string text) => Headless.TypeInto(hintOrCaption, text);

    /// <summary>A command of AndroidHost: "screen off", "job 1", "finger ok", ...</summary>
    public string Do(string command) => Phone.Do(command);

    /// <summary>Taps the image button or icon shown by its file name.</summary>
    public string TapImage(string image) =>
        Do("tap " + Regex.Match(Show(), @"\[(\d+)\] " + Regex.Escape(image)).Groups[1].Value);

    /// <summary>Types a PIN on the numeric keypad.</summary>
    public string Pin(string pin)
    {
        var screen = "";
        foreach (var digit in pin)
            screen = TapText(digit.ToString());
        return screen;
    }

    /// <summary>The seeded user logs in with e-mail and password.</summary>
    public string LogIn(string password = "Qwerty123")
    {
        TypeInto("электронная почта", "ivanov@mail.example");
        TypeInto("пароль", password);
        return TapText("Войти");
    }

    /// <summary>The seeded user logs in and sets the PIN 1234: the main page.</summary>
    public string LogInWithPin()
    {
        LogIn();
        Pin("1234");
        return Pin("1234");
    }

    /// <summary>The app closed and started again on the same phone.</summary>
    public string Restart()
    {
        Phone.Stop();
        return Phone.Start();
    }

    public void Dispose()
    {
        Phone.Stop();
        Server?.Stop();
        Directory.Delete(device, true);
    }
}

[CollectionDefinition(nameof(AppSession), DisableParallelization = true)]
public class AppSessionCollection
{
}

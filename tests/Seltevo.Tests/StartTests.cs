using Xunit;

namespace Seltevo.Tests;

[Collection(nameof(AppSession))]
public class StartTests
{
    [Fact]
    public void WithoutPinTheStartPageLeadsToTheLoginPage()
    {
        using var app = new AppSession(server: false);
        var screen = app.Show();
        Assert.Contains("=== LoginView", screen);
        Assert.Contains("Entry \"\" (электронная почта)", screen);
        Assert.Contains("Entry \"\" (пароль)", screen);
        Assert.Contains("Button \"Войти\"", screen);
        Assert.Contains("--- tabs: [6] Войти* [7] Активировать", screen);
    }
}

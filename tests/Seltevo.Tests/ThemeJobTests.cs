using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Seltevo.Tests;

[Collection(nameof(AppSession))]
public class ThemeJobTests
{
    static string StatusBar(string color) => "--- status bar " + ((Color)Application.Current.Resources[color]).ToAndroid();

    [Fact]
    public void TheStatusBarFollowsThePhonesDarkMode()
    {
        using var app = new AppSession();
        app.Do("theme dark");
        Assert.Contains(StatusBar("PrimaryDark"), app.Restart());
        Assert.Contains(StatusBar("Primary"), app.Do("theme light"));
    }
}

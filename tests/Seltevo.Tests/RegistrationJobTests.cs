using Xunit;

namespace Seltevo.Tests;

[Collection(nameof(AppSession))]
public class RegistrationJobTests
{
    [Fact]
    public void ActivatingAnAccountCreatesAUserWhoCanLogIn()
    {
        using var app = new AppSession();
        app.Show();
        app.TapText("Активировать");
        Assert.Contains("Пожалуйста введите код активации", app.TapText("helpicon.png"));
        app.TapText("ЗАКРЫТЬ");
        app.TypeInto("номер лс", "100204");
        app.TypeInto("код активации", "444444");
        app.TypeInto("E-Mail", "new@mail.example");
        app.TypeInto("Пароль", "Secret77");
        app.TypeInto("Подтверждение пароля", "Secret78");
        Assert.Contains("Пароль не совпадает.", app.TapText("Далее"));
        Assert.Null(app.Server.Store.UserByEmail("new@mail.example"));
        app.TapText("ОК");
        app.TypeInto("Подтверждение пароля", "Secret77");
        app.TypeInto("код активации", "111111");
        Assert.Contains("Неверный номер лицевого счета или код активации.", app.TapText("Далее"));
        app.TapText("ОК");
        app.TypeInto("код активации", "444444");
        Assert.Contains("Личный кабинет по лицевому счету 100204 активирован.", app.TapText("Далее"));
        app.TapText("ОК");
        app.TapText("Войти");
        app.TypeInto("электронная почта", "new@mail.example");
        app.TypeInto("пароль", "Secret77");
        Assert.Contains("=== SetPinCodeView", app.TapText("Войти"));
    }

    [Fact]
    public void RecoveryTokenSetsANewPassword()
    {
        using var app = new AppSession();
        app.Show();
        app.TapText("ВОССТАНОВИТЬ ПАРОЛЬ");
        app.TypeInto("электронная почта", "ivanov@mail.example");
        app.TypeInto("номер лс", "100201");
        Assert.Contains("Код для восстановления пароля отправлен", app.TapText("Далее"));
        Assert.Contains("=== RecoverryPasswordTokenInputView", app.TapText("ОК"));
        Assert.Contains("=== RecoverryPasswordTokenInputView", app.Restart());
        var token = app.Server.Store.RecoveryToken("ivanov@mail.example");
        app.TypeInto("Токен", "1" + token);
        app.TypeInto("Новый пароль", "Novyi789");
        app.TypeInto("Подтверждение пароля", "Novyi780");
        Assert.Contains("Пароль не совпадает.", app.TapText("Сохранить"));
        app.TapText("ОК");
        app.TypeInto("Подтверждение пароля", "Novyi789");
        Assert.Contains("Неверный код восстановления", app.TapText("Сохранить"));
        app.TapText("ОК");
        app.TypeInto("Токен", token);
        Assert.Contains("Пароль изменен.", app.TapText("Сохранить"));
        app.TapText("ОК");
        Assert.Contains("=== LoginView", app.TapText("Отмена"));
        app.TypeInto("пароль", "Qwerty123");
        Assert.Contains("Неверный e-mail или пароль.", app.TapText("Войти"));
        app.TapText("ОК");
        app.TypeInto("пароль", "Novyi789");
        Assert.Contains("=== SetPinCodeView", app.TapText("Войти"));
    }
}

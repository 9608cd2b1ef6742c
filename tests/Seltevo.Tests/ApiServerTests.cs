/*
 * Runs 002's Api and the portal client against a server started for each test, covering login and
 * token rotation, meter readings, account linking and activation, password recovery, phone
 * changes, receipts, card payment and the push hub. xUnit builds a new instance per test, so each
 * test gets its own server and settings, and Dispose stops the server. Several tests reach into
 * server.Store to read what the client could not see, such as a mailed recovery token, or to act
 * as the bank or the notifier.
 */
using System.Net;
using ApiClasses.Piramida;
using Microsoft.AspNetCore.SignalR.Client;
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Models.ApiOptions;
using SELTEVO.MobileApps.Services;
using Seltevo.Server;
using Xunit;

namespace Seltevo.Tests;

/// <summary>
/// The stand-in server's supplier API, payment page and push hub, through 002's Api.
/// </summary>
public class ApiServerTests : IDisposable
{
    const string Ivanov = "ivanov@mail.example";
    readonly Running server = StubServer.Start();
    /// <summary>
    /// One settings object serves every Api the test makes, so a new Api can pick up the token an
    /// earlier login stored; RefreshedTokenReplacesTheOldOne depends on this.
    /// </summary>
    readonly UserSettings settings = new(new MemorySettings());

    public void Dispose() => server.Stop();

    /// <summary>
    /// Only the token is kept; Api reads no other setting.
    /// </summary>
    class MemorySettings : IParametrFuctory
    {
        /// <summary>
        /// Every plain parameter is null; only secure values are held.
        /// </summary>
        public IBoolParametr CreateBool(string section, string parameter) => null;
        public IStringParametr CreateString(string section, string parameter) => null;
        public IIntegerParametr CreateInteger(string section, string parameter) => null;
        public IDateTimeParametr CreateDateTime(string section, string parameter) => null;
        /// <summary>
        /// Each call hands out a new empty holder, so a value lives only as long as the caller
        /// keeps the returned object.
        /// </summary>
        public ISecureSettings<T> CreateSecure<T>(string section, string parameter) => new Secure<T>();
        class Secure<T> : ISecureSettings<T>
        {
            T value;
            public Task<T> Get() => Task.FromResult(value);
            public Task Set(T v) { value = v; return Task.CompletedTask; }
            public void Remove() => value = default;
        }
    }

    class Options : IApiOptions
    {
        public string BaseUrl { get; init; }
        public string PushNotificationsHub => "pushNotifications";
    }

    /// <summary>
    /// Reports client version 0.6 to the server.
    /// </summary>
    Api NewApi() => new(new Options { BaseUrl = server.BaseUrl }, new CurrentVersionApi { Major = 0, Minor = 6 }, settings);

    async Task<Api> LoggedIn(string email = Ivanov, string password = "Qwerty123")
    {
        var api = NewApi();
        await api.LoginSELTEVO(default, new LoginReqest { Email = email, Password = password });
        return api;
    }

    [Fact]
    public async Task WrongPasswordIsRefusedWithItsMessage()
    {
        // A refused login surfaces as a WebException that carries the server's message and the 400
        // status.
        var e = await Assert.ThrowsAsync<WebException>(() => LoggedIn(password: "wrong"));
        Assert.Equal("Неверный e-mail или пароль.", e.Message);
        Assert.Equal(HttpStatusCode.BadRequest, ((HttpWebResponse)e.Response).StatusCode);
    }

    [Fact]
    public async Task TokensWorkUntilLogout()
    {
        var api = await LoggedIn();
        Assert.Equal(2, (await api.GetLinkedAccounts(default)).Count());
        await api.Logout(default);
        // After logout the server no longer honours the refresh token.
        await Assert.ThrowsAsync<AuthorizationException>(() => api.Refresh(default));
    }

    [Fact]
    public async Task RefreshedTokenReplacesTheOldOne()
    {
        var old = await LoggedIn();
        var renewed = NewApi();
        // renewed never logged in: it refreshes with the token stored by the earlier login, and
        // that refresh makes the old access token unusable.
        await renewed.Refresh(default);
        Assert.NotEmpty(await renewed.GetLinkedAccounts(default));
        await Assert.ThrowsAsync<AuthorizationException>(() => old.GetLinkedAccounts(default));
    }

    [Fact]
    public async Task MeterValueSentTodayShowsInHistoryAndOnlyOnce()
    {
        var api = await LoggedIn();
        var meter = (await api.GetLinkedAccounts(default)).First().MeteringDevices.First();
        // The reading is typed with a decimal comma and comes back everywhere with a dot, as
        // "120.5".
        meter.NewValue = "120,5";
        await api.SendMeteringDevicesValues(default, meter);
        Assert.True((await api.WasMeterValueSendToday(default, 100201)).First(m => m.CounterSerial == meter.CounterSerial).WasSendToday);
        Assert.Contains((await api.GetMeteringDevicesValuesHistory(default, 100201)).First().MeteringDevices, d => d.CounterSerial == meter.CounterSerial && d.Value == "120.5");
        Assert.Equal("120.5", (await api.GetLinkedAccounts(default)).First().MeteringDevices.First().Value);
        meter.NewValue = "121";
        // A second reading on the same day is refused with a message about sending once a day.
        Assert.Contains("1 раза в сутки", (await Assert.ThrowsAsync<WebException>(() => api.SendMeteringDevicesValues(default, meter))).Message);
    }

    [Fact]
    public async Task LinkingNeedsTheAccountsCode()
    {
        var api = await LoggedIn();
        // The wrong code 1 is refused and links nothing; only 444444 links account 100204.
        await Assert.ThrowsAsync<WebException>(() => api.LinkAccount(default, new PersonalAccountReqest { OccId = 100204, Code = 1 }));
        Assert.DoesNotContain(await api.GetLinkedAccounts(default), a => a.OccId == 100204);
        await api.LinkAccount(default, new PersonalAccountReqest { OccId = 100204, Code = 444444 });
        Assert.Contains(await api.GetLinkedAccounts(default), a => a.OccId == 100204);
    }

    [Fact]
    public async Task ActivationNeedsTheAccountsCode()
    {
        var api = NewApi();
        var reqest = new CreateAccountReqest { OccId = 100205, AuthCode = 1, Email = "new@mail.example", Password = "Secret12" };
        // Activation with the wrong AuthCode fails; with 555555 it creates a login that sees
        // exactly account 100205.
        await Assert.ThrowsAsync<WebException>(() => api.CreateAccountSELTEVO(default, reqest));
        reqest.AuthCode = 555555;
        await api.CreateAccountSELTEVO(default, reqest);
        Assert.Equal(100205, Assert.Single(await (await LoggedIn("new@mail.example", "Secret12")).GetLinkedAccounts(default)).OccId);
    }

    [Fact]
    public async Task MailedRecoveryTokenSetsANewPassword()
    {
        var api = NewApi();
        await api.RecoveryPasswordTokenReqest(default, "petrova@mail.example");
        var reqest = new RecoveryPasswordReqest { Email = "petrova@mail.example", OccId = 100203, Token = "wrong", NewPassword = "Novyi789" };
        await Assert.ThrowsAsync<WebException>(() => api.RecoveryPasswordReqest(default, reqest));
        // The token is read from the server's store, as the user would read it from the mail;
        // after the change the old password is refused.
        reqest.Token = server.Store.RecoveryToken("petrova@mail.example");
        await api.RecoveryPasswordReqest(default, reqest);
        await Assert.ThrowsAsync<WebException>(() => LoggedIn("petrova@mail.example", "Parol456"));
        await LoggedIn("petrova@mail.example", "Novyi789");
    }

    [Fact]
    public async Task PhoneNumberChangesOnceADay()
    {
        var api = await LoggedIn();
        await api.SetPhoneNumber(default, "9005556677");
        var info = await api.GetPhoneNumber(default);
        Assert.Equal("9005556677", info.PhoneNumber);
        // Once changed, the number is locked for the day, and a further change is refused.
        Assert.False(info.CanChengePhoneNumberToday);
        await Assert.ThrowsAsync<WebException>(() => api.SetPhoneNumber(default, "9005556678"));
    }

    [Fact]
    public async Task ReceiptPdfIsBuiltFromTheStoredReceipt()
    {
        var receipt = Assert.Single(await (await LoggedIn()).GetPaymentReceipt(default, ResultType.Pdf, false, 100201, 202403));
        // Latin1 maps each byte to one char, so the binary PDF can be searched as text for the
        // stored amount.
        var pdf = System.Text.Encoding.Latin1.GetString(Convert.FromBase64String(receipt.Data));
        Assert.StartsWith("%PDF-", pdf);
        Assert.Contains("4240.65", pdf);
    }

    [Fact]
    public async Task PaymentPageLeadsToFailUntilTheBankMarksTheOrderPaid()
    {
        var api = await LoggedIn();
        var record = new BasketRecord { OccId = 100201, FinId = 202403, ServiceTypeId = 1, OrganizationInn = "7700000001", UserPrice = 100, RequeredPrice = 1520.40m, Sch1 = 120 };
        // Pays 100 for account 100201 and period 202403, with meter value 120, through Acquirer4;
        // the payment page is then opened with both back links and the order id.
        var data = (await api.PostBaskets(default, new BasketReqest { PaidPlatform = PaidPlatforms.Acquirer4, BasketRecord = record })).PayguideAcquirer4Data;
        var page = $"{data.baseUrl}?back_url_s=https://www.billing-center.example/&back_url_f=https://www.billing-center.example/paybyvisa/fail/&o.order_id={data.o_order_id}";
        using var http = new HttpClient();
        // Until the store marks the order paid, the page links to the fail address and the web
        // history lacks the payment; after MarkPaid it links to the success address, and both
        // histories list the payment with its reading.
        Assert.Contains("href=\"https://www.billing-center.example/paybyvisa/fail/\"", await http.GetStringAsync(page));
        Assert.DoesNotContain(await api.GetPaymentWebHistory(default, 100201, -1, ResultType.Html), p => p.Value == 100);
        server.Store.MarkPaid(int.Parse(data.o_order_id));
        Assert.Contains("href=\"https://www.billing-center.example/\"", await http.GetStringAsync(page));
        Assert.Contains(await api.GetPaymentWebHistory(default, 100201, -1, ResultType.Html), p => p.Value == 100 && p.Meters.Single().Value == "120");
        Assert.Contains(await api.GetPaymentHistory(default, 100201), p => p.Value == "100.00" && p.FinId == 202403);
    }

    [Fact]
    public async Task HubGivesUnconfirmedMessagesAndPushesNewOnes()
    {
        var api = await LoggedIn();
        await using var hub = new HubConnectionBuilder()
            .WithUrl(server.BaseUrl + "pushNotifications", o => o.AccessTokenProvider = () => api.GetPushNotificationsHubAcssesToken(default)).Build();
        var received = new TaskCompletionSource<PushNotificationMessage[]>();
        // TrySetResult keeps the first pushed batch and ignores later ones without throwing.
        hub.On<PushNotificationMessage[]>("Receive", m => received.TrySetResult(m));
        await hub.StartAsync();
        // The seeded user has exactly one unconfirmed message; once it is confirmed, GetMessages
        // is empty.
        var pending = Assert.Single(await hub.InvokeAsync<PushNotificationMessage[]>("GetMessages"));
        await hub.InvokeAsync("ConfirmingDelivery", pending.Id);
        Assert.Empty(await hub.InvokeAsync<PushNotificationMessage[]>("GetMessages"));
        // A message added on the server is pushed to the open connection through Receive; the wait
        // is capped at ten seconds.
        var id = await server.Store.AddMessage(Ivanov, "Показания", "Передайте показания", "OpenSendMeterValuePage", 100201);
        Assert.Equal(id, Assert.Single(await received.Task.WaitAsync(TimeSpan.FromSeconds(10))).Id);
    }

    [Fact]
    public async Task PortalTokenOpensThePortalOnThisServer()
    {
        var api = await LoggedIn();
        // Account 100202 gets no portal token; 100201's token carries a base address and an OAuth
        // response, enough to build a working portal client that sees two top-level meter points.
        Assert.Null(await api.GetPiramidaToken(default, 100202));
        var token = await api.GetPiramidaToken(default, 100201);
        var portal = new AbonentClientApi(token.baseUrl, token.OauthResponse);
        Assert.Equal(2, (await portal.GetMeterPoints(default)).Count(p => p.parentId == null));
    }
}

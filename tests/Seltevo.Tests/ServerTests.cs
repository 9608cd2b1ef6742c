using ApiClasses.Piramida;
using Seltevo.Server;
using Xunit;

namespace Seltevo.Tests;

/// <summary>
/// The stand-in server's metering portal, through 001's AbonentClientApi.
/// </summary>
public class ServerTests : IDisposable
{
    readonly Running server = StubServer.Start();

    public void Dispose() => server.Stop();

    async Task<AbonentClientApi> Portal()
    {
        var api = new AbonentClientApi(server.BaseUrl + "piramida/");
        await api.Login(default, "ivanov@mail.example", "Qwerty123");
        return api;
    }

    [Fact]
    public async Task PortalReadingsAreThoseOfTheAskedMeterPoint()
    {
        var api = await Portal();
        var garage = await api.GetMeterpointReadings(default, DateTime.Now, 12);
        var flat = await api.GetMeterpointReadings(default, DateTime.Now, 11);
        Assert.Equal(342700f, Assert.Single(garage.readings).lastValue);
        Assert.Equal(3, flat.readings.Length);
    }

    [Fact]
    public async Task PortalUpdateBecomesTheLastValue()
    {
        var api = await Portal();
        var readings = new[] { new CurrentReading { parameterId = 1, tariffZoneId = 1, currentValue = 350000 } };
        var photo = new[] { new ApiClasses.Piramida.File { fileName = "meter.png", data = new byte[] { 1, 2, 3 } } };
        var id = await api.UpdateMeterpointReadings(default, 12, DateTime.Now, readings, photo);
        Assert.Equal(350000f, Assert.Single((await api.GetMeterpointReadings(default, DateTime.Now, 12)).readings).lastValue);
        Assert.Equal(350000f, server.Store.PortalReadings(12).Last().Value);
        Assert.Contains(await api.DataQueries(default, DateTime.Today, DateTime.Now), q => q.id == id);
    }
}

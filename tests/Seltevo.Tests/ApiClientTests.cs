/*
 * Drives AbonentClientApi against a LoopbackServer whose handler maps each request's path, bearer
 * token and body to a status and a body. The server's request log, one "method path bearer" entry
 * per request, shows how many calls went out: one refresh and one retry on a 401, and none when a
 * permission is missing. The last test calls RestClient directly to pin down which failures its
 * repeat policy tries again.
 */
using System.Net;
using System.Net.Sockets;
using ApiClasses.Piramida;
using ApiClasses.Rest;
using SELTEVO.ApiClasses;
using Xunit;

namespace Seltevo.Tests;

/// <summary>
/// The rules of RestJwtClient and RestClient, through the portal client of 001.
/// </summary>
public class ApiClientTests
{
    /// <summary>
    /// Builds a portal client whose refresh token is always "r1", so handlers can recognise a
    /// refresh; the permissions list decides which calls the client sends at all.
    /// </summary>
    static AbonentClientApi Client(LoopbackServer server, string access, params int[] permissions) =>
        new AbonentClientApi(server.BaseUrl, new OauthResponse
        {
            tokens = new Tokens { accessToken = access, refreshToken = "r1" },
            security = new OauthSecurity { permissions = permissions }
        });

    const string Points = "[{\"id\":7,\"caption\":\"Счетчик\"}]";

    [Fact]
    public async Task ExpiredTokenIsRefreshedOnceAndTheCallRetried()
    {
        // Refresh succeeds only when the body carries "r1", and the point list only for bearer
        // "new", so the call can succeed only after a refresh and a retry with the new token.
        using var server = new LoopbackServer((path, bearer, body) => path switch
        {
            "auth/refresh/" when body.Contains("\"r1\"") => (200, "{\"accessToken\":\"new\",\"refreshToken\":\"r2\"}"),
            "meterpoints/getmeterpoints/" when bearer == "new" => (200, Points),
            _ => (401, "")
        });
        var points = await Client(server, "old").GetMeterPoints(CancellationToken.None);

        Assert.Equal(7, points.Single().id);
        Assert.Equal(new[] { "GET meterpoints/getmeterpoints/ old", "POST auth/refresh/ old", "GET meterpoints/getmeterpoints/ new" }, server.Requests);
    }

    [Fact]
    public async Task AnswerWithoutContentLengthIsRead()
    {
        // Chunked makes the server answer with no Content-Length, so the client must read the
        // chunked body to its end.
        using var server = new LoopbackServer((path, bearer, body) => (200, Points)) { Chunked = true };

        Assert.Equal(7, (await Client(server, "old").GetMeterPoints(CancellationToken.None)).Single().id);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task RefusedRetryOrRefreshGivesAuthorizationException(bool refreshWorks)
    {
        // With refreshWorks, the refresh hands out a new token but every other call still gets
        // 401, so the count is 3 (call, refresh, retry); without it the refresh itself fails after
        // the first call, giving 2. Either way only one refresh is tried.
        using var server = new LoopbackServer((path, bearer, body) =>
            path == "auth/refresh/" && refreshWorks ? (200, "{\"accessToken\":\"new\",\"refreshToken\":\"r2\"}") : (401, ""));

        await Assert.ThrowsAsync<AuthorizationException>(() => Client(server, "old").GetMeterPoints(CancellationToken.None));
        Assert.Equal(refreshWorks ? 3 : 2, server.Requests.Count);
        Assert.Single(server.Requests, r => r.StartsWith("POST auth/refresh/"));
    }

    [Fact]
    public async Task NoTokenGivesNoBearerAuthorizationExceptionWithoutRefresh()
    {
        // A null access token sends one request with no bearer, logged with no token, and tries no
        // refresh.
        using var server = new LoopbackServer((path, bearer, body) => (401, ""));

        await Assert.ThrowsAsync<NoBearerAuthorizationException>(() => Client(server, null).GetMeterPoints(CancellationToken.None));
        Assert.Equal(new[] { "GET meterpoints/getmeterpoints/" }, server.Requests);
    }

    [Fact]
    public async Task PermissionGateSendsNothing()
    {
        using var server = new LoopbackServer((path, bearer, body) => (200, "[]"));
        // With permissions 1 and 2 only, GetReports yields null and CheckNewMessages yields false
        // without reaching the server.
        var client = Client(server, "old", 1, 2);

        Assert.Null(await client.GetReports(CancellationToken.None));
        Assert.False(await client.CheckNewMessages(CancellationToken.None, 3));
        Assert.Empty(server.Requests);
    }

    [Fact]
    public async Task OctetAnswerComesBackAsBytes()
    {
        using var server = new LoopbackServer((path, bearer, body) => (200, "%PDF"));

        // Permission 7 lets GetReport post, and the answer comes back as its raw bytes.
        var report = await Client(server, "old", 7).GetReport(CancellationToken.None, 1, 1);

        Assert.Equal("%PDF"u8.ToArray(), report);
        Assert.Equal(new[] { "POST reports/createfilereport/ old" }, server.Requests);
    }

    [Fact]
    public async Task RestClientRepeatsListedConnectionFailuresOnly()
    {
        var options = new RequestOptions<object>.Builder().Options;
        // Each call builds a new RestClient whose repeat policy is made from the given delays.
        Task<RestClientResponse<string>> Send(string baseUrl, params TimeSpan[] delays) =>
            new RestClient(System.Text.Encoding.UTF8, RestClientRepeatlyPolicy.Builder.BasePolicy(delays), baseUrl).SendRepeatly<object, string>(options, null);
        var delay = TimeSpan.FromMilliseconds(10);

        // An HTTP error is an answer, not a connection failure: sent once, even with three tries allowed.
        using var server = new LoopbackServer((path, bearer, body) => (500, ""));
        Assert.Equal(WebExceptionStatus.ProtocolError, (await Send(server.BaseUrl, delay, delay, delay)).Statys);
        Assert.Single(server.Requests);

        // A refused connection comes back as a failed response, not as an exception.
        Assert.NotEqual(WebExceptionStatus.Success, (await Send($"http://127.0.0.1:{LoopbackServer.FreePort()}/", delay)).Statys);

        // No delays: no attempt at all.
        Assert.Null(await Send(server.BaseUrl));
        Assert.Single(server.Requests);

        var policy = RestClientRepeatlyPolicy.Builder.BasePolicy(delay);
        Assert.True(policy.CeanRepeat(WebExceptionStatus.ConnectFailure));
        Assert.False(policy.CeanRepeat(WebExceptionStatus.ProtocolError));
    }
}

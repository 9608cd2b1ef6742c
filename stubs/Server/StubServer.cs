// Stands in for the energy supplier's servers on 127.0.0.1: its REST API (api/v1/..., version) and
// its SignalR push hub (pushNotifications), the metering portal's API (under piramida/) and the
// bank's payment page (pay/...), all answering from one in-memory store seeded from seed.json.
// `dotnet run --project stubs/Server` listens on http://127.0.0.1:5000; another address is given
// with --urls or the SELTEVO_SERVER_URL setting; its console takes the supplier's notices, one a
// line (`message EMAIL [ACTION OCCID] TEXT`). Tests start it in-process with StubServer.Start.
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json;
using SELTEVO.ApiClasses;
using System.Text;
using System.Text.RegularExpressions;

namespace Seltevo.Server
{
    /// <summary>
    /// A refused request: its message goes back as a JSON string with the status (400 unless told).
    /// </summary>
    public class Refusal : Exception
    {
        public int Status { get; }
        public Refusal(string message, int status = 400) : base(message) => Status = status;
    }
    /// <summary>
    /// A reply that is not JSON: a page, an image, a file.
    /// </summary>
    public record Raw(byte[] Data, string ContentType);

    /// <summary>
    /// One request as a handler sees it: the caller (when a token was needed), the query and body.
    /// </summary>
    public class Call
    {
        public HttpContext Http { get; init; }
        public string Body { get; init; }
        public IFormFileCollection Files { get; init; }
        public Token Token { get; set; }
        public User User { get; set; }
        /// <summary>
        /// This server's address as the caller reached it, ending with '/'.
        /// </summary>
        public string BaseUrl => $"{Http.Request.Scheme}://{Http.Request.Host}/";
        public string Q(string name) => Http.Request.Query[name].FirstOrDefault();
        public int QInt(string name) => int.TryParse(Q(name), out var v) ? v : throw new Refusal($"Не указан параметр {name}.");
        public T Read<T>() => (string.IsNullOrWhiteSpace(Body) ? default : JsonConvert.DeserializeObject<T>(Body)) ?? throw new Refusal("Пустой запрос.");
    }

    /// <summary>
    /// The running server: its address (ending with '/'), its store, and Stop.
    /// </summary>
    public sealed class Running : IDisposable
    {
        readonly WebApplication app;
        bool stopped;
        public string BaseUrl { get; }
        public Store Store { get; }
        internal Running(WebApplication app, string baseUrl, Store store)
        {
            this.app = app;
            BaseUrl = baseUrl;
            Store = store;
        }
        internal void WaitForShutdown() => app.WaitForShutdown();
        public void Stop()
        {
            lock (app)
            {
                if (stopped)
                    return;
                stopped = true;
            }
            // Off the caller's context: a UI thread whose loop no longer runs would never go on.
            Task.Run(async () => { await app.StopAsync(); await app.DisposeAsync(); }).GetAwaiter().GetResult();
        }
        public void Dispose() => Stop();
    }

    public static class StubServer
    {
        public static void Main(string[] args)
        {
            var running = Start(null, args);
            Console.WriteLine($"Listening on {running.BaseUrl}");
            // The supplier's operator: one command a line on the console.
            Task.Run(async () =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    Console.WriteLine(await Command(running.Store, line));
            });
            running.WaitForShutdown();
        }

        /// <summary>
        /// `message EMAIL [ACTION OCCID] TEXT`: a new push message for the user, as the supplier sends.
        /// </summary>
        static async Task<string> Command(Store store, string line)
        {
            var m = Regex.Match(line.Trim(), @"^message\s+(\S+)\s+(?:(Open\w+)\s+(\d+)\s+)?(.+)$");
            bool known;
            lock (store) known = store.UserByEmail(m.Groups[1].Value) != null;
            if (!m.Success || !known)
                return "usage: message EMAIL [ACTION OCCID] TEXT (a known user's e-mail)";
            var occId = m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : 0;
            var id = await store.AddMessage(m.Groups[1].Value, "Сообщение", m.Groups[4].Value, m.Groups[2].Success ? m.Groups[2].Value : null, occId);
            return $"message {id} added";
        }

        /// <summary>
        /// Starts the server on 127.0.0.1 with a fresh store; port 0 takes a free port.
        /// </summary>
        public static Running Start(int port = 0) => Start($"http://127.0.0.1:{port}", Array.Empty<string>());

        static Running Start(string url, string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            url ??= builder.Configuration["urls"] ?? Environment.GetEnvironmentVariable("SELTEVO_SERVER_URL") ?? "http://127.0.0.1:5000";
            builder.WebHost.UseUrls(url);
            builder.Logging.ClearProviders();
            var store = Store.Load();
            builder.Services.AddSingleton(store);
            builder.Services.AddSignalR();
            var app = builder.Build();

            app.Use(async (http, next) =>
            {
                if (http.Request.Path.StartsWithSegments("/pushNotifications"))
                {
                    int? user;
                    lock (store) user = store.Find(Bearer(http), "a", "h")?.UserId;
                    if (user == null)
                    {
                        http.Response.StatusCode = 401;
                        http.Response.ContentLength = 0;
                        return;
                    }
                    http.Items["user"] = user.Value;
                }
                await next();
            });
            app.MapHub<PushHub>("/pushNotifications");
            var hub = app.Services.GetRequiredService<IHubContext<PushHub>>();
            store.Push = (user, messages) => hub.Clients.Group("u" + user).SendAsync("Receive", messages);

            SupplierApi.Map(app, store);
            Portal.Map(app, store);

            app.StartAsync().GetAwaiter().GetResult();
            var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            return new Running(app, address.TrimEnd('/') + "/", store);
        }

        /// <summary>
        /// The bearer token of a request: the Authorization header or, for the hub's WebSocket,
        /// the access_token query.
        /// </summary>
        public static string Bearer(HttpContext http)
        {
            var header = http.Request.Headers.Authorization.FirstOrDefault();
            if (header != null && header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                return header[7..].Trim();
            return http.Request.Query["access_token"].FirstOrDefault();
        }

        /// <summary>
        /// Maps one endpoint. With token kinds given, a request without a live token of those kinds
        /// gets 401. The store is locked while the handler runs; the reply is buffered and sent
        /// with its Content-Length.
        /// </summary>
        public static void Map(WebApplication app, Store store, string verb, string path, string[] kinds, Func<Call, object> handler)
        {
            app.MapMethods(path, new[] { verb }, async (HttpContext http) =>
            {
                Call call;
                if (http.Request.HasFormContentType)
                {
                    var form = await http.Request.ReadFormAsync();
                    call = new Call { Http = http, Body = form["params"].FirstOrDefault(), Files = form.Files };
                }
                else
                    call = new Call { Http = http, Body = await new StreamReader(http.Request.Body).ReadToEndAsync() };
                object result;
                var status = 200;
                lock (store)
                {
                    try
                    {
                        if (kinds != null)
                        {
                            call.Token = store.Find(Bearer(http), kinds) ?? throw new Refusal("Требуется авторизация.", 401);
                            call.User = store.Users.First(u => u.Id == call.Token.UserId);
                        }
                        result = handler(call);
                    }
                    catch (Refusal refusal)
                    {
                        status = refusal.Status;
                        result = refusal.Message;
                    }
                }
                await Write(http, status, result);
            });
        }

        static async Task Write(HttpContext http, int status, object result)
        {
            var raw = result as Raw ?? new Raw(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(result)), "application/json; charset=utf-8");
            http.Response.StatusCode = status;
            http.Response.ContentType = raw.ContentType;
            http.Response.ContentLength = raw.Data.Length;
            await http.Response.Body.WriteAsync(raw.Data);
        }
    }

    /// <summary>
    /// The push hub: a connected user's undelivered messages, confirmations, and live messages
    /// through Receive (sent by Store.AddMessage).
    /// </summary>
    public class PushHub : Hub
    {
        readonly Store store;
        public PushHub(Store store) => this.store = store;
        int UserId => (int)Context.Items["user"];

        public override async Task OnConnectedAsync()
        {
            Context.Items["user"] = Context.GetHttpContext().Items["user"];
            await Groups.AddToGroupAsync(Context.ConnectionId, "u" + UserId);
        }

        public PushNotificationMessage[] GetMessages()
        {
            lock (store) return store.Messages.Where(m => m.UserId == UserId && !m.Delivered).Select(m => m.Message).ToArray();
        }

        public void ConfirmingDelivery(long id)
        {
            lock (store)
                foreach (var m in store.Messages.Where(m => m.UserId == UserId && m.Message.Id == id))
                    m.Delivered = true;
        }
    }
}

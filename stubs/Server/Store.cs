// Stands in for the supplier's and the metering portal's databases and their outgoing mail: an
// in-memory store seeded from seed.json, with the hooks a test uses in place of the outside world
// (the recovery e-mail, the bank's payment notice, a new push message).
using ApiClasses.Piramida;
using Newtonsoft.Json;
using SELTEVO.ApiClasses;
using System.Globalization;
using System.Security.Cryptography;

namespace Seltevo.Server
{
    public class User
    {
        public int Id { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public DateTime? PhoneChanged { get; set; }
        public List<int> Accounts { get; set; } = new();
        public List<SavedCard> Cards { get; set; } = new();
        public string PaymentEmail { get; set; }
        public bool PaymentEmailValidate { get; set; }
        public DateTime? PaymentEmailChanged { get; set; }
        public string PushDeviceId { get; set; }
        public string RecoveryToken { get; set; }
        public List<ChatMessage> Chat { get; set; } = new();
        public List<ConsumerEvent> Events { get; set; } = new();
    }
    public class Account
    {
        public int OccId { get; set; }
        public int BaseId { get; set; }
        public string Addres { get; set; }
        public string PostCode { get; set; }
        public int Code { get; set; }
        public bool HasMetersIntelligentSystem { get; set; }
        public List<Meter> Meters { get; set; } = new();
        public bool UseReccurentPayment { get; set; }
        public DateTime? ReccurentChanged { get; set; }
        public bool UseEmailind { get; set; } = true;
        public DateTime? EmailindChanged { get; set; }
    }
    public class Meter
    {
        public MeteringDeviceId Id { get; set; }
        public string Name { get; set; }
        public string CounterSerial { get; set; }
        public List<Reading> Readings { get; set; } = new();
        public Reading Last => Readings.OrderBy(r => r.Date).LastOrDefault();
    }
    public class Reading
    {
        public DateTime Date { get; set; }
        public decimal Value { get; set; }
    }
    public class Receipt
    {
        public int OccId { get; set; }
        public int FinId { get; set; }
        public List<PaymentReceiptDetals> Detals { get; set; }
    }
    public class Payment
    {
        public int Id { get; set; }
        public int OccId { get; set; }
        public int FinId { get; set; }
        public string OrganizationName { get; set; }
        public decimal Value { get; set; }
        public DateTime Date { get; set; }
        public string Bank { get; set; }
        public string TrxId { get; set; }
        public int ServiceTypeId { get; set; }
        public List<PaymentWebHistoryMeter> Meters { get; set; } = new();
    }
    public class StoredMessage
    {
        public int UserId { get; set; }
        public PushNotificationMessage Message { get; set; }
        public bool Delivered { get; set; }
    }
    public class Order
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public BasketReqest Basket { get; set; }
        public bool Paid { get; set; }
    }
    public record Appeal(int UserId, AppealsReqest Reqest);
    public record Mail(string To, string Text);
    /// <summary>
    /// A token handed out by a login: its kind ("a" access, "r" refresh, "h" hub, "pa"/"pr" portal)
    /// and the pair it was issued with, so a logout or refresh revokes both halves.
    /// </summary>
    public record Token(string Kind, int UserId, string Pair);

    public class PortalReading
    {
        public DateTime Date { get; set; }
        public int Parameter { get; set; }
        public int Zone { get; set; }
        public float Value { get; set; }
    }
    public class MeterPointData : MetterPoint
    {
        public string Serial { get; set; }
        public float Ratio { get; set; } = 1;
        public string VectorDt { get; set; }
        public int FlowDirection { get; set; } = 1;
        public List<PortalReading> Readings { get; set; } = new();
        public List<VectorDiagramValue> Vector { get; set; } = new();
        public List<HardwareEvent> Events { get; set; } = new();
        public List<Violation> Violations { get; set; } = new();
    }
    public class Building : MetterPoint
    {
        public int OccId { get; set; }
        public List<MeterPointData> Points { get; set; } = new();
    }
    public class Report : ReportDescrition
    {
        public ReportParameter[] Parameters { get; set; }
    }
    public class PortalData
    {
        public int[] Permissions { get; set; }
        public ScaleSetting Scale { get; set; }
        public Parameter[] Parameters { get; set; }
        public TariffZone[] TariffZones { get; set; }
        public ParamertDescription[] FlowDirections { get; set; }
        public VectorDiagramIndicator[] Indicators { get; set; }
        public Report[] Reports { get; set; }
        public List<Building> Buildings { get; set; } = new();
        public List<(int UserId, DataQueriesResponse Query)> DataQueries { get; } = new();
    }

    public class Store
    {
        public List<User> Users { get; set; } = new();
        public List<Account> Accounts { get; set; } = new();
        public List<PaidPlatformDetals> Platforms { get; set; } = new();
        public List<Receipt> Receipts { get; set; } = new();
        public List<Payment> Payments { get; set; } = new();
        public List<StoredMessage> Messages { get; set; } = new();
        public Dictionary<string, paragraph> Rules { get; set; } = new();
        public Dictionary<string, string> Images { get; set; } = new();
        public PortalData Portal { get; set; }
        public List<Order> Orders { get; } = new();
        public List<Appeal> Appeals { get; } = new();
        /// <summary>
        /// What the supplier would have mailed: recovery tokens, e-mail confirmations.
        /// </summary>
        public List<Mail> Mails { get; } = new();
        public Dictionary<string, Token> Tokens { get; } = new();
        /// <summary>
        /// Sends messages to a connected user through the hub; set by the server on start.
        /// </summary>
        public Func<int, PushNotificationMessage[], Task> Push { get; set; } = (u, m) => Task.CompletedTask;

        public static Store Load()
        {
            using var stream = typeof(Store).Assembly.GetManifestResourceStream("seed.json");
            using var reader = new StreamReader(stream);
            return JsonConvert.DeserializeObject<Store>(reader.ReadToEnd());
        }

        static readonly string[] months = { "ЯНВАРЬ", "ФЕВРАЛЬ", "МАРТ", "АПРЕЛЬ", "МАЙ", "ИЮНЬ", "ИЮЛЬ", "АВГУСТ", "СЕНТЯБРЬ", "ОКТЯБРЬ", "НОЯБРЬ", "ДЕКАБРЬ" };
        /// <summary>
        /// A period is year * 100 + month; its name is "МАРТ 2024".
        /// </summary>
        public static int FinId(DateTime date) => date.Year * 100 + date.Month;
        public static string FinName(int finId) => $"{months[finId % 100 - 1]} {finId / 100}";
        public static string Money(decimal value) => value.ToString("0.00", CultureInfo.InvariantCulture);
        public static string Num(decimal value) => value.ToString("0.######", CultureInfo.InvariantCulture);
        public static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(16));

        public User UserByEmail(string email) => Users.FirstOrDefault(u => string.Equals(u.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));
        public Account Account(int occId) => Accounts.FirstOrDefault(a => a.OccId == occId);
        public PaidPlatformDetals Platform(PaidPlatforms type) => Platforms.FirstOrDefault(p => p.Type == type);

        /// <summary>
        /// Issues a new pair of the given kinds ("a","r" or "pa","pr") for the user.
        /// </summary>
        public (string access, string refresh) Issue(int userId, string access = "a", string refresh = "r")
        {
            var pair = NewToken();
            var a = NewToken();
            var r = NewToken();
            Tokens[a] = new Token(access, userId, pair);
            Tokens[r] = new Token(refresh, userId, pair);
            return (a, r);
        }
        public void Revoke(string pair) => Tokens.Where(t => t.Value.Pair == pair).ToList().ForEach(t => Tokens.Remove(t.Key));
        public Token Find(string token, params string[] kinds) =>
            token != null && Tokens.TryGetValue(token, out var t) && kinds.Contains(t.Kind) && Users.Any(u => u.Id == t.UserId) ? t : null;

        // Test hooks: what a test reads or does in place of the mail box, the bank and the
        // supplier's operator.

        /// <summary>
        /// The recovery token last "mailed" to this address.
        /// </summary>
        public string RecoveryToken(string email)
        {
            lock (this) return UserByEmail(email)?.RecoveryToken;
        }

        /// <summary>
        /// The bank's notice that an order was paid: the order is booked in the payment history
        /// and, with the meter values sent with it, in the online payment history.
        /// </summary>
        public Payment MarkPaid(int orderId)
        {
            lock (this)
            {
                var order = Orders.First(o => o.Id == orderId);
                if (order.Paid)
                    return null;
                order.Paid = true;
                var r = order.Basket.BasketRecord;
                var sch = new[] { r.Sch1, r.Sch2, r.Sch3, r.Sch4, r.Sch5, r.Sch6, r.Sch7, r.Sch8 };
                var org = Receipts.Where(x => x.OccId == r.OccId).SelectMany(x => x.Detals).FirstOrDefault(d => d.OrganizationInn == r.OrganizationInn)?.OrganizationName;
                var payment = new Payment
                {
                    Id = Payments.Select(p => p.Id).DefaultIfEmpty().Max() + 1,
                    OccId = r.OccId,
                    FinId = r.FinId,
                    OrganizationName = org ?? r.OrganizationInn,
                    Value = r.UserPrice,
                    Date = DateTime.Now,
                    Bank = order.Basket.PaidPlatform == PaidPlatforms.A3 ? "А3" : "Газпромбанк",
                    TrxId = "TRX-" + NewToken()[..10],
                    ServiceTypeId = r.ServiceTypeId,
                    Meters = sch.Select((v, i) => new PaymentWebHistoryMeter { Id = (MeteringDeviceId)(i + 1), Value = v == null ? null : Num(v.Value) })
                        .Where(m => m.Value != null).ToList()
                };
                Payments.Add(payment);
                return payment;
            }
        }

        /// <summary>
        /// A new push message for the user; sent at once through the hub if the user is connected.
        /// </summary>
        public async Task<long> AddMessage(string email, string title, string text, string action = null, int occId = 0)
        {
            StoredMessage stored;
            lock (this)
            {
                stored = new StoredMessage
                {
                    UserId = UserByEmail(email).Id,
                    Message = new PushNotificationMessage
                    {
                        Id = Messages.Select(m => m.Message.Id).DefaultIfEmpty().Max() + 1,
                        Title = title,
                        Text = text,
                        CreateDate = DateTime.Now.ToString("dd.MM.yyyy HH:mm"),
                        Action = action,
                        OccId = occId
                    }
                };
                Messages.Add(stored);
            }
            await Push(stored.UserId, new[] { stored.Message });
            return stored.Message.Id;
        }

        /// <summary>
        /// The readings stored for a supplier meter, oldest first.
        /// </summary>
        public Reading[] Readings(string counterSerial)
        {
            lock (this) return Accounts.SelectMany(a => a.Meters).First(m => m.CounterSerial == counterSerial).Readings.OrderBy(r => r.Date).ToArray();
        }

        /// <summary>
        /// The readings stored for a portal meter point, oldest first.
        /// </summary>
        public PortalReading[] PortalReadings(int meterPointId)
        {
            lock (this) return Portal.Buildings.SelectMany(b => b.Points).First(p => p.id == meterPointId).Readings.OrderBy(r => r.Date).ToArray();
        }
    }
}

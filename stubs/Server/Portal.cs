// Stands in for the electricity metering portal's API (under piramida/ on this server): its login
// and refresh, and every call of AbonentClientApi, answered from the store's buildings, meter
// points and readings. The permission ids it hands out gate nothing here; the client gates itself.
using ApiClasses.Piramida;
using System.Globalization;

namespace Seltevo.Server
{
    /// <summary>
    /// Every field a portal request body may carry (the client's request classes are internal).
    /// </summary>
    public class PortalReqest
    {
        public DateTime startDt { get; set; }
        public DateTime endDt { get; set; }
        public DateTime valuesDt { get; set; }
        public int meterPointId { get; set; }
        public int[] meterPointIds { get; set; }
        public int parameterType { get; set; }
        public int reportId { get; set; }
        public int extension { get; set; }
        public ReportParameter[] parameters { get; set; }
        public CurrentReading[] currentReadings { get; set; }
        public int count { get; set; }
        public string text { get; set; }
        public int flowDirectionId { get; set; }
        public bool In(DateTime date) => date >= startDt && date <= endDt;
    }

    public static class Portal
    {
        public static OauthResponse Login(Store s, User u)
        {
            var (access, refresh) = s.Issue(u.Id, "pa", "pr");
            return new OauthResponse
            {
                security = new OauthSecurity { permissions = s.Portal.Permissions },
                tokens = new Tokens { accessToken = access, refreshToken = refresh },
                userId = u.Id,
                userSettings = "{}"
            };
        }

        /// <summary>
        /// Consumption between consecutive readings of one parameter (and zone, if given), the
        /// zones of one date added up.
        /// </summary>
        static IEnumerable<(DateTime from, DateTime to, float value)> Intervals(MeterPointData point, int parameter, int? zone = null)
        {
            var totals = point.Readings.Where(r => r.Parameter == parameter && (zone == null || r.Zone == zone))
                .GroupBy(r => r.Date).OrderBy(g => g.Key).Select(g => (date: g.Key, value: g.Sum(r => r.Value))).ToList();
            for (var i = 1; i < totals.Count; i++)
                yield return (totals[i - 1].date, totals[i].date, totals[i].value - totals[i - 1].value);
        }

        static PortalReading LastBefore(MeterPointData point, int parameter, int zone, DateTime date) =>
            point.Readings.Where(r => r.Parameter == parameter && r.Zone == zone && r.Date <= date).OrderBy(r => r.Date).LastOrDefault();

        static string F(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);

        public static void Map(WebApplication app, Store s)
        {
            var p = s.Portal;
            void Anon(string verb, string path, Func<Call, object> handler) => StubServer.Map(app, s, verb, "piramida/" + path, null, handler);
            void Auth(string verb, string path, Func<Call, object> handler) => StubServer.Map(app, s, verb, "piramida/" + path, new[] { "pa" }, handler);
            IEnumerable<Building> Buildings(Call c) => p.Buildings.Where(b => c.User.Accounts.Contains(b.OccId) && s.Account(b.OccId).HasMetersIntelligentSystem);
            IEnumerable<MeterPointData> Points(Call c) => Buildings(c).SelectMany(b => b.Points);
            MeterPointData Point(Call c, int id) => Points(c).FirstOrDefault(x => x.id == id) ?? throw new Refusal("Точка учета не найдена.");
            MetterPoint Plain(MeterPointData x) => new MetterPoint { id = x.id, caption = x.caption, classId = x.classId, parentId = p.Buildings.First(b => b.Points.Contains(x)).id };
            Parameter[] UsedParameters(IEnumerable<int> ids) => p.Parameters.Where(x => ids.Contains(x.id)).ToArray();
            TariffZone[] UsedZones(IEnumerable<int> ids) => p.TariffZones.Where(x => ids.Contains(x.id)).ToArray();
            string Scaled(float value, int parameter) =>
                $"{(value * p.Scale.scaleFactor).ToString("F" + p.Scale.digitsAfterDot, CultureInfo.InvariantCulture)} {p.Scale.measurePrefixItem}{p.Parameters.First(x => x.id == parameter).measureUnit}";

            Anon("POST", "auth/login/", c =>
            {
                var r = c.Read<OauthReqest>();
                var u = s.UserByEmail(r.username);
                return u != null && u.Password == r.password ? Login(s, u) : throw new Refusal("Неверное имя пользователя или пароль.");
            });

            Anon("POST", "auth/refresh/", c =>
            {
                var t = s.Find(c.Read<Tokens>().refreshToken, "pr") ?? throw new Refusal("Сеанс завершен, войдите заново.", 401);
                s.Revoke(t.Pair);
                var (access, refresh) = s.Issue(t.UserId, "pa", "pr");
                return new Tokens { accessToken = access, refreshToken = refresh };
            });

            Auth("GET", "meterpoints/getmeterpoints/", c => Buildings(c)
                .SelectMany(b => b.Points.Select(Plain).Prepend(new MetterPoint { id = b.id, caption = b.caption, classId = b.classId })).ToArray());

            Auth("GET", "measureviewsettings/getmeasureviewsettings/", c => p.Scale);

            object Descriptions(Call c) => p.Parameters.Select(x => new ParamertDescription { id = x.id, caption = x.caption }).ToArray();
            Auth("GET", "powerdistribution/readparameters/", Descriptions);
            Auth("GET", "meterpointprofile/readparameters/", Descriptions);

            Auth("POST", "meterpointprofile/readmeterpointprofile/", c =>
            {
                var r = c.Read<PortalReqest>();
                var point = Point(c, r.meterPointId);
                var parameter = p.Parameters.FirstOrDefault(x => x.id == r.parameterType) ?? throw new Refusal("Параметр не найден.");
                return new ElectricityConsumption
                {
                    parameterInfos = new[] { parameter },
                    values = new[]
                    {
                        new ParameterInfo
                        {
                            parameterId = parameter.id,
                            values = Intervals(point, parameter.id).Where(i => r.In(i.to)).Select(i => new ParameterInfoValueValue { value = F(i.value), valueDt = i.to }).ToArray()
                        }
                    }
                };
            });

            Auth("POST", "vectordiagram/getdiagram/", c =>
            {
                var point = Point(c, c.Read<PortalReqest>().meterPointId);
                return new VectorDiagram
                {
                    valuesDt = point.VectorDt,
                    indicators = p.Indicators,
                    valuesNoneTransformed = point.Vector.ToArray(),
                    valuesTransformed = point.Vector.Select(v => new VectorDiagramValue
                    {
                        indicator = v.indicator,
                        phaseInt = v.phaseInt,
                        valueFloat = p.Indicators.First(i => i.id == v.indicator).scaleable == true ? v.valueFloat * point.Ratio : v.valueFloat
                    }).ToArray()
                };
            });

            Auth("POST", "meterpointevents/read/", c =>
            {
                var r = c.Read<PortalReqest>();
                return Point(c, r.meterPointId).Events.Where(e => r.In(e.eventDt)).ToArray();
            });

            Auth("GET", "violation/readviolationevents/", c => Point(c, c.QInt("meterPointId")).Violations.ToArray());

            Auth("POST", "violation/readviolations/", c => (c.Read<PortalReqest>().meterPointIds ?? new int[0]).Select(id => Point(c, id)).Select(x => new MetteringPointsStatusResopnse
            {
                integrityViolation = x.Violations.Any(v => v.eventType.Contains("вскрыт", StringComparison.OrdinalIgnoreCase)),
                magneticImpact = x.Violations.Any(v => v.eventType.Contains("магнит", StringComparison.OrdinalIgnoreCase)),
                meterCaption = x.Serial,
                meterPoint = Plain(x),
                state = x.Violations.Count == 0
            }).ToArray());

            Auth("POST", "meterpointenergy/read/", c =>
            {
                var r = c.Read<PortalReqest>();
                var point = Point(c, r.meterPointId);
                var models = point.Readings.Select(x => (x.Parameter, x.Zone)).Distinct()
                    .SelectMany(k => Intervals(point, k.Parameter, k.Zone).Where(i => r.In(i.to))
                        .Select(i => new EnergyModel { parameterId = k.Parameter, tariffZoneId = k.Zone, periodId = Store.FinId(i.to), value = i.value })).ToArray();
                return new MeterPointEnergy
                {
                    energyModels = models,
                    parameters = UsedParameters(models.Select(m => m.parameterId)),
                    tariffZones = UsedZones(models.Select(m => m.tariffZoneId)),
                    periods = models.Select(m => m.periodId).Distinct().OrderBy(id => id).Select(id => new Period { id = id, caption = Store.FinName(id) }).ToArray()
                };
            });

            Auth("POST", "meterpointreadings/read/", c =>
            {
                var r = c.Read<PortalReqest>();
                var point = Point(c, r.meterPointId);
                var last = point.Readings.Where(x => x.Date <= r.valuesDt).GroupBy(x => (x.Parameter, x.Zone)).Select(g => g.OrderBy(x => x.Date).Last()).ToArray();
                return new GetMeterpointReadingsResponse
                {
                    parameters = UsedParameters(last.Select(x => x.Parameter)),
                    tariffZones = UsedZones(last.Select(x => x.Zone)),
                    readings = last.Select(x => new MeterpointReading { parameterId = x.Parameter, tariffZoneId = x.Zone, lastValue = x.Value, lastValueDate = x.Date }).ToArray()
                };
            });

            Auth("POST", "meterpointreadings/update/", c =>
            {
                var r = c.Read<PortalReqest>();
                var point = Point(c, r.meterPointId);
                var values = (r.currentReadings ?? new CurrentReading[0]).Where(x => x.currentValue != null).ToArray();
                if (values.Length == 0)
                    throw new Refusal("Не указаны показания.");
                if (values.Any(x => !p.Parameters.Any(y => y.id == x.parameterId) || !p.TariffZones.Any(z => z.id == x.tariffZoneId)))
                    throw new Refusal("Неизвестный параметр или тарифная зона.");
                point.Readings.AddRange(values.Select(x => new PortalReading { Date = r.valuesDt, Parameter = x.parameterId, Zone = x.tariffZoneId, Value = x.currentValue.Value }));
                var query = new DataQueriesResponse
                {
                    id = p.DataQueries.Count + 1,
                    comment = $"Передача показаний, фото: {c.Files?.Count ?? 0}",
                    queryDate = DateTime.Now,
                    completeDate = DateTime.Now,
                    meterPointCaption = point.caption,
                    meterSerial = point.Serial,
                    state = 1,
                    stateCaption = "Принята"
                };
                p.DataQueries.Add((c.User.Id, query));
                return query.id;
            });

            Auth("POST", "dataqueries/read/", c =>
            {
                var r = c.Read<PortalReqest>();
                return p.DataQueries.Where(q => q.UserId == c.User.Id && r.In(q.Query.queryDate)).Select(q => q.Query).ToArray();
            });

            Auth("GET", "personaldata/getpersonaldata/", c => new PersonalDataResponse
            {
                otherAttributes = new[]
                {
                    new PersonalDataAttribute { caption = "ФИО", refName = "name", isReadOnly = true, value = c.User.Name },
                    new PersonalDataAttribute { caption = "Электронная почта", refName = "email", isReadOnly = true, value = c.User.Email },
                    new PersonalDataAttribute { caption = "Телефон", refName = "phone", isReadOnly = true, value = c.User.Phone },
                    new PersonalDataAttribute { caption = "Лицевые счета", refName = "accounts", isReadOnly = true, value = string.Join(", ", Buildings(c).Select(b => b.OccId).Distinct()) }
                }
            });

            Auth("POST", "consumerevents/read/", c =>
            {
                var r = c.Read<PortalReqest>();
                return c.User.Events.Where(e => r.In(e.eventDt)).ToArray();
            });

            Auth("POST", "chat/read/", c => c.User.Chat.OrderBy(m => m.dt).ToArray());
            Auth("POST", "chat/checknewmessages/", c => c.User.Chat.Count > c.Read<PortalReqest>().count);
            Auth("POST", "chat/create/", c =>
            {
                var text = c.Read<PortalReqest>().text;
                if (string.IsNullOrWhiteSpace(text))
                    throw new Refusal("Пустое сообщение.");
                c.User.Chat.Add(new ChatMessage { author = c.User.Name, dt = DateTime.Now, isRight = true, text = text });
                return c.User.Chat.OrderBy(m => m.dt).ToArray();
            });

            // A point's consumption counts as received or given back by its flow direction.
            Auth("POST", "balance/getbalance/", c =>
            {
                var r = c.Read<PortalReqest>();
                return Points(c).Select(x =>
                {
                    var value = Intervals(x, p.Parameters[0].id).Where(i => r.In(i.to)).Sum(i => i.value);
                    var valueIn = x.FlowDirection == 1 ? value : 0;
                    var valueOut = x.FlowDirection == 1 ? 0 : value;
                    PowerBalanceValue Value(float v) => new PowerBalanceValue { statuses = new PowerBalanceStatus[0], value = v };
                    return new GetBalanceResponse
                    {
                        meterPointInfo = Plain(x),
                        balanceInfo = new BalanceInfo
                        {
                            balancedFlowDirectionItemId = x.FlowDirection,
                            auxiliaries = Value(0),
                            valueIn = Value(valueIn),
                            valueOut = Value(valueOut),
                            disbalanceAbsolute = Value(valueIn - valueOut),
                            disbalanceInPercent = valueIn == 0 ? 0 : (valueIn - valueOut) / valueIn * 100
                        }
                    };
                }).ToArray();
            });

            Auth("GET", "balance/getflowdirections/", c => p.FlowDirections);

            Auth("PUT", "balance/setmeterpointflowdirection/", c =>
            {
                var r = c.Read<PortalReqest>();
                var point = Point(c, r.meterPointId);
                point.FlowDirection = p.FlowDirections.Any(f => f.id == r.flowDirectionId) ? r.flowDirectionId : throw new Refusal("Направление перетока не найдено.");
                return null;
            });

            // Average power over the range and the largest average between two readings, in W.
            Auth("POST", "maxavgpower/read/", c =>
            {
                var r = c.Read<PortalReqest>();
                return (r.meterPointIds ?? new int[0]).Select(id => Point(c, id)).Select(x =>
                {
                    var intervals = Intervals(x, p.Parameters[0].id).Where(i => r.In(i.to)).ToArray();
                    var max = intervals.Select(i => (i.to, power: i.value / (float)(i.to - i.from).TotalHours)).OrderBy(i => i.power).LastOrDefault();
                    var hours = (float)(r.endDt - r.startDt).TotalHours;
                    return new GetMaxavgPowerResponse
                    {
                        avgPower = F(hours > 0 ? intervals.Sum(i => i.value) / hours : 0),
                        maxPower = F(max.power),
                        maxPowerDt = intervals.Length == 0 ? null : max.to,
                        meterCaption = x.Serial,
                        meterPointCaption = x.caption
                    };
                }).ToArray();
            });

            Auth("GET", "reports/getreports/", c => p.Reports.Select(x => new ReportDescrition { id = x.id, caption = x.caption }).ToArray());

            Auth("GET", "reports/getreportparameters/", c =>
                (p.Reports.FirstOrDefault(x => x.id == c.QInt("reportId")) ?? throw new Refusal("Отчет не найден.")).Parameters);

            // A report of the readings at a date, or, with a start date, of the consumption between
            // two dates, for the chosen meter point or all of the user's.
            Auth("POST", "reports/createfilereport/", c =>
            {
                var r = c.Read<PortalReqest>();
                var report = p.Reports.FirstOrDefault(x => x.id == r.reportId) ?? throw new Refusal("Отчет не найден.");
                DateTime? Date(string id) => report.Parameters.Any(x => x.id == id)
                    ? (r.parameters?.FirstOrDefault(x => x.id == id)?.values?.FirstOrDefault()?.asDateTime ?? report.Parameters.First(x => x.id == id).values[0].asDateTime)
                    : null;
                var start = Date("startDt");
                var end = Date("endDt") ?? Date("valuesDt") ?? DateTime.Now;
                var links = (r.parameters ?? new ReportParameter[0]).Where(x => x.dataType == 9).SelectMany(x => x.values ?? new VariantValue[0])
                    .Where(v => v.asInstanceLink != null).Select(v => v.asInstanceLink.id).ToArray();
                var points = links.Length > 0 ? links.Select(id => Point(c, id)).ToArray() : Points(c).ToArray();
                var rows = new List<string[]> { start == null
                    ? new[] { "Точка учета", "Параметр", "Зона", "Дата", "Показание" }
                    : new[] { "Точка учета", "Параметр", "Зона", "Показание на начало", "Показание на конец", "Расход" } };
                foreach (var point in points)
                    foreach (var (parameter, zone) in point.Readings.Select(x => (x.Parameter, x.Zone)).Distinct().OrderBy(k => k))
                    {
                        var atEnd = LastBefore(point, parameter, zone, end);
                        if (atEnd == null)
                            continue;
                        var names = new[] { point.caption, p.Parameters.First(x => x.id == parameter).caption, p.TariffZones.First(x => x.id == zone).caption };
                        var atStart = start == null ? null : LastBefore(point, parameter, zone, start.Value);
                        rows.Add(start == null
                            ? names.Concat(new[] { atEnd.Date.ToString("dd.MM.yyyy"), Scaled(atEnd.Value, parameter) }).ToArray()
                            : names.Concat(new[] { atStart == null ? "-" : Scaled(atStart.Value, parameter), Scaled(atEnd.Value, parameter), Scaled(atEnd.Value - (atStart?.Value ?? 0), parameter) }).ToArray());
                    }
                var title = start == null ? $"{report.caption} {end:dd.MM.yyyy}" : $"{report.caption} {start:dd.MM.yyyy} - {end:dd.MM.yyyy}";
                return r.extension switch
                {
                    1 => new Raw(Documents.Pdf(title, rows.Select(x => string.Join(" | ", x))), "application/pdf"),
                    0 => new Raw(Documents.Xlsx(rows.Prepend(new[] { title })), "application/octet-stream"),
                    _ => throw new Refusal("Неизвестный формат отчета.")
                };
            });

            Auth("GET", "meterpointdescription/read/", c =>
            {
                var point = Point(c, c.QInt("meterPointId"));
                return new[]
                {
                    new Group { group = "Точка учета", caption = "Наименование", variantValue = new VariantValue { asString = point.caption } },
                    new Group { group = "Точка учета", caption = "Объект", variantValue = new VariantValue { asString = p.Buildings.First(b => b.Points.Contains(point)).caption } },
                    new Group { group = "Прибор учета", caption = "Заводской номер", variantValue = new VariantValue { asString = point.Serial } },
                    new Group { group = "Прибор учета", caption = "Коэффициент трансформации", variantValue = new VariantValue { asFloat = point.Ratio } },
                    new Group { group = "Баланс", caption = "Направление перетока", variantValue = new VariantValue { asString = p.FlowDirections.First(f => f.id == point.FlowDirection).caption } }
                };
            });
        }
    }
}

// Stands in for the energy supplier's REST API (api/v1/..., version, the payment rules document)
// and the bank's payment page (pay/...), which answers unpaid until Store.MarkPaid.
using SELTEVO.ApiClasses;
using System.Globalization;
using System.Net;
using System.Text;

namespace Seltevo.Server
{
    public static class SupplierApi
    {
        public static void Map(WebApplication app, Store s)
        {
            void Anon(string verb, string path, Func<Call, object> handler) => StubServer.Map(app, s, verb, path, null, handler);
            void Auth(string verb, string path, Func<Call, object> handler) => StubServer.Map(app, s, verb, path, new[] { "a" }, handler);
            Account Own(Call c, int occId) => c.User.Accounts.Contains(occId) ? s.Account(occId) : throw new Refusal($"Лицевой счет {occId} не привязан к учетной записи.");
            bool Today(DateTime? date) => date?.Date == DateTime.Today;
            AuthToken NewPair(int userId)
            {
                var (access, refresh) = s.Issue(userId);
                return new AuthToken { Acsses = access, Refresh = refresh };
            }
            void DeleteUser(User u)
            {
                s.Users.Remove(u);
                s.Tokens.Where(t => t.Value.UserId == u.Id).ToList().ForEach(t => s.Tokens.Remove(t.Key));
            }
            MeteringDevice Device(Meter m) => new MeteringDevice { Id = m.Id, Name = m.Name, CounterSerial = m.CounterSerial, Value = m.Last == null ? "" : Store.Num(m.Last.Value) };
            Receipt Latest(int occId) => s.Receipts.Where(r => r.OccId == occId).OrderBy(r => r.FinId).LastOrDefault();
            PaymentReceiptDetals Detal(Account a, PaymentReceiptDetals d) => new PaymentReceiptDetals
            {
                OrganizationName = d.OrganizationName,
                OrganizationInn = d.OrganizationInn,
                Summ = d.Summ,
                TypeId = d.TypeId,
                PaidPlatform = d.PaidPlatform == null ? null : s.Platform(d.PaidPlatform.Type) ?? new PaidPlatformDetals { Type = d.PaidPlatform.Type },
                MeteringDevices = (d.MeteringDevices ?? new MeteringDevice[0]).SelectMany(x => a.Meters.Where(m => m.Id == x.Id)).Select(Device).ToArray(),
                Detals = d.Detals?.Select(x => Detal(a, x)).ToArray()
            };
            IEnumerable<string> DetalLines(PaymentReceiptDetals d, string indent) =>
                new[] { $"{indent}{d.OrganizationName} (ИНН {d.OrganizationInn}): {Store.Money(d.Summ)} руб." }
                .Concat(d.MeteringDevices.Select(m => $"{indent}   {m.Name} {m.CounterSerial}: {m.Value}"))
                .Concat((d.Detals ?? new PaymentReceiptDetals[0]).SelectMany(x => DetalLines(x, indent + "   ")));
            PaymentReceipt ReceiptDto(Account a, Receipt r, bool pdf)
            {
                var dto = new PaymentReceipt { OccId = a.OccId, Addres = a.Addres, FinId = r.FinId, FinName = Store.FinName(r.FinId), Detals = r.Detals.Select(d => Detal(a, d)).ToArray() };
                if (pdf)
                    dto.Data = Convert.ToBase64String(Documents.Pdf($"Квитанция за {dto.FinName}",
                        new[] { $"Лицевой счет: {a.OccId}", $"Адрес: {a.Addres}", "" }
                        .Concat(dto.Detals.SelectMany(d => DetalLines(d, "")))
                        .Append("").Append($"Итого к оплате: {Store.Money(dto.Detals.Sum(d => d.Summ))} руб.")));
                return dto;
            }
            LinkedAccount Linked(Account a)
            {
                var receipt = Latest(a.OccId);
                return new LinkedAccount
                {
                    OccId = a.OccId,
                    BaseId = a.BaseId,
                    Addres = a.Addres,
                    PostCode = a.PostCode,
                    FinName = receipt == null ? "" : Store.FinName(receipt.FinId),
                    TotalPaid = Store.Money(s.Payments.Where(p => p.OccId == a.OccId && p.FinId == receipt?.FinId).Sum(p => p.Value)),
                    CurrentPaid = Store.Money(receipt?.Detals.Sum(d => d.Summ) ?? 0),
                    HasMetersIntelligentSystem = a.HasMetersIntelligentSystem,
                    MeteringDevices = a.Meters.Select(Device).ToArray()
                };
            }
            SavedCard Card(SavedCard card) => new SavedCard
            {
                PaidPlatform = s.Platform(card.PaidPlatform.Type),
                SardSaved = true,
                CardMasked = card.CardMasked,
                CardPanAnonym = card.CardPanAnonym
            };

            Anon("GET", "version", c => new CurrentVersionApi { Major = 0, Minor = 6 });

            Anon("POST", "api/v1/loginSELTEVO", c =>
            {
                var r = c.Read<LoginReqest>();
                var u = s.UserByEmail(r.Email);
                if (u == null || u.Password != r.Password)
                    throw new Refusal("Неверный e-mail или пароль.");
                return NewPair(u.Id);
            });

            Anon("POST", "api/v1/refresh", c =>
            {
                var t = s.Find(c.Read<AuthToken>().Refresh, "r") ?? throw new Refusal("Сеанс завершен, войдите заново.", 401);
                s.Revoke(t.Pair);
                return NewPair(t.UserId);
            });

            Auth("POST", "api/v1/logout", c =>
            {
                s.Revoke(c.Token.Pair);
                return "Выход выполнен.";
            });

            Anon("POST", "api/v1/createAccountSELTEVO", c =>
            {
                var r = c.Read<CreateAccountReqest>();
                var a = s.Account(r.OccId);
                if (a == null || a.Code != r.AuthCode)
                    throw new Refusal("Неверный номер лицевого счета или код активации.");
                if (string.IsNullOrWhiteSpace(r.Email) || !r.Email.Contains('@'))
                    throw new Refusal("Не указан e-mail.");
                if (s.UserByEmail(r.Email) != null)
                    throw new Refusal("Пользователь с таким e-mail уже зарегистрирован.");
                if (string.IsNullOrWhiteSpace(r.Password) || r.Password.Length < 6)
                    throw new Refusal("Пароль должен быть не короче 6 символов.");
                var u = new User { Id = s.Users.Select(x => x.Id).DefaultIfEmpty().Max() + 1, Email = r.Email.Trim(), Password = r.Password, Name = r.Email.Trim(), Accounts = { a.OccId } };
                s.Users.Add(u);
                s.Mails.Add(new Mail(u.Email, $"Личный кабинет по лицевому счету {a.OccId} активирован."));
                return $"Личный кабинет по лицевому счету {a.OccId} активирован. Войдите, указав e-mail и пароль.";
            });

            Anon("GET", "api/v1/recoveryPasswordToken", c =>
            {
                var u = s.UserByEmail(c.Q("email")) ?? throw new Refusal("Пользователь с таким e-mail не найден.");
                // Digits only: the app's token field has a numeric keyboard. The mail is printed too.
                u.RecoveryToken = System.Security.Cryptography.RandomNumberGenerator.GetInt32(100000000).ToString("D8");
                s.Mails.Add(new Mail(u.Email, $"Код для восстановления пароля: {u.RecoveryToken}"));
                Console.WriteLine(s.Mails[^1]);
                return $"Код для восстановления пароля отправлен на {u.Email}.";
            });

            Anon("POST", "api/v1/recoveryPasswordToken", c =>
            {
                var r = c.Read<RecoveryPasswordReqest>();
                var u = s.UserByEmail(r.Email);
                if (u?.RecoveryToken == null || u.RecoveryToken != r.Token?.Trim() || !u.Accounts.Contains(r.OccId))
                    throw new Refusal("Неверный код восстановления, e-mail или лицевой счет.");
                if (string.IsNullOrWhiteSpace(r.NewPassword) || r.NewPassword.Length < 6)
                    throw new Refusal("Пароль должен быть не короче 6 символов.");
                u.Password = r.NewPassword;
                u.RecoveryToken = null;
                return "Пароль изменен.";
            });

            Auth("GET", "api/v1/personalAccount", c => c.User.Accounts.Select(s.Account).Select(Linked).ToArray());

            Auth("POST", "api/v1/personalAccount", c =>
            {
                var r = c.Read<PersonalAccountReqest>();
                var a = s.Account(r.OccId);
                if (a == null || a.Code != r.Code)
                    throw new Refusal("Неверный номер лицевого счета или код активации.");
                if (c.User.Accounts.Contains(a.OccId))
                    return $"Лицевой счет {a.OccId} уже привязан.";
                c.User.Accounts.Add(a.OccId);
                return $"Лицевой счет {a.OccId} привязан.";
            });

            Auth("DELETE", "api/v1/personalAccount", c =>
            {
                var r = c.Read<PersonalAccountReqest>();
                if (r.DeleteAll)
                {
                    DeleteUser(c.User);
                    return new DeleteLinkedAccountResult { Message = "Учетная запись удалена.", Logout = true };
                }
                Own(c, r.OccId);
                c.User.Accounts.Remove(r.OccId);
                if (c.User.Accounts.Count > 0)
                    return new DeleteLinkedAccountResult { Message = $"Лицевой счет {r.OccId} отвязан." };
                DeleteUser(c.User);
                return new DeleteLinkedAccountResult { Message = $"Лицевой счет {r.OccId} отвязан. Учетная запись удалена.", Logout = true };
            });

            Auth("GET", "api/v1/paymentReceipt", c =>
            {
                var a = Own(c, c.QInt("occId"));
                var type = Enum.TryParse<ResultType>(c.Q("resultType"), true, out var t) ? t : ResultType.Default;
                var finId = c.QInt("finId");
                var receipts = s.Receipts.Where(r => r.OccId == a.OccId && (finId == -1 || r.FinId == finId)).OrderByDescending(r => r.FinId).ToList();
                if (finId == -1 && !string.Equals(c.Q("history"), "True", StringComparison.OrdinalIgnoreCase))
                    receipts = receipts.Take(1).ToList();
                if (receipts.Count == 0)
                    throw new Refusal("Квитанция не найдена.");
                return receipts.Select(r => ReceiptDto(a, r, type is ResultType.Pdf or ResultType.AsPDF)).ToArray();
            });

            Auth("GET", "api/v1/paymentCard", c =>
            {
                var type = Enum.TryParse<PaidPlatforms>(c.Q("paidPlatform"), true, out var t) ? t : PaidPlatforms.None;
                var card = c.User.Cards.FirstOrDefault(x => x.PaidPlatform.Type == type);
                return card != null ? Card(card) : new SavedCard { PaidPlatform = s.Platform(type) ?? new PaidPlatformDetals { Type = type } };
            });

            Auth("DELETE", "api/v1/paymentCard", c =>
            {
                if (c.User.Cards.Count == 0)
                    throw new Refusal("Привязанных карт нет.");
                c.User.Cards.Clear();
                c.User.Accounts.Select(s.Account).ToList().ForEach(a => a.UseReccurentPayment = false);
                return "Карта отвязана, автоплатеж отключен.";
            });

            Auth("GET", "api/v1/reccurentPayment", c =>
            {
                var occId = c.QInt("occId");
                return new GetReccurentPaymentResponse
                {
                    SavedCards = c.User.Cards.Select(Card).ToArray(),
                    UseReccurentPaymentStatuses = c.User.Accounts.Where(o => occId == -1 || o == occId).Select(s.Account).Select(a => new UseReccurentPaymentStatus
                    {
                        OccId = a.OccId,
                        Addres = a.Addres,
                        UseReccurentPayment = a.UseReccurentPayment,
                        CeanCahgeUseReccurentPayment = !Today(a.ReccurentChanged)
                    }).ToArray()
                };
            });

            Auth("POST", "api/v1/reccurentPayment", c =>
            {
                var r = c.Read<UseReccurentPaymentStatus>();
                var a = Own(c, r.OccId);
                if (r.UseReccurentPayment && c.User.Cards.Count == 0)
                    throw new Refusal("Для автоплатежа привяжите банковскую карту.");
                if (Today(a.ReccurentChanged))
                    throw new Refusal("Автоплатеж можно менять не чаще 1 раза в сутки.");
                a.UseReccurentPayment = r.UseReccurentPayment;
                a.ReccurentChanged = DateTime.Now;
                return $"Автоплатеж по лицевому счету {a.OccId} {(a.UseReccurentPayment ? "подключен" : "отключен")}.";
            });

            Auth("GET", "api/v1/eirkcbasket", c =>
            {
                var finId = c.QInt("finId");
                return s.Orders.Where(o => o.UserId == c.User.Id && !o.Paid && o.Basket.BasketRecord.FinId == finId).Select(o => o.Basket.BasketRecord).ToArray();
            });

            Auth("POST", "api/v1/eirkcbasket", c =>
            {
                var r = c.Read<BasketReqest>();
                var record = r.BasketRecord ?? throw new Refusal("Корзина пуста.");
                Own(c, record.OccId);
                if (record.UserPrice <= 0)
                    throw new Refusal("Сумма оплаты должна быть больше нуля.");
                if (r.PaidPlatform == PaidPlatforms.None)
                    throw new Refusal("Платежная система не найдена.");
                var order = new Order { Id = s.Orders.Count + 1, UserId = c.User.Id, Basket = r };
                s.Orders.Add(order);
                if (r.PaidPlatform == PaidPlatforms.A3)
                    return new PurchaseInformation
                    {
                        Payguide = Payguides.A3,
                        A3Payguide = new A3Payguide { baseUrl = $"{c.BaseUrl}pay/a3/{order.Id}", provider = "seltevo", personalAccount = record.OccId.ToString() }
                    };
                string Sch(decimal? value) => value == null ? "" : Store.Num(value.Value);
                return new PurchaseInformation
                {
                    Payguide = Payguides.Acquirer4,
                    PayguideAcquirer4Data = new GazprombankPayguideAcquirer4
                    {
                        baseUrl = c.BaseUrl + "pay/acquirer4",
                        merch_id = "SELTEVO",
                        informedEmail = c.User.Email,
                        o_order_id = order.Id.ToString(),
                        o_ls = record.OccId.ToString(),
                        o_fin_period = record.FinId.ToString(),
                        o_payment_type = record.ServiceTypeId.ToString(),
                        o_sch1 = Sch(record.Sch1),
                        o_sch2 = Sch(record.Sch2),
                        o_sch3 = Sch(record.Sch3),
                        o_sch4 = Sch(record.Sch4),
                        o_sch5 = Sch(record.Sch5),
                        o_sch6 = Sch(record.Sch6),
                        o_sch7 = Sch(record.Sch7),
                        o_sch8 = Sch(record.Sch8)
                    }
                };
            });

            // The bank's page: the order and its state, and one link back to the app's address
            // for the outcome (A3 passes a single back_url).
            object Page(Call c, int orderId, string success, string fail)
            {
                var order = s.Orders.FirstOrDefault(o => o.Id == orderId) ?? throw new Refusal("Заказ не найден.", 404);
                var r = order.Basket.BasketRecord;
                var meters = new[] { r.Sch1, r.Sch2, r.Sch3, r.Sch4, r.Sch5, r.Sch6, r.Sch7, r.Sch8 }.Select((v, i) => v == null ? null : $"счетчик {i + 1}: {Store.Num(v.Value)}").Where(m => m != null);
                var html = $"<html><head><meta charset=\"utf-8\"><title>Оплата заказа №{order.Id}</title></head><body><h1>Оплата заказа №{order.Id}</h1>" +
                    $"<p>Лицевой счет {r.OccId}, период {Store.FinName(r.FinId)}</p><p>Сумма: {Store.Money(r.UserPrice)} руб.</p>" +
                    (meters.Any() ? $"<p>Показания: {WebUtility.HtmlEncode(string.Join(", ", meters))}</p>" : "") +
                    $"<p>{(order.Paid ? "Заказ оплачен." : "Заказ не оплачен.")}</p>" +
                    $"<a href=\"{WebUtility.HtmlEncode(order.Paid ? success : fail)}\">Вернуться в приложение</a></body></html>";
                return new Raw(Encoding.UTF8.GetBytes(html), "text/html; charset=utf-8");
            }
            Anon("GET", "pay/a3/{order:int}/provider/{provider}", c => Page(c, int.Parse(c.Http.Request.RouteValues["order"].ToString()), c.Q("back_url"), c.Q("back_url")));
            Anon("GET", "pay/acquirer4", c => Page(c, c.QInt("o.order_id"), c.Q("back_url_s"), c.Q("back_url_f")));

            Auth("GET", "api/v1/paymentHistory", c =>
            {
                var a = Own(c, c.QInt("occId"));
                return s.Payments.Where(p => p.OccId == a.OccId).OrderByDescending(p => p.Date).Select(p => new PaymentHistory
                {
                    OccId = p.OccId,
                    FinId = p.FinId,
                    FinName = Store.FinName(p.FinId),
                    OrganizationName = p.OrganizationName,
                    Value = Store.Money(p.Value)
                }).ToArray();
            });

            Auth("GET", "api/v1/paymentWebHistory", c =>
            {
                var a = Own(c, c.QInt("occId"));
                var id = c.QInt("id");
                var pdf = string.Equals(c.Q("resultType"), nameof(ResultType.AsPDF), StringComparison.OrdinalIgnoreCase);
                var list = s.Payments.Where(p => p.OccId == a.OccId && p.TrxId != null && (id == -1 || p.Id == id)).OrderByDescending(p => p.Date).ToList();
                if (id != -1 && list.Count == 0)
                    throw new Refusal("Платеж не найден.");
                return list.Select(p => new PaymentWebHistory
                {
                    Id = p.Id,
                    OccId = p.OccId,
                    FinId = p.FinId,
                    FinName = Store.FinName(p.FinId),
                    ServiceTypeId = p.ServiceTypeId,
                    Value = p.Value,
                    DateRegistered = p.Date,
                    Bank = p.Bank,
                    TrxId = p.TrxId,
                    Meters = p.Meters,
                    Data = !pdf ? null : Convert.ToBase64String(Documents.Pdf($"Сведения об оплате №{p.Id}", new[]
                    {
                        $"Лицевой счет: {a.OccId}", $"Адрес: {a.Addres}", $"Период: {Store.FinName(p.FinId)}", $"Получатель: {p.OrganizationName}",
                        $"Сумма: {Store.Money(p.Value)} руб.", $"Дата: {p.Date:dd.MM.yyyy HH:mm}", $"Банк: {p.Bank}", $"Номер операции: {p.TrxId}"
                    }.Concat(p.Meters.Select(m => $"Показание счетчика {(int)m.Id}: {m.Value}"))))
                }).ToArray();
            });

            Auth("GET", "api/v1/wasMeterValueSendToday", c => Own(c, c.QInt("occId")).Meters
                .Select(m => new WasMeterValueSendToday { Id = m.Id, CounterSerial = m.CounterSerial, WasSendToday = m.Readings.Any(r => Today(r.Date)) }).ToArray());

            Auth("POST", "api/v1/meteringDevicesValues", c =>
            {
                var r = c.Read<MeteringDevice>();
                var meter = c.User.Accounts.Select(s.Account).SelectMany(a => a.Meters).FirstOrDefault(m => m.CounterSerial == r.CounterSerial && m.Id == r.Id)
                    ?? throw new Refusal("Прибор учета не найден.");
                if (!decimal.TryParse(r.NewValue?.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out var value) || value < 0)
                    throw new Refusal("Показание должно быть числом.");
                if (meter.Readings.Any(x => Today(x.Date)))
                    throw new Refusal($"Показания прибора {meter.CounterSerial} сегодня уже переданы. Передавать показания можно не чаще 1 раза в сутки.");
                if (meter.Last != null && value < meter.Last.Value)
                    throw new Refusal($"Показание не может быть меньше предыдущего ({Store.Num(meter.Last.Value)}).");
                meter.Readings.Add(new Reading { Date = DateTime.Now, Value = value });
                return $"Показание {Store.Num(value)} прибора {meter.Name} ({meter.CounterSerial}) принято.";
            });

            Auth("GET", "api/v1/meteringDevicesValuesHistory", c =>
            {
                var a = Own(c, c.QInt("occId"));
                var service = s.Receipts.Where(r => r.OccId == a.OccId).SelectMany(r => r.Detals).FirstOrDefault(d => d.MeteringDevices?.Length > 0);
                return a.Meters.SelectMany(m => m.Readings.Select(r => (m, r))).GroupBy(x => Store.FinId(x.r.Date)).OrderByDescending(g => g.Key)
                    .Select(g => new MeteringDevicesValuesHistory
                    {
                        OccId = a.OccId,
                        FinId = g.Key,
                        FinName = Store.FinName(g.Key),
                        ServiceTypeId = service?.TypeId ?? 0,
                        OrganizationName = service?.OrganizationName ?? "",
                        Notes = g.Select(x => $"{x.m.Name} ({x.m.CounterSerial}): показание принято {x.r.Date:dd.MM.yyyy}").ToArray(),
                        MeteringDevices = g.Select(x => new MeteringDevice { Id = x.m.Id, Name = x.m.Name + " переданное", Value = Store.Num(x.r.Value), CounterSerial = x.m.CounterSerial }).ToArray()
                    }).ToArray();
            });

            Auth("POST", "api/v1/appeals", c =>
            {
                var r = c.Read<AppealsReqest>();
                Own(c, r.OccId);
                if (string.IsNullOrWhiteSpace(r.Text))
                    throw new Refusal("Не указан текст обращения.");
                if ((r.Files ?? new AttachedFile[0]).Sum(f => (long)(f.Data?.Length ?? 0)) > 10 * 1024 * 1024)
                    throw new Refusal("Размер прикрепленных файлов больше 10 МБ.");
                s.Appeals.Add(new Appeal(c.User.Id, r));
                return $"Обращение №{s.Appeals.Count} принято. Ответ будет направлен на {c.User.Email}.";
            });

            Auth("GET", "api/v1/phone", c => new PhoneNumberInfo { PhoneNumber = c.User.Phone, CanChengePhoneNumberToday = !Today(c.User.PhoneChanged) });

            Auth("POST", "api/v1/phone", c =>
            {
                var digits = new string((c.Read<SetPhoneReqest>().PhoneNumber ?? "").Where(char.IsDigit).ToArray());
                if (digits.Length != 10)
                    throw new Refusal("Номер телефона должен содержать 10 цифр.");
                if (Today(c.User.PhoneChanged))
                    throw new Refusal("Номер телефона можно менять не чаще 1 раза в сутки.");
                c.User.Phone = digits;
                c.User.PhoneChanged = DateTime.Now;
                return "Номер телефона для SMS-уведомлений сохранен.";
            });

            Auth("DELETE", "api/v1/phone", c =>
            {
                if (c.User.Phone == null)
                    throw new Refusal("Номер телефона не указан.");
                c.User.Phone = null;
                return "Номер телефона удален.";
            });

            Auth("GET", "api/v1/paymentEmailind", c => c.User.Accounts.Select(s.Account).Select(a => new PaymentEmailindGetResult
            {
                OccId = a.OccId,
                Addres = a.Addres,
                UseEmailind = a.UseEmailind,
                CanChengePaymentEmailindStatusToday = !Today(a.EmailindChanged),
                PaymentEmail = c.User.PaymentEmail ?? c.User.Email,
                PaymentEmailRequiaredValidate = c.User.PaymentEmailValidate,
                CanChengePaymentEmailToday = !Today(c.User.PaymentEmailChanged)
            }).ToArray());

            Auth("POST", "api/v1/paymentEmailind", c =>
            {
                var r = c.Read<PaymentEmailindReqest>();
                if (r.ReqestType == PaymentEmailindReqestType.Email)
                {
                    if (string.IsNullOrWhiteSpace(r.Email) || !r.Email.Contains('@'))
                        throw new Refusal("Неверный адрес электронной почты.");
                    if (Today(c.User.PaymentEmailChanged))
                        throw new Refusal("Адрес можно менять не чаще 1 раза в сутки.");
                    c.User.PaymentEmail = r.Email.Trim();
                    c.User.PaymentEmailValidate = true;
                    c.User.PaymentEmailChanged = DateTime.Now;
                    s.Mails.Add(new Mail(c.User.PaymentEmail, "Подтвердите адрес для получения квитанций."));
                    return $"На адрес {c.User.PaymentEmail} отправлено письмо для подтверждения.";
                }
                var a = Own(c, r.OccId);
                if (Today(a.EmailindChanged))
                    throw new Refusal("Рассылку можно менять не чаще 1 раза в сутки.");
                a.UseEmailind = r.UseEmailind;
                a.EmailindChanged = DateTime.Now;
                return $"Рассылка квитанций по лицевому счету {a.OccId} {(a.UseEmailind ? "подключена" : "отключена")}.";
            });

            Auth("POST", "api/v1/setPushDiviceId", c =>
            {
                c.User.PushDeviceId = c.Read<SetPushDiviceIdReqest>().PushDeviceId;
                return new SetPushDiviceIdResponse { Result = true };
            });

            Auth("GET", "api/v1/pushNotificationsHubAcssesToken", c =>
            {
                var token = Store.NewToken();
                s.Tokens[token] = new Token("h", c.User.Id, c.Token.Pair);
                return token;
            });

            Auth("POST", "api/v1/mobileApp", c => "Приложение зарегистрировано.");
            Auth("DELETE", "api/v1/mobileApp", c => "Регистрация приложения удалена.");

            Auth("GET", "api/v1/piramidaApiToken", c =>
            {
                var a = Own(c, c.QInt("occId"));
                return a.HasMetersIntelligentSystem ? new PiramidaApiTokenResponse { baseUrl = c.BaseUrl + "piramida/", OauthResponse = Portal.Login(s, c.User) } : null;
            });

            Anon("GET", "rules/{name}", c =>
            {
                var path = "rules/" + c.Http.Request.RouteValues["name"];
                if (s.Rules.TryGetValue(path, out var rules))
                    return rules;
                return s.Images.TryGetValue(path, out var image) ? new Raw(Convert.FromBase64String(image), "image/png") : throw new Refusal("Не найдено.", 404);
            });
        }
    }
}

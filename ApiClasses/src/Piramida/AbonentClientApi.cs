/*
 * Wraps a personal-account REST service that serves meter points, readings, energy, balance, chat,
 * events and reports, on top of a JWT client base class. Login posts credentials and stores the
 * returned OauthResponse. Its tokens feed the acssesToken and refreshToken overrides, and its
 * permission list gates most data calls. Refresh replaces only the tokens. Most data methods check
 * a permission number, build a small request object and pass a relative URL to the base Get, Post
 * or Put. The readings upload instead builds its own multipart request and runs it through
 * Authorized. The classes after the client are the plain request and response shapes those calls
 * send and receive.
 */
using SELTEVO.ApiClasses;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ApiClasses.Piramida
{
    /// <summary>
    /// Client bound to the base URL given at construction; all state beyond the base class lives in
    /// the single oauthResponse field.
    /// </summary>
    public class AbonentClientApi : RestJwtClient<OauthReqest>
    {
        /// <summary>
        /// Null until Login succeeds or the session-restoring constructor supplies it; while null,
        /// HasPermission returns false, so every gated method returns null or false, or does
        /// nothing.
        /// </summary>
        private OauthResponse oauthResponse;
        public AbonentClientApi(string baseUrl) : base(baseUrl)
        { }
        /// <summary>
        /// Builds the client from options, using their LocalBaseUrl as the base address.
        /// </summary>
        public AbonentClientApi(IPiramidaAbonentsLkOptions piramidaAbonentsLkOptions)
                : this(piramidaAbonentsLkOptions.LocalBaseUrl)
        { }
        /// <summary>
        /// Restores an existing session from a saved login response without calling the server.
        /// </summary>
        public AbonentClientApi(string baseUrl, OauthResponse oauthResponse)
            : this(baseUrl)
        {
            this.oauthResponse = oauthResponse;
            // Called after each change to oauthResponse (here, in Login and in Refresh) so the
            // base client can pick up the new token values.
            ResetAcssesToken();
        }

        /// <summary>
        /// True when any of the given numbers appears in the stored permission list. For example,
        /// HasPermission(3, 6) against permissions [6, 11] is true. A null response, security block
        /// or list, or calling it with no arguments, gives false.
        /// </summary>
        public bool HasPermission(params int[] checkPermissions) =>
            oauthResponse?.security?.permissions?.Any(p => checkPermissions.Contains(p)) ?? false;
        /// <summary>
        /// Both token getters read through null-conditionals, so they yield null before login or
        /// when the response lacks a tokens block.
        /// </summary>
        public override string acssesToken => oauthResponse?.tokens?.accessToken;
        public override string refreshToken => oauthResponse?.tokens?.refreshToken;
        protected override string ContentType => "application/json; charset=utf-8";

        /// <summary>
        /// Posts to auth/login with a fixed timeZoneOffset of -180 in the query and replaces the
        /// whole stored response, permissions included. If Post throws, the assignment never runs
        /// and the previous response stays.
        /// </summary>
        public override async Task Login(CancellationToken cancellationToken, OauthReqest reqest)
        {
            var url = "auth/login/?timeZoneOffset=-180";
            oauthResponse = await Post<OauthReqest, OauthResponse>(cancellationToken, url, reqest, ResponseContentTypes.Json);
            ResetAcssesToken();
        }
        /// <summary>
        /// Convenience overload that fills the unused credential-change fields with empty strings
        /// and leaves tokens null, then returns the response the other overload stored.
        /// </summary>
        public async Task<OauthResponse> Login(CancellationToken cancellationToken, string username, string password)
        {
            var reqest = new OauthReqest { username = username, password = password, confirmPassword = "", newPassword = "", newUsername = "", oldPassword = "" };
            await Login(cancellationToken, reqest);
            return oauthResponse;
        }
        /// <summary>
        /// Sends the current token pair and replaces only the tokens, so the permission list from
        /// login is kept. It needs a stored response: with none, reading oauthResponse.tokens
        /// throws NullReferenceException before any request is sent.
        /// </summary>
        public override async Task Refresh(CancellationToken cancellationToken)
        {
            var url = "auth/refresh/";
            oauthResponse.tokens = await Post<Tokens, Tokens>(cancellationToken, url, oauthResponse.tokens, ResponseContentTypes.Json);
            ResetAcssesToken();
        }

        /// <summary>
        /// Not gated by a permission check, so it runs with whatever token the base client sends.
        /// </summary>
        public async Task<IEnumerable<MetterPoint>> GetMeterPoints(CancellationToken cancellationToken)
        {
            var url = "meterpoints/getmeterpoints/";
            return await Get<IEnumerable<MetterPoint>>(cancellationToken, url, "", ResponseContentTypes.Json);
        }

        /// <summary>
        /// Also ungated; returns the server's display scaling settings for measured values.
        /// </summary>
        public async Task<ScaleSetting> GetScaleSetting(CancellationToken cancellationToken)
        {
            var url = "measureviewsettings/getmeasureviewsettings/";
            return await Get<ScaleSetting>(cancellationToken, url, "", ResponseContentTypes.Json);
        }

        /// <summary>
        /// Ungated; returns the id/caption list of power distribution parameters.
        /// </summary>
        public async Task<IEnumerable<ParamertDescription>> GetParameters(CancellationToken cancellationToken)
        {
            var url = "powerdistribution/readparameters/";
            return await Get<IEnumerable<ParamertDescription>>(cancellationToken, url, "", ResponseContentTypes.Json);
        }

        /// <summary>
        /// Gated by permission 23, the same number used by GetViolationevents. The ids are posted
        /// as one array, so an empty call sends an empty list.
        /// </summary>
        public async Task<IEnumerable<MetteringPointsStatusResopnse>> MetteringPointsStatus(CancellationToken cancellationToken, params int[] meterPointIds)
        {
            if (!HasPermission(23)) return null;
            var url = "violation/readviolations/";
            var reqest = new MetteringPointsStatusReqest { meterPointIds = meterPointIds };
            return await Post<MetteringPointsStatusReqest, IEnumerable<MetteringPointsStatusResopnse>>(cancellationToken, url, reqest, ResponseContentTypes.Json);
        }

        /// <summary>
        /// Gated by permission 11; posts the date range as given, with no check that startDt
        /// precedes endDt.
        /// </summary>
        public async Task<IEnumerable<DataQueriesResponse>> DataQueries(CancellationToken cancellationToken, DateTime startDt, DateTime endDt)
        {
            if (!HasPermission(11)) return null;
            var url = "dataqueries/read/";
            var reqest = new DataQueriesReqest { startDt = startDt, endDt = endDt };
            return await Post<DataQueriesReqest, IEnumerable<DataQueriesResponse>>(cancellationToken, url, reqest, ResponseContentTypes.Json);
        }

        /// <summary>
        /// Gated by permission 13; a plain GET with no query string.
        /// </summary>
        public async Task<PersonalDataResponse> GetPersonalData(CancellationToken cancellationToken)
        {
            if (!HasPermission(13)) return null;
            var url = "personaldata/getpersonaldata/";
            return await Get<PersonalDataResponse>(cancellationToken, url, "", ResponseContentTypes.Json);
        }

        /// <summary>
        /// Gated by permission 18; posts the start and end of the event window.
        /// </summary>
        public async Task<IEnumerable<ConsumerEvent>> GetEvents(CancellationToken cancellationToken, DateTime startDt, DateTime endDt)
        {
            if (!HasPermission(18)) return null;
            var url = "consumerevents/read/";
            var reqest = new GetEventsReqest() { startDt = startDt, endDt = endDt };
            return await Post<GetEventsReqest, IEnumerable<ConsumerEvent>>(cancellationToken, url, reqest, ResponseContentTypes.Json);
        }

        /// <summary>
        /// Gated by permission 15; posts an empty object as the body, since the endpoint is read
        /// with POST.
        /// </summary>
        public async Task<IEnumerable<ChatMessage>> GetChatMessages(CancellationToken cancellationToken)
        {
            if (!HasPermission(15)) return null;
            var url = "chat/read/";
            var reqest = new EmptyReqest();
            return await Post<EmptyReqest, IEnumerable<ChatMessage>>(cancellationToken, url, reqest, ResponseContentTypes.Json);
        }
        /// <summary>
        /// Returns false both when permission 15 is missing and when the server answers false, so
        /// callers cannot tell the two apart. The count is passed through unchanged.
        /// </summary>
        public async Task<bool> CheckNewMessages(CancellationToken cancellationToken, int count)
        {
            if (!HasPermission(15)) return false;
            var url = "chat/checknewmessages/";
            var reqest = new CheckNewMessagesReqest { count = count };
            return await Post<CheckNewMessagesReqest, bool>(cancellationToken, url, reqest, ResponseContentTypes.Json);
        }

        /// <summary>
        /// Creating a message needs permission 17, not the 15 used for reading. chatOptions is left
        /// null in the request.
        /// </summary>
        public async Task<IEnumerable<ChatMessage>> CreateChatMessages(CancellationToken cancellationToken, string text)
        {
            if (!HasPermission(17)) return null;
            var url = "chat/create/";
            var reqest = new CreateChatMessagesReqest { text = text };
            return await Post<CreateChatMessagesReqest, IEnumerable<ChatMessage>>(cancellationToken, url, reqest, ResponseContentTypes.Json);
        }

        /// <summary>
        /// Permission 21 gates this and both flow-direction methods below.
        /// </summary>
        public async Task<IEnumerable<GetBalanceResponse>> GetBalance(CancellationToken cancellationToken, DateTime startDt, DateTime endDt)
        {
            if (!HasPermission(21)) return null;
            var url = "balance/getbalance/";
            var reqest = new GetBalanceReqest { startDt = startDt, endDt = endDt };
            return await Post<GetBalanceReqest, IEnumerable<GetBalanceResponse>>(cancellationToken, url, reqest, ResponseContentTypes.Json);
        }

        public async Task<IEnumerable<ParamertDescription>> GetFlowDirections(CancellationToken cancellationToken)
        {
            if (!HasPermission(21)) return null;
            var url = "balance/getflowdirections/";
            return await Get<IEnumerable<ParamertDescription>>(cancellationToken, url, "", ResponseContentTypes.Json);
        }
        /// <summary>
        /// Returns silently when permission 21 is missing. Otherwise the PUT response is
        /// deserialised as object and discarded.
        /// </summary>
        public async Task SetFlowDirections(CancellationToken cancellationToken, int flowDirectionId, int meterPointId)
        {
            if (!HasPermission(21)) return;
            var url = "balance/setmeterpointflowdirection/";
            var reqest = new SetFlowDirectionsReqest { flowDirectionId = flowDirectionId, meterPointId = meterPointId };
            await Put<SetFlowDirectionsReqest, object>(cancellationToken, url, reqest, ResponseContentTypes.Json);
        }

        /// <summary>
        /// Gated by permission 22. Dates and meter point ids go in one request body; an empty id
        /// array is sent as an empty list.
        /// </summary>
        public async Task<IEnumerable<GetMaxavgPowerResponse>> GetMaxavgPower(CancellationToken cancellationToken, DateTime startDt, DateTime endDt, params int[] meterPointIds)
        {
            if (!HasPermission(22)) return null;
            var url = "maxavgpower/read/";
            var reqest = new GetMaxavgPowerReqest { startDt = startDt, endDt = endDt, meterPointIds = meterPointIds };
            return await Post<GetMaxavgPowerReqest, IEnumerable<GetMaxavgPowerResponse>>(cancellationToken, url, reqest, ResponseContentTypes.Json);
        }

        public async Task<IEnumerable<ReportDescrition>> GetReports(CancellationToken cancellationToken)
        {
            if (!HasPermission(7)) return null;
            var url = "reports/getreports/";
            return await Get<IEnumerable<ReportDescrition>>(cancellationToken, url, "", ResponseContentTypes.Json);
        }

        /// <summary>
        /// Gated by permission 7. The query template "reportId={0}" and the id as a string are
        /// handed to the base Get to fill in.
        /// </summary>
        public async Task<IEnumerable<ReportParameter>> GetReportParameters(CancellationToken cancellationToken, int reportId)
        {
            if (!HasPermission(7)) return null;
            var url = "reports/getreportparameters/";
            return await Get<IEnumerable<ReportParameter>>(cancellationToken, url, "reportId={0}", ResponseContentTypes.Json, reportId.ToString());
        }

        /// <summary>
        /// Gated by permission 7. It expects an octet-stream body returned as raw bytes rather than
        /// JSON. The extension is an integer code passed straight through, and the parameters are
        /// typically those returned by GetReportParameters.
        /// </summary>
        public async Task<byte[]> GetReport(CancellationToken cancellationToken, int reportId, int extension, params ReportParameter[] parameters)
        {
            if (!HasPermission(7)) return null;
            var url = "reports/createfilereport/";
            var reqest = new GetReportReqest { reportId = reportId, @extension = extension, parameters = parameters };
            return await Post<GetReportReqest, byte[]>(cancellationToken, url, reqest, ResponseContentTypes.Octet);
        }

        /// <summary>
        /// Gated by permission 0; the meter point id goes in the query string through the same
        /// template mechanism as the report parameters.
        /// </summary>
        public async Task<IEnumerable<Group>> GetMeterpointDescription(CancellationToken cancellationToken, int meterPointId)
        {
            if (!HasPermission(0)) return null;
            var url = "meterpointdescription/read/";
            return await Get<IEnumerable<Group>>(cancellationToken, url, "meterPointId={0}", ResponseContentTypes.Json, meterPointId.ToString());
        }

        /// <summary>
        /// Accepts either permission 3 or 6, while GetMeterPointProfile needs 3 and
        /// GetVectordiagram needs 6.
        /// </summary>
        public async Task<IEnumerable<ParamertDescription>> GetMeterPointprofileParametrs(CancellationToken cancellationToken)
        {
            if (!HasPermission(3, 6)) return null;
            var url = "meterpointprofile/readparameters/";
            return await Get<IEnumerable<ParamertDescription>>(cancellationToken, url, "", ResponseContentTypes.Json);
        }
        /// <summary>
        /// Gated by permission 3; parameterType selects which profile parameter the server returns
        /// for the range.
        /// </summary>
        public async Task<ElectricityConsumption> GetMeterPointProfile(CancellationToken cancellationToken, DateTime startDt, DateTime endDt, int meterPointId, int parameterType)
        {
            if (!HasPermission(3)) return null;
            var url = "meterpointprofile/readmeterpointprofile/";
            var reqest = new GetMeterPointProfileReqest { startDt = startDt, endDt = endDt, meterPointId = meterPointId, parameterType = parameterType };
            return await Post<GetMeterPointProfileReqest, ElectricityConsumption>(cancellationToken, url, reqest, ResponseContentTypes.Json);
        }

        /// <summary>
        /// Gated by permission 6; posts only the meter point id.
        /// </summary>
        public async Task<VectorDiagram> GetVectordiagram(CancellationToken cancellationToken, int meterPointId)
        {
            if (!HasPermission(6)) return null;
            var url = "vectordiagram/getdiagram/";
            var reqest = new GetVectordiagramReqest { meterPointId = meterPointId };
            return await Post<GetVectordiagramReqest, VectorDiagram>(cancellationToken, url, reqest, ResponseContentTypes.Json);
        }

        /// <summary>
        /// Gated by permission 4; posts the meter point id with the date window.
        /// </summary>
        public async Task<IEnumerable<HardwareEvent>> GetMeterpointEvents(CancellationToken cancellationToken, int meterPointId, DateTime startDt, DateTime endDt)
        {
            if (!HasPermission(4)) return null;
            var url = "meterpointevents/read/";
            var reqest = new GetMeterpointEventsReqest { meterPointId = meterPointId, startDt = startDt, endDt = endDt };
            return await Post<GetMeterpointEventsReqest, IEnumerable<HardwareEvent>>(cancellationToken, url, reqest, ResponseContentTypes.Json);

        }
        /// <summary>
        /// Gated by permission 23, like MetteringPointsStatus, but reads with GET and a
        /// meterPointId query.
        /// </summary>
        public async Task<IEnumerable<Violation>> GetViolationevents(CancellationToken cancellationToken, int metterPointId)
        {
            if (!HasPermission(23)) return null;
            var url = "violation/readviolationevents/";
            return await Get<IEnumerable<Violation>>(cancellationToken, url, "meterPointId={0}", ResponseContentTypes.Json, metterPointId.ToString());
        }
        /// <summary>
        /// Gated by permission 1; the response carries parameter, period and tariff zone lists that
        /// the energyModels entries refer to by id.
        /// </summary>
        public async Task<MeterPointEnergy> GetMeterpointEnergy(CancellationToken cancellationToken, DateTime startDt, DateTime endDt, int meterPointId)
        {
            if (!HasPermission(1)) return null;
            var url = "meterpointenergy/read/";
            var reqest = new GetMeterpointEnergyReqest { startDt = startDt, endDt = endDt, meterPointId = meterPointId };
            return await Post<GetMeterpointEnergyReqest, MeterPointEnergy>(cancellationToken, url, reqest, ResponseContentTypes.Json);
        }

        /// <summary>
        /// Accepts any one of permissions 11, 8 or 9.
        /// </summary>
        public async Task<GetMeterpointReadingsResponse> GetMeterpointReadings(CancellationToken cancellationToken, DateTime valuesDt, int meterPointId)
        {
            if (!HasPermission(11, 8, 9)) return null;
            var url = "meterpointreadings/read/";
            var reqest = new GetMeterpointReadingsReqest { valuesDt = valuesDt, meterPointId = meterPointId };
            return await Post<GetMeterpointReadingsReqest, GetMeterpointReadingsResponse>(cancellationToken, url, reqest, ResponseContentTypes.Json);
        }

        /// <summary>
        /// Returns a delegate instead of sending at once, so that Authorized can invoke it with the
        /// access token string to use as the bearer value. Each invocation creates a fresh
        /// HttpClient and form, and disposes both when it finishes.
        /// </summary>
        Func<string, Task<TRes>> CreateMultipartFormDataRequest<TRes>(CancellationToken cancellationToken, string url, SendMeterpointReadingsReqest reqestData, File[] files) =>
            async acssesToken =>
            {
                // Lets a cancellation that arrived before the delegate ran stop it before any
                // connection is made.
                cancellationToken.ThrowIfCancellationRequested();
                var reqestUrl = baseUrl + url;

                using (var client = new System.Net.Http.HttpClient())
                using (var formData = new System.Net.Http.MultipartFormDataContent())
                {
                    // The request object is serialised into a single form field named "params".
                    formData.Add(new System.Net.Http.StringContent(SerialiseToString(reqestData)), "params");
                    // Each file adds one byte part; an empty array sends only the params field,
                    // and a null array throws here.
                    foreach (var file in files)
                    {
                        // Every file part uses the literal "image/png" as its form field name,
                        // with the file's own name as the file name.
                        formData.Add(new System.Net.Http.ByteArrayContent(file.data), "image/png", file.fileName);
                    }

                    // The token comes from the delegate's argument, not from the stored response,
                    // so whatever Authorized passes is what is sent.
                    client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", acssesToken);
                    var response = await client.PostAsync(reqestUrl, formData, cancellationToken);
                    // A 401 is split by whether a token was sent: with a token it raises
                    // AuthorizationException, and without one NoBearerAuthorizationException.
                    if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized && !string.IsNullOrWhiteSpace(acssesToken))
                    {
                        throw new AuthorizationException();
                    }
                    if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized && string.IsNullOrWhiteSpace(acssesToken))
                    {
                        throw new NoBearerAuthorizationException();
                    }
                    // On success, the whole body is read as text and deserialised as UTF-8 JSON
                    // into TRes.
                    if (response.IsSuccessStatusCode)
                    {
                        using (var responseStream = await response.Content.ReadAsStreamAsync())
                        using (var reader = new System.IO.StreamReader(responseStream))
                        {
                            var json = await reader.ReadToEndAsync();
                            return Deserialize<TRes>(System.Text.Encoding.UTF8, json);
                        }
                    }
                    // Any other non-success status becomes a WebException whose message carries
                    // the status code and the request description.
                    throw new System.Net.WebException($"{response.StatusCode}, {response.RequestMessage}");
                }
            };
        /// <summary>
        /// Has no permission check. It sends the readings as multipart data through the delegate
        /// above and returns the nullable integer the server answers with.
        /// </summary>
        public async Task<int?> UpdateMeterpointReadings(CancellationToken cancellationToken, int meterPointId, DateTime valuesDt, CurrentReading[] currentReadings, File[] files)
        {
            var url = "meterpointreadings/update/";
            var reqest = new SendMeterpointReadingsReqest { valuesDt = valuesDt, meterPointId = meterPointId, currentReadings = currentReadings };
            return await Authorized(cancellationToken, CreateMultipartFormDataRequest<int?>(cancellationToken, url, reqest, files));
        }
    }
    //Addition classes
    class GetEventsReqest
    {
        /// <summary>
        /// Start and end of the window for consumer events; sent as the body of GetEvents.
        /// </summary>
        public System.DateTime startDt { get; set; }
        public System.DateTime endDt { get; set; }
    }
    /// <summary>
    /// Serialises to an empty object; used as the POST body for reading chat messages.
    /// </summary>
    class EmptyReqest { }

    /// <summary>
    /// One uploaded file: its name becomes the part's file name and its bytes the part content.
    /// </summary>
    public class File
    {
        public string fileName { get; set; }
        public byte[] data { get; set; }
    }
    /// <summary>
    /// One reading entered by the user, keyed by parameter and tariff zone; a null value is sent as
    /// null.
    /// </summary>
    public class CurrentReading
    {
        public int parameterId { get; set; }
        public int tariffZoneId { get; set; }
        public float? currentValue { get; set; }
    }
    /// <summary>
    /// The server's current and previous values for one parameter and tariff zone; any of the
    /// values may be absent.
    /// </summary>
    public class MeterpointReading
    {
        public float? currentValue { get; set; }
        public float? lastValue { get; set; }
        public System.DateTime? lastValueDate { get; set; }
        public int parameterId { get; set; }
        public int tariffZoneId { get; set; }
    }
    /// <summary>
    /// Readings plus the parameter and tariff zone lists that their ids refer to.
    /// </summary>
    public class GetMeterpointReadingsResponse
    {
        public Parameter[] parameters { get; set; }
        public TariffZone[] tariffZones { get; set; }
        public MeterpointReading[] readings { get; set; }
    }
    class GetMeterpointReadingsReqest
    {
        public System.DateTime valuesDt { get; set; }
        public int meterPointId { get; set; }
    }
    /// <summary>
    /// Serialised into the "params" field of the multipart upload.
    /// </summary>
    class SendMeterpointReadingsReqest
    {
        public System.DateTime valuesDt { get; set; }
        public int meterPointId { get; set; }
        public CurrentReading[] currentReadings { get; set; }
    }
    /// <summary>
    /// Balance for one meter point: incoming, outgoing and auxiliary values with absolute and
    /// percentage imbalance.
    /// </summary>
    public class BalanceInfo
    {
        public int? balancedFlowDirectionItemId { get; set; }
        public PowerBalanceValue auxiliaries { get; set; }
        public PowerBalanceValue disbalanceAbsolute { get; set; }
        public float? disbalanceInPercent { get; set; }
        public PowerBalanceValue valueIn { get; set; }
        public PowerBalanceValue valueOut { get; set; }
    }
    public class ChatMessage
    {
        public string author { get; set; }
        public System.DateTime? dt { get; set; }
        public bool? isRight { get; set; }
        public string text { get; set; }
    }
    /// <summary>
    /// Has no members; CreateChatMessages leaves this null.
    /// </summary>
    public class ChatOptions { }
    public class CheckNewMessagesReqest
    {
        public int count { get; set; }
    }
    public class ConsumerEvent
    {
        public string description { get; set; }
        public DateTime eventDt { get; set; }
        public string eventType { get; set; }
    }
    public class CreateChatMessagesReqest
    {
        public string text { get; set; }
        public ChatOptions chatOptions { get; set; }
    }
    public class DataQueriesReqest
    {
        public DateTime startDt { get; set; }
        public DateTime endDt { get; set; }
    }
    public class DataQueriesResponse
    {
        public int id { get; set; }
        public string comment { get; set; }
        public DateTime? completeDate { get; set; }
        public string meterPointCaption { get; set; }
        public string meterSerial { get; set; }
        public DateTime queryDate { get; set; }
        public int state { get; set; }
        public string stateCaption { get; set; }
    }
    /// <summary>
    /// Profile values grouped per parameter, together with descriptions of those parameters.
    /// </summary>
    public class ElectricityConsumption
    {
        public Parameter[] parameterInfos { get; set; }
        public ParameterInfo[] values { get; set; }
    }
    /// <summary>
    /// One energy value keyed by parameter, tariff zone and period ids that point into the lists of
    /// MeterPointEnergy.
    /// </summary>
    public class EnergyModel
    {
        public int parameterId { get; set; }
        public int tariffZoneId { get; set; }
        public int periodId { get; set; }
        public float? value { get; set; }
    }
    public class GetBalanceReqest
    {
        public DateTime startDt { get; set; }
        public DateTime endDt { get; set; }
    }
    public class GetBalanceResponse
    {
        public BalanceInfo balanceInfo { get; set; }
        public MetterPoint meterPointInfo { get; set; }
    }
    public class GetMaxavgPowerReqest
    {
        public DateTime startDt { get; set; }
        public DateTime endDt { get; set; }
        public int[] meterPointIds { get; set; }
    }
    /// <summary>
    /// The power values arrive as strings, not numbers.
    /// </summary>
    public class GetMaxavgPowerResponse
    {
        public string avgPower { get; set; }
        public string maxPower { get; set; }
        public DateTime? maxPowerDt { get; set; }
        public string meterCaption { get; set; }
        public string meterPointCaption { get; set; }
    }
    class GetMeterpointEnergyReqest
    {
        public DateTime startDt { get; set; }
        public DateTime endDt { get; set; }
        public int meterPointId { get; set; }
    }
    class GetMeterpointEventsReqest
    {
        public DateTime startDt { get; set; }
        public DateTime endDt { get; set; }
        public int meterPointId { get; set; }
    }
    public class GetMeterPointProfileReqest
    {
        public DateTime startDt { get; set; }
        public DateTime endDt { get; set; }
        public int meterPointId { get; set; }
        public int parameterType { get; set; }
    }
    class GetReportReqest
    {
        public int reportId { get; set; }
        public int extension { get; set; }
        public ReportParameter[] parameters { get; set; }
    }
    class GetVectordiagramReqest
    {
        public int meterPointId { get; set; }
    }
    public class Group
    {
        public string caption { get; set; }
        public string group { get; set; }
        public VariantValue variantValue { get; set; }
    }
    public class HardwareEvent
    {
        public string caller { get; set; }
        public string description { get; set; }
        public DateTime eventDt { get; set; }
        public string eventType { get; set; }
    }
    public class InstanceLink
    {
        public int id { get; set; }
    }
    public class MessagesInfo
    {
        public int? type { get; set; }
        public int? styleType { get; set; }
    }
    public class MeterPointEnergy
    {
        public EnergyModel[] energyModels { get; set; }
        public Parameter[] parameters { get; set; }
        public Period[] periods { get; set; }
        public TariffZone[] tariffZones { get; set; }
    }
    public class MetteringPointsStatusReqest
    {
        public int[] meterPointIds { get; set; }
    }
    /// <summary>
    /// Status flags for one meter point as returned by the violations endpoint.
    /// </summary>
    public class MetteringPointsStatusResopnse
    {
        public bool integrityViolation { get; set; }
        public bool magneticImpact { get; set; }
        public string meterCaption { get; set; }
        public MetterPoint meterPoint { get; set; }
        public bool state { get; set; }
    }
    /// <summary>
    /// Meter point as returned by the server; parentId is nullable, so a point need not have a
    /// parent.
    /// </summary>
    public class MetterPoint
    {
        public int id { get; set; }
        public string caption { get; set; }
        public int? classId { get; set; }
        public int? parentId { get; set; }
    }
    /// <summary>
    /// Sent as-is to auth/refresh, and replaced as a whole by the server's answer.
    /// </summary>
    public class Tokens
    {
        public string accessToken { get; set; }
        public string refreshToken { get; set; }
    }
    public class OauthSecurity
    {
        public int[] permissions { get; set; }
    }
    /// <summary>
    /// Stored whole by Login. Its permissions feed HasPermission and its tokens feed the token
    /// getters.
    /// </summary>
    public class OauthResponse
    {
        public OauthSecurity security { get; set; }
        public Tokens tokens { get; set; }
        public int userId { get; set; }
        public string userSettings { get; set; }
    }
    /// <summary>
    /// Login request. The string-based Login overload sets the credentials and empty strings for
    /// the change fields, and never sets tokens.
    /// </summary>
    public class OauthReqest
    {
        public string confirmPassword { get; set; }
        public string newPassword { get; set; }
        public string newUsername { get; set; }
        public string oldPassword { get; set; }
        public string password { get; set; }
        public Tokens tokens { get; set; }
        public string username { get; set; }
    }
    /// <summary>
    /// Generic id and caption pair, used for parameters, flow directions and profile parameters
    /// alike.
    /// </summary>
    public class ParamertDescription
    {
        public int id { get; set; }
        public string caption { get; set; }
    }
    public class Parameter
    {
        public int id { get; set; }
        public string caption { get; set; }
        public bool isEnergyParameter { get; set; }
        public string measureUnit { get; set; }
    }
    public class ParameterInfo
    {
        public int parameterId { get; set; }
        public ParameterInfoValueValue[] values { get; set; }
    }

    /// <summary>
    /// The value is kept as a string together with its timestamp.
    /// </summary>
    public class ParameterInfoValueValue
    {
        public string value { get; set; }
        public DateTime valueDt { get; set; }
    }
    public class Period
    {
        public int id { get; set; }
        public string caption { get; set; }
    }
    public class PersonalDataAttribute
    {
        public string caption { get; set; }
        public string refName { get; set; }
        public bool isReadOnly { get; set; }
        public string value { get; set; }
    }
    /// <summary>
    /// Personal data with an optional photo string and a list of further attributes, some marked
    /// read-only.
    /// </summary>
    public class PersonalDataResponse
    {
        public bool isPhotoVisible { get; set; }
        public string photo { get; set; }
        public PersonalDataAttribute[] otherAttributes { get; set; }
    }
    public class PowerBalanceStatus
    {
        public int id { get; set; }
        public string caption { get; set; }
    }
    public class PowerBalanceValue
    {
        public PowerBalanceStatus[] statuses { get; set; }
        public float? value { get; set; }
    }
    public class ReportDescrition
    {
        public int id { get; set; }
        public string caption { get; set; }
    }
    /// <summary>
    /// Returned by GetReportParameters and sent back, with values filled, in the GetReport request.
    /// </summary>
    public class ReportParameter
    {
        public string id { get; set; }
        public int? dataType { get; set; }
        public bool? isArray { get; set; }
        public string parameterName { get; set; }
        public int? pointerToType { get; set; }
        public VariantValue[] values { get; set; }
    }
    public class ScaleSetting
    {
        public int digitsAfterDot { get; set; }
        public string measurePrefixItem { get; set; }
        public float scaleFactor { get; set; }
    }
    /// <summary>
    /// Body of the PUT that assigns a flow direction to a meter point.
    /// </summary>
    public class SetFlowDirectionsReqest
    {
        public int flowDirectionId { get; set; }
        public int meterPointId { get; set; }
    }
}

/*
 * Sends JSON or raw-byte requests on behalf of subclasses and keeps their bearer token current.
 * Get, Post, Put and Delete all go through Send, which wraps SendJson or SendOctet in Authorized.
 * The token in use is the private bearer field, which is copied from the subclass's acssesToken
 * only in ResetAcssesToken. A subclass that changes its tokens must therefore call
 * ResetAcssesToken, or later requests, including the retry after a refresh, still carry the old
 * token.
 */
using ApiClasses.Rest;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SELTEVO.ApiClasses
{
    /// <summary>
    /// Base of the REST clients that authorise with a bearer token. Every call sends the current
    /// access token; a 401 with a token runs Refresh once and retries once with the new token.
    /// </summary>
    public abstract class RestJwtClient<TLogin>
    {
        /// <summary>
        /// Each delay allows one attempt on a connection failure.
        /// </summary>
        static readonly TimeSpan[] repeatDelays = { TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(2) };
        /// <summary>
        /// Set while Refresh runs, so a 401 inside the refresh itself does not refresh again.
        /// </summary>
        static readonly AsyncLocal<bool> inRefresh = new AsyncLocal<bool>();

        /// <summary>
        /// SendOctet joins this to url by plain concatenation, so the urls passed in are relative
        /// paths.
        /// </summary>
        protected readonly string baseUrl;
        /// <summary>
        /// Set only by the second constructor; null when the first constructor is used alone.
        /// </summary>
        protected readonly CurrentVersionApi versionApi;
        readonly RestClient restClient;
        /// <summary>
        /// Lets only one refresh run at a time across concurrent calls on this client.
        /// </summary>
        readonly SemaphoreSlim refreshLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Written only by ResetAcssesToken. Authorized compares it with the token a failed call
        /// sent, to tell whether another call has already refreshed.
        /// </summary>
        string bearer;

        protected RestJwtClient(string baseUrl)
        {
            this.baseUrl = baseUrl;
            // Only SendJson goes through this client and its repeat delays; SendOctet uses its own
            // HttpClient with no repeats.
            restClient = new RestClient(Encoding.UTF8, RestClientRepeatlyPolicy.Builder.BasePolicy(repeatDelays), baseUrl);
            // Reads the abstract acssesToken while the base constructor runs, before any subclass
            // constructor body, so the override sees only state set before that point.
            ResetAcssesToken();
        }
        /// <summary>
        /// The settings belong to the app; the subclass keeps its tokens there itself.
        /// </summary>
        protected RestJwtClient(string baseUrl, object userSettings, CurrentVersionApi versionApi) : this(baseUrl)
        {
            this.versionApi = versionApi;
        }

        public abstract string acssesToken { get; }
        public abstract string refreshToken { get; }
        /// <summary>
        /// Read on every JSON request by ReqestContentType to pick the body format.
        /// </summary>
        protected abstract string ContentType { get; }

        /// <summary>
        /// Both login entry points throw NotSupportedException unless a subclass overrides them.
        /// </summary>
        public virtual Task Login(CancellationToken cancellationToken, TLogin reqest) => throw new NotSupportedException();
        public virtual Task LoginSELTEVO(CancellationToken cancellationToken, TLogin reqest) => throw new NotSupportedException();
        /// <summary>
        /// Called by Authorized with inRefresh set. If it does not end in ResetAcssesToken, the
        /// retry in Authorized sends the same bearer that just failed.
        /// </summary>
        public abstract Task Refresh(CancellationToken cancellationToken);

        /// <summary>
        /// Takes the current acssesToken as the bearer of later requests.
        /// </summary>
        protected void ResetAcssesToken()
        {
            bearer = acssesToken;
        }

        protected string SerialiseToString<T>(T value) => JsonConvert.SerializeObject(value);

        /// <summary>
        /// An empty body gives default; a string result that is not a JSON string is the raw text.
        /// </summary>
        protected TRes Deserialize<TRes>(Encoding encoding, string data)
        {
            if (string.IsNullOrEmpty(data))
                return default;
            // Example: for TRes string, a body of Error text is returned as is, while a quoted
            // "Error text" goes to Json.NET and yields Error text without the quotes.
            if (typeof(TRes) == typeof(string) && !data.TrimStart().StartsWith("\""))
                return (TRes)(object)data;
            // Any other body is parsed as JSON, and a malformed one throws a JsonException from
            // here.
            return JsonConvert.DeserializeObject<TRes>(data);
        }

        protected Task<TRes> Get<TRes>(CancellationToken cancellationToken, string url, string queryFormat, params string[] args) =>
            Get<TRes>(cancellationToken, url, queryFormat, ResponseContentTypes.Json, args);
        protected Task<TRes> Get<TRes>(CancellationToken cancellationToken, string url, string queryFormat, ResponseContentTypes responseContentType, params string[] args)
        {
            // Arguments are escaped before formatting. Example: queryFormat id={0}&q={1} with args
            // 5 and "a b" gives url?id=5&q=a%20b. A null argument becomes empty, and with no
            // queryFormat the args are ignored.
            if (!string.IsNullOrEmpty(queryFormat))
                url += "?" + string.Format(queryFormat, Array.ConvertAll(args, a => (object)Uri.EscapeDataString(a ?? "")));
            // GET carries no body, so the request type is object and the body is null.
            return Send<object, TRes>(cancellationToken, "GET", url, null, responseContentType);
        }
        protected Task<TRes> Post<TReq, TRes>(CancellationToken cancellationToken, string url, TReq reqest, ResponseContentTypes responseContentType = ResponseContentTypes.Json) =>
            Send<TReq, TRes>(cancellationToken, "POST", url, reqest, responseContentType);
        protected Task<TRes> Put<TReq, TRes>(CancellationToken cancellationToken, string url, TReq reqest, ResponseContentTypes responseContentType = ResponseContentTypes.Json) =>
            Send<TReq, TRes>(cancellationToken, "PUT", url, reqest, responseContentType);
        protected Task<TRes> Delete<TReq, TRes>(CancellationToken cancellationToken, string url, TReq reqest, ResponseContentTypes responseContentType = ResponseContentTypes.Json) =>
            Send<TReq, TRes>(cancellationToken, "DELETE", url, reqest, responseContentType);

        /// <summary>
        /// Runs a request with the current bearer. On AuthorizationException the token is refreshed
        /// once (unless another call already did) and the request is sent once more.
        /// </summary>
        protected async Task<TRes> Authorized<TRes>(CancellationToken cancellationToken, Func<string, Task<TRes>> request)
        {
            // Remembers which bearer this attempt used, so that after waiting on the lock the call
            // can tell whether another call has already refreshed.
            var sent = bearer;
            try
            {
                return await request(sent);
            }
            catch (AuthorizationException) when (!inRefresh.Value)
            {
                // The when filter skips this block while a refresh runs in the same async flow. A
                // 401 from Refresh's own request then propagates instead of waiting on
                // refreshLock, which that flow already holds and would block on forever.
                cancellationToken.ThrowIfCancellationRequested();
                await refreshLock.WaitAsync(cancellationToken);
                try
                {
                    // Example: two calls fail with bearer A. The first refreshes, and the bearer
                    // becomes B. The second then finds B, not A, skips Refresh and retries with B.
                    if (bearer == sent)
                    {
                        // As an AsyncLocal, the flag is seen by Refresh and the requests it
                        // awaits, not by other concurrent calls.
                        inRefresh.Value = true;
                        await Refresh(cancellationToken);
                    }
                }
                finally
                {
                    // Cleared in finally, so a failing Refresh does not leave this flow unable to
                    // refresh later. If Refresh throws, its exception leaves Authorized and no
                    // retry is made.
                    inRefresh.Value = false;
                    refreshLock.Release();
                }
                cancellationToken.ThrowIfCancellationRequested();
                // Second and last attempt: an AuthorizationException here is not caught again and
                // reaches the caller.
                return await request(bearer);
            }
        }

        /// <summary>
        /// Octet goes through a plain HttpClient and any other value through RestClient as JSON;
        /// both run inside Authorized, so both get the refresh and retry.
        /// </summary>
        Task<TRes> Send<TReq, TRes>(CancellationToken cancellationToken, string method, string url, TReq reqest, ResponseContentTypes responseContentType) =>
            Authorized(cancellationToken, token => responseContentType == ResponseContentTypes.Octet
                ? SendOctet<TReq, TRes>(cancellationToken, method, url, reqest, token)
                : SendJson<TReq, TRes>(cancellationToken, method, url, reqest, token));

        async Task<TRes> SendJson<TReq, TRes>(CancellationToken cancellationToken, string method, string url, TReq reqest, string token)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var builder = new RequestOptions<TReq>.Builder();
            builder.SetUrl(url);
            builder.SetMethod(method);
            // The body format comes from the subclass's ContentType through ReqestContentType.
            builder.SetReqestContentType(ReqestContentType);
            // The body is read as text and parsed here, so plain-text answers survive.
            builder.SetReponseContentType(RestClientContentType.TextHtml);
            if (!string.IsNullOrWhiteSpace(token))
                builder.SetReponseHeaders(new RestClientHeader("Authorization", "Bearer " + token));
            var response = await restClient.SendRepeatly<TReq, string>(builder.Options, reqest);
            // A null result means no response came back; it is turned into a WebException here.
            if (response == null)
                throw new WebException("Запрос не был отправлен.", WebExceptionStatus.UnknownError);
            if (response.Statys != WebExceptionStatus.Success)
            {
                // The HTTP status comes from the exception's response. With no HttpWebResponse,
                // failed is null: the 401 check passes, ReadMessage returns null, and the original
                // exception is thrown.
                var failed = response.Exception.Response as HttpWebResponse;
                ThrowOnUnauthorized(failed?.StatusCode, token);
                var message = ReadMessage(failed);
                // When the server sent text, it becomes the message, and the original exception,
                // status and response are kept inside the new one.
                throw string.IsNullOrWhiteSpace(message) ? response.Exception
                    : new WebException(message, response.Exception, response.Statys, response.Exception.Response);
            }
            return Deserialize<TRes>(Encoding.UTF8, response.Content);
        }

        async Task<TRes> SendOctet<TReq, TRes>(CancellationToken cancellationToken, string method, string url, TReq reqest, string token)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // A new HttpClient for each call, disposed at the end, with no repeat on failure.
            using (var client = new HttpClient())
            using (var request = new HttpRequestMessage(new HttpMethod(method), baseUrl + url))
            {
                // A JSON body is attached only for a non-null request.
                if (reqest != null)
                    request.Content = new StringContent(SerialiseToString(reqest), Encoding.UTF8, "application/json");
                if (!string.IsNullOrWhiteSpace(token))
                    request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
                var response = await client.SendAsync(request, cancellationToken);
                // Checked before the success test, so a 401 becomes the exception Authorized looks
                // for.
                ThrowOnUnauthorized(response.StatusCode, token);
                if (!response.IsSuccessStatusCode)
                    throw new WebException($"{response.StatusCode}, {response.RequestMessage}");
                // The cast through object needs TRes to be byte[] or a type byte[] converts to,
                // such as object; any other TRes throws InvalidCastException.
                return (TRes)(object)await response.Content.ReadAsByteArrayAsync();
            }
        }

        static void ThrowOnUnauthorized(HttpStatusCode? statusCode, string token)
        {
            // Example: a 404 returns here, a 401 with token abc throws AuthorizationException, and
            // a 401 with a blank token throws NoBearerAuthorizationException.
            if (statusCode != HttpStatusCode.Unauthorized)
                return;
            if (string.IsNullOrWhiteSpace(token))
                throw new NoBearerAuthorizationException();
            throw new AuthorizationException();
        }

        /// <summary>
        /// The server's own text of a refused request, if it sent one.
        /// </summary>
        string ReadMessage(HttpWebResponse response)
        {
            if (response == null)
                return null;
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                try
                {
                    // Only a body that starts with a quote is parsed, so only a malformed quoted
                    // string reaches the catch. An error body in JSON object form comes back raw.
                    return Deserialize<string>(Encoding.UTF8, reader.ReadToEnd());
                }
                catch (JsonException)
                {
                    return null;
                }
            }
        }

        RestClientContentType ReqestContentType
        {
            get
            {
                // Checked in order with Contains: application/json; charset=utf-8 gives Json, and
                // anything unmatched falls back to TextHtml. Case matters, so JSON in capitals
                // does not match.
                if (ContentType.Contains("json"))
                    return RestClientContentType.Json;
                if (ContentType.Contains("x-www-form-urlencoded"))
                    return RestClientContentType.WWWFormUrlencoded;
                if (ContentType.Contains("multipart/form-data"))
                    return RestClientContentType.MultipartFormData;
                return RestClientContentType.TextHtml;
            }
        }
    }
}

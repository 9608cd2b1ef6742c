/*
 * Sends HTTP requests through HttpWebRequest and returns typed results wrapped in
 * RestClientResponse. Send builds the request from the base URL and the options, writes the body
 * in the chosen format (SendRequest), then reads and parses the reply (ReadResponse). Failures
 * raised as WebException become a response carrying the status; other exceptions propagate.
 * SendRepeatly repeats Send according to the retry policy. The body copy and the retry waits share
 * one CancellationTokenSource, which Cancel replaces.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;

namespace ApiClasses.Rest
{

    public class RestClient : IDisposable
    {
        private readonly string baseUrl;
        private readonly List<IRequestMiddleware> requestMiddlewares;
        private readonly List<IResponseMiddleware> responseMiddleware;
        private readonly Encoding responseEncoding;
        private readonly RestClientRepeatlyPolicy repeatlyPolicy;
        private CancellationTokenSource cancellationTokenSource;

        public CancellationToken CancellationToken => cancellationTokenSource.Token;

        public RestClient(Encoding responseEncoding, RestClientRepeatlyPolicy repeatlyPolicy, string baseUrl = "")
        {
            this.baseUrl = baseUrl;
            this.responseEncoding = responseEncoding;
            this.repeatlyPolicy = repeatlyPolicy;

            requestMiddlewares = new List<IRequestMiddleware>();
            responseMiddleware = new List<IResponseMiddleware>();

            Cancel();
        }

        /// <summary>
        /// Cancels whatever body copy or retry wait holds the old token, then installs a fresh
        /// source so later calls don't start cancelled. The cancellation leaves Send or
        /// SendRepeatly as an uncaught OperationCanceledException.
        /// </summary>
        public void Cancel()
        {
            cancellationTokenSource?.Cancel();
            cancellationTokenSource = new CancellationTokenSource();
        }
        public void Dispose()
        {
            cancellationTokenSource?.Cancel();
            cancellationTokenSource?.Dispose();
        }

        /// <summary>
        /// Content-Length has to be set before GetRequestStream is called, so it is taken from the
        /// byte count first.
        /// </summary>
        private async Task WriteRequestData(HttpWebRequest request, byte[] data)
        {
            request.ContentLength = data.Length;
            using (var buffer = new MemoryStream(data))
            using (var reqestStream = request.GetRequestStream())
            {
                // Buffer size equals the body length (at least 1, for an empty body), so the copy
                // runs in one pass; cancellation only affects this copy, not the connection.
                await buffer.CopyToAsync(reqestStream, Math.Max(data.Length, 1), CancellationToken);
            }
        }
        private async Task SendJson<TReq>(HttpWebRequest request, TReq reqestContent)
        {
            request.ContentType = "application/json; charset=utf-8";
            var serializedObject = JsonConvert.SerializeObject(reqestContent);
            var data = Encoding.UTF8.GetBytes(serializedObject);
            await WriteRequestData(request, data);
        }
        /// <summary>
        /// The body is the content's ToString() text in UTF-8, so the object must already produce
        /// the finished body for the given type.
        /// </summary>
        private async Task SendString<TReq>(HttpWebRequest request, string contentType, TReq reqestContent)
        {
            request.ContentType = contentType;
            var serializedObject = reqestContent.ToString();
            var data = Encoding.UTF8.GetBytes(serializedObject);
            await WriteRequestData(request, data);
        }
        /// <summary>
        /// A body is written only for non-null content in one of the four listed formats; with Xml
        /// or None nothing is written and Content-Length stays unset. Null content sends an
        /// explicit length of 0. GetResponseAsync throws WebException for connection failures and
        /// for non-success HTTP status codes.
        /// </summary>
        private async Task<HttpWebResponse> SendRequest<TReq>(HttpWebRequest request, RequestOptions<TReq> requestOptions, TReq reqestContent)
        {
            if (reqestContent != null)
                switch (requestOptions.ReqestContentType)
                {
                    case RestClientContentType.Json:
                        await SendJson(request, reqestContent);
                        break;
                    case RestClientContentType.TextHtml:
                        await SendString(request, "text/html; charset=utf-8", reqestContent);
                        break;
                    case RestClientContentType.MultipartFormData:
                        await SendString(request, "multipart/form-data; charset=utf-8", reqestContent);
                        break;
                    case RestClientContentType.WWWFormUrlencoded:
                        await SendString(request, "application/x-www-form-urlencoded; charset=utf-8", reqestContent);
                        break;
                }
            else
                request.ContentLength = 0;
            var response = await request.GetResponseAsync();
            return (HttpWebResponse)response;
        }

        private async Task<TRes> ParseJson<TRes>(string serializedObject)
        {
            return JsonConvert.DeserializeObject<TRes>(serializedObject);
        }
        /// <summary>
        /// With DTDs prohibited and no resolver, a document containing a DOCTYPE throws
        /// XmlException and nothing external is fetched. That exception is not a WebException, so
        /// it escapes Send.
        /// </summary>
        private async Task<TRes> ParseXml<TRes>(string serializedObject)
        {
            using (var reader = new StringReader(serializedObject))
            using (var xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                var serializer = new XmlSerializer(typeof(TRes));
                return (TRes)serializer.Deserialize(xmlReader);
            }
        }
        /// <summary>
        /// The double cast succeeds only when TRes is string or one of its base types or
        /// interfaces; otherwise it throws InvalidCastException.
        /// </summary>
        private async Task<TRes> TextHtml<TRes>(string serializedObject)
        {
            return (TRes)(object)serializedObject;
        }

        /// <summary>
        /// Returns default(TRes) when the server declares an empty body or the reply format is
        /// None.
        /// </summary>
        private async Task<TRes> ReadResponse<TReq, TRes>(HttpWebResponse response, RequestOptions<TReq> options)
        {
            TRes result = default;
            // A body is read unless the server states a length of 0; chunked or unknown-length
            // (-1) replies are read to their end, in the client's response encoding.
            if (response.ContentLength != 0)
            {
                string data;
                using (var responseStream = response.GetResponseStream())
                using (var reader = new StreamReader(responseStream, responseEncoding))
                {
                    data = await reader.ReadToEndAsync();
                }
                // MultipartFormData and WWWFormUrlencoded fall to the default branch, which throws
                // NotImplementedException after the body has already been read.
                switch (options.ReponseContentType)
                {
                    case RestClientContentType.Xml:
                        result = await ParseXml<TRes>(data);
                        break;
                    case RestClientContentType.Json:
                        result = await ParseJson<TRes>(data);
                        break;
                    case RestClientContentType.TextHtml:
                        result = await TextHtml<TRes>(data);
                        break;
                    case RestClientContentType.None:
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }
            return result;
        }

        /// <summary>
        /// No separator is inserted, so a base of "/v1" with Url "/users" gives "/v1/users", while
        /// "/v1" with "users" gives "/v1users". Creating the request and adding headers happen
        /// before the try, so a bad URL or a rejected header throws instead of returning a
        /// response.
        /// </summary>
        public async Task<RestClientResponse<TRes>> Send<TReq, TRes>(RequestOptions<TReq> options, TReq reqestContent)
        {
            var fullUrl = baseUrl + options.Url;
            var request = (HttpWebRequest)WebRequest.Create(fullUrl);

            request.AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;
            request.Method = options.Method;
            if (options.Credential != null)
            {
                request.Credentials = options.Credential;
            }
            if (options.Headers != null && options.Headers.Count > 0)
            {
                foreach (var header in options.Headers)
                {
                    request.Headers.Add(header.Name, header.Value);
                }
            }
            try
            {
                using (var response = await SendRequest(request, options, reqestContent))
                {
                    var result = await ReadResponse<TReq, TRes>(response, options);
                    return new RestClientResponse<TRes>(WebExceptionStatus.Success, result);
                }
            }
            catch (WebException e)
            {
                // Only the status and the exception are kept; an error body sent by the server is
                // not read, so Content is default.
                return new RestClientResponse<TRes>(e, default);
            }
        }
        /// <summary>
        /// Makes one attempt per policy delay. A success, or a status the policy doesn't list, ends
        /// the loop at once. With delays of 1s and 2s: attempt, wait 1s, attempt, and if that also
        /// fails retryably, wait 2s and then return it. An empty policy sends nothing and returns
        /// null.
        /// </summary>
        public async Task<RestClientResponse<TRes>> SendRepeatly<TReq, TRes>(RequestOptions<TReq> options, TReq reqestContent)
        {
            RestClientResponse<TRes> lastRepsponce = null;
            // foreach receives a fresh copy through GetEnumerator, so every call starts at the
            // first delay.
            foreach (var delay in repeatlyPolicy)
            {
                lastRepsponce = await Send<TReq, TRes>(options, reqestContent);
                if (lastRepsponce.Statys != WebExceptionStatus.Success && repeatlyPolicy.CeanRepeat(lastRepsponce.Statys))
                    await Task.Delay(delay, CancellationToken);
                else
                    break;
            }
            return lastRepsponce;
        }
    }
}

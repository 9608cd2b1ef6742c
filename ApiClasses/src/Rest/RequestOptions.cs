/*
 * Describes one HTTP call (URL, method, request and reply formats, extra headers, credentials) as
 * an object that only the nested Builder can fill in. The Builder changes a private draft, and
 * each read of Options returns a field-by-field copy, so setter calls made afterwards leave
 * options already handed out unchanged. The type parameter stores nothing; it ties the options to
 * the request body type that RestClient.Send takes alongside them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;

namespace ApiClasses.Rest
{
    public class RequestOptions<TReq>
    {
        public string Url { get; private set; }
        public string Method { get; private set; }
        public RestClientContentType ReqestContentType { get; private set; }
        public RestClientContentType ReponseContentType { get; private set; }
        public IReadOnlyCollection<RestClientHeader> Headers { get; private set; }
        public NetworkCredential Credential { get; private set; }

        private RequestOptions()
        {
        }

        public class Builder
        {
            /// <summary>
            /// Draft that the setters change in place; callers only ever get copies of it through
            /// Options.
            /// </summary>
            private RequestOptions<TReq> instance;

            /// <summary>
            /// Defaults are GET, no request or reply format, and an empty header collection rather
            /// than null; Url and Credential stay null until set.
            /// </summary>
            public Builder()
            {
                instance = new RequestOptions<TReq>();
                SetMethod("GET");
                SetReqestContentType(RestClientContentType.None);
                SetReponseContentType(RestClientContentType.None);
                SetReponseHeaders();
            }
            /// <summary>
            /// Shallow copy that shares the header collection and credential objects. Earlier
            /// snapshots keep their headers because SetReponseHeaders replaces the collection
            /// instead of altering it.
            /// </summary>
            public static RequestOptions<TReq> Copy(RequestOptions<TReq> oldInstance)
            {
                var instance = new RequestOptions<TReq>();
                instance.Url = oldInstance.Url;
                instance.Method = oldInstance.Method;
                instance.ReqestContentType = oldInstance.ReqestContentType;
                instance.ReponseContentType = oldInstance.ReponseContentType;
                instance.Headers = oldInstance.Headers;
                instance.Credential = oldInstance.Credential;
                return instance;
            }

            public void SetUrl(string url)
            {
                instance.Url = url;
            }
            public void SetCredential(NetworkCredential credential)
            {
                instance.Credential = credential;
            }
            public void SetMethod(string method)
            {
                instance.Method = method;
            }
            public void SetReqestContentType(RestClientContentType contentType)
            {
                instance.ReqestContentType = contentType;
            }
            public void SetReponseContentType(RestClientContentType contentType)
            {
                instance.ReponseContentType = contentType;
            }
            /// <summary>
            /// Replaces every header at once; calling it with no arguments leaves an empty
            /// collection, and passing a null array makes ToList throw.
            /// </summary>
            public void SetReponseHeaders(params RestClientHeader[] headers)
            {
                instance.Headers = new ReadOnlyCollection<RestClientHeader>(headers.ToList());
            }

            public RequestOptions<TReq> Options => Copy(instance);
        }
    }
}

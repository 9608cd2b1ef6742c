/*
 * Result of one Send: the network status, the WebException on failure (null on success) and the
 * parsed content (default on failure).
 */
using System;
using System.Net;

namespace ApiClasses.Rest
{
    public class RestClientResponse<TRes>
    {
        public RestClientResponse(WebExceptionStatus statys, WebException exception, TRes content)
        {
            Statys = statys;
            Exception = exception;
            Content = content;
        }
        public RestClientResponse(WebExceptionStatus statys, TRes content) : this(statys, null, content) { }
        /// <summary>
        /// Takes the status from the exception, so Statys always matches Exception.Status here.
        /// </summary>
        public RestClientResponse(WebException exception, TRes content) : this(exception.Status, exception, content) { }

        public WebExceptionStatus Statys { get; private set; }
        public WebException Exception { get; private set; }
        public TRes Content { get; private set; }
    }
}

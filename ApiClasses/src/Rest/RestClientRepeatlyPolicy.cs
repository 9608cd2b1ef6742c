/*
 * Retry schedule made of a list of delays, one per allowed attempt, and the set of WebException
 * statuses worth repeating. The policy enumerates its own delays, but GetEnumerator returns a copy
 * positioned before the first one, so several foreach loops over the same policy never share a
 * position. Instances come only from the static Builder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace ApiClasses.Rest
{
    public class RestClientRepeatlyPolicy : IEnumerator<TimeSpan>, IEnumerable<TimeSpan>
    {
        public static class Builder
        {
            /// <summary>
            /// With no delays the policy allows no attempts at all. The listed statuses are
            /// connection and send failures; timeouts and HTTP error replies (ProtocolError) are
            /// not repeated.
            /// </summary>
            public static RestClientRepeatlyPolicy BasePolicy(params TimeSpan[] delays)
            {
                var result = new RestClientRepeatlyPolicy();
                result.delays = delays;
                result.webStatuses = new WebExceptionStatus[]{
                    WebExceptionStatus.ConnectFailure,
                    WebExceptionStatus.ConnectionClosed,
                    WebExceptionStatus.KeepAliveFailure,
                    WebExceptionStatus.Pending,
                    WebExceptionStatus.PipelineFailure,
                    WebExceptionStatus.SendFailure
                    };
                return result;
            }
            
            /// <summary>
            /// Shares the delay and status arrays with the original and starts before the first
            /// delay.
            /// </summary>
            public static RestClientRepeatlyPolicy Copy(RestClientRepeatlyPolicy oldInstance)
            {
                var result = new RestClientRepeatlyPolicy();
                result.delays = oldInstance.delays;
                result.webStatuses = oldInstance.webStatuses;
                result.index = 0;
                return result;
            }
        }
        private int index;
        private WebExceptionStatus[] webStatuses;
        private TimeSpan[] delays;

        private RestClientRepeatlyPolicy()
        {
        }

        /// <summary>
        /// index counts the delays already passed, so the current one sits one back; reading it
        /// before the first MoveNext throws IndexOutOfRangeException.
        /// </summary>
        public TimeSpan Current => delays[index - 1];
        object IEnumerator.Current => delays[index - 1];

        public bool CeanRepeat(WebExceptionStatus responseStatus)
        {
            return webStatuses.Contains(responseStatus);
        }
        public bool MoveNext()
        {
            if(index < delays.Length)
            {
                index++;
                return true;
            }
            return false;
        }
        public void Reset()
        {
            index = 0;
        }
        public void Dispose()
        {
        }
        public IEnumerator<TimeSpan> GetEnumerator()
        {
            return Builder.Copy(this);
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return Builder.Copy(this);
        }

    }
}

/*
 * SignalR reconnect policy whose delay grows from 10 seconds to 30 minutes. It never returns null,
 * so retries never stop.
 */
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Linq;

namespace SELTEVO.MobileApps.Models
{
    public class RetryPolicy : IRetryPolicy
    {
        TimeSpan[] retryDelays =
        {
            new TimeSpan(0, 0, 10),
            new TimeSpan(0, 0, 15),
            new TimeSpan(0, 0, 30),
            new TimeSpan(0, 1, 00),
            new TimeSpan(0, 2, 00),
            new TimeSpan(0, 4, 00),
            new TimeSpan(0, 8, 00),
            new TimeSpan(0, 16, 00),
            new TimeSpan(0, 30, 00)
        };

        int attempt = 0;

        /// <summary>
        /// Progress is counted in this instance's attempt field, and retryContext is not read.
        /// </summary>
        public TimeSpan? NextRetryDelay(RetryContext retryContext)
        {
            // Calls beyond the table reuse its last entry, so from the ninth call on every wait is
            // 30 minutes. Reset starts again at 10 seconds.
            TimeSpan nextRetry = attempt>=retryDelays.Length ?
                                 retryDelays.Last() : retryDelays[attempt];

            attempt++;

            return nextRetry;
        }

        public void Reset()
        {
            attempt = 0;
        }
    }
}

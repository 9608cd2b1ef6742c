/*
 * Static extension helpers for the app: service lookup through the running App, tolerant decimal
 * parsing, a reflection-based copy, Monday-first day numbers, scale conversions for weight values,
 * small string and int checks, and a timeout- and cancellation-aware wrapper over WebRequest's
 * Begin/End response calls. The string ToScale overloads chain object to string to
 * TryParseDecimal, then scale and round with the ScaleSetting. The response wrapper shares a
 * timeout flag between a thread-pool timer callback and the response callback, so an abort can be
 * reported as a timeout, a cancellation or a plain failure.
 */
using SELTEVO.MobileApps;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using System.Net;
using ApiClasses.Piramida;

namespace SELTEVO.MobileApps
{
    public static class Extentions
    {


        /// <summary>
        /// ДЛя сервиса инжектированного в App
        /// </summary>
        public static TService GetService<TService>(this Application app) where TService : class
        {
            // Gives null when the Application is not this app's App type or when its Services is
            // null.
            if (app is not App realApp) return null;
            return realApp.Services?.GetService<TService>();
        }
        public static decimal? TryParseDecimal(this string value)
        {
            try
            {
                var separator = CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator;
                // Both comma and period become the invariant period, so "1,5" and "1.5" both give
                // 1.5, while "1.234,5" becomes "1.234.5", fails and yields null; a null string
                // throws inside the try and also yields null.
                return decimal.Parse(value.Replace(",", separator).Replace(".", separator), CultureInfo.InvariantCulture);

            }
            catch
            {
                return null;
            }

        }


        public static void ForEach<T>(this IEnumerable<T> collection, Action<T> action)
        {
            // Runs the action eagerly on each item in sequence order.
            foreach (var item in collection)
            {
                action(item);
            }
        }



        public static T Copy<T>(this T sourse, params Property[] propertiesWith) where T : class, new()
        {
            var copy = new T();
            var type = sourse.GetType();
            // Properties are taken from the runtime type of the source, and only those with both a
            // getter and a setter are copied.
            var props = type.GetProperties().Where(p => p.CanRead & p.CanWrite);

            foreach (var property in props)
            {
                var value = property.GetValue(sourse);
                // Nulls, strings and values are kept as they are; other objects are copied as their
                // own type.
                property.SetValue(copy, value == null || value is string || value.GetType().IsValueType ? value
                    : typeof(Extentions).GetMethod(nameof(Copy)).MakeGenericMethod(value.GetType()).Invoke(null, new object[] { value, propertiesWith }));
            }

            return copy;
        }

        public static int DayOfWeekRus(this DateTime dt)
        {
            // Renumbers .NET's Sunday-first enum so Monday is 1 and Sunday is 7 instead of 0; the
            // default branch is reached only for a value outside the enum.
            return dt.DayOfWeek switch
            {
                DayOfWeek.Friday => 5,
                DayOfWeek.Monday => 1,
                DayOfWeek.Saturday => 6,
                DayOfWeek.Sunday => 7,
                DayOfWeek.Thursday => 4,
                DayOfWeek.Tuesday => 2,
                DayOfWeek.Wednesday => 3,
                _ => throw new Exception("Нет такого дня"),
            };
        }

        public static decimal? FloatToScale(this float? value, ScaleSetting scaleSetting)
        {
            // A null value stays null; for example 2.5 with a scaleFactor of 1000 gives 2500.
            return (decimal?)value * (decimal)scaleSetting.scaleFactor;
        }

        public static float? FloatFromScale(this decimal? value, ScaleSetting scaleSetting)
        {
            // Inverse of FloatToScale: 2500 with a scaleFactor of 1000 gives 2.5, and a null value
            // stays null.
            return (float?)(value / (decimal)scaleSetting.scaleFactor);
        }
        /// <summary>
        /// Scales a value for a table cell; strings and dates are kept as they are.
        /// </summary>
        public static object ToScale(this object value, ScaleSetting scaleSetting) =>
            value is string || value is DateTime ? value : value.ToScale(scaleSetting, true);
        /// <summary>
        /// toScale only decides whether the factor is applied; rounding to digitsAfterDot happens
        /// either way.
        /// </summary>
        public static string ToScale(this object value, ScaleSetting scaleSetting, bool toScale)
        {
            if (value == null) return null;
            var StringValue = value.ToString();
            if (StringValue == null) return null;
            return StringValue.ToScale(scaleSetting, toScale);
        }

        public static string ToScale(this string stringValue, ScaleSetting scaleSetting, bool toScale)
        {
            // Empty, blank or unparsable text gives "--".
            var decValue = stringValue.TryParseDecimal();
            if (!string.IsNullOrWhiteSpace(stringValue) && decValue != null)
            {
                //перевод в МГ (если строка в грамме)
                if (toScale)
                    decValue *= (decimal)scaleSetting.scaleFactor;
                //округление выполняем также как в весах
                decValue = Math.Round((decimal)decValue, scaleSetting.digitsAfterDot);
                // G29 drops trailing zeros and uses the current culture: "1.2345" with factor 1000
                // and two digits becomes 1234.50 after rounding and prints as 1234.5.
                return ((decimal)decValue).ToString("G29");
            }
            else
                return "--";
        }

        public static string ParseDateTime(this string s)
        {
            // Parsing follows the current culture; the output format is fixed regardless of it.
            if (DateTime.TryParse(s, out DateTime dateTime))
                return dateTime.ToString("dd.MM.yyyy HH:mm:ss");
            else
                return "нет данных";
        }

        public static bool IsInteger(this string s)
        {
            // The pattern allows no sign, spaces or separators, and it sets no length limit.
            return !string.IsNullOrEmpty(s) && Regex.IsMatch(s, "^\\d+$");
        }

        public static bool InArray(this int i, params int[] array)
        {
            // With no listed values the result is false.
            return array.Contains(i);
        }


        public static Task<WebResponse> GetResponseAsync(this WebRequest request, CancellationToken token)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            // Set by the timer callback before it aborts the request, and read by the response
            // callback to tell a timeout abort apart from other failures.
            bool timeout = false;
            var completionSource = new TaskCompletionSource<WebResponse>();

            AsyncCallback responseCallback = result =>
            {
                try
                {
                    completionSource.TrySetResult(request.EndGetResponse(result));
                }
                catch (WebException exc)
                {
                    // Abort makes EndGetResponse throw a WebException, so the timeout flag and
                    // then the token decide between a timeout error, a cancelled task or the
                    // original exception.
                    if (timeout)
                        completionSource.TrySetException(new WebException("В течение периода ожидания ответа на запрос получено не было.", WebExceptionStatus.Timeout));
                    else if (token.IsCancellationRequested)
                        completionSource.TrySetCanceled();
                    else
                        completionSource.TrySetException(exc);
                }
                catch (Exception exc)
                {
                    completionSource.TrySetException(exc);
                }
            };

            var asyncResult = request.BeginGetResponse(responseCallback, null);
            // A request that completed synchronously needs neither the timeout wait nor the token
            // wait.
            if (!asyncResult.IsCompleted)
            {
                if (request.Timeout != Timeout.Infinite)
                {
                    WaitOrTimerCallback timerCallback = (object state, bool isTimedOut) =>
                    {
                        if (isTimedOut)
                        {
                            timeout = true;
                            request.Abort();
                        }
                    };

                    // Waits once on the operation's handle for request.Timeout milliseconds; if
                    // the response arrives first, the callback gets isTimedOut false and does
                    // nothing.
                    ThreadPool.RegisterWaitForSingleObject(asyncResult.AsyncWaitHandle, timerCallback, null, request.Timeout, true);
                }

                // The default token can never be cancelled, so no wait is registered for it.
                if (token != CancellationToken.None)
                {
                    WaitOrTimerCallback tokenCallback = (object state, bool isTimedOut) =>
                    {
                        if (token.IsCancellationRequested)
                            request.Abort();
                    };

                    // An infinite wait never times out, so this fires only when the token is
                    // cancelled; it is unregistered once the response task completes.
                    var tokenWait = ThreadPool.RegisterWaitForSingleObject(token.WaitHandle, tokenCallback, null, Timeout.Infinite, true);
                    completionSource.Task.ContinueWith(_ => tokenWait.Unregister(null));
                }
            }
            // The task is completed from the response callback, which runs apart from the caller.
            return completionSource.Task;
        }
    }
}

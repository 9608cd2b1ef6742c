// Stands in for the Android main thread's Looper as Xamarin.Forms' Android platform uses it, done
// headless: a queue run on one thread, with a SynchronizationContext so awaits come back to it.
// "Idle" means the queue has stayed empty for a while (Quiet), no HTTP request is in flight and the
// screen shows nothing still loading (Busy); Timeout bounds the wait.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Xamarin.Forms.Platform.Android
{
    public sealed class MainLoop : SynchronizationContext
    {
        readonly Queue<(SendOrPostCallback, object)> queue = new Queue<(SendOrPostCallback, object)>();
        readonly AutoResetEvent wake = new AutoResetEvent(false);

        public MainLoop()
        {
            Enter();
        }

        public static TimeSpan Quiet { get; set; } = TimeSpan.FromMilliseconds(40);

        public static TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(10);

        /// <summary>The thread that runs the loop (the UI thread).</summary>
        public Thread Owner { get; private set; }

        /// <summary>Exceptions thrown by work run on the loop (async void included).</summary>
        public List<Exception> Errors { get; } = new List<Exception>();

        /// <summary>Checked when the queue is quiet: true while something is still loading.</summary>
        public Func<bool> Busy { get; set; }

        public bool Pending
        {
            get
            {
                lock (queue)
                    return queue.Count > 0 || HttpWatch.Busy;
            }
        }

        /// <summary>Makes the calling thread the UI thread.</summary>
        public void Enter()
        {
            Owner = Thread.CurrentThread;
            SetSynchronizationContext(this);
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (queue)
                queue.Enqueue((d, state));
            wake.Set();
        }

        public void Post(Action action) => Post(_ => action(), null);

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Owner)
            {
                d(state);
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(_ =>
                {
                    try { d(state); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                }, null);
                done.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Throw(error);
        }

        public override SynchronizationContext CreateCopy() => this;

        public void Report(Exception e)
        {
            lock (Errors)
                Errors.Add(e);
            Console.Error.WriteLine("[error] " + e);
        }

        bool RunOne()
        {
            (SendOrPostCallback d, object state) item;
            lock (queue)
            {
                if (queue.Count == 0)
                    return false;
                item = queue.Dequeue();
            }
            try
            {
                item.d(item.state);
            }
            catch (Exception e)
            {
                Report(e);
            }
            return true;
        }

        /// <summary>Runs queued work until idle; false when max (default Timeout) passed first.</summary>
        public bool RunUntilIdle(TimeSpan? max = null) => RunUntil(null, max);

        /// <summary>Runs queued work until done() holds (checked between items) or max passes.</summary>
        public bool RunUntil(Func<bool> done, TimeSpan? max = null)
        {
            Enter();
            var limit = Stopwatch.StartNew();
            var quiet = Stopwatch.StartNew();
            while (true)
            {
                if (RunOne())
                {
                    quiet.Restart();
                    continue;
                }
                if (done != null && done())
                    return true;
                if (done == null && quiet.Elapsed >= Quiet)
                {
                    // Busy may start work of its own (a web page load), hence Pending once more.
                    if (!Pending && Busy?.Invoke() != true && !Pending)
                        return true;
                    quiet.Restart();
                }
                if (limit.Elapsed >= (max ?? Timeout))
                    return false;
                wake.WaitOne(5);
            }
        }
    }

    /// <summary>Counts the HttpClient requests in flight, from HttpClient's diagnostic events.</summary>
    static class HttpWatch
    {
        static readonly Dictionary<object, Stopwatch> inFlight = new Dictionary<object, Stopwatch>();
        static IDisposable subscription;

        public static bool Busy
        {
            get
            {
                lock (inFlight)
                    foreach (var age in inFlight.Values)
                        if (age.Elapsed < MainLoop.Timeout)
                            return true;
                return false;
            }
        }

        public static void Start()
        {
            if (subscription == null)
                subscription = DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
                {
                    if (listener.Name == "HttpHandlerDiagnosticListener")
                        listener.Subscribe(new Observer<KeyValuePair<string, object>>(OnEvent),
                            name => name == "System.Net.Http.Request" || name == "System.Net.Http.Response");
                }));
        }

        static void OnEvent(KeyValuePair<string, object> e)
        {
            var id = e.Value?.GetType().GetProperty("LoggingRequestId")?.GetValue(e.Value);
            if (id == null)
                return;
            lock (inFlight)
            {
                if (e.Key == "System.Net.Http.Request")
                    inFlight[id] = Stopwatch.StartNew();
                else
                    inFlight.Remove(id);
            }
        }

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> next;

            public Observer(Action<T> next)
            {
                this.next = next;
            }

            public void OnNext(T value) => next(value);

            public void OnError(Exception error)
            {
            }

            public void OnCompleted()
            {
            }
        }
    }
}

// Stand-in for Android's Android.App and Android.App.Job namespaces, for running the app without
// Android. The host program plays the system's part through the Perform* methods of Activity,
// PerformConfigurationChanged, JobScheduler.RunJob and the Finished event.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public string Permission { get; set; }
    }

    public class Application : ContextWrapper
    {
        static Context context;

        public Application()
        {
            context = this;
        }

        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : this()
        {
        }

        public static Context Context => context ?? new Application();

        public virtual void OnCreate()
        {
        }
    }

    public class Activity : ContextWrapper
    {
        /// <summary>Raised when an activity finishes: the app has closed its window.</summary>
        public static event Action Finished;

        readonly Window window = new Window();
        bool finishing;

        public Intent Intent { get; set; } = new Intent();

        public virtual Window Window => window;

        public virtual bool IsFinishing => finishing;

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        /// <summary>A change the activity handles itself (its ConfigurationChanges), e.g. the night mode.</summary>
        public virtual void OnConfigurationChanged(Configuration newConfig)
        {
        }

        public virtual void OnBackPressed() => Finish();

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        public virtual void Finish()
        {
            if (finishing)
                return;
            finishing = true;
            Finished?.Invoke();
        }

        public virtual void FinishAffinity() => Finish();

        public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        public void PerformStart() => OnStart();

        public void PerformRestart() => OnRestart();

        public void PerformResume() => OnResume();

        public void PerformPause() => OnPause();

        public void PerformStop() => OnStop();

        public void PerformDestroy()
        {
            OnDestroy();
            DropReceivers();
        }

        public void PerformNewIntent(Intent intent) => OnNewIntent(intent);

        public void PerformConfigurationChanged(Configuration newConfig) => OnConfigurationChanged(newConfig);

        public void PerformBackPressed() => OnBackPressed();
    }

    public class Service : ContextWrapper
    {
    }

    public class KeyguardManager : Java.Lang.Object
    {
        /// <summary>Whether the phone has a secure lock screen (PIN, pattern or password).</summary>
        public static bool Secure { get; set; } = true;

        /// <summary>
        /// Returns the static Secure value, which is true unless the host changes it; Android's
        /// KeyguardManager reports the device's real lock-screen state.
        /// </summary>
        public bool IsKeyguardSecure => Secure;
    }

    public enum NotificationImportance
    {
        None = 0,
        Min = 1,
        Low = 2,
        Default = 3,
        High = 4,
        Max = 5,
    }

    public class NotificationChannel : Java.Lang.Object
    {
        /// <summary>
        /// The name and importance are dropped here and only the id is kept, while Android's
        /// channel stores both and reports them back.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
        }

        public string Id { get; }

        public string Description { get; set; }
    }

    public class Notification : Java.Lang.Object
    {
        internal Notification()
        {
        }

        public string ChannelId { get; internal set; }

        // Android keeps title and text in the notification's extras.
        public string Title { get; internal set; }

        public string Text { get; internal set; }

        public int Number { get; set; }

        public bool AutoCancel { get; internal set; }

        public PendingIntent ContentIntent { get; set; }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        Immutable = 0x4000000,
        UpdateCurrent = 0x8000000,
        CancelCurrent = 0x10000000,
        OneShot = 0x40000000,
    }

    public sealed class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Intent intent)
        {
            Intent = intent;
        }

        /// <summary>The intent the system starts the activity with when the user taps.</summary>
        public Intent Intent { get; }

        /// <summary>
        /// Always builds a new PendingIntent and ignores the context, request code and flags, so
        /// UpdateCurrent, CancelCurrent and OneShot change nothing here; Android hands back the
        /// existing PendingIntent when an equal intent and request code are already registered.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);
    }
}

namespace Android.App.Job
{
    public abstract class JobService : Service
    {
        public abstract bool OnStartJob(JobParameters @params);

        public abstract bool OnStopJob(JobParameters @params);

        public void JobFinished(JobParameters @params, bool wantsReschedule) => @params.Finish(wantsReschedule);
    }

    public class JobParameters : Java.Lang.Object
    {
        readonly TaskCompletionSource<bool> finished = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        public JobParameters(int jobId)
        {
            JobId = jobId;
        }

        public int JobId { get; }

        internal Task<bool> Finished => finished.Task;

        internal void Finish(bool wantsReschedule) => finished.TrySetResult(wantsReschedule);
    }

    public class JobInfo : Java.Lang.Object
    {
        JobInfo(Builder builder)
        {
            Id = builder.JobId;
            Service = builder.Service;
            IsPersisted = builder.Persisted;
            IntervalMillis = builder.Interval;
            FlexMillis = builder.Flex;
        }

        public int Id { get; }

        public ComponentName Service { get; }

        public bool IsPersisted { get; }

        public bool IsPeriodic => IntervalMillis > 0;

        public long IntervalMillis { get; }

        public long FlexMillis { get; }

        public class Builder : Java.Lang.Object
        {
            internal readonly int JobId;
            internal readonly ComponentName Service;
            internal bool Persisted;
            internal long Interval, Flex;

            public Builder(int jobId, ComponentName jobService)
            {
                JobId = jobId;
                Service = jobService;
            }

            public Builder SetPersisted(bool isPersisted)
            {
                Persisted = isPersisted;
                return this;
            }

            /// <summary>
            /// Values are stored exactly as given, while Android raises an interval or flex below
            /// its minimums to those minimums.
            /// </summary>
            public Builder SetPeriodic(long intervalMillis, long flexMillis)
            {
                Interval = intervalMillis;
                Flex = flexMillis;
                return this;
            }

            public JobInfo Build() => new JobInfo(this);
        }
    }

    /// <summary>
    /// One per process. Jobs wait here until the host runs one with RunJob, as the system would
    /// when the job's time comes.
    /// </summary>
    public class JobScheduler : Java.Lang.Object
    {
        public const int ResultSuccess = 1;

        internal static readonly JobScheduler Instance = new JobScheduler();

        readonly Dictionary<int, JobInfo> jobs = new Dictionary<int, JobInfo>();

        JobScheduler()
        {
        }

        public IReadOnlyCollection<JobInfo> AllPendingJobs
        {
            get
            {
                lock (jobs)
                    return jobs.Values.ToList();
            }
        }

        /// <summary>
        /// Always reports ResultSuccess and replaces any job with the same id; Android can also
        /// return a failure result.
        /// </summary>
        public int Schedule(JobInfo job)
        {
            lock (jobs)
                jobs[job.Id] = job;
            return ResultSuccess;
        }

        public void Cancel(int jobId)
        {
            lock (jobs)
                jobs.Remove(jobId);
        }

        /// <summary>
        /// Starts the job's service and completes when the service reports the job finished. A job
        /// that is not periodic is dropped afterwards unless it asked to be rescheduled.
        /// </summary>
        public async Task RunJob(int jobId)
        {
            JobInfo job;
            lock (jobs)
                jobs.TryGetValue(jobId, out job);
            if (job == null)
                throw new InvalidOperationException("No job " + jobId + " is scheduled.");

            var service = (JobService)Activator.CreateInstance(job.Service.Class.Type);
            var parameters = new JobParameters(jobId);
            var reschedule = service.OnStartJob(parameters) && await parameters.Finished;

            if (!job.IsPeriodic && !reschedule)
                lock (jobs)
                    if (jobs.TryGetValue(jobId, out var current) && current == job)
                        jobs.Remove(jobId);
        }
    }
}

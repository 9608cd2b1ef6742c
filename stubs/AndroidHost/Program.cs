// Stands in for Android itself, the system that runs the app on a phone: it starts the app's
// Application and launcher Activity, passes on the person's taps and typing, the screen going off and
// on, scheduled jobs, fingerprint scans and notification taps, and shows the screen as text.
using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.App.Job;
using Android.Content;
using Android.Runtime;
using AndroidX.Core.App;
using AndroidX.Core.Hardware.Fingerprint;
using Xamarin.Essentials;
using Xamarin.Forms.Platform.Android;

namespace AndroidHost
{
    public static class Phone
    {
        static Phone()
        {
            Android.App.Activity.Finished += () => Closed = true;
        }

        /// <summary>The app's launcher activity, as last started.</summary>
        public static Android.App.Activity Activity { get; private set; }

        /// <summary>True once the app has closed its activity.</summary>
        public static bool Closed { get; private set; }

        /// <summary>
        /// Starts the app as a tap on its icon does (or on a notification, with that intent): the
        /// Application, then the launcher activity through create, start and resume. The calling
        /// thread becomes the app's main thread. Returns the screen.
        /// </summary>
        public static string Start(Intent intent = null)
        {
            // Android gives an app its own files folder as LocalApplicationData (its database lives there).
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", FileSystem.AppDataDirectory);
            // A new Application is a new process: the app's static flags start afresh.
            SELTEVO.MobileApps.App.WasEntered = SELTEVO.MobileApps.App.EnterError = SELTEVO.MobileApps.Navigator.NeedLockScreeen = false;
            var types = Assembly.Load("SELTEVO.MobileApps.Droid").GetTypes();
            var application = (Application)Activator.CreateInstance(types.Single(t => t.IsDefined(typeof(ApplicationAttribute))),
                IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            application.OnCreate();
            Activity = (Android.App.Activity)Activator.CreateInstance(types.Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));
            if (intent != null)
                Activity.Intent = intent;
            Closed = false;
            Activity.PerformCreate(null);
            Activity.PerformStart();
            Activity.PerformResume();
            return Show();
        }

        /// <summary>The activity leaves the screen and is destroyed.</summary>
        public static void Stop() => Headless.Run(() =>
        {
            Activity.PerformPause();
            Activity.PerformStop();
            Activity.PerformDestroy();
        });

        /// <summary>Runs until idle; the screen as text (once the app has closed, only that), then a line
        /// for each posted notification.</summary>
        public static string Show() => (Closed ? "(the app has closed)\n" : Headless.Show()) + string.Concat(NotificationManagerCompat.Posted.Select(n =>
            $"--- notification {n.Key}: {n.Value.Title}: {n.Value.Text}" + (n.Value.Number > 0 ? $" ({n.Value.Number})" : "") + "\n"));

        /// <summary>One command of the host (see Program); returns the screen after it.</summary>
        public static string Do(string command)
        {
            var words = command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var rest = words.Length > 1 ? words[1].Trim() : "";
            // Once the app has closed, taps and keys reach no app of this one.
            if (Closed && words.FirstOrDefault() is "tap" or "type" or "back" or "finger")
                return Show();
            switch (words.FirstOrDefault() ?? "show")
            {
                case "show":
                    break;
                case "tap":
                    Headless.Tap(int.Parse(rest));
                    break;
                case "type":
                    var input = rest.Split(' ', 2);
                    Headless.Type(int.Parse(input[0]), input.Length > 1 ? input[1] : "");
                    break;
                case "back":
                    Headless.Back();
                    break;
                case "screen" when rest == "off":
                    Broadcast(Intent.ActionScreenOff);
                    break;
                case "screen" when rest == "on":
                    Broadcast(Intent.ActionScreenOn);
                    Broadcast(Intent.ActionUserPresent);
                    break;
                case "job":
                    Headless.Run(() => ((JobScheduler)Activity.GetSystemService(Context.JobSchedulerService)).RunJob(int.Parse(rest)));
                    break;
                case "finger" when rest == "ok" || rest == "fail":
                    var answered = false;
                    Headless.Run(() => { answered = FingerprintManagerCompat.Answer(rest == "ok"); });
                    if (!answered)
                        return "(no fingerprint scan is waiting)\n" + Show();
                    break;
                case "pick":
                    HostEnvironment.PickedFile = rest.Length > 0 ? rest : null;
                    break;
                case "wait":
                    Headless.RunUntil(() => false, TimeSpan.FromSeconds(3));
                    break;
                case "notification":
                    var id = int.Parse(rest);
                    var notification = NotificationManagerCompat.Posted[id];
                    var closed = Closed;
                    Headless.Run(() =>
                    {
                        if (notification.ContentIntent != null && !closed)
                            Activity.PerformNewIntent(notification.ContentIntent.Intent);
                        if (notification.AutoCancel)
                            NotificationManagerCompat.From(Activity).Cancel(id);
                    });
                    // After the app has closed, the tap starts it again with the notification's intent.
                    if (closed && notification.ContentIntent != null)
                    {
                        Stop();
                        return Start(notification.ContentIntent.Intent);
                    }
                    break;
                case "theme" when rest == "dark" || rest == "light":
                    // The phone's night mode: MainActivity handles UiMode changes itself, so Android
                    // hands it the new configuration instead of recreating it.
                    HeadlessForms.Theme = rest == "dark" ? Xamarin.Forms.OSAppTheme.Dark : Xamarin.Forms.OSAppTheme.Light;
                    Headless.Run(() => Activity.PerformConfigurationChanged(new Android.Content.Res.Configuration()));
                    break;
                default:
                    throw new ArgumentException("Unknown command: " + command);
            }
            return Show();
        }

        static void Broadcast(string action) => Headless.Run(() => Activity.SendBroadcast(new Intent(action)));
    }

    /// <summary>
    /// Starts the app, prints the screen, then reads commands, one a line, printing the screen after
    /// each: show, tap N, type N text, back, screen off, screen on, job N, finger ok, finger fail,
    /// pick PATH, wait, notification N, theme dark, theme light, quit. Once the app has closed,
    /// notification N starts it again.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            Console.Write(Phone.Start());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                try
                {
                    Console.Write(Phone.Do(line));
                }
                catch (Exception e)
                {
                    Console.WriteLine("[" + e.Message + "]");
                }
            }
            Phone.Stop();
        }
    }
}

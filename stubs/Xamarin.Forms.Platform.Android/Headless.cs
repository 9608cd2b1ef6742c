// Stands in for the person holding the phone: drives the headless Android platform (Forms.Init,
// FormsAppCompatActivity, the text screen) for the host program and tests.
//
// Calls come from one thread at a time; the calling thread becomes the UI thread.
//   Headless.Start(() => new App())    Forms.Init, load and start the app without an activity
//   Headless.Show()                    run until idle, then the screen as text:
//                                        === PageType "Title" (modal N)   header
//                                        plain lines                      texts
//                                        [N] Kind "text" (hint)           targets to tap or type into
//                                        - ...                            list items
//                                        --- tabs: [N] Tab* [N] Tab       Shell tabs
//                                        --- status bar #AARRGGBB         the colour the activity's window has
//   Headless.Screen                    the screen last shown (Text, Targets, Page)
//   Headless.Tap(n), Type(n, text), Back()
//                                      act on target N of the last screen, run until idle and return
//                                      the new screen. Type on a Picker takes an item's text or its
//                                      index, on a Carousel the position, on a DatePicker a date.
//   Headless.TapText(text), TypeInto(hintOrCaption, text), Find(text, input)
//                                      the same with the target found on a fresh screen by its text
//                                      (an input by placeholder or the text line before it): exact
//                                      match first, then containing, case ignored; throws if none.
//   Headless.RunUntilIdle(max), RunUntil(done, max), Run(action), Run(async () => ...)
//   Headless.Errors                    exceptions thrown on the loop (async void included)
// Knobs: MainLoop.Quiet, MainLoop.Timeout, HeadlessTicker.Instant, HeadlessForms.Theme.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms.Platform.Android
{
    public static class Headless
    {
        static MainLoop Loop => HeadlessForms.Loop ?? throw new InvalidOperationException("Forms.Init has not been called.");

        public static Screen Screen { get; private set; }

        public static IReadOnlyList<Exception> Errors => Loop.Errors;

        public static void Start(Func<Application> create)
        {
            HeadlessForms.Init();
            Run(() =>
            {
                var application = create();
                new HeadlessPlatform().LoadApplication(application);
                application.SendStart();
            });
        }

        public static bool RunUntilIdle(TimeSpan? max = null) => Loop.RunUntilIdle(max);

        public static bool RunUntil(Func<bool> done, TimeSpan? max = null) => Loop.RunUntil(done, max);

        public static void Run(Action action)
        {
            Loop.Enter();
            Loop.Post(action);
            Loop.RunUntilIdle();
        }

        public static void Run(Func<Task> action)
        {
            Task task = null;
            Run(() => { task = action(); });
            if (task != null && !task.IsCompleted)
                Loop.RunUntil(() => task.IsCompleted);
            task?.GetAwaiter().GetResult();
        }

        public static string Show()
        {
            Loop.RunUntilIdle();
            Screen = Screen.Render();
            if (Loop.Pending)
            {
                Loop.RunUntilIdle();
                Screen = Screen.Render();
            }
            return Screen.Text;
        }

        static Target Get(int number)
        {
            if (Screen == null)
                Show();
            return Screen.Targets.ElementAtOrDefault(number - 1)
                ?? throw new ArgumentOutOfRangeException(nameof(number), $"There is no [{number}] on the screen.");
        }

        public static string Tap(int number) => Tap(Get(number));

        public static string Type(int number, string text) => Type(Get(number), text);

        public static string Tap(Target target)
        {
            if (!target.CanTap)
                throw new InvalidOperationException($"[{target.Number}] {target.Kind} cannot be tapped.");
            if (target.Enabled)
                Run(target.Tap);
            return Show();
        }

        public static string Type(Target target, string text)
        {
            if (!target.CanType)
                throw new InvalidOperationException($"[{target.Number}] {target.Kind} takes no text.");
            if (target.Enabled)
                Run(() => target.Type(text));
            return Show();
        }

        /// <summary>The back key: through the activity when there is one, as Android does.</summary>
        public static string Back()
        {
            Run(() =>
            {
                var platform = HeadlessPlatform.Current;
                if (platform?.Activity != null)
                    platform.Activity.PerformBackPressed();
                else
                    platform?.SendBackButtonPressed();
            });
            return Show();
        }

        public static Target Find(string text, bool input = false)
        {
            Show();
            var all = Screen.Targets.Where(t => input ? t.CanType : t.CanTap).ToList();
            bool Is(string s) => string.Equals(s?.Trim(), text, StringComparison.OrdinalIgnoreCase);
            bool Has(string s) => s != null && s.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
            var found = input
                ? all.FirstOrDefault(t => Is(t.Hint)) ?? all.FirstOrDefault(t => Is(t.Caption))
                    ?? all.FirstOrDefault(t => Has(t.Hint)) ?? all.FirstOrDefault(t => Has(t.Caption)) ?? all.FirstOrDefault(t => Has(t.Text))
                : all.FirstOrDefault(t => Is(t.Text)) ?? all.FirstOrDefault(t => Has(t.Text))
                    ?? all.FirstOrDefault(t => Is(t.Hint) || Is(t.Caption));
            return found ?? throw new InvalidOperationException($"Nothing to {(input ? "type into" : "tap")} called \"{text}\" on the screen:\n{Screen.Text}");
        }

        public static string TapText(string text) => Tap(Find(text));

        public static string TypeInto(string hintOrCaption, string text) => Type(Find(hintOrCaption, true), text);
    }
}

/*
 * A view that holds a start and end date as two-way bindable properties and keeps a combined
 * interval in step with them. Each change to either date rebuilds the interval and raises change
 * notices for it and its display text. Its command opens a selection page seeded with the current
 * interval. On confirm it writes both dates back and then calls the bound handler.
 */
using SELTEVO.MobileApps.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IntervalDatePicker : ContentView
    {
        public static BindableProperty BeingProperty =
        BindableProperty.Create(
            propertyName: "Being",
            returnType: typeof(DateTime),
            declaringType: typeof(IntervalDatePicker),
            defaultValue: null, defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (obj, oldV, newV) =>
            {
                var view = obj as IntervalDatePicker;
                var value = (DateTime)newV;
                // The new start is paired with the current End. The interval is rebuilt from both
                // dates, not edited.
                view.Interval = new DateTimeInterval(value, view.End);
            });

        public static BindableProperty EndProperty =
        BindableProperty.Create(
            propertyName: "End",
            returnType: typeof(DateTime),
            declaringType: typeof(IntervalDatePicker),
            defaultValue: null, defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (obj, oldV, newV) =>
            {
                var view = obj as IntervalDatePicker;
                var value = (DateTime)newV;
                // Mirrors the start callback: the current Being is kept and only the end is
                // replaced.
                view.Interval = new DateTimeInterval(view.Being, value);
            });

        public static readonly BindableProperty OnApplayProperty =
            BindableProperty.Create("OnApplayProperty",
                typeof(IntervalSelectHendler),
                typeof(IntervalDatePicker),
                null, BindingMode.TwoWay);

        public DateTime Being
        {
            get { return (DateTime)GetValue(BeingProperty); }
            set { SetValue(BeingProperty, value); }
        }
        public DateTime End
        {
            get { return (DateTime)GetValue(EndProperty); }
            set { SetValue(EndProperty, value); }
        }
        private DateTimeInterval interval;
        public DateTimeInterval Interval
        {
            get { return interval; }
            set
            {
                // The private field is not bindable, so the notices below are what tell bound
                // views to refresh.
                interval = value;
                OnPropertyChanged(nameof(Interval));
                // IntervalText is computed from Interval and has no setter, so it must be
                // announced here too.
                OnPropertyChanged(nameof(IntervalText));
            }
        }
        public string IntervalText
        {
            get
            {
                return Interval.Text();
            }
        }

        public IntervalSelectHendler OnApplay
        {
            get => (IntervalSelectHendler)GetValue(OnApplayProperty);
            set => SetValue(OnApplayProperty, value);
        }

        public System.Windows.Input.ICommand Command { get; set; }

        public IntervalDatePicker()
        {
            Command = new Command(async () =>
            {
                await Navigator.ShowIntervalSelectPeage(Interval, async interval =>
                {
                    // Setting Being rebuilds the interval with the old End before End is set.
                    // Handlers of Interval see that mixed pair briefly.
                    Being = interval.Start;
                    End = interval.End;
                    // Runs only after both dates hold the confirmed values; skipped when no
                    // handler is bound.
                    OnApplay?.Invoke(interval);
                });
            });
            // Command has no change notice, so it is assigned first, letting XAML bindings read it
            // during initialization.
            InitializeComponent();
        }
    }
}

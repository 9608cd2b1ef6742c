/*
 * Builds a growing list of month view models for picking a date range, starting with the current
 * month and adding earlier months one at a time through LoadPrevious, back to about two years ago.
 * Each month gets OnSelectDay as its tap callback. A tap replaces Interval, whose setter re-marks
 * the selected days in every loaded month. OkCommand hands the final Interval to the caller's
 * handler.
 */
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using static SELTEVO.MobileApps.Components.DayButton;

namespace SELTEVO.MobileApps.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DateSelectPage : ContentPage, IPage
    {
        /// <summary>
        /// Month that the next LoadPrevious run adds; it starts at the present date and moves back
        /// one month per load.
        /// </summary>
        DateTime current;
        int itemTreshold;
        ICommand loadPrevious;
        DateTimeInterval interval;
        ObservableCollection<MonthViewModel> months;
        /// <summary>
        /// True after a tap inside the interval has started a new one-day range, so the next inside
        /// tap sets its end.
        /// </summary>
        bool selectStart;
        MonthViewModel previousMonth;

        public int ItemTreshold { get => itemTreshold; set { itemTreshold = value; OnPropertyChanged(); } }
        public ICommand LoadPrevious
        {
            get
            {
                return loadPrevious
                    ?? (loadPrevious = new Command(async () =>
                    {
                        // Once current is more than two years back, no month is added and the
                        // threshold is set to -1; current stops moving, so every later run ends
                        // here too.
                        if (current < DateTime.Now.AddYears(-2))
                        {
                            ItemTreshold = -1;
                            return;
                        }
                        LoadMounth(current.Month, current.Year);
                        current = current.AddMonths(-1);
                    }));
            }
        }
        /// <summary>
        /// Each assignment re-marks the selected days in all loaded months, which is how a tap
        /// becomes visible.
        /// </summary>
        public DateTimeInterval Interval { get => interval; set { interval = value; OnPropertyChanged(); OnPropertyChanged(nameof(IntervalText)); SelectDays(); } }
        public string IntervalText => Interval.Text();
        public ObservableCollection<MonthViewModel> Months { get => months; set { months = value; OnPropertyChanged(); } }

        void SelectDays()
        {
            if (Months != null)
            {
                // On the calling thread, so the day view models notify their views from there.
                foreach (var m in Months)
                    m.SelectDays(Interval);
            }
        }

        public void LoadMounth(int mounth, int year)
        {
            // The month starts on day 1 and gets OnSelectDay as its callback; SelectDays then runs
            // over all months so the new one shows the current interval.
            var model = new MonthViewModel(new DateTime(year, mounth, 1), OnSelectDay);
            Months.Add(model);
            SelectDays();
        }
        public async Task OnLoad()
        {
            // The first run loads the month of the present date.
            LoadPrevious.Execute(null);
        }

        public ICommand EmptyCommand => new Command(() => { });
        public ICommand OkCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public ICommand OnSelectDay { get; set; }
        public MonthViewModel PreviousMonth { get => previousMonth; set { previousMonth = value; OnPropertyChanged(); } }


        public DateSelectPage(DateTimeInterval initValues, IntervalSelectHendler ok, Func<Task> cancel)
        {
            // Months must exist before any LoadMounth call, which adds to it without a null check.
            Months = new ObservableCollection<MonthViewModel>();
            current = DateTime.Now;
            Interval = initValues;
            ItemTreshold = 1;
            OnSelectDay = new Command(param =>
            {
                if (!(param is DateTime dt) || dt > DateTime.Now)
                {
                    return;
                }
                // A date outside the interval only widens it at that side, which ends the range,
                // so the next tap inside starts a new one.
                if (dt < Interval.Start)
                {
                    Interval = new DateTimeInterval(dt, Interval.End);
                    selectStart = false;
                    return;
                }
                if (dt > Interval.End)
                {
                    Interval = new DateTimeInterval(Interval.Start, dt);
                    selectStart = false;
                    return;
                }

                // For example, with 5..10 a tap on 7 gives 7..7; after that, only another tap on
                // that same date reaches the branch below, since any other date falls outside and
                // widens the range.
                if (!selectStart)
                {
                    Interval = new DateTimeInterval(dt, dt);
                    selectStart = true;
                    return;
                }
                if (selectStart)
                {
                    Interval = new DateTimeInterval(Interval.Start, dt);
                    selectStart = false;
                }
            });
            // A null handler makes the command do nothing.
            OkCommand = new Command(async () => { if (ok != null) { await ok(Interval); } });
            CancelCommand = new Command(async () => { if (cancel != null) { await cancel(); } });
            InitializeComponent();
        }
    }
}

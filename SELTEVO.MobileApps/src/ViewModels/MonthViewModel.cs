/*
 * Models one calendar month as a grid of weeks. Blank cells before and after the real days pad the
 * month to whole weeks. Each real day carries the select command, which is shared with the months
 * reached through Next and Previous. Days is built lazily on the main thread; until then it
 * returns null and ShowPlaysholder stays true. SelectDays remembers its interval and applies it to
 * any built days, so a selection made before the build takes effect once the days exist.
 */
using SELTEVO.MobileApps.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels
{
    public class MonthViewModel : BaseViewModel
    {
        public string Name => FirstDay.ToString("MMMM");
        public string Year => FirstDay.ToString("yyyy");
        public int MonthNumber => FirstDay.Month;
        public int YearNumber => FirstDay.Year;
        public int DayCount => DateTime.DaysInMonth(YearNumber, MonthNumber);
        /// <summary>
        /// Example: if DayOfWeekRus rates the first day 3 and the last day 5, StartOffset is 2 and
        /// EndOffset is 2, so a 31-day month has 35 cells, or five weeks.
        /// </summary>
        public int StartOffset => FirstDay.DayOfWeekRus() - 1;
        public int EndOffset => 7 - LastDay.DayOfWeekRus();
        public int DayCountWithOffsets => DayCount + StartOffset + EndOffset;
        public DateTime FirstDay { get; }
        public DateTime LastDay { get; }
        public MonthViewModel Next => new MonthViewModel(FirstDay.AddMonths(1), onSelectDay);
        public MonthViewModel Previous => new MonthViewModel(FirstDay.AddMonths(-1), onSelectDay);
        private ICommand onSelectDay { get; }
        private DateTimeInterval selectInterval;

        public MonthViewModel(DateTime firstDay, ICommand onSelectDay)
        {
            State = States.Loading;
            FirstDay = firstDay;
            var year = firstDay.Year;
            var month = firstDay.Month;
            LastDay = new DateTime(year, month, DateTime.DaysInMonth(year, month));
            this.onSelectDay = onSelectDay;
        }

        public IEnumerable<DayViewModel> DaysWeeks()
        {
            for (int i = 0; i < StartOffset; i++)
            {
                yield return new DayViewModel(null, null);
            }
            for (int i = 1; i <= DayCount; i++)
            {
                yield return new DayViewModel(new DateTime(YearNumber, MonthNumber, i), onSelectDay);
            }
            for (int i = 0; i < EndOffset; i++)
            {
                yield return new DayViewModel(null, null);
            }
        }

        public IEnumerable<WeekViewModel> GetWeeks()
        {
            // Each week re-enumerates DaysWeeks and takes the next seven cells, so for 35 cells
            // skip runs 0, 7, 14, 21 and 28.
            for (int step = 7, skip = 0; skip < DayCountWithOffsets; skip += step)
            {
                yield return new WeekViewModel(DaysWeeks().Skip(skip).Take(step).ToArray());
            }
        }



        public void SelectDays(DateTimeInterval selectInterval)
        {
            this.selectInterval = selectInterval;
            State = States.Loading;
            if (days != null)
            {
                for (int i = 0; i < days.Count; i++)
                {
                    Days[i].SelectDay(selectInterval);
                }
            }
            State = States.Normal;
        }

        public bool ShowPlaysholder => days == null;

        private List<DayViewModel> days;

        public List<DayViewModel> Days
        {
            get
            {
                if (days == null)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        State = States.Loading;
                        // The list holds the cells in reverse order, with the last trailing blank
                        // first.
                        days = DaysWeeks().Reverse().ToList();
                        State = States.Normal;
                        // Applying the stored interval, then raising both change notifications
                        // after the build, lets bindings re-read Days and hide the placeholder.
                        SelectDays(selectInterval);
                        OnPropertyChanged("Days");
                        OnPropertyChanged("ShowPlaysholder");
                    });
                }
                return days;
            }
        }
    }
}

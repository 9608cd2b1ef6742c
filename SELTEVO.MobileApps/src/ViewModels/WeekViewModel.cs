/*
 * Holds the day view models of a week and passes a selection interval to each day's SelectDay.
 * When Days is null, SelectDays does nothing.
 */
using SELTEVO.MobileApps.Models;

namespace SELTEVO.MobileApps.ViewModels
{
    public class WeekViewModel
    {
        public DayViewModel[] Days { get; }
        public WeekViewModel(DayViewModel[] days)
        {
            Days = days;
        }

        public void SelectDays(DateTimeInterval selectInterval)
        {
            if(Days!=null)
            for (int step = 0; step < Days.Length; step++)
            {
                Days[step].SelectDay(selectInterval);
            }
        }
    }
}

/*
 * One day cell of a calendar. Value is the day, or null for an empty slot, and State turns Value,
 * Selected and the current time into the cell's look. SelectDay marks the cell when its day lies
 * in the given interval. Setting Selected also raises a change for State so bound views refresh.
 */
using SELTEVO.MobileApps.Models;
using System;
using System.Windows.Input;

namespace SELTEVO.MobileApps.ViewModels
{
    public class DayViewModel : BaseViewModel
    {
        private bool selected;
        private ICommand onSelectDay;

        public DateTime? Value { get; }
        public bool IsEnabled => Value.HasValue;

        public bool Selected { get => selected; 
            set 
            { 
                SetProperty(ref selected, value);
                OnPropertyChanged(nameof(State));
            } }
        public ICommand OnSelectDay { get => onSelectDay; set => SetProperty(ref onSelectDay, value); }

        public DayViewModel(DateTime? value, ICommand onSelectDay)
        {
            Value = value;
            OnSelectDay = onSelectDay;
        }

        public void SelectDay(DateTimeInterval selectInterval)
        {
            if (Value.HasValue)
            {
                // Cells with no date are skipped, so empty slots never become selected.
                Selected = selectInterval.Containts(Value.Value);
            }
        }

        /// <summary>
        /// Two-digit day of month, for example "07" for the 7th; an empty string when Value is
        /// null.
        /// </summary>
        public string Title => Value?.ToString("dd") ?? "";

        public DayStates State
        {
            get
            {
                if (IsEnabled)
                {
                    // Checked before Selected, so a selected future day still reports NotYet; the
                    // comparison includes the time of day.
                    if(Value.Value > DateTime.Now)
                    {
                        return DayStates.NotYet;
                    }
                }
                if (IsEnabled && !Selected)
                {
                    return DayStates.Normal;
                }
                if (IsEnabled && Selected)
                {
                    return DayStates.Selected;
                }
                if (!IsEnabled)
                {
                    return DayStates.Hide;
                }
                // No combination of IsEnabled and Selected reaches here, because the checks above
                // cover all four.
                throw new Exception("Нет такого состояния");
            }
        }
    }
}

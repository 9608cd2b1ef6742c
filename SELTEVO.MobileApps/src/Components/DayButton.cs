/*
 * Extends Button with a bindable DayState value whose bindings default to two-way, so a bound
 * source is updated when the control sets it.
 */
using SELTEVO.MobileApps.Models;


using Xamarin.Forms;

namespace SELTEVO.MobileApps.Components
{
    public class DayButton : Button
    {
        public static BindableProperty DayStateProperty = BindableProperty.Create("DayState", typeof(DayStates), typeof(DayButton), null, BindingMode.TwoWay);

        public DayStates DayState
        {
            get => (DayStates)GetValue(DayStateProperty);
            set
            {
                SetValue(DayStateProperty, value);
                // Raises a DayState change notification on every set, even when SetValue found the
                // value unchanged.
                OnPropertyChanged("DayState");
            }
        }
        public DayButton()
        {
        }
    }
}

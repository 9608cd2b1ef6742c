/*
 * Xamarin.Forms view with a bindable Month property that holds a MonthViewModel, null by default,
 * so the month can be set through data binding.
 */
using SELTEVO.MobileApps.ViewModels;
using Xamarin.Forms;
namespace SELTEVO.MobileApps.Shared
{
    public class MonthView:View
    {
        public MonthViewModel Month
        {
            get => (MonthViewModel)GetValue(MonthProperty);
            set => SetValue(MonthProperty, value);
        }

        /// <summary>
        /// The name "Month" passed here must match the property above for bindings to resolve it.
        /// </summary>
        public static BindableProperty MonthProperty =
        BindableProperty.Create("Month",
                                typeof(MonthViewModel),
                                typeof(MonthView),
                                default(MonthViewModel));
    }
}

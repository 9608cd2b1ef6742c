/*
 * Holds a States value together with a bindable Content view, which XAML fills from the element's
 * child.
 */
using SELTEVO.MobileApps.Models;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.Components
{
    [ContentProperty(nameof(Content))]
    public class StateCondition : View
    {
        public static BindableProperty ContentProperty = BindableProperty.Create(
            $"Content",
            typeof(View),
            typeof(StateCondition),
            null,
            BindingMode.TwoWay);

        /// <summary>
        /// This is a plain property, not a bindable one, so it accepts literal XAML values but
        /// raises no change notice.
        /// </summary>
        public States State { get; set; }

        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }
    }
}

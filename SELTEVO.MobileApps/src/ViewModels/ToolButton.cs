/*
 * Holds a title-bar button's state as bindable properties so XAML can bind to it. Changing Count
 * also announces the derived VisiblyNumber and CountText. These have no bindable property of their
 * own, so bound views would not refresh them otherwise.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels
{
    /// <summary>
    /// A button of the title bar: an image, a command and a counter shown over the image.
    /// </summary>
    public class ToolButton : BindableObject
    {
        public static readonly BindableProperty ImageProperty =
            BindableProperty.Create(nameof(Image), typeof(ImageSource), typeof(ToolButton));

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ToolButton));

        public static readonly BindableProperty CountProperty =
            BindableProperty.Create(nameof(Count), typeof(int), typeof(ToolButton), 0,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    // This callback runs only when Count's value actually changes, and it raises
                    // the two derived properties.
                    var button = (ToolButton)bindable;
                    button.OnPropertyChanged(nameof(VisiblyNumber));
                    button.OnPropertyChanged(nameof(CountText));
                });

        public ImageSource Image
        {
            get => (ImageSource)GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public int Count
        {
            get => (int)GetValue(CountProperty);
            set => SetValue(CountProperty, value);
        }

        /// <summary>
        /// The counter shows only for positive counts, so 0 or a negative value hides it; CountText
        /// turns 150 into 99+ and 7 into 7.
        /// </summary>
        public bool VisiblyNumber => Count > 0;

        /// <summary>
        /// More than 99 shows as "99+".
        /// </summary>
        public string CountText => Count > 99 ? "99+" : Count.ToString();
    }
}

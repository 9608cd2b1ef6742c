/*
 * Builds, in code, the reading-entry view for a metering device on the select-to-pay page: a
 * framed stack holding the device's values, a prompt and a numeric entry bound to the new value.
 * Styles come from FindResource, which checks page resources before application ones, and two
 * factories return either a receipt detail view or a fresh instance of that template.
 */
using SELTEVO.MobileApps.Components;
using SELTEVO.MobileApps.ViewModels;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views
{
    public partial class SelectToPayView : ExtendedContentPage
    {
        private object FindResource(string key)
        {
            // Page-level resources win; the application dictionary indexer is the fallback and
            // throws for a key found in neither place, so a missing key fails here rather than
            // yielding null.
            if (this.Resources != null && this.Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }

        private DataTemplate CreateDeviceValueTemplate()
        {
            return new DataTemplate(() =>
            {
                // The resource values are cast directly, so each key must hold a Color or double
                // as used, or creating the content throws.
                var frame = new Frame
                {
                    CornerRadius = 0,
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    BackgroundColor = (Color)this.FindResource("Primary")
                };

                var stack = new StackLayout
                {
                    Spacing = 0,
                    Padding = new Thickness(7, 0, 10, 0),
                    Margin = new Thickness(3, 0, 0, 0)
                };
                // The stack background follows the app theme, taking the first resource in light
                // mode and the second in dark mode.
                stack.SetOnAppTheme(
                    VisualElement.BackgroundColorProperty,
                    this.FindResource("BackgroundColorWhiteLightTheme"),
                    this.FindResource("SecondaryDarkTheme"));

                var meteringValues = new InputMetteringValues
                {
                    Margin = new Thickness(0)
                };
                Grid.SetRow(meteringValues, 0);
                stack.Children.Add(meteringValues);

                var label = new Label
                {
                    Text = "Введите показания прибора:",
                    Margin = new Thickness(0),
                    FontSize = (double)this.FindResource("Default"),
                    HorizontalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(label, 1);
                stack.Children.Add(label);

                var entry = new Entry
                {
                    ClearButtonVisibility = ClearButtonVisibility.WhileEditing,
                    PlaceholderColor = (Color)this.FindResource("Primary"),
                    Margin = new Thickness(0),
                    Keyboard = Keyboard.Numeric,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Placeholder = "Текущее значение"
                };
                Grid.SetRow(entry, 2);
                // The path resolves against the template's binding context, and the text passes
                // through the converter stored under this key in both directions.
                entry.SetBinding(
                    Entry.TextProperty,
                    nameof(SendMeteringDeviceValuesViewModel.NewValue),
                    converter: (IValueConverter)this.FindResource("nDecimalConvertor"));
                stack.Children.Add(entry);

                frame.Content = stack;
                return frame;
            });
        }

        private object CreateDetailView() => new PaymentReceiptDetalsView();

        /// <summary>
        /// Each call builds a new template and creates one content instance from it, so callers
        /// always get a separate frame.
        /// </summary>
        private object CreateMeteringDeviceView() => CreateDeviceValueTemplate().CreateContent();
    }
}

/*
 * Shows an int as text and reads typed text back as an int.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.Components.Convertors
{
    /// <summary>
    /// int to text and back; invalid text gives 0.
    /// </summary>
    public class IntegerConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value?.ToString();

        /// <summary>
        /// Anything that does not parse, including null, empty text or "12a", becomes 0 rather than
        /// a binding error.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            int.TryParse(value as string, out var number) ? number : 0;
    }
}

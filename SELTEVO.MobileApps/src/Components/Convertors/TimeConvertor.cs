/*
 * Formats a DateTime binding value as a 24-hour hour and minute, such as "09:05". A value that is
 * not a DateTime, including null, gives null, and converting back throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.Components.Convertors
{
    /// <summary>
    /// DateTime (or null) to "HH:mm".
    /// </summary>
    public class TimeConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            (value as DateTime?)?.ToString("HH:mm");

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}

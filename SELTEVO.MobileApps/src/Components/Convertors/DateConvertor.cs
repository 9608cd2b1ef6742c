/*
 * Formats a DateTime binding value as two-digit day, two-digit month and four-digit year, joined
 * by dots. A value that is not a DateTime, including null, shows as null, and typed text cannot be
 * converted back.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.Components.Convertors
{
    /// <summary>
    /// DateTime (or null) to "dd.MM.yyyy".
    /// </summary>
    public class DateConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            (value as DateTime?)?.ToString("dd.MM.yyyy");

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}

using System;
using System.Globalization;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.Components.Convertors
{
    /// <summary>
    /// decimal? to text and back; "," and "." both separate the fraction, empty or invalid text
    /// gives null.
    /// </summary>
    public class NDecimalConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            (value as decimal?)?.ToString(CultureInfo.InvariantCulture);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            (value as string)?.TryParseDecimal();
    }
}

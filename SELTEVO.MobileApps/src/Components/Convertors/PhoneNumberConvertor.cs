using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.Components.Convertors
{
    /// <summary>
    /// A phone number to "(XXX) XXX-XX-XX" from its last ten digits; shorter numbers stay as they are.
    /// </summary>
    public class PhoneNumberConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var digits = new string((value as string ?? "").Where(char.IsDigit).ToArray());
            if (digits.Length < 10)
                return value;
            digits = digits.Substring(digits.Length - 10);
            return $"({digits.Substring(0, 3)}) {digits.Substring(3, 3)}-{digits.Substring(6, 2)}-{digits.Substring(8, 2)}";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}

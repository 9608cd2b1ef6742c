/*
 * Stores a DateTime in Xamarin.Essentials preferences under the key given by Name.
 */
using System;
using Xamarin.Essentials;

namespace SELTEVO.MobileApps.Models
{
    public class DateTimeParametr: CommonSettings<DateTime>, IDateTimeParametr
    {
        public DateTimeParametr(string section, string parameter) : base(section, parameter)
        {
        }

        /// <summary>
        /// A key that is missing reads as DateTime.MinValue.
        /// </summary>
        public override DateTime Get() => 
            Preferences.Get(Name, DateTime.MinValue);

        public override void Set(DateTime value) =>
            Preferences.Set(Name, value);
    }
}

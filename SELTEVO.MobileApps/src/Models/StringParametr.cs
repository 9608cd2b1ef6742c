/*
 * Stores a string in Xamarin.Essentials preferences under the key given by Name. A key that is
 * missing reads as null.
 */
using Xamarin.Essentials;

namespace SELTEVO.MobileApps.Models
{
    public class StringParametr : CommonSettings<string>, IStringParametr
    {
        public StringParametr(string section, string parameter) : base(section, parameter) {}
        public override string Get() =>
             Preferences.Get(Name, null);
        public override void Set(string value)
        {
            Preferences.Set(Name, value);
        }
    }
}

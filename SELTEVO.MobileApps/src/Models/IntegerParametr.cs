/*
 * Stores one integer in Xamarin.Essentials preferences under the key given by Name. A key that is
 * missing reads as 0.
 */
using Xamarin.Essentials;

namespace SELTEVO.MobileApps.Models
{
    public class IntegerParametr : CommonSettings<int>, IIntegerParametr
    {
        public IntegerParametr(string section, string parameter) : base(section, parameter) { }


        public override int Get() =>
            Preferences.Get(Name, 0);
        public override void Set(int value)
        {
            Preferences.Set(Name, value);
        }
    }
}

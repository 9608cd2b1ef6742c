/*
 * Stores one boolean in Xamarin.Essentials preferences under the key given by Name. A key that is
 * missing reads as false.
 */
using Xamarin.Essentials;

namespace SELTEVO.MobileApps.Models
{
    public class BoolParametr : CommonSettings<bool>, IBoolParametr
    {
        public BoolParametr(string section, string parameter):base(section, parameter) { }


        public override bool Get() =>
            Preferences.Get(Name, false);
        public override void Set(bool value)
        {
            Preferences.Set(Name, value);
        }
    }
}

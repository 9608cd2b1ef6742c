using Xamarin.Essentials;

namespace SELTEVO.MobileApps.Models
{
    /// <summary>
    /// A plain setting kept in Xamarin.Essentials Preferences under the key "section:parameter".
    /// </summary>
    public abstract class CommonSettings<T> : Settings
    {
        protected CommonSettings(string section, string parameter) : base(section, parameter) { }

        public abstract T Get();
        public abstract void Set(T value);

        /// <summary>
        /// After removal Get returns the type's default again.
        /// </summary>
        public void Remove() => Preferences.Remove(Name);
    }
}

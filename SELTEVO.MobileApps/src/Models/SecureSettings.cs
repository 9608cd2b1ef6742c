using System.Threading.Tasks;
using Newtonsoft.Json;
using SELTEVO.MobileApps.Services;
using Xamarin.Essentials;

namespace SELTEVO.MobileApps.Models
{
    /// <summary>
    /// A setting kept in Xamarin.Essentials SecureStorage as JSON under the key "section:parameter".
    /// </summary>
    public class SecureSettings<T> : Settings, ISecureSettings<T>
    {
        public SecureSettings(string section, string parameter) : base(section, parameter) { }

        /// <summary>
        /// An unset key yields the type's default (null for the token and the PIN code).
        /// </summary>
        public async Task<T> Get()
        {
            var json = await SecureStorage.GetAsync(Name);
            return json == null ? default : JsonConvert.DeserializeObject<T>(json);
        }

        public Task Set(T value) => SecureStorage.SetAsync(Name, JsonConvert.SerializeObject(value));

        public void Remove() => SecureStorage.Remove(Name);
    }
}

/*
 * Abstracts storing one value of type T, with asynchronous get and set and a synchronous remove
 * that returns nothing.
 */
using System.Threading.Tasks;

namespace SELTEVO.MobileApps.Services
{
    // https://docs.microsoft.com/en-us/xamarin/essentials/secure-storage?tabs=android
    // https://github.com/xamarin/Essentials/blob/master/Xamarin.Essentials.Shared/SecureStorage/SecureStorage.shared.cs
    public interface ISecureSettings<T>
    {
        Task<T> Get();
        Task Set(T value);
        void Remove();
    }
}

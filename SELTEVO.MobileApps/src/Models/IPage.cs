using System.Threading.Tasks;

namespace SELTEVO.MobileApps.Models
{
    /// <summary>
    /// A page that loads its content after it has been shown.
    /// </summary>
    public interface IPage
    {
        Task OnLoad();
    }
}

using System.Threading.Tasks;

namespace SELTEVO.MobileApps
{
    /// <summary>
    /// Binding content of a page that loads its data when the page is opened.
    /// </summary>
    public interface IPageBindingContent
    {
        Task LoadContent();
    }
}

/*
 * Exposes a web source string and a title, plus a handler whose signature fits a WebView
 * Navigating event.
 */
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels.PayguideWeb
{
    public interface IWebViewModel
    {
        string Sourse { get; }

        string Title { get; }

        void Navigating(object sender, WebNavigatingEventArgs e);
    }
}

/*
 * Code-behind for a XAML page compiled at build time; its constructor only loads the markup.
 */
using SELTEVO.MobileApps.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DirectoryView : ExtendedContentPage
    {
        public DirectoryView()
        {
            // Must run first, because elements named in the XAML stay null until it returns.
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a page built on ExtendedContentPage whose layout comes from its XAML, which is
 * compiled at build time.
 */
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.ViewModels;
using SELTEVO.MobileApps.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaidPlatformDescription : ExtendedContentPage
    {
        public PaidPlatformDescription()
        {
            InitializeComponent();
        }
    }
}

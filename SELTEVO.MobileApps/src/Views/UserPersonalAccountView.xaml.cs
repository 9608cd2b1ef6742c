/*
 * Code-behind for a carousel control, not a page, defined in compiled XAML; the constructor only
 * builds the declared content.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SELTEVO.MobileApps.ViewModels;
using System.Net.NetworkInformation;

namespace SELTEVO.MobileApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserPersonalAccountView : CarouselView
    {
        public UserPersonalAccountView()
        {
            InitializeComponent();
        }

    }
}

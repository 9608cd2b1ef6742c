/*
 * Code-behind for a compiled-XAML content page; the constructor only loads its markup through
 * InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserIsLockView : ContentPage
    {
        public UserIsLockView()
        {
            InitializeComponent();
        }

        
    }
}

/*
 * Code-behind for a XAML-defined page whose markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SELTEVO.MobileApps.Components;
using SELTEVO.MobileApps.ViewModels;
namespace SELTEVO.MobileApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountDetailsView : ExtendedContentPage
    {
        public AccountDetailsView()
        {
            // Builds the controls declared in the paired XAML; the constructor does nothing else.
            InitializeComponent ();
        }
    }
}

/*
 * Defines a Xamarin.Forms page whose XAML layout is compiled at build time and loaded when
 * constructed.
 */
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentsHistorysView : ExtendedContentPage
    {

        public PaymentsHistorysView()
        {
            // Builds the controls declared in XAML; named elements can be used only after this
            // call.
            InitializeComponent();
        }
    }
}

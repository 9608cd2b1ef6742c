/*
 * Code-behind for a page whose layout comes entirely from its build-time-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SetPhoneNumberView : ExtendedContentPage
    {
        public SetPhoneNumberView()
        {
            // Creates the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();            
        }
    }
}

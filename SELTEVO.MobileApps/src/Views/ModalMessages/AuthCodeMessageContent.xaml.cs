/*
 * Code-behind for a Xamarin.Forms content view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views.ModalMessages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AuthCodeMessageContent : ContentView
    {
        public AuthCodeMessageContent()
        {
            // Builds the XAML-declared children; named elements stay unset until this call.
            InitializeComponent();
        }
    }
}

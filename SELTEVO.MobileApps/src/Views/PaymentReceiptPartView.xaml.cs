/*
 * Reusable content view whose XAML is compiled at build time.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentReceiptPartView : ContentView
    {
        public PaymentReceiptPartView()
        {
            // Without this call the XAML-declared children are never created.
            InitializeComponent();
        }
    }
}

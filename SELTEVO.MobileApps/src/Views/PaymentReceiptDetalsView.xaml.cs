/*
 * Code-behind for a XAML-compiled content view; it adds no logic and sets no binding context
 * itself.
 */
using SELTEVO.MobileApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentReceiptDetalsView : ContentView
    {
        public PaymentReceiptDetalsView()
        {
            // Builds the elements declared in the XAML; named elements are unset until this call
            // runs.
            InitializeComponent();
        }
    }
}

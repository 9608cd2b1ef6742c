/*
 * Code-behind for a Xamarin.Forms page whose layout is defined in compiled XAML.
 */
using SELTEVO.MobileApps.ViewModels;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using SELTEVO.MobileApps.Models;

namespace SELTEVO.MobileApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReceiptAndPay : ContentPage
    {
        public ReceiptAndPay()
        {
            // Builds the controls declared in XAML; without this call the page shows nothing.
            InitializeComponent();
        }
    }
}

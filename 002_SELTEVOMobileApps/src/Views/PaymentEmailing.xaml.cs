using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Services;
using SELTEVO.MobileApps.ViewModels;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentEmailing : ExtendedContentPage {
        public PaymentEmailing() {
            // Builds the compiled XAML layout; named elements are null before this call.
            this.InitializeComponent();
        }
    }
}

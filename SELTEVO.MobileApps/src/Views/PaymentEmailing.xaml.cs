using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Services;
using SELTEVO.MobileApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentEmailing : ExtendedContentPage {
        public PaymentEmailing() {
            // Builds the page in code; bindings resolve against a BindingContext this constructor
            // never assigns.
            this.InitializeComponent();
        }
    }
}

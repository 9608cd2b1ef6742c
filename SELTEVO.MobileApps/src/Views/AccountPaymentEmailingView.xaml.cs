/*
 * Code-behind of a XAML view; the constructor only loads its markup.
 */
using Xamarin.Forms;

namespace SELTEVO.MobileApps.Views {
    public partial class AccountPaymentEmailingView : ContentView {
        public AccountPaymentEmailingView() {
            InitializeComponent();
        }
    }
}

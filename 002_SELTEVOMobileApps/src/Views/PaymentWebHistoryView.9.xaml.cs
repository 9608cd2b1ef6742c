using SELTEVO.MobileApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentWebHistoryView : ExtendedContentPage
    {
        /// <summary>
        /// Page binds compiled against PaymentWebHistoryViewModel; BindingContext must be that
        /// type.
        /// </summary>
        public PaymentWebHistoryView()
        {
            // Must run first: it creates the labels and button declared in XAML.
            InitializeComponent();
        }
    }
}

using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views {
    /// <summary>
    /// Page view for Select To Pay
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectToPayView : ExtendedContentPage {

        // Initialize
        public SelectToPayView () {
            // Initialize components
            InitializeComponent();
        }
    }
}

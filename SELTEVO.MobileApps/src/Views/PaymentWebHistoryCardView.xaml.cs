/*
 * Code-behind page on ExtendedContentPage that only loads its XAML markup.
 */
namespace SELTEVO.MobileApps.Views
{
    public partial class PaymentWebHistoryCardView : ExtendedContentPage
    {
        public PaymentWebHistoryCardView()
        {
            InitializeComponent();
        }
    }
}

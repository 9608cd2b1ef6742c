/*
 * Code-behind for a XAML page deriving from ExtendedContentPage, whose constructor just builds the
 * compiled markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views.IntelligentSystem.ElectricityAccounting
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventsView : ExtendedContentPage
    {
        public EventsView()
        {
            // Creates the elements declared in XAML; named controls are unset until this call
            // returns.
            InitializeComponent();
        }
    }
}

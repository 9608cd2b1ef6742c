/*
 * Code-behind for a XAML-compiled page whose constructor only loads its markup layout.
 */
using SELTEVO.MobileApps.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views.IntelligentSystem.ElectricityAccounting
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MetterValuesByMeterPointsView : ExtendedContentPage
    {
        public MetterValuesByMeterPointsView()
        {
            // Named XAML elements stay null until this call builds them.
            InitializeComponent();
        }
    }
}

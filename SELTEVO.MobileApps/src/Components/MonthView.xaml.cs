/*
 * A Xamarin.Forms view whose layout comes from XAML compiled at build time.
 */
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MonthView : ContentView
    {
        public MonthView()
        {
            // Builds the XAML-defined child elements into this view.
            InitializeComponent();
        }
    }



}

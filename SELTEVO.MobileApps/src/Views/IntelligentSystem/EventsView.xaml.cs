/*
 * Code-behind for a compiled XAML view whose only work is building its layout from markup.
 */
using SELTEVO.MobileApps.Components;
using SELTEVO.MobileApps.Models;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace SELTEVO.MobileApps.Views.IntelligentSystem
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventsView : ContentView
    {
        public EventsView()
        {
            // Named XAML elements stay null until this call runs.
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a reusable Xamarin.Forms view whose layout comes entirely from its compiled
 * XAML.
 */
using SELTEVO.MobileApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InputMetteringValues : ContentView
    {
        public InputMetteringValues()
        {
            // Builds the XAML-declared children; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}

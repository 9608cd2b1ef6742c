/*
 * Code-behind for a compiled XAML content view whose constructor only loads its markup-defined
 * layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views.IntelligentSystem
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DialogView : ContentView
    {
        public DialogView()
        {
            // Builds the elements declared in the paired XAML; without it the view stays empty.
            InitializeComponent();
        }
    }
}

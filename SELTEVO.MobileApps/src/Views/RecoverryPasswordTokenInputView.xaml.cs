/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time, with no logic beyond
 * construction.
 */
using SELTEVO.MobileApps.Components;
using SELTEVO.MobileApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecoverryPasswordTokenInputView : ContentPage
    {
        public RecoverryPasswordTokenInputView()
        {
            // Builds the controls declared in the paired XAML; named elements stay null until this
            // call completes.
            InitializeComponent();
        }
    }
}

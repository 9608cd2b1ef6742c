/*
 * Code-behind for a XAML page built on ExtendedContentPage; its constructor only loads the markup.
 */
using SELTEVO.MobileApps.ViewModels;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class UseRecurentPaymentsView : SELTEVO.MobileApps.Views.ExtendedContentPage {
        
        public UseRecurentPaymentsView() {
            // InitializeComponent creates the controls declared in the XAML, so it must run before
            // any code uses them.
            this.InitializeComponent();
        }
    }
}

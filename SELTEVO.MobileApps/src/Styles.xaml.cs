/*
 * Code-behind of a compiled XAML resource dictionary; its constructor loads the resources through
 * InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommonStyles : ResourceDictionary
    {
        public CommonStyles()
        {
            InitializeComponent();
        }
    }
}

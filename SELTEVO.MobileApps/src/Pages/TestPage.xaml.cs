/*
 * A Shell page whose code-behind only loads its compiled XAML and adds no behavior.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestPage : Shell
    {
        public TestPage()
        {
            InitializeComponent();
        }
    }
}

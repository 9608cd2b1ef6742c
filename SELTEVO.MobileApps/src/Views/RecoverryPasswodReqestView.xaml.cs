/*
 * Builds the page from its compiled XAML, then fetches the Api and UserSettings services from the
 * running application and binds a new RecoverryPasswodViewModel built from them.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SELTEVO.MobileApps.ViewModels;
using SELTEVO.MobileApps.Services;

namespace SELTEVO.MobileApps.Views 
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecoverryPasswodReqestView : ExtendedContentPage
    {
        public RecoverryPasswodReqestView()
        {
            InitializeComponent();

            var api = Application.Current.GetService<Api>();
            var userSettings = Application.Current.GetService<UserSettings>();

            // Each page instance gets its own view model.
            BindingContext = new RecoverryPasswodViewModel(api, userSettings);
        }
    }
}

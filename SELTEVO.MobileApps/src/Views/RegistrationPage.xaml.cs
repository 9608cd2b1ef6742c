/*
 * Builds the registration screen from compiled XAML and binds it to a view model holding the Api
 * service found through the running application.
 */
using SELTEVO.MobileApps.Services;
using SELTEVO.MobileApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RegistrationPage : ContentPage
	{
        public RegistrationPage()
		{
			// Creates the XAML controls before the binding context is assigned.
			InitializeComponent();

            var api = Extentions.GetService<Api>(Application.Current);
			BindingContext = new RegistrationPageViewModel(api);
		}
	}
}

/*
 * Login page exposing a bindable login callback, which builds its view model from three services
 * taken from the running application and uses it as the binding context.
 */
using SELTEVO.MobileApps.Services;
using SELTEVO.MobileApps.ViewModels;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginView : ContentPage
    {
        /// <summary>
        /// The default is null, so OnLogin stays null until a caller or binding assigns an action.
        /// </summary>
        public static BindableProperty OnLoginProperty = BindableProperty.Create(propertyName: "OnLogin", returnType: typeof(Action), declaringType: typeof(LoginView), defaultValue: default(Action));

        public Action OnLogin
        {
            get { return (Action)GetValue(OnLoginProperty); }
            set { SetValue(OnLoginProperty, value); }
        }
        public LoginView()
        {
            InitializeComponent();

            // Application.Current must already exist when the page is constructed.
            var service = Application.Current.GetService<LoginService>();
            var setting = Application.Current.GetService<UserSettings>();
            var pinCodeStorage = Application.Current.GetService<PinCodeStorage>();
            BindingContext = new LoginViewModel(service, setting, pinCodeStorage);
        }
    }
}

/*
 * Page code that loads its XAML, has CreateAccountButton build each item view in accountsList, and
 * treats a swipe as a back-button press.
 */
using SELTEVO.MobileApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppealsView : ContentPage
    {
        public AppealsView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which assigns the named accountsList field.
            BindableLayout.SetItemTemplate(accountsList, new DataTemplate(CreateAccountButton));
        }

        /// <summary>
        /// Runs the page's normal back-button handling.
        /// </summary>
        public void SwipeGestureRecognizer_Swiped(object sender, SwipedEventArgs e) => base.SendBackButtonPressed();
    }
}

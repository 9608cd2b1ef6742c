/*
 * Code-behind for a page that loads its XAML, binds to the view model it is given, and handles a
 * swipe the same way as the back button.
 */
using SELTEVO.MobileApps.ViewModels;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CantLoginView : ExtendedContentPage
    {
        public CantLoginView(CantLoginViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = viewModel;
        }

        private void SwipeGestureRecognizer_Swiped(object sender, Xamarin.Forms.SwipedEventArgs e)
        {
            // The swipe goes through the page's back-button handling.
            OnBackButtonPressed();
        }
    }
}

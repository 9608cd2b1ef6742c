/*
 * A content page whose swipe gesture and back command both pop it off the navigation stack through
 * one shared method, and which also exposes a bindable title view and a back-button-hiding flag
 * that notifies bindings.
 */
namespace SELTEVO.MobileApps.Views
{
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExtendedContentPage : ContentPage
    {
        /// <summary>
        /// Identifies the TitleView bindable property
        /// </summary>
        public static readonly BindableProperty TitleViewProperty = BindableProperty.Create("TitleView", typeof(View), typeof(ContentPage), default(View), BindingMode.TwoWay);

        private bool hideBackButton = false;

        private ICommand backButtonPressedCommand;

        public ExtendedContentPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Event handlers must return void, so this awaits the shared pop directly.
        /// </summary>
        public async void SwipeGestureRecognizer_Swiped(object sender, SwipedEventArgs e)
        {
            await this.GoBack();
        }

        public View TitleView
        {
            get { return (View)GetValue(TitleViewProperty); }
            set { SetValue(TitleViewProperty, value); }
        }

        public bool HideBackButton
        {
            get => this.hideBackButton;
            // Raises a change notification on every set, even when the value is unchanged.
            set
            {
                this.hideBackButton = value;
                this.OnPropertyChanged(nameof(this.HideBackButton));
            }
        }

        /// <summary>
        /// Built on first read and cached, so bindings always receive the same command instance.
        /// </summary>
        public ICommand BackButtonPressedCommand => this.backButtonPressedCommand ?? (this.backButtonPressedCommand = new Command(async () => await this.GoBack()));

        private async Task GoBack()
        {
            await this.Navigation.PopAsync();
        }
    }
}

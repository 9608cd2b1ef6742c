/*
 * Declares a reusable title-bar view whose text, back-button command, back-button visibility and
 * embedded view are exposed as bindable properties, so a page can set or data-bind them from XAML;
 * the layout is loaded from the XAML compiled at build time.
 */
namespace SELTEVO.MobileApps.Views
{
    using SELTEVO.MobileApps.Components;
    using System.Windows.Input;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SecendaryCustomTitleView : ContentView
    {
        /// <summary>
        /// Each registration below has a null default and no change callback, so the view reacts
        /// only through bindings on these values.
        /// </summary>
        public static BindableProperty LableProperty = BindableProperty.Create(nameof(Lable), typeof(string), typeof(SecendaryCustomTitleView), null);
        public static BindableProperty BackButtonPressedCommandProperty = BindableProperty.Create(nameof(BackButtonPressedCommand), typeof(ICommand), typeof(SecendaryCustomTitleView), null);
        public static BindableProperty HideBackButtonProperty = BindableProperty.Create(nameof(HideBackButton), typeof(bool), typeof(SecendaryCustomTitleView), null);
        public static BindableProperty TitleViewProperty = BindableProperty.Create(nameof(TitleView), typeof(View), typeof(SecendaryCustomTitleView), null);

        /// <summary>
        /// The wrappers read and write the bindable store, so bindings and direct assignment share
        /// one value.
        /// </summary>
        public string Lable { get => (string)GetValue(LableProperty); set => SetValue(LableProperty, value); }
        public ICommand BackButtonPressedCommand { get => (ICommand)GetValue(BackButtonPressedCommandProperty); set => SetValue(BackButtonPressedCommandProperty, value); }
        public bool HideBackButton { get => (bool)GetValue(HideBackButtonProperty); set => SetValue(HideBackButtonProperty, value); }
        public View TitleView { get => (View)GetValue(TitleViewProperty); set => SetValue(TitleViewProperty, value); }

        public SecendaryCustomTitleView()
        {
            // Builds the XAML-defined children before any property is used.
            InitializeComponent();
        }
    }
}

/*
 * Gives a Xamarin.Forms content view two bindable properties, a title string and a collection of
 * tool buttons, that pages can set or bind; the constructor seeds an empty button collection
 * before loading the compiled XAML.
 */
using SELTEVO.MobileApps.ViewModels;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views
{ 
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomTitleView : ContentView
    {
        /// <summary>
        /// Registered with no default value, so Lable reads null until it is set or bound.
        /// </summary>
        public static BindableProperty LableProperty = BindableProperty.Create(propertyName: "Lable", returnType: typeof(string), declaringType: typeof(CustomTitleView));
        public string Lable
        {
            get { return (string)GetValue(LableProperty); }
            set { SetValue(LableProperty, value); }
        }

        public static BindableProperty ToolButtonsProperty = BindableProperty.Create(propertyName: "ToolButtons", returnType: typeof(ObservableCollection<ToolButton>), declaringType: typeof(CustomTitleView));
        public ObservableCollection<ToolButton> ToolButtons
        {
            get { return (ObservableCollection<ToolButton>)GetValue(ToolButtonsProperty); }
            set { SetValue(ToolButtonsProperty, value); }
        }

        public CustomTitleView()
        {
            // Each instance gets its own empty collection, so callers can add buttons without a
            // null check.
            ToolButtons = new ObservableCollection<ToolButton>();
            InitializeComponent();
        }
    }
}

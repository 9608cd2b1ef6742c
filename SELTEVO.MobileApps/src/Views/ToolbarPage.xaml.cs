/*
 * A Xamarin.Forms page whose ContentProperty attribute sends content nested inside it in XAML to
 * ViewContent, which raises a change notification on every assignment.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views
{
    [ContentProperty("ViewContent")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ToolbarPage : ContentPage
    {
        private View viewContent;

        public View ViewContent
        {
            get { return viewContent; }
            set
            {
                viewContent = value;
                // This string must match the property name, or listeners watching ViewContent miss
                // the change.
                OnPropertyChanged("ViewContent");
            }
        }

        public ToolbarPage()
        {
            InitializeComponent();
        }
    }
}

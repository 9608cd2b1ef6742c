/*
 * Defines a Xamarin.Forms view whose content comes from XAML compiled at build time.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ApiClasses.Piramida;

namespace SELTEVO.MobileApps.Views.IntelligentSystem
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonalDataView : ContentView
    {
        public PersonalDataView()
        {
            // Builds the XAML content, so named elements can only be used after this call.
            InitializeComponent();
        }
    }
}

/*
 * Modal loading page that ignores the back button and whose button cancels a token source,
 * supplied by the caller or created by the parameterless constructor.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace SELTEVO.MobileApps.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LodingModalPage : ContentPage
    {
        readonly CancellationTokenSource sourse;

        public LodingModalPage() : this(new CancellationTokenSource())
        {

        }

        public LodingModalPage(CancellationTokenSource sourse)
        {
            InitializeComponent();
            this.sourse = sourse;
        }

        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        public async Task ShowAnimation()
        {
            await Task.Delay(500);
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            // Every token taken from this source is signalled, and the page itself stays open.
            this.sourse.Cancel();
        }
    }
}

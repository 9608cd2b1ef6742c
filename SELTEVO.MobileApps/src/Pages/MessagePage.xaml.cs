/*
 * Shows a page that starts invisible and ignores the hardware back button; awaiting ShowAnimation
 * fades it in and slides content up.
 */
using System;
using System.Threading.Tasks;
using SELTEVO.MobileApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessagePage : ContentPage
    {
        public MessagePage()
        {
            Opacity = 0;
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so it never closes the page.
            return true;
        }

        public async Task ShowAnimation()
        {
            // Both animations run at once; the await ends after the slower 200 ms slide.
            await Task.WhenAll(
                this.FadeTo(1, 150),
                content.TranslateTo(0, -100, 200)
            );
        }
    }
}

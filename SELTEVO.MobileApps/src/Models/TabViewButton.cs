/*
 * Settable caption, image source and command that describe one tab button.
 */
using Xamarin.Forms;

namespace SELTEVO.MobileApps.Models
{
    public class TabViewButton
    {
        public string Title { get; set; }
        public ImageSource Image { get; set; }
        public Command Command { get; set; }
    }
}

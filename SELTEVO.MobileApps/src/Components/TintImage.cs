using Xamarin.Forms;

namespace SELTEVO.MobileApps.Components
{
    /// <summary>
    /// Tints an image with TintColor; the platform effect "SELTEVO.TintImage" does the drawing,
    /// and without one the image keeps its colors.
    /// </summary>
    public class TintImage : RoutingEffect
    {
        public Color TintColor { get; set; }

        public TintImage() : base("SELTEVO.TintImage")
        {
        }
    }
}

using Xamarin.Forms;

namespace SELTEVO.MobileApps.Components
{
    /// <summary>
    /// An image whose Source is drawn in TintColor.
    /// </summary>
    public class ImageColorized : Image
    {
        public static readonly BindableProperty TintColorProperty =
            BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(ImageColorized), Color.Default);

        public Color TintColor
        {
            get => (Color)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }
    }
}

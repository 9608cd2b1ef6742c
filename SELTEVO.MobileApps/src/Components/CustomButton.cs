/*
 * Builds a tappable pairing of a label and a tinted image, taking tap and enabled handling from
 * ContentButton. Each bindable property only relays a value: the constructor binds the inner
 * label, image and layout to these properties with this control as the source. Setting them from
 * markup or a style therefore updates the children. The label shows TextBefore, and the image
 * shows ImageSource tinted with ImageColor. The three Style properties apply to the layout, the
 * label and the image in that order.
 */
using Xamarin.Forms;

namespace SELTEVO.MobileApps.Components
{
    /// <summary>
    /// A tappable text with an image after it, tinted with ImageColor. The three styles shape the
    /// layout, the text and the image.
    /// </summary>
    public class CustomButton : ContentButton
    {
        public static readonly BindableProperty TextBeforeProperty =
            BindableProperty.Create(nameof(TextBefore), typeof(string), typeof(CustomButton));

        public static readonly BindableProperty ImageSourceProperty =
            BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(CustomButton));

        /// <summary>
        /// Color.Default matches the default of ImageColorized.TintColor, so an unset ImageColor
        /// leaves the image's tint at its own default.
        /// </summary>
        public static readonly BindableProperty ImageColorProperty =
            BindableProperty.Create(nameof(ImageColor), typeof(Color), typeof(CustomButton), Color.Default);

        public static readonly BindableProperty StackLayoutStyleProperty =
            BindableProperty.Create(nameof(StackLayoutStyle), typeof(Style), typeof(CustomButton));

        public static readonly BindableProperty BeforeTextStyleProperty =
            BindableProperty.Create(nameof(BeforeTextStyle), typeof(Style), typeof(CustomButton));

        public static readonly BindableProperty ImageStyleProperty =
            BindableProperty.Create(nameof(ImageStyle), typeof(Style), typeof(CustomButton));

        public string TextBefore
        {
            get => (string)GetValue(TextBeforeProperty);
            set => SetValue(TextBeforeProperty, value);
        }

        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        public Color ImageColor
        {
            get => (Color)GetValue(ImageColorProperty);
            set => SetValue(ImageColorProperty, value);
        }

        public Style StackLayoutStyle
        {
            get => (Style)GetValue(StackLayoutStyleProperty);
            set => SetValue(StackLayoutStyleProperty, value);
        }

        public Style BeforeTextStyle
        {
            get => (Style)GetValue(BeforeTextStyleProperty);
            set => SetValue(BeforeTextStyleProperty, value);
        }

        public Style ImageStyle
        {
            get => (Style)GetValue(ImageStyleProperty);
            set => SetValue(ImageStyleProperty, value);
        }

        public CustomButton()
        {
            var text = new Label();
            // source: this makes the label read from this control instead of from the
            // BindingContext it inherits, so the page's context does not interfere.
            text.SetBinding(Label.TextProperty, new Binding(nameof(TextBefore), source: this));
            text.SetBinding(StyleProperty, new Binding(nameof(BeforeTextStyle), source: this));

            // Bound the same way as the label: source, tint and style all come from this control's
            // properties.
            var image = new ImageColorized();
            image.SetBinding(Image.SourceProperty, new Binding(nameof(ImageSource), source: this));
            image.SetBinding(ImageColorized.TintColorProperty, new Binding(nameof(ImageColor), source: this));
            image.SetBinding(StyleProperty, new Binding(nameof(ImageStyle), source: this));

            // Children order puts the text first. Without a StackLayoutStyle that changes the
            // orientation, StackLayout stacks vertically, so the text sits above the image.
            var layout = new StackLayout { Children = { text, image } };
            layout.SetBinding(StyleProperty, new Binding(nameof(StackLayoutStyle), source: this));
            Content = layout;
        }
    }
}

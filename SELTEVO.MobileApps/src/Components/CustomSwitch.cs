using Xamarin.Forms;

namespace SELTEVO.MobileApps.Components
{
    /// <summary>
    /// A basic Switch.
    /// </summary>
    public class CustomSwitch : Switch
    {
        /// <summary>
        /// Bindable property for <see cref="Text"/>.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create("Text", typeof(string), typeof(CustomSwitch), null);

        /// <summary>
        /// Bindable property for <see cref="TextColor"/>.
        /// </summary>
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create("TextColor", typeof(Color), typeof(CustomSwitch), Color.Black);

        /// <summary>
        /// Bindable property for <see cref="FontFamily"/>.
        /// </summary>
        public static readonly BindableProperty FontFamilyProperty =
            BindableProperty.Create("FontFamily", typeof(string), typeof(CustomSwitch),  null);

        /// <summary>
        /// Bindable property for <see cref="FontSize"/>.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create("FontSize", typeof(double), typeof(CustomSwitch),  Device.GetNamedSize(NamedSize.Medium, typeof(Button)));

        /// <summary>
        /// Bindable property for <see cref="FontAttributes"/>.
        /// </summary>
        public static readonly BindableProperty FontAttributesProperty =
            BindableProperty.Create("FontAttributes", typeof(FontAttributes), typeof(CustomSwitch),  FontAttributes.None);

        /// <summary>
        /// Gets or sets the text to display.
        /// </summary>
        public string Text
        {
            // Null when unset, which is the registered default.
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text color.
        /// </summary>
        public Color TextColor
        {
            // Color is a struct, so this unboxes; an unset value reads as Black and is never null.
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font family.
        /// </summary>
        public string FontFamily
        {
            get { return (string)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font size.
        /// </summary>
        public double FontSize
        {
            // An unset value reads as the platform's Medium Button size, taken once when the type
            // first initializes; it does not follow the scaled "Medium" resource that App sets.
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font attributes.
        /// </summary>
        public FontAttributes FontAttributes
        {
            // An unset value reads as FontAttributes.None.
            get { return (FontAttributes)GetValue(FontAttributesProperty); }
            set { SetValue(FontAttributesProperty, value); }
        }
    }
}

/*
 * Wraps a CustomButton that, when tapped, navigates through Navigator.ToPage to a page. That page
 * is either PageTemplate or a new ModalPage titled with the button text, filled with PageContent
 * and bound to PageBindingContent. Loading the view model's data is queued on the main thread
 * rather than awaited, so navigation does not wait for it. The constructor binds the inner
 * button's text, image, colour, style, command and binding context to this control's properties.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.Components
{
    public class ShowModalPageButton : ContentView
    {
        /// <summary>
        /// The constructor's bindings forward these properties to the inner button.
        /// PageBindingContent also becomes the binding context of the page that is shown, and
        /// ImageColor defaults to Color.Black.
        /// </summary>
        public static BindableProperty TextProperty = BindableProperty.Create(
            $"Text",
            typeof(string),
            typeof(ShowModalPageButton),
            null,
            BindingMode.TwoWay);

        public static BindableProperty ImageSourceProperty = BindableProperty.Create(
            $"ImageSource",
            typeof(ImageSource),
            typeof(ShowModalPageButton),
            null,
            BindingMode.TwoWay);

        public static BindableProperty ImageColorProperty = BindableProperty.CreateAttached(
            $"ImageColor",
            typeof(Color),
            typeof(ShowModalPageButton),
            defaultValue: Color.Black,
            BindingMode.TwoWay);

        public static BindableProperty ButtonStyleProperty = BindableProperty.CreateAttached(
            "ButtonStyle",
            typeof(Style),
            typeof(ShowModalPageButton),
            null,
            BindingMode.TwoWay);

        public static BindableProperty PageBindingContentProperty = BindableProperty.Create(
            $"PageBindingContent",
            typeof(object),
            typeof(ShowModalPageButton),
            null,
            BindingMode.TwoWay);

        /// <summary>
        /// This is a plain CLR property, not a bindable one. Its setter also announces OnClick, so
        /// the button's Command binding fetches a fresh command.
        /// </summary>
        private ContentView pageContent;
        public ContentView PageContent
        {
            get => pageContent;
            set
            {
                pageContent = value;
                OnPropertyChanged(nameof(PageContent));
                OnPropertyChanged(nameof(OnClick));
            }
        }
        private ContentPage pageTemplate;
        /// <summary>
        /// When this is set, the same page instance is used on every tap. Each tap replaces its
        /// binding context, and also its content if PageContent is set.
        /// </summary>
        public ContentPage PageTemplate
        {
            get => pageTemplate;
            set
            {
                pageTemplate = value;
                OnPropertyChanged(nameof(PageTemplate));
                OnPropertyChanged(nameof(OnClick));
            }
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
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

        public Style ButtonStyle
        {
            get => (Style)GetValue(ButtonStyleProperty);
            set => SetValue(ButtonStyleProperty, value);
        }

        public object PageBindingContent
        {
            get => GetValue(PageBindingContentProperty);
            set => SetValue(PageBindingContentProperty, value);
        }

        public readonly CustomButton customButton;

        /// <summary>
        /// A new Command is built on every read of this property.
        /// </summary>
        public ICommand OnClick
        {
            get
            {
                return new Command(async () =>
                {
                    // Text doubles as the title of the fallback page, while a PageTemplate keeps
                    // its own title.
                    var contentPage = PageTemplate ?? new ModalPage
                    {
                        Title = this.Text
                    };

                    // When PageContent is null, the page keeps the content it already has, for
                    // example content declared inside a PageTemplate.
                    if (PageContent != null)
                    {
                        contentPage.Content = PageContent;
                    }

                    contentPage.BindingContext = PageBindingContent;
                    // LoadContent is posted to the main thread and not awaited here, so the
                    // navigation below starts without waiting for it to finish.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // Only view models that implement IPageBindingContent are asked to load. A
                        // null context or any other object is skipped.
                        if (PageBindingContent is IPageBindingContent c)
                        {
                            await c.LoadContent();
                        }
                    });
                    await Navigator.ToPage(contentPage, true);
                });
            }
        }

        [System.Obsolete]
        public ShowModalPageButton()
        {
            // The initializer copies the defaults present during construction: null text, image
            // and style, and a black colour. The bindings below update these values later.
            customButton = new CustomButton
            {
                TextBefore = Text,
                ImageSource = ImageSource,
                ImageColor = ImageColor,
                Style = ButtonStyle,
                Command = OnClick
            };

            // The paths resolve against the inner button's binding context, which is set to this
            // control below.
            customButton.SetBinding<ShowModalPageButton>(CustomButton.TextBeforeProperty, t => t.Text);
            customButton.SetBinding<ShowModalPageButton>(CustomButton.ImageSourceProperty, t => t.ImageSource);
            customButton.SetBinding<ShowModalPageButton>(CustomButton.ImageColorProperty, t => t.ImageColor);
            customButton.SetBinding<ShowModalPageButton>(CustomButton.StyleProperty, t => t.ButtonStyle);
            customButton.SetBinding<ShowModalPageButton>(CustomButton.CommandProperty, t => t.OnClick);
            customButton.SetBinding<ShowModalPageButton>(CustomButton.BindingContextProperty, t => t.PageBindingContent);
            customButton.BindingContext = this;
            this.Content = customButton;
        }
    }
}

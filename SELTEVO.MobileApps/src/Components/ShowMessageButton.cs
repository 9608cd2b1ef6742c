/*
 * Wraps a CustomButton that, when tapped, shows a message page through Navigator.MessagePage and
 * then asks the view model to load its data. The page is built from PageContent, an optional
 * TitleView, Title and MessagePageButtons. The constructor creates the inner button and binds its
 * text, image, colour, style, command and binding context to this control's properties, so values
 * set later in XAML or by bindings reach the button. PageContent must be assigned before the first
 * tap, because the command uses it without a check.
 */
using SELTEVO.MobileApps.Models;
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.Components
{
    public class ShowMessageButton : ContentView
    {
        /// <summary>
        /// The constructor forwards Text, ImageSource, ImageColor and ButtonStyle to the inner
        /// button. The tap command reads Title, PageBindingContent and MessagePageButtons. All of
        /// these properties use TwoWay as their default binding mode.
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

        public static BindableProperty TitleProperty = BindableProperty.Create(
            $"Title",
            typeof(string),
            typeof(ShowModalPageButton),
            null,
            BindingMode.TwoWay);

        /// <summary>
        /// Defaults to Color.Black, and the inner button keeps that value until another colour is
        /// set.
        /// </summary>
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

        public static BindableProperty MessagePageButtonsProperty = BindableProperty.Create(
            $"MessagePageButtons",
            typeof(MessagePageButton[]),
            typeof(ShowModalPageButton),
            null,
            BindingMode.TwoWay);

        /// <summary>
        /// This is a plain CLR property, not a bindable one. Its setter also raises a change for
        /// OnClick, so the button's Command binding reads the getter again and receives a fresh
        /// command.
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
        public readonly CustomButton customButton;
        private View titleView;
        /// <summary>
        /// This optional header is passed to the message page. When it is set, the tap command
        /// gives it the same binding context as the page content and a transparent background.
        /// </summary>
        public View TitleView
        {
            get => titleView;
            set
            {
                titleView = value;
                OnPropertyChanged(nameof(TitleView));
                OnPropertyChanged(nameof(OnClick));
            }
        }
        private ContentPage pageTemplate;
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
        /// <summary>
        /// The constructor fills this with a single close button. An assignment from XAML replaces
        /// that default, because XAML sets properties after construction.
        /// </summary>
        public MessagePageButton[] MessagePageButtons
        {
            get => (MessagePageButton[])GetValue(MessagePageButtonsProperty);
            set => SetValue(MessagePageButtonsProperty, value);
        }
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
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
        /// <summary>
        /// Every read builds a new Command. The property setters announce OnClick so that the inner
        /// button's Command binding picks up the new instance.
        /// </summary>
        public ICommand OnClick
        {
            get
            {
                return new Command(async () =>
                {
                    // This line throws NullReferenceException if PageContent is unset. The binding
                    // context is assigned before the page is shown, so the page's bindings resolve
                    // against PageBindingContent.
                    PageContent.BindingContext = PageBindingContent;
                    if (TitleView != null)
                    {
                        TitleView.BindingContext = PageBindingContent;
                        TitleView.BackgroundColor = Color.Transparent;
                    }

                    // The call is awaited, so LoadContent below starts only once the task returned
                    // by Navigator.MessagePage has completed.
                    await Navigator.MessagePage(Title, PageContent, MessagePageButtons, TitleView);

                    // Only view models that implement IPageBindingContent are asked to load. A
                    // null context or any other object is skipped.
                    if (PageBindingContent is IPageBindingContent c)
                    {
                        await c.LoadContent();
                    }
                });
            }
        }

        [System.Obsolete]
        public ShowMessageButton()
        {
            MessagePageButtons = new MessagePageButton[]
            {
                MessagePageButton.Close()
            };

            // The initializer copies the current values, which at this point are still the
            // defaults: null text, image and style, and a black colour. The bindings below keep
            // them in step afterwards.
            customButton = new CustomButton
            {
                TextBefore = Text,
                ImageSource = ImageSource,
                ImageColor = ImageColor,
                Style = ButtonStyle,
                Command = OnClick
            };

            // Each path is read against the inner button's binding context. That context is set to
            // this control below, so changes to these properties flow into the button.
            customButton.SetBinding<ShowMessageButton>(CustomButton.TextBeforeProperty, t => t.Text);
            customButton.SetBinding<ShowMessageButton>(CustomButton.ImageSourceProperty, t => t.ImageSource);
            customButton.SetBinding<ShowMessageButton>(CustomButton.ImageColorProperty, t => t.ImageColor);
            customButton.SetBinding<ShowMessageButton>(CustomButton.StyleProperty, t => t.ButtonStyle);
            customButton.SetBinding<ShowMessageButton>(CustomButton.CommandProperty, t => t.OnClick);
            customButton.SetBinding<ShowMessageButton>(CustomButton.BindingContextProperty, t => t.PageBindingContent);
            // This makes this control the source for the bindings above. The button then becomes
            // this view's only content.
            customButton.BindingContext = this;
            this.Content = customButton;
        }
    }
}

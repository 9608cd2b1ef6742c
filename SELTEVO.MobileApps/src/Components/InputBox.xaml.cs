/*
 * Wraps a label, a text entry, an image and a help button declared in the paired XAML into one
 * reusable input control. Most properties pass straight through to those named children, while
 * Text and HelpButtonCommand are bindable properties stored on the control itself. The constructor
 * binds the entry's text to Text, so typed input and bound values flow both ways. A password
 * toggle is driven by IsPassword and CeanShowPassword, which together decide the two computed
 * visibility flags that the show and hide click handlers switch between.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.Components
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class InputBox : ContentView
    {
        /// <summary>
        /// Defaults to TwoWay, so a page binding to Text receives what the user types without
        /// declaring the mode.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(propertyName: "Text",
                                                       returnType: typeof(string),
                                                       declaringType: typeof(InputBox),
                                                       defaultValue: default(string),
                                                       propertyChanged: null,
                                                       defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty HelpButtonCommandProperty = BindableProperty.Create(propertyName: "HelpButtonCommand",
                                                                returnType: typeof(System.Windows.Input.ICommand),
                                                                declaringType: typeof(InputBox),
                                                                defaultValue: default(System.Windows.Input.ICommand),
                                                                defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Plain pass-through to the label. It is not bindable and raises no change notification,
        /// so set it directly or from XAML attributes.
        /// </summary>
        public string Lable 
        { 
            set
            {
                label.Text = value;
            }
            get
            {
                return label.Text;
            }
        }

        public Keyboard Keyboard 
        { 
            set
            {
                entry.Keyboard = value;
            }
            get
            {
                return entry.Keyboard;
            }
        }

        public string Placeholder
        {
            set
            {
                entry.Placeholder = value;
            }
            get
            {
                return entry.Placeholder;
            }
        }

        public string Text
        {
            set
            {
                SetValue(TextProperty, value);
            }
            get
            {
                return ((string)GetValue(TextProperty));
            }
        }


        /// <summary>
        /// Setting it re-announces both computed flags because they read entry.IsPassword, which
        /// raises no notification of its own here.
        /// </summary>
        public bool IsPassword
        {
            set
            {
                entry.IsPassword = value;
                OnPropertyChanged(nameof(ShowpasswordViewed));
                OnPropertyChanged(nameof(HidepasswordViewed));
            }
            get
            {
                return entry.IsPassword;
            }
        }

        /// <summary>
        /// Backing field, off by default, so neither toggle flag is true until a caller enables it.
        /// </summary>
        bool ceanShowPassword = false;
        public bool CeanShowPassword
        {
            set
            {
                ceanShowPassword = value;
                OnPropertyChanged(nameof(CeanShowPassword));
                OnPropertyChanged(nameof(ShowpasswordViewed));
                OnPropertyChanged(nameof(HidepasswordViewed));
            }
            get
            {
                return ceanShowPassword;
            }
        }
        /// <summary>
        /// True only when the text is masked and the toggle is enabled. For example, IsPassword
        /// true and CeanShowPassword true give true here and false for HidepasswordViewed. Clicking
        /// show sets IsPassword false and swaps both. With CeanShowPassword false, both flags stay
        /// false.
        /// </summary>
        public bool ShowpasswordViewed
        {
            get
            {
                return entry.IsPassword && CeanShowPassword;
            }
        }
        public bool HidepasswordViewed
        {
            get
            {
                 return !entry.IsPassword && CeanShowPassword;
            }
        }

        public ImageSource Source
        {
            set
            {
                image.Source = value;
            }
            get
            {
                return image.Source;
            }
        }

        public bool ShowHelpButton
        {
            set
            {
                helpButton.IsVisible = value;
            }
            get
            {
                return helpButton.IsVisible;
            }
        }

        /// <summary>
        /// This class only stores the command and does not invoke it.
        /// </summary>
        public System.Windows.Input.ICommand HelpButtonCommand
        {
            set
            {
                SetValue(HelpButtonCommandProperty, value);
            }
            get
            {
                return ((System.Windows.Input.ICommand)GetValue(HelpButtonCommandProperty));
            }
        }

        public InputBox()
        {
            // Must run first, because this call creates the named children used below and by every
            // pass-through property.
            InitializeComponent();
            Binding binding = new Binding();
            binding.Source = this;
            binding.Path = "Text";
            // No mode is given, so the entry's default TwoWay mode applies, linking entry edits to
            // the Text bindable property.
            entry.SetBinding(Entry.TextProperty, binding);
        }

        /// <summary>
        /// Unmasks the text through IsPassword rather than the entry directly, so both visibility
        /// flags refresh.
        /// </summary>
        private void showpassword_Clicked(object sender, EventArgs e)
        {
            IsPassword = false;
        }

        private void hidepassword_Clicked(object sender, EventArgs e)
        {
            IsPassword = true;
        }
    }
}

/*
 * Collapsible section: a bold header label shows Text, and tapping it toggles the visibility of an
 * inner ContentView that holds ViewContent.
 */
using Xamarin.Forms;

namespace SELTEVO.MobileApps.Components
{
    /// <summary>
    /// A header with Text; a tap on it shows or hides ViewContent, hidden at first.
    /// </summary>
    public class ShowHideContaner : ContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(ShowHideContaner));

        /// <summary>
        /// Starts hidden, so ViewContent is invisible until the first tap. ViewContent reads and
        /// writes this inner view's Content, so it can be set at any time.
        /// </summary>
        private readonly ContentView contaner = new ContentView { IsVisible = false };

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public View ViewContent
        {
            get => contaner.Content;
            set => contaner.Content = value;
        }

        public ShowHideContaner()
        {
            var header = new Label { FontAttributes = FontAttributes.Bold };
            header.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            // Each tap flips visibility. Hiding keeps the content in place, so any state inside it
            // survives.
            header.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => contaner.IsVisible = !contaner.IsVisible)
            });
            Content = new StackLayout { Children = { header, contaner } };
        }
    }
}

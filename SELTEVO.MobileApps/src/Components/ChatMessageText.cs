using Xamarin.Forms;

namespace SELTEVO.MobileApps.Components
{
    /// <summary>
    /// Text of a chat message; IsRight (null when unknown) lets a style put it on the right side.
    /// </summary>
    public class ChatMessageText : Label
    {
        public static readonly BindableProperty IsRightProperty =
            BindableProperty.Create(nameof(IsRight), typeof(bool?), typeof(ChatMessageText), null);

        public bool? IsRight
        {
            get => (bool?)GetValue(IsRightProperty);
            set => SetValue(IsRightProperty, value);
        }
    }
}

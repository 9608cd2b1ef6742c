/*
 * Holds the title, buttons, optional title view and body of a message page. The body is either
 * supplied as a view or built on first read from Message as a padded, scrolling label.
 */
using Xamarin.Forms;

namespace SELTEVO.MobileApps.Models
{
    public class MessagePageModel
    {
        public string Title { get; private set; }
        public string Message { get; private set; }
        public MessagePageButton[] Buttons { get; private set; }
        public View TitleView { get; private set; }
        private View content;
        public View Content
        {
            // The default view is built once and cached. Message must therefore be set before
            // Content is first read, and later changes to Message are not shown.
            get => content ?? (content = new ScrollView { Padding = 10, Content = new Label { Text = Message } });
            set => content = value;
        }

        public MessagePageModel(string title, 
                                MessagePageButton[] buttons, 
                                View titleView = null)
        {
            Title = title;
            Buttons = buttons;
            TitleView = titleView;
        }
        public MessagePageModel(string title,
                                string message, 
                                MessagePageButton[] buttons, 
                                View titleView = null)
            : this(title, buttons, titleView)
        {
            Message = message;
        }
        public MessagePageModel(string title,
                                View content,
                                MessagePageButton[] buttons,
                                View titleView = null)
            : this(title, buttons, titleView)
        {
            // Passing null here leaves Content to fall back to the Message label, but Message is
            // never set by this constructor, so that label has no text.
            Content = content;
        }
    }
}

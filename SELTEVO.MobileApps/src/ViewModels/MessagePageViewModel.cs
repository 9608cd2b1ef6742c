/*
 * Wraps a MessagePageModel for binding, reading title, content, title view and buttons from it on
 * each property access.
 */
using SELTEVO.MobileApps.Models;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels
{
    public class MessagePageViewModel
    {
        private readonly MessagePageModel model;

        public MessagePageViewModel(MessagePageModel model)
        {
            this.model = model;
        }

        public string Title => model.Title;

        public View? Content => model.Content;

        public View? TitleView => model.TitleView;

        public bool ShowTitleView => model.TitleView != null;

        /// <summary>
        /// Each read builds a new collection, so edits to a returned one never reach the model or
        /// later reads.
        /// </summary>
        public ObservableCollection<MessagePageButton> Buttons => new ObservableCollection<MessagePageButton>(model.Buttons);
    }
}

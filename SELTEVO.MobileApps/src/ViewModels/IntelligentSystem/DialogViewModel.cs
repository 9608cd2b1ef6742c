/*
 * Holds a chat thread for binding. The Load command and LoadContent fetch all chat messages
 * through the abonent client. The Send command posts MessageText, clears it and fetches the thread
 * again. Both paths run through the inherited LoadingAction with a fresh cancellation source, and
 * the fetched list is handed to a handler that assigns Messages. Assigning Messages also raises a
 * change notice for MessagesByDays, which regroups the messages by calendar day.
 */
using ApiClasses.Piramida;
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels.IntelligentSystem
{
    public class DialogViewModel : BaseViewModel, IPageBindingContent
    {
        private string messageText;
        public string MessageText
        {
            get => messageText;
            set => SetProperty(ref messageText, value);
        }

        private DateTime from;

        public DateTime From
        {
            get => from;
            set => SetProperty(ref from, value);
        }

        private DateTime to;
        public DateTime To
        {
            get => to;
            set => SetProperty(ref to, value);
        }

        private readonly AbonentClientApi client;
        private IEnumerable<ChatMessage> messages;
        public IEnumerable<ChatMessage> Messages
        {
            // Returns an empty array until messages are first set, so MessagesByDays can group
            // without a null check.
            get => messages ?? new ChatMessage[0];
            set
            {
                SetProperty(ref messages, value);
                // MessagesByDays is computed and has no setter to raise its own notice, so without
                // this line the day groups on screen would not refresh after a load or a send.
                OnPropertyChanged(nameof(MessagesByDays));
            }
        }

        /// <summary>
        /// Recomputed on every read. Example: messages at 10:00 and 18:00 on one day and 09:00 on
        /// the next give two groups, the later day first, with 18:00 listed before 10:00 in the
        /// earlier group.
        /// </summary>
        public IEnumerable<DialogDayViewModel> MessagesByDays => 
            Messages.GroupBy(o => o.dt.Value.Date).Select(g => new DialogDayViewModel
                {CreateDate = g.Key, Messages = g.OrderByDescending(m => m.dt)}).OrderByDescending(d => d.CreateDate);

        private ICommand load;
        public ICommand Load => load;

        private ICommand send;
        public ICommand Send => send;

        public DialogViewModel(AbonentClientApi client)
        {
            this.client = client;
            From = DateTime.Today;
            To = DateTime.Now;

            load = new Command(async () => await LoadContent());
            send = new Command(async () =>
                await LoadingAction(new System.Threading.CancellationTokenSource(),
                    async (token) =>
                    {
                        // The message is created before the refetch below, so the returned list
                        // already contains it; if creation throws, the following lines are skipped
                        // and the typed text stays.
                        await client.CreateChatMessages(token, MessageText);
                        MessageText = "";
                        return await client.GetChatMessages(token);
                    }, async (objs) => { Messages = objs; }));
        }

        public async Task LoadContent()
        {
            await LoadingAction(new System.Threading.CancellationTokenSource(),
                    async (token) => { return await client.GetChatMessages(token); },
                    async (objs) =>
                    {
                        // IsRefreshing is reset only on this load path; the send path leaves it
                        // untouched.
                        IsRefreshing = false;
                        Messages = objs;
                    });
        }
    }
}

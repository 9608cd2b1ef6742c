/*
 * Shows stored push notifications newest first and loads them one page of step items at a time.
 * Load appends the page that GetLimit returns at offset current. LoadPrevious first moves current
 * forward by step, so with the constructor's values (step 10, current 0) pages cover items 0–9,
 * then 10–19. The newMessageCount given to Load decides which items are flagged as new. AsyncLazy
 * is a separate helper that creates a value asynchronously once.
 */
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Models;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels
{
    public class PushNotificationsViewModel : BaseViewModel
    {
        private readonly LocalDatabase db;
        private int step;
        private int current;
        private ObservableCollection<PushNotificationMessageViewModel> messages;
        private int itemTreshold;
        private bool canLoadPrevious;
        private ICommand loadPrevious;
        private int newMessageCount;

        public ObservableCollection<PushNotificationMessageViewModel> Messages 
        {
            get => messages;
            set => SetProperty(ref messages, value);
        }

        public int ItemTreshold
        {
            get => itemTreshold;
            set => SetProperty(ref itemTreshold, value);
        }

        public bool CanLoadPrevious
        {
            get => canLoadPrevious;
            set => SetProperty(ref canLoadPrevious, value);
        }

        public ICommand LoadPrevious =>
            loadPrevious ?? (loadPrevious = new Command(async () =>
            {
                current += step;
                await Load(newMessageCount);
            }));

        public async Task Load(int newMessageCount)
        {
            // Kept so that LoadPrevious reloads later pages with the same count.
            this.newMessageCount = newMessageCount;
            var messages = await db.GetLimit(current, step);

            if (messages.Count == 0)
            {
                // An empty page sets ItemTreshold to -1 and adds nothing; the constructor starts
                // it at 1.
                ItemTreshold = -1;
            }
            else
            {
                foreach (var message in messages)
                {
                    var viewModel = new PushNotificationMessageViewModel(message);
                    Messages.Add(viewModel);
                    // IndexOf runs after Add, so the test uses the item's position in the whole
                    // list, not in the page. With newMessageCount 3, only the first three items
                    // ever loaded get Flag true.
                    viewModel.Flag = Messages.IndexOf(viewModel) < newMessageCount;
                }
            }

            State = States.Normal;
        }


        public PushNotificationsViewModel(LocalDatabase db)
        {
            this.db = db;
            step = 10;
            current = 0;
            messages = new ObservableCollection<PushNotificationMessageViewModel>();

            CanLoadPrevious = true;
            ItemTreshold = 1;
        }
    }

    /// <summary>
    /// The factory runs on the thread pool the first time the object is awaited. Every later await
    /// shares that same Task, including its result or its failure.
    /// </summary>
    public class AsyncLazy<T>
    {
        private readonly Lazy<Task<T>> instance;

        public AsyncLazy(Func<T> factory) =>
            instance = new Lazy<Task<T>>(() => Task.Run(factory));

        public AsyncLazy(Func<Task<T>> factory) =>
            instance = new Lazy<Task<T>>(() => Task.Run(factory));

        public System.Runtime.CompilerServices.TaskAwaiter<T> GetAwaiter() =>
            instance.Value.GetAwaiter();
    }
}

// Stands in for Xamarin.Forms' Android Platform (the AppCompat one), done headless: the application's
// navigation (root page and modal stack, set as Application.NavigationProxy.Inner), Appearing and
// Disappearing, modals dropped when MainPage is swapped, and the back key.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public sealed class HeadlessPlatform : INavigation
    {
        NavigationModel model = new NavigationModel();
        Application application;

        public static HeadlessPlatform Current { get; private set; }

        public Application Application => application;

        /// <summary>The activity that loaded the application, if any.</summary>
        public global::Android.App.Activity Activity { get; set; }

        /// <summary>The root page (Application.MainPage as last set).</summary>
        public Page Page { get; private set; }

        /// <summary>The page on top: the last modal, else the root.</summary>
        public Page TopPage => model.Modals.LastOrDefault() ?? Page;

        public IReadOnlyList<Page> ModalStack => model.Modals.ToList();

        public IReadOnlyList<Page> NavigationStack => new List<Page>();

        public void LoadApplication(Application app)
        {
            Current = this;
            application = app;
            Application.SetCurrentApplication(app);
            app.PropertyChanged += OnApplicationChanged;
            SetPage(app.MainPage);
        }

        void OnApplicationChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage) && Current == this)
                SetPage(application.MainPage);
        }

        // As Android does: a new navigation model for the new root, so modals shown over the old one go.
        void SetPage(Page root)
        {
            if (Page != null)
            {
                foreach (var page in model.Roots.Reverse())
                    page.SendDisappearing();
                model = new NavigationModel();
            }
            Page = root;
            if (root == null)
                return;
            model.Push(root, null);
            application.NavigationProxy.Inner = this;
            root.SendAppearing();
        }

        /// <summary>The back key: the top page's SendBackButtonPressed; false when it was not handled.</summary>
        public bool SendBackButtonPressed() => model.Roots.LastOrDefault()?.SendBackButtonPressed() ?? false;

        public Task PushModalAsync(Page modal) => PushModalAsync(modal, true);

        public Task PushModalAsync(Page modal, bool animated)
        {
            TopPage?.SendDisappearing();
            model.PushModal(modal);
            modal.SendAppearing();
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync() => PopModalAsync(true);

        public Task<Page> PopModalAsync(bool animated)
        {
            var modal = model.PopModal();
            modal.SendDisappearing();
            TopPage?.SendAppearing();
            return Task.FromResult(modal);
        }

        static InvalidOperationException Global(string method) =>
            new InvalidOperationException(method + " is not supported globally on Android, please use a NavigationPage.");

        public void InsertPageBefore(Page page, Page before) => throw Global(nameof(InsertPageBefore));

        public Task<Page> PopAsync() => throw Global(nameof(PopAsync));

        public Task<Page> PopAsync(bool animated) => throw Global(nameof(PopAsync));

        public Task PopToRootAsync() => throw Global(nameof(PopToRootAsync));

        public Task PopToRootAsync(bool animated) => throw Global(nameof(PopToRootAsync));

        public Task PushAsync(Page page) => throw Global(nameof(PushAsync));

        public Task PushAsync(Page page, bool animated) => throw Global(nameof(PushAsync));

        public void RemovePage(Page page) => throw Global(nameof(RemovePage));
    }
}

using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.ViewModels;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views {
    /// <summary>
    /// Page view for Select To Pay
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectToPayView : ExtendedContentPage {

        // Initialize
        public SelectToPayView () {
            // Initialize components
            InitializeComponent();
        }

        /// <summary>
        /// Every path here is relative to the page's BindingContext; nameof only checks the member
        /// names at compile time, not that the context is a SelectPaymentReceiptViewModel.
        /// </summary>
        private void BuildLayout()
        {
            this.SetBinding(TitleProperty, nameof(SelectPaymentReceiptViewModel.Title), BindingMode.TwoWay);

            var detailsLayout = new StackLayout();
            // The factory builds a fresh detail view for each item in Detals.
            BindableLayout.SetItemTemplate(detailsLayout, new DataTemplate(() => new PaymentReceiptDetalsView()));
            detailsLayout.SetBinding(BindableLayout.ItemsSourceProperty, nameof(SelectPaymentReceiptViewModel.Detals));

            var meteringDevicesLayout = new StackLayout();
            // The meter block is hidden when HasMeterPoints is false.
            meteringDevicesLayout.SetBinding(IsVisibleProperty, nameof(SelectPaymentReceiptViewModel.HasMeterPoints));
            meteringDevicesLayout.SetBinding(BindableLayout.ItemsSourceProperty, nameof(SelectPaymentReceiptViewModel.MeteringDevices));
            BindableLayout.SetItemTemplate(meteringDevicesLayout, new DataTemplate(CreateMeteringDeviceView));

            var sumLabel = new Label();
            sumLabel.SetBinding(Label.TextProperty, nameof(SelectPaymentReceiptViewModel.Summ));

            var sumEntry = new Entry { Keyboard = Keyboard.Numeric };
            // TwoWay sends the typed text back to CurrentSum.
            sumEntry.SetBinding(Entry.TextProperty, nameof(SelectPaymentReceiptViewModel.CurrentSum), BindingMode.TwoWay);

            var paymentSystemLabel = new Label();
            paymentSystemLabel.SetBinding(Label.TextProperty, nameof(SelectPaymentReceiptViewModel.PaymentSystemTitle));

            // Both card views bind through the same CardData path, so the row and its delete
            // button always share one visibility value.
            string cardSavedPath = $"{nameof(SelectPaymentReceiptViewModel.CardData)}.{nameof(SavedCardViewModel.SardSaved)}";
            string cardMaskedPath = $"{nameof(SelectPaymentReceiptViewModel.CardData)}.{nameof(SavedCardViewModel.CardMasked)}";

            var cardLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            cardLayout.SetBinding(IsVisibleProperty, cardSavedPath);

            var cardLabel = new Label();
            cardLabel.SetBinding(Label.TextProperty, cardMaskedPath);

            var deleteCardButton = new Button();
            deleteCardButton.SetBinding(IsVisibleProperty, cardSavedPath);
            deleteCardButton.SetBinding(Button.CommandProperty, nameof(SelectPaymentReceiptViewModel.DeleteCard));

            cardLayout.Children.Add(cardLabel);
            cardLayout.Children.Add(deleteCardButton);

            var descriptionView = new ContentView();
            // The content of this view binds relative to PaymentSystemDescription, not to the
            // page's view model.
            descriptionView.SetBinding(BindingContextProperty, nameof(SelectPaymentReceiptViewModel.PaymentSystemDescription), BindingMode.TwoWay);

            var nextButton = new Button();
            nextButton.SetBinding(IsEnabledProperty, nameof(SelectPaymentReceiptViewModel.CeanPay), BindingMode.TwoWay);
            nextButton.SetBinding(Button.CommandProperty, nameof(SelectPaymentReceiptViewModel.Next));

            // The order of children sets the top-to-bottom order on screen; the ScrollView keeps
            // long detail lists reachable.
            Content = new ScrollView
            {
                Content = new StackLayout
                {
                    Children =
                    {
                        detailsLayout,
                        meteringDevicesLayout,
                        sumLabel,
                        sumEntry,
                        paymentSystemLabel,
                        cardLayout,
                        descriptionView,
                        nextButton
                    }
                }
            };
        }
    }
}

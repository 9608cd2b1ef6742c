/*
 * Builds the page's layout in code: a bound title label, plus a stack of template-rendered items
 * bound to Items inside a themed scroll view, wrapped in a container bound to State. All bindings
 * resolve against the page's binding context.
 */
using System;
using SELTEVO.MobileApps.Components;
using SELTEVO.MobileApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace SELTEVO.MobileApps.Views
{
    public partial class PaymentWebHistoryView : ExtendedContentPage
    {
        private void InitializeComponent()
        {
            var resources = Xamarin.Forms.Application.Current.Resources;

            SetValue(ExtendedContentPage.TitleViewProperty, CreateTitleLabel());
            Shell.SetTitleView(this, CreateTitleLabel());

            var itemsLayout = new StackLayout
            {
                Style = (Style)resources["ButtonList"],
                BackgroundColor = Color.Transparent
            };
            itemsLayout.SetBinding(BindableLayout.ItemsSourceProperty, nameof(PaymentsWebHistorysViewModel.Items));
            BindableLayout.SetItemTemplate(itemsLayout, new DataTemplate(LoadPaymentGroupTemplate));

            var scrollView = new ScrollView();
            scrollView.SetAppThemeColor(ScrollView.BackgroundColorProperty,
                (Color)resources["BackgroundColorWhiteLightTheme"],
                (Color)resources["BackgroundColorWhiteDarkTheme"]);
            scrollView.Content = itemsLayout;

            var stateContainer = new StateContaner();
            stateContainer.SetBinding(StateContaner.StateProperty, nameof(PaymentsWebHistorysViewModel.State));
            stateContainer.ViewContent = scrollView;

            Content = stateContainer;
        }

        private Label CreateTitleLabel()
        {
            var resources = Xamarin.Forms.Application.Current.Resources;

            var occIdSpan = new Span();
            occIdSpan.SetBinding(Span.TextProperty, nameof(PaymentsWebHistorysViewModel.OccId));

            var addressSpan = new Span();
            addressSpan.SetBinding(Span.TextProperty, nameof(PaymentsWebHistorysViewModel.Addres));

            // Static and bound spans alternate, giving "<header> по л/с <OccId> (<Addres>)".
            var formattedText = new FormattedString();
            formattedText.Spans.Add(new Span { Text = (string)resources["PAYMENTWEBHISTORY"] });
            formattedText.Spans.Add(new Span { Text = " по л/с " });
            formattedText.Spans.Add(occIdSpan);
            formattedText.Spans.Add(new Span { Text = " (" });
            formattedText.Spans.Add(addressSpan);
            formattedText.Spans.Add(new Span { Text = ")" });

            return new Label
            {
                Style = (Style)resources["HeaderLable"],
                FormattedText = formattedText
            };
        }
    }
}

/*
 * Builds, in code, the button for one year group of the payment history: its text binds to Year,
 * and it carries a page template and content for the page it shows. The page title joins fixed
 * text with bound OccId, Addres and Year spans, and the content is a themed scroll list of the
 * group's Items, each made by CreatePaymentGroupButton. GetResource supplies every style, color
 * and string used.
 */
using System;
using SELTEVO.MobileApps.Components;
using SELTEVO.MobileApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views
{
    public partial class PaymentWebHistoryView : ExtendedContentPage
    {
        private object LoadPaymentGroupTemplate()
        {
            var yearButton = new ShowModalPageButton();
            yearButton.SetBinding(ShowModalPageButton.TextProperty, "Year");
            yearButton.SetValue(ShowModalPageButton.ImageColorProperty, Color.White);
            yearButton.ButtonStyle = (Style)GetResource("CustomButtonHorizontalTextBefore");
            yearButton.SetValue(ShowModalPageButton.ImageSourceProperty, ImageSource.FromFile("paymenthistoty.png"));
            // Passes the button's own BindingContext to PageBindingContent, which is the same
            // object that its Year binding reads.
            yearButton.SetBinding(ShowModalPageButton.PageBindingContentProperty, new Binding("BindingContext", source: RelativeBindingSource.Self));

            var titleLabel = new Label();
            titleLabel.Style = (Style)GetResource("HeaderLable");

            // Spans render in order. With OccId 123, Addres "A" and Year 2020, the title reads the
            // PAYMENTWEBHISTORY string, then " по л/с 123 (A) в 2020 году".
            var titleText = new FormattedString();
            titleText.Spans.Add(new Span { Text = (string)GetResource("PAYMENTWEBHISTORY") });
            titleText.Spans.Add(new Span { Text = " по л/с " });
            var occIdSpan = new Span();
            occIdSpan.SetBinding(Span.TextProperty, "OccId");
            titleText.Spans.Add(occIdSpan);
            titleText.Spans.Add(new Span { Text = " (" });
            var addressSpan = new Span();
            addressSpan.SetBinding(Span.TextProperty, "Addres");
            titleText.Spans.Add(addressSpan);
            titleText.Spans.Add(new Span { Text = ") в " });
            var yearSpan = new Span();
            yearSpan.SetBinding(Span.TextProperty, "Year");
            titleText.Spans.Add(yearSpan);
            titleText.Spans.Add(new Span { Text = " году" });
            titleLabel.FormattedText = titleText;

            var pageTemplate = new ExtendedContentPage();
            pageTemplate.SetValue(ExtendedContentPage.TitleViewProperty, titleLabel);
            yearButton.PageTemplate = pageTemplate;

            var scrollView = new ScrollView();
            // SetOnAppTheme picks the light or dark resource to match the current app theme.
            scrollView.SetOnAppTheme(VisualElement.BackgroundColorProperty,
                GetResource("BackgroundColorWhiteLightTheme"),
                GetResource("BackgroundColorWhiteDarkTheme"));

            var itemsLayout = new StackLayout();
            itemsLayout.BackgroundColor = Color.Transparent;
            itemsLayout.Style = (Style)GetResource("ButtonList");
            itemsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Items");
            // Each month row is a button built by CreatePaymentGroupButton.
            BindableLayout.SetItemTemplate(itemsLayout, new DataTemplate(CreatePaymentGroupButton));

            scrollView.Content = itemsLayout;

            yearButton.PageContent = new ContentView { Content = scrollView };

            return yearButton;
        }

        private static object GetResource(string key)
        {
            // Requires Application.Current to be set, and throws if the key is absent; a value of
            // the wrong type fails at the caller's cast.
            return Application.Current.Resources[key];
        }
    }
}

/*
 * Builds, in code, one card that shows a single payment entry: its receipt, date, payment type and
 * amount, plus a details button. Each text line pairs a fixed caption span with a span bound to a
 * property of the card's BindingContext. Styles, font size and the date converter come through
 * FindResource, which reads only the application-level resources. The returned Frame gets no
 * BindingContext here, so the hosting view must supply one that has Id, DateRegistered,
 * ServiceTypeId, Value and Save.
 */
using System.Collections.Generic;
using SELTEVO.MobileApps.Components;
using SELTEVO.MobileApps.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views
{
    public partial class PaymentWebHistoryView : ExtendedContentPage
    {
        /// <summary>
        /// Returns the Frame typed as object, so callers must cast it to use it as a view.
        /// </summary>
        private object CreatePaymentPeriodItem()
        {
            var card = new Frame();
            var content = new StackLayout();

            // Besides a missing key, a resource stored under "Card" that is not a Style throws
            // InvalidCastException here.
            card.Style = (Style)FindResource("Card");

            var receiptLabel = new Label();
            // This is an unboxing cast, so the "Medium" resource must be stored as a double; an
            // int or string value would throw.
            receiptLabel.FontSize = (double)FindResource("Medium");
            receiptLabel.HorizontalTextAlignment = TextAlignment.Start;
            var receiptText = new FormattedString();
            receiptText.Spans.Add(new Span { Text = "Чек: " });
            var receiptValue = new Span();
            receiptValue.SetBinding(Span.TextProperty, new Binding("Id"));
            receiptText.Spans.Add(receiptValue);
            receiptLabel.FormattedText = receiptText;
            content.Children.Add(receiptLabel);

            var dateLabel = new Label();
            dateLabel.FontSize = (double)FindResource("Medium");
            dateLabel.HorizontalTextAlignment = TextAlignment.Start;
            var dateText = new FormattedString();
            dateText.Spans.Add(new Span { Text = "Дата: " });
            var dateValue = new Span();
            // Only the date goes through a converter; the other bound spans show their property's
            // default text.
            dateValue.SetBinding(Span.TextProperty, new Binding("DateRegistered", converter: (IValueConverter)FindResource("DateTimeConverter")));
            dateText.Spans.Add(dateValue);
            dateLabel.FormattedText = dateText;
            content.Children.Add(dateLabel);

            var typeLabel = new Label();
            typeLabel.FontSize = (double)FindResource("Medium");
            typeLabel.HorizontalTextAlignment = TextAlignment.Start;
            var typeText = new FormattedString();
            typeText.Spans.Add(new Span { Text = "Тип платежа: " });
            var typeValue = new Span();
            typeValue.SetBinding(Span.TextProperty, new Binding("ServiceTypeId"));
            typeText.Spans.Add(typeValue);
            typeLabel.FormattedText = typeText;
            content.Children.Add(typeLabel);

            var paidLabel = new Label();
            paidLabel.FontSize = (double)FindResource("Medium");
            paidLabel.HorizontalTextAlignment = TextAlignment.Start;
            var paidText = new FormattedString();
            paidText.Spans.Add(new Span { Text = "Оплачено: " });
            var paidValue = new Span();
            // No StringFormat is used, so the amount appears as the value's own text, followed by
            // the fixed currency suffix span.
            paidValue.SetBinding(Span.TextProperty, new Binding("Value"));
            paidText.Spans.Add(paidValue);
            paidText.Spans.Add(new Span { Text = " руб." });
            paidLabel.FormattedText = paidText;
            content.Children.Add(paidLabel);

            var detailsButton = new CustomButton();
            // A locally set value outranks a style setter, so this image color holds even if the
            // style assigned next sets one.
            detailsButton.SetValue(CustomButton.ImageColorProperty, Color.White);
            detailsButton.Style = (Style)FindResource("CustomButtonHorizontalTextBefore");
            detailsButton.SetValue(CustomButton.ImageSourceProperty, ImageSource.FromFile("payment.png"));
            detailsButton.SetValue(CustomButton.TextBeforeProperty, "Сведения об оплате");
            // Tapping runs the Save command taken from the item's binding context.
            detailsButton.SetBinding(CustomButton.CommandProperty, new Binding("Save"));
            content.Children.Add(detailsButton);

            card.Content = content;
            return card;
        }

        /// <summary>
        /// Looks a key up in the application resources. A missing
        /// key throws KeyNotFoundException, so a renamed style or converter fails when
        /// the card is built.
        /// </summary>
        private static object FindResource(string key)
        {
            // A null Application.Current also ends in the throw below, not in a null reference
            // error.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                return appValue;
            throw new KeyNotFoundException("StaticResource not found for key " + key);
        }
    }
}

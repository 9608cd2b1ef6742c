/*
 * Builds the payment page in code: receipt parts, meter readings and a payment form, all bound to
 * the view model, plus link-button styles kept in the page's resources.
 */
using System;
using System.Collections.Generic;
using SELTEVO.MobileApps.Components;
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views
{
    public partial class SelectToPayView : ExtendedContentPage
    {
        /// <summary>
        /// The link styles are added before the button style that looks them up by key, so changing
        /// their order would throw.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "Оплата";

            var headerLabel = new Label
            {
                Style = (Style)GetStaticResource("HeaderLable"),
                Text = "Оплата"
            };
            SetValue(ExtendedContentPage.TitleViewProperty, headerLabel);

            var linkStackLayoutStyle = new Style(typeof(StackLayout));
            linkStackLayoutStyle.Setters.Add(new Setter { Property = StackLayout.OrientationProperty, Value = StackOrientation.Horizontal });
            linkStackLayoutStyle.Setters.Add(new Setter { Property = Xamarin.Forms.Layout.PaddingProperty, Value = new Thickness(2) });
            linkStackLayoutStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            Resources.Add("CustomButtonAsLinkStackLayout", linkStackLayoutStyle);

            var linkLabelStyle = new Style(typeof(Label));
            linkLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = GetStaticResource("Primary") });
            linkLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = GetStaticResource("Medium") });
            linkLabelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            linkLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            linkLabelStyle.Setters.Add(new Setter { Property = Label.TextDecorationsProperty, Value = TextDecorations.Underline });
            linkLabelStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 0, 0) });
            Resources.Add("CustomButtonAsLinkLable", linkLabelStyle);

            var linkImageStyle = new Style(typeof(Image));
            linkImageStyle.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            linkImageStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 0d });
            Resources.Add("CustomButtonAsLinkImage", linkImageStyle);

            var linkButtonStyle = new Style(typeof(CustomButton));
            linkButtonStyle.Setters.Add(new Setter { Property = CustomButton.StackLayoutStyleProperty, Value = GetStaticResource("CustomButtonAsLinkStackLayout") });
            linkButtonStyle.Setters.Add(new Setter { Property = CustomButton.BeforeTextStyleProperty, Value = GetStaticResource("CustomButtonAsLinkLable") });
            linkButtonStyle.Setters.Add(new Setter { Property = CustomButton.ImageStyleProperty, Value = GetStaticResource("CustomButtonAsLinkImage") });
            Resources.Add("CustomButtonAsLink", linkButtonStyle);

            var shellTitleLabel = new Label();
            shellTitleLabel.SetBinding(Label.TextProperty, "Title");
            shellTitleLabel.Style = (Style)GetStaticResource("HeaderLable");
            SetValue(Shell.TitleViewProperty, shellTitleLabel);

            var scrollView = new ScrollView();
            scrollView.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                (Color)GetStaticResource("BackgroundColorBlueLightTheme"),
                (Color)GetStaticResource("BackgroundColorWhiteDarkTheme"));

            var content = new StackLayout { Style = (Style)GetStaticResource("CardList") };

            // Receipt details
            var detailsCard = new Frame { Style = (Style)GetStaticResource("Card") };
            var detailsLayout = new StackLayout();
            detailsLayout.Children.Add(new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = (double)GetStaticResource("Medium"),
                Text = "Выберите всю квитанцию или отдельных поставщиков/исполнителей"
            });
            var detailsList = new StackLayout();
            detailsList.SetBinding(BindableLayout.ItemsSourceProperty, "Detals");
            BindableLayout.SetItemTemplate(detailsList, new DataTemplate(CreateDetailView));
            detailsLayout.Children.Add(detailsList);
            detailsCard.Content = detailsLayout;
            content.Children.Add(detailsCard);

            // Metering devices
            var meteringCard = new Frame
            {
                Padding = new Thickness(0),
                Style = (Style)GetStaticResource("Card")
            };
            meteringCard.SetBinding(VisualElement.IsVisibleProperty, "HasMeterPoints");
            meteringCard.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                (Color)GetStaticResource("BackgroundColorWhiteLightTheme"),
                (Color)GetStaticResource("SecondaryDarkTheme"));
            var meteringLayout = new StackLayout { Margin = new Thickness(0) };
            meteringLayout.Children.Add(new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = (double)GetStaticResource("Medium"),
                Text = "Заполните текущие показания\nприборов учета",
                Padding = new Thickness(0, 20, 0, 0)
            });
            var meteringList = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 15),
                Spacing = 15
            };
            meteringList.SetBinding(BindableLayout.ItemsSourceProperty, "MeteringDevices");
            BindableLayout.SetItemTemplate(meteringList, new DataTemplate(CreateMeteringDeviceView));
            meteringLayout.Children.Add(meteringList);
            meteringCard.Content = meteringLayout;
            content.Children.Add(meteringCard);

            // Payment
            var paymentCard = new Frame { Style = (Style)GetStaticResource("Card") };
            paymentCard.SetBinding(VisualElement.IsVisibleProperty, "CeanPay");

            var stateContainer = new StateContaner();
            stateContainer.SetBinding(StateContaner.StateProperty, "State");

            var grid = new Grid();
            for (int row = 0; row < 10; row++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var sumLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = (double)GetStaticResource("Medium")
            };
            Grid.SetRow(sumLabel, 0);
            Grid.SetColumnSpan(sumLabel, 3);
            var sumText = new FormattedString();
            sumText.Spans.Add(new Span { Text = "Сумма к оплате*:" });
            var sumSpan = new Span();
            sumSpan.SetBinding(Span.TextProperty, "Summ");
            sumText.Spans.Add(sumSpan);
            sumText.Spans.Add(new Span { Text = " руб." });
            sumLabel.FormattedText = sumText;
            grid.Children.Add(sumLabel);

            var noteLabel = new Label
            {
                Style = (Style)GetStaticResource("Note"),
                Text = "* - Если вы хотите заплатить сумму отличную от 'Суммы к оплате', то измените значение в поле ниже"
            };
            Grid.SetRow(noteLabel, 1);
            Grid.SetColumnSpan(noteLabel, 3);
            grid.Children.Add(noteLabel);

            var payLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = (double)GetStaticResource("Medium"),
                Text = "Оплатить"
            };
            Grid.SetRow(payLabel, 2);
            Grid.SetColumnSpan(payLabel, 3);
            grid.Children.Add(payLabel);

            var rubleImage = new Image
            {
                Source = ImageSource.FromFile("rub.png"),
                WidthRequest = 20
            };
            Grid.SetRow(rubleImage, 3);
            Grid.SetColumn(rubleImage, 0);
            grid.Children.Add(rubleImage);

            var sumEntry = new Entry
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Keyboard = Keyboard.Numeric
            };
            Grid.SetRow(sumEntry, 3);
            Grid.SetColumn(sumEntry, 1);
            sumEntry.SetBinding(Entry.TextProperty, new Binding("CurrentSum", converter: (IValueConverter)GetStaticResource("nDecimalConvertor")));
            grid.Children.Add(sumEntry);

            var currencyLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = (double)GetStaticResource("Medium"),
                Text = " руб."
            };
            Grid.SetRow(currencyLabel, 3);
            Grid.SetColumn(currencyLabel, 2);
            grid.Children.Add(currencyLabel);

            var platformLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = (double)GetStaticResource("Medium"),
                Margin = new Thickness(0, 20, 0, 0)
            };
            Grid.SetRow(platformLabel, 4);
            Grid.SetColumnSpan(platformLabel, 3);
            var platformText = new FormattedString();
            platformText.Spans.Add(new Span { Text = "Будет использована платежная платформа: " });
            var platformSpan = new Span();
            platformSpan.SetBinding(Span.TextProperty, "PaymentSystemTitle");
            platformText.Spans.Add(platformSpan);
            platformLabel.FormattedText = platformText;
            grid.Children.Add(platformLabel);

            var savedCardLabel = new Label();
            savedCardLabel.SetBinding(VisualElement.IsVisibleProperty, "CardData.SardSaved");
            Grid.SetRow(savedCardLabel, 5);
            Grid.SetColumnSpan(savedCardLabel, 3);
            savedCardLabel.HorizontalTextAlignment = TextAlignment.Center;
            savedCardLabel.Margin = new Thickness(0, 0, 0, 0);
            var savedCardText = new FormattedString();
            savedCardText.Spans.Add(new Span
            {
                FontSize = (double)GetStaticResource("Medium"),
                Text = "Оплата произойдет с ранее привязанной карты: "
            });
            var cardMaskedSpan = new Span { FontSize = (double)GetStaticResource("Medium") };
            cardMaskedSpan.SetBinding(Span.TextProperty, "CardData.CardMasked");
            savedCardText.Spans.Add(cardMaskedSpan);
            savedCardText.Spans.Add(new Span
            {
                FontSize = (double)GetStaticResource("Small"),
                TextColor = (Color)GetStaticResource("Gray"),
                Text = "\nЕсли необходимо оплатить услуги с другой карты, вам нужно отвязать текущую и привязать новую карту на платежной странице банка."
            });
            savedCardLabel.FormattedText = savedCardText;
            grid.Children.Add(savedCardLabel);

            var deleteCardButton = new ContentButton();
            deleteCardButton.SetBinding(VisualElement.IsVisibleProperty, "CardData.SardSaved");
            Grid.SetRow(deleteCardButton, 6);
            Grid.SetColumnSpan(deleteCardButton, 3);
            deleteCardButton.HorizontalOptions = LayoutOptions.Center;
            deleteCardButton.SetBinding(ContentButton.CommandProperty, "DeleteCard");
            var deleteCardFrame = new Frame
            {
                BackgroundColor = Color.Transparent,
                BorderColor = (Color)GetStaticResource("Danger"),
                Padding = new Thickness(30, 10),
                HorizontalOptions = LayoutOptions.Center,
                CornerRadius = 10f
            };
            deleteCardFrame.Content = new Label
            {
                Text = "Отвязать карту",
                TextColor = (Color)GetStaticResource("Danger"),
                FontSize = (double)GetStaticResource("Medium")
            };
            deleteCardButton.Content = deleteCardFrame;
            grid.Children.Add(deleteCardButton);

            var rulesButton = new ShowModalPageButton();
            Grid.SetRow(rulesButton, 7);
            Grid.SetColumnSpan(rulesButton, 3);
            rulesButton.Margin = new Thickness(0, 20, 0, 0);
            rulesButton.SetValue(ShowModalPageButton.TextProperty, "Правила оплаты");
            rulesButton.SetValue(ShowModalPageButton.ImageColorProperty, Color.White);
            rulesButton.ButtonStyle = (Style)GetStaticResource("CustomButtonAsLink");
            rulesButton.SetValue(ShowModalPageButton.ImageSourceProperty, ImageSource.FromFile("atentionicon.png"));
            rulesButton.SetBinding(ShowModalPageButton.PageBindingContentProperty, "PaymentSystemDescription");
            rulesButton.PageTemplate = new PaidPlatformDescription();
            grid.Children.Add(rulesButton);

            var agreementLabel = new Label
            {
                Style = (Style)GetStaticResource("Note"),
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 10),
                Text = "Я согласен с правилами оплаты и хочу продолжить совершение платежа за коммунальные услуги и жилое помещение."
            };
            Grid.SetRow(agreementLabel, 8);
            Grid.SetColumnSpan(agreementLabel, 3);
            grid.Children.Add(agreementLabel);

            var nextButton = new CustomButton();
            Grid.SetRow(nextButton, 9);
            Grid.SetColumnSpan(nextButton, 3);
            nextButton.SetValue(CustomButton.ImageColorProperty, Color.White);
            nextButton.Style = (Style)GetStaticResource("CustomButtonHorizontalTextBefore");
            nextButton.SetValue(CustomButton.ImageSourceProperty, ImageSource.FromFile("startpay.png"));
            nextButton.SetValue(CustomButton.TextBeforeProperty, "Я согласен c правилами оплаты, перейти к оплате.");
            nextButton.SetBinding(CustomButton.CommandProperty, "Next");
            grid.Children.Add(nextButton);

            stateContainer.ViewContent = grid;
            paymentCard.Content = stateContainer;
            content.Children.Add(paymentCard);

            scrollView.Content = content;
            Content = scrollView;
        }

        private object GetStaticResource(string key)
        {
            // Page resources are searched first, so a page key hides an application key with the
            // same name.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // A missing key throws instead of returning null.
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}

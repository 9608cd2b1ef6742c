/*
 * Builds the payment-emailing page in code: a title header, then a scrolling list of cards whose
 * visibility and text bind to view-model properties. These cover the confirmed address with a
 * button opening a new-address entry page, an alert card, and one item per account.
 */
namespace SELTEVO.MobileApps.Views
{
	using System;
	using Microsoft.Extensions.DependencyInjection;
	using Components;
	using Models;
	using Services;
	using Xamarin.Essentials;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	using ViewModels;

	public partial class PaymentEmailing : ExtendedContentPage
	{
		private const string ConfirmationRequiredText = "Для изменения адреса электронной почты для электронной рассылки платежных документов необходимо подтверждение указываемого адреса электронной почты";
		private const string ChangeEmailText = "Изменить адрес электронной почты";

		/// <summary>
		/// The cast fails if the resource holds another type.
		/// </summary>
		private static T GetResource<T>(string key) => (T)Application.Current.Resources[key];

		/// <summary>
		/// Called once per title property so that each gets its own label instance.
		/// </summary>
		private static Label CreateHeaderLabel()
		{
			var header = new Label
			{
				Style = GetResource<Style>("HeaderLable")
			};
			var headerText = new FormattedString();
			headerText.Spans.Add(new Span { Text = GetResource<string>("PAYMENTEMAILNG") });
			header.FormattedText = headerText;
			return header;
		}

		/// <summary>
		/// Pairs bound to the same flag through InverseBoolConverter show exactly one of each pair:
		/// the address card or the alert card, and the change button or the once-a-day notice.
		/// </summary>
		private void InitializeComponent()
		{
			SetValue(ExtendedContentPage.TitleViewProperty, CreateHeaderLabel());
			SetValue(Shell.TitleViewProperty, CreateHeaderLabel());

			var cardList = new StackLayout
			{
				Style = GetResource<Style>("CardList")
			};

			// Information card
			var infoCard = new Frame
			{
				Style = GetResource<Style>("Card"),
				Content = new Label
				{
					FontSize = GetResource<double>("Medium"),
					HorizontalTextAlignment = TextAlignment.Center,
					Text = ConfirmationRequiredText
				}
			};
			cardList.Children.Add(infoCard);

			// Current address card
			var emailCard = new Frame
			{
				Style = GetResource<Style>("Card")
			};
			emailCard.SetBinding(VisualElement.IsVisibleProperty, new Binding("PaymentEmailRequiaredValidate", converter: GetResource<IValueConverter>("InverseBoolConverter")));

			var emailState = new StateContaner();
			emailState.SetBinding(StateContaner.StateProperty, new Binding("State"));

			var emailLayout = new StackLayout();

			var currentEmailLabel = new Label
			{
				FontSize = GetResource<double>("Medium"),
				HorizontalTextAlignment = TextAlignment.Center
			};
			var currentEmailText = new FormattedString();
			currentEmailText.Spans.Add(new Span { Text = "Адрес для рассылки " });
			var emailSpan = new Span();
			emailSpan.SetBinding(Span.TextProperty, new Binding("EmailAddres"));
			currentEmailText.Spans.Add(emailSpan);
			currentEmailText.Spans.Add(new Span { Text = " - подтвержден" });
			currentEmailLabel.FormattedText = currentEmailText;
			emailLayout.Children.Add(currentEmailLabel);

			var mailingLabel = new Label
			{
				FontSize = GetResource<double>("Medium"),
				HorizontalTextAlignment = TextAlignment.Center,
				Text = "Электронная рассылка платежных документов осуществляется на указанный адрес электронной почты"
			};
			mailingLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("UseEmailindInCurrentAddres"));
			emailLayout.Children.Add(mailingLabel);

			// Change address button with its input page
			var newEmailLayout = new StackLayout
			{
				Padding = new Thickness(20d, 40d)
			};
			newEmailLayout.Children.Add(new Label
			{
				FontSize = GetResource<double>("Medium"),
				Text = "Введите новый адрес электронной почты",
				HorizontalTextAlignment = TextAlignment.Center
			});

			var newEmailEntry = new Entry
			{
				FontSize = GetResource<double>("Medium"),
				Keyboard = Keyboard.Email,
				HorizontalTextAlignment = TextAlignment.Center,
				Placeholder = "Адрес электронной почты"
			};
			newEmailEntry.SetValue(Grid.RowProperty, 3);
			newEmailEntry.SetBinding(Entry.TextProperty, new Binding("NewEmailAddres"));
			newEmailLayout.Children.Add(newEmailEntry);

			var newEmailContent = new ContentView
			{
				Content = new ScrollView
				{
					Content = newEmailLayout
				}
			};
			newEmailContent.SetAppThemeColor(VisualElement.BackgroundColorProperty,
				GetResource<Color>("BackgroundColorWhiteLightTheme"),
				GetResource<Color>("BackgroundColorWhiteDarkTheme"));

			var changeEmailButton = new ShowMessageButton();
			changeEmailButton.SetValue(ShowMessageButton.TextProperty, ChangeEmailText);
			changeEmailButton.SetValue(ShowMessageButton.TitleProperty, ChangeEmailText);
			changeEmailButton.SetValue(ShowMessageButton.ImageColorProperty, Color.White);
			changeEmailButton.ButtonStyle = GetResource<Style>("CustomButtonHorizontalTextBefore");
			changeEmailButton.SetValue(ShowMessageButton.ImageSourceProperty, ImageSource.FromFile("settings.png"));
			changeEmailButton.SetBinding(ShowMessageButton.MessagePageButtonsProperty, new Binding("SetEmailMessagePageButtons"));
			changeEmailButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanChengePaymentEmailToday"));
			changeEmailButton.SetBinding(ShowMessageButton.PageBindingContentProperty, new Binding("BindingContext", source: RelativeBindingSource.Self));
			changeEmailButton.PageContent = newEmailContent;
			emailLayout.Children.Add(changeEmailButton);

			var onceADayLabel = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center,
				FontSize = GetResource<double>("Medium"),
				TextColor = GetResource<Color>("Gray"),
				Text = "Изменение адреса для электронной рассылки платежных документов возможно не чаще, чем 1 раз в сутки"
			};
			onceADayLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanChengePaymentEmailToday", converter: GetResource<IValueConverter>("InverseBoolConverter")));
			emailLayout.Children.Add(onceADayLabel);

			emailState.ViewContent = emailLayout;
			emailCard.Content = emailState;
			cardList.Children.Add(emailCard);

			// Confirmation required card
			var confirmationCard = new Frame
			{
				Style = GetResource<Style>("Card")
			};
			confirmationCard.SetBinding(VisualElement.IsVisibleProperty, new Binding("PaymentEmailRequiaredValidate"));
			confirmationCard.BackgroundColor = GetResource<Color>("Alert");

			var confirmationState = new StateContaner();
			confirmationState.SetBinding(StateContaner.StateProperty, new Binding("State"));
			confirmationState.ViewContent = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center,
				FontSize = GetResource<double>("Medium"),
				Text = ConfirmationRequiredText
			};
			confirmationCard.Content = confirmationState;
			cardList.Children.Add(confirmationCard);

			// Accounts
			var accountsState = new StateContaner();
			accountsState.SetBinding(StateContaner.StateProperty, new Binding("State"));

			var accountsLayout = new StackLayout();
			accountsLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("AccountsPaymentEmailing"));
			BindableLayout.SetItemTemplate(accountsLayout, new DataTemplate(() => new AccountPaymentEmailingView()));

			accountsState.ViewContent = accountsLayout;
			cardList.Children.Add(accountsState);

			Content = new ScrollView
			{
				Content = cardList
			};
		}
	}
}

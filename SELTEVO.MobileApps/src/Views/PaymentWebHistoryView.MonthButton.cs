/*
 * Builds the button for one month of payment history, which opens a modal page listing that
 * month's payment periods. GetStaticResource looks up strings, styles and colours, first in the
 * page's resources and then in the application's. CreatePaymentGroupButton binds a title label, a
 * themed scrolling list and the button's caption to properties of the bound data, then gives the
 * page and its content to a ShowModalPageButton.
 */
using System;
using ApiClasses;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using SELTEVO.MobileApps.Components;
using SELTEVO.MobileApps.ViewModels;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;

namespace SELTEVO.MobileApps.Views
{
	public partial class PaymentWebHistoryView : ExtendedContentPage
	{
		private object GetStaticResource(string key)
		{
			// A key found in the page's own dictionary wins over the application's. A key missing
			// from both makes the application dictionary indexer throw.
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			return Application.Current.Resources[key];
		}

		private View CreatePaymentGroupButton()
		{
			// The title mixes literal spans with bound ones, so the address, account and period
			// text update with the binding context.
			var titleText = new FormattedString();
			titleText.Spans.Add(new Span { Text = (string)GetStaticResource("PAYMENTWEBHISTORY") });
			titleText.Spans.Add(new Span { Text = " (" });
			var addressSpan = new Span();
			addressSpan.SetBinding(Span.TextProperty, new Binding("Addres"));
			titleText.Spans.Add(addressSpan);
			titleText.Spans.Add(new Span { Text = ", " });
			var accountSpan = new Span();
			accountSpan.SetBinding(Span.TextProperty, new Binding("OccId"));
			titleText.Spans.Add(accountSpan);
			titleText.Spans.Add(new Span { Text = ") за " });
			var periodSpan = new Span();
			periodSpan.SetBinding(Span.TextProperty, new Binding("FinName"));
			titleText.Spans.Add(periodSpan);
			titleText.Spans.Add(new Span { Text = " года" });

			var titleLabel = new Label
			{
				Style = (Style)GetStaticResource("HeaderLable"),
				FormattedText = titleText
			};

			var page = new ExtendedContentPage();
			// The tab bar is hidden on the modal page.
			Shell.SetTabBarIsVisible(page, false);
			page.SetValue(ExtendedContentPage.TitleViewProperty, titleLabel);

			var periodsLayout = new StackLayout
			{
				BackgroundColor = Color.Transparent,
				Style = (Style)GetStaticResource("CardList")
			};
			periodsLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("FinPeriods"));
			// The template calls CreatePaymentPeriodItem to build one view for each item in
			// FinPeriods.
			BindableLayout.SetItemTemplate(periodsLayout, new DataTemplate(CreatePaymentPeriodItem));

			var scrollView = new ScrollView { Content = periodsLayout };
			scrollView.SetAppThemeColor(VisualElement.BackgroundColorProperty,
				(Color)GetStaticResource("BackgroundColorWhiteLightTheme"),
				(Color)GetStaticResource("BackgroundColorWhiteDarkTheme"));

			var pageContent = new ContentView { Content = scrollView };

			var button = new ShowModalPageButton();
			button.SetBinding(ShowModalPageButton.TextProperty, new Binding("Month"));
			button.SetValue(ShowModalPageButton.ImageColorProperty, Color.White);
			button.ButtonStyle = (Style)GetStaticResource("CustomButtonHorizontalTextBefore");
			button.SetValue(ShowModalPageButton.ImageSourceProperty, ImageSource.FromFile("payhistory.png"));
			// The source is the button itself, so this value follows whatever BindingContext the
			// button gets, such as the month item it stands for.
			button.SetBinding(ShowModalPageButton.PageBindingContentProperty, new Binding("BindingContext", source: RelativeBindingSource.Self));
			button.PageTemplate = page;
			button.PageContent = pageContent;
			return button;
		}
	}
}

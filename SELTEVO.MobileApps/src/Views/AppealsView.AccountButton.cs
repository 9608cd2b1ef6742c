/*
 * Builds, in code, a button whose properties carry a modal page for composing an appeal, and
 * returns it from CreateAccountButton. The button shows the bound address, and the page lays out
 * cards for postcode, name, phone with an availability window, subject and text, attachments, and
 * a send control. Every input and command is bound by path name to the binding context, so values
 * and actions flow to whatever object that context holds. Every font size, colour and style is
 * looked up through FindResource, which searches the passed elements and then the application
 * resources and throws when a key is missing.
 */
using System.Collections.Generic;
using System.Linq;
using SELTEVO.MobileApps.Components;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SELTEVO.MobileApps.Views
{
    public partial class AppealsView
    {
        /// <summary>
        /// Creates the button, a separate title page and a scrolling content tree, then attaches
        /// the page as PageTemplate and the tree as PageContent. No event handlers are wired: every
        /// field and command is a string-path binding, resolved against each element's binding
        /// context. The result is typed as object, so callers that need button members must cast it
        /// back to ShowModalPageButton.
        /// </summary>
        private object CreateAccountButton()
        {
            var button = new ShowModalPageButton();
            var page = new ExtendedContentPage();
            var titleLabel = new Label();
            var contentView = new ContentView();
            var scrollView = new ScrollView();
            var contentLayout = new StackLayout();

            // The button's visible text is the bound "Addres" value, the same path used by the
            // page title and the address card below.
            button.SetBinding(ShowModalPageButton.TextProperty, "Addres");
            button.SetValue(ShowModalPageButton.ImageColorProperty, Color.White);
            // FindResource returns object. Each call site casts it to the type it expects, so a
            // resource stored under the right key but with another type fails at that cast, not
            // inside the lookup.
            button.ButtonStyle = (Style)FindResource("CustomButtonHorizontalTextBefore", button);
            button.SetValue(ShowModalPageButton.ImageSourceProperty, ImageSource.FromFile("mapPointer.png"));
            // The source is the button itself, so PageBindingContent follows the button's own
            // BindingContext and changes whenever that context is replaced.
            button.SetBinding(ShowModalPageButton.PageBindingContentProperty, new Binding("BindingContext", source: RelativeBindingSource.Self));

            // Two owners are passed, so the page's resources are searched before the button's, and
            // only then the application's.
            titleLabel.Style = (Style)FindResource("HeaderLable", page, button);
            // Joins fixed spans and bound spans in order. With Addres "A" and OccId "1001" the
            // title reads "Обращение  (A, 1001)": the trailing space of the first span and the
            // leading space of the second both remain.
            var titleText = new FormattedString();
            titleText.Spans.Add(new Span { Text = "Обращение " });
            titleText.Spans.Add(new Span { Text = " (" });
            var titleAddressSpan = new Span();
            titleAddressSpan.SetBinding(Span.TextProperty, "Addres");
            titleText.Spans.Add(titleAddressSpan);
            titleText.Spans.Add(new Span { Text = ", " });
            var titleAccountSpan = new Span();
            titleAccountSpan.SetBinding(Span.TextProperty, "OccId");
            titleText.Spans.Add(titleAccountSpan);
            titleText.Spans.Add(new Span { Text = ")" });
            titleLabel.FormattedText = titleText;
            // The label goes into the page's TitleView property rather than its Title, so the
            // formatted, bound spans are what appear in the title area.
            page.SetValue(ExtendedContentPage.TitleViewProperty, titleLabel);
            button.PageTemplate = page;

            // The outer stack takes the "CardList" style. Each card below is a Frame with the
            // "Card" style, added in the order it should appear.
            contentLayout.Style = (Style)FindResource("CardList", button);

            // Address card
            var addressFrame = new Frame { Style = (Style)FindResource("Card", button) };
            var addressLayout = new StackLayout();
            addressLayout.Children.Add(new Label
            {
                FontSize = (double)FindResource("Medium", button),
                Text = "Почтовый индекс"
            });
            var postCodeEntry = new Entry
            {
                ClearButtonVisibility = ClearButtonVisibility.WhileEditing,
                FontSize = (double)FindResource("Medium", button),
                Placeholder = "Почтовый индекс"
            };
            // Entry.Text binds two-way by default in Xamarin.Forms, so typed text is written back
            // to PostCode without an explicit mode.
            postCodeEntry.SetBinding(Entry.TextProperty, "PostCode");
            addressLayout.Children.Add(postCodeEntry);

            // The address and account lines below are read-only labels. Only the postcode on this
            // card is editable.
            var addressLabel = new Label { FontSize = (double)FindResource("Medium", button) };
            var addressText = new FormattedString();
            addressText.Spans.Add(new Span { Text = "Адрес: " });
            var addressSpan = new Span();
            addressSpan.SetBinding(Span.TextProperty, "Addres");
            addressText.Spans.Add(addressSpan);
            addressLabel.FormattedText = addressText;
            addressLayout.Children.Add(addressLabel);

            var accountLabel = new Label { FontSize = (double)FindResource("Medium", button) };
            var accountText = new FormattedString();
            accountText.Spans.Add(new Span { Text = "Лицевой счет: " });
            var accountSpan = new Span();
            accountSpan.SetBinding(Span.TextProperty, "OccId");
            accountText.Spans.Add(accountSpan);
            accountLabel.FormattedText = accountText;
            addressLayout.Children.Add(accountLabel);
            addressFrame.Content = addressLayout;
            contentLayout.Children.Add(addressFrame);

            // Name card
            var nameFrame = new Frame { Style = (Style)FindResource("Card", button) };
            var nameLayout = new StackLayout();
            nameLayout.Children.Add(new Label
            {
                FontSize = (double)FindResource("Medium", button),
                Text = "Ваша фамилия, имя и отчество"
            });
            // Surname, name and patronymic are three separate entries bound to three separate
            // paths, not one combined field.
            var surnameEntry = new Entry
            {
                ClearButtonVisibility = ClearButtonVisibility.WhileEditing,
                FontSize = (double)FindResource("Medium", button),
                Placeholder = "Фамилия"
            };
            surnameEntry.SetBinding(Entry.TextProperty, "Surname");
            nameLayout.Children.Add(surnameEntry);
            var nameEntry = new Entry
            {
                ClearButtonVisibility = ClearButtonVisibility.WhileEditing,
                FontSize = (double)FindResource("Medium", button),
                Placeholder = "Имя"
            };
            nameEntry.SetBinding(Entry.TextProperty, "Name");
            nameLayout.Children.Add(nameEntry);
            var secnameEntry = new Entry
            {
                ClearButtonVisibility = ClearButtonVisibility.WhileEditing,
                FontSize = (double)FindResource("Medium", button),
                Placeholder = "Oтчество"
            };
            secnameEntry.SetBinding(Entry.TextProperty, "Secname");
            nameLayout.Children.Add(secnameEntry);
            nameFrame.Content = nameLayout;
            contentLayout.Children.Add(nameFrame);

            // Phone card
            var phoneFrame = new Frame { Style = (Style)FindResource("Card", button) };
            var phoneLayout = new StackLayout();
            phoneLayout.Children.Add(new Label
            {
                FontSize = (double)FindResource("Medium", button),
                Text = "Ваш номер телефона"
            });
            var phoneEntry = new Entry
            {
                ClearButtonVisibility = ClearButtonVisibility.WhileEditing,
                FontSize = (double)FindResource("Medium", button),
                Keyboard = Keyboard.Numeric,
                Placeholder = "Контактный телефон"
            };
            // The path is spelled "PfoneNumber" and must match the property name on the bound
            // object exactly.
            phoneEntry.SetBinding(Entry.TextProperty, "PfoneNumber");
            phoneLayout.Children.Add(phoneEntry);

            // Wrap lets the time grid drop onto a new line under the "Доступен" label when the row
            // is too narrow to hold both.
            var availabilityLayout = new FlexLayout
            {
                Wrap = FlexWrap.Wrap,
                VerticalOptions = LayoutOptions.Center
            };
            availabilityLayout.Children.Add(new Label
            {
                FontSize = (double)FindResource("Medium", button),
                VerticalTextAlignment = TextAlignment.Center,
                Text = "Доступен  "
            });
            // Four auto-sized columns hold, left to right, the label at 0, the start picker at 1,
            // the label at 2 and the end picker at 3. No row is set, so all four share row 0.
            var availabilityGrid = new Grid();
            availabilityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            availabilityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            availabilityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            availabilityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var fromLabel = new Label
            {
                FontSize = (double)FindResource("Medium", button),
                VerticalOptions = LayoutOptions.Center,
                Text = "c "
            };
            Grid.SetColumn(fromLabel, 0);
            availabilityGrid.Children.Add(fromLabel);

            var fromPicker = new TimePicker { FontSize = (double)FindResource("Medium", button) };
            Grid.SetColumn(fromPicker, 1);
            // TimePicker.Time is a TimeSpan and binds two-way by default, so AvailableFrom must be
            // a TimeSpan-compatible property. The two pickers are independent, and nothing here
            // keeps AvailableTo later than AvailableFrom.
            fromPicker.SetBinding(TimePicker.TimeProperty, "AvailableFrom");
            availabilityGrid.Children.Add(fromPicker);

            var toLabel = new Label
            {
                FontSize = (double)FindResource("Medium", button),
                VerticalOptions = LayoutOptions.Center,
                Text = " по "
            };
            Grid.SetColumn(toLabel, 2);
            availabilityGrid.Children.Add(toLabel);

            var toPicker = new TimePicker { FontSize = (double)FindResource("Medium", button) };
            Grid.SetColumn(toPicker, 3);
            toPicker.SetBinding(TimePicker.TimeProperty, "AvailableTo");
            availabilityGrid.Children.Add(toPicker);

            availabilityLayout.Children.Add(availabilityGrid);
            phoneLayout.Children.Add(availabilityLayout);
            phoneFrame.Content = phoneLayout;
            contentLayout.Children.Add(phoneFrame);

            // Subject and text card
            var messageFrame = new Frame { Style = (Style)FindResource("Card", button) };
            var messageLayout = new StackLayout();
            messageLayout.Children.Add(new Label
            {
                FontSize = (double)FindResource("Medium", button),
                Text = "Тема"
            });
            var themeEntry = new Entry
            {
                ClearButtonVisibility = ClearButtonVisibility.WhileEditing,
                FontSize = (double)FindResource("Medium", button),
                Placeholder = "Тема"
            };
            themeEntry.SetBinding(Entry.TextProperty, "Theme");
            // Setting the keyboard after the binding has no ordering effect; the two properties
            // are independent.
            themeEntry.Keyboard = Keyboard.Chat;
            messageLayout.Children.Add(themeEntry);
            messageLayout.Children.Add(new Label
            {
                FontSize = (double)FindResource("Medium", button),
                Text = "Текст"
            });
            var textEditor = new Editor
            {
                FontSize = (double)FindResource("Medium", button),
                Placeholder = "Текст"
            };
            textEditor.SetBinding(Editor.TextProperty, "Text");
            textEditor.Keyboard = Keyboard.Chat;
            // With TextChanges the editor grows as lines are added. The enclosing ScrollView then
            // scrolls the whole page rather than the editor alone.
            textEditor.AutoSize = EditorAutoSizeOption.TextChanges;
            messageLayout.Children.Add(textEditor);
            messageFrame.Content = messageLayout;
            contentLayout.Children.Add(messageFrame);

            // Attachments card
            var attachmentsFrame = new Frame { Style = (Style)FindResource("Card", button) };
            var attachmentsLayout = new StackLayout();
            var attachmentsLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
            var attachmentsText = new FormattedString();
            // The "\n" ending the first span puts the grey small-print note on its own line within
            // the same centred label.
            attachmentsText.Spans.Add(new Span
            {
                FontSize = (double)FindResource("Medium", button),
                Text = "Прикрепленные файлы\n"
            });
            attachmentsText.Spans.Add(new Span
            {
                FontSize = (double)FindResource("Small", button),
                TextColor = (Color)FindResource("Gray", button),
                Text = "*Размер каждого файла не должен превышать 10МБ, размер всех файлов не должен превышать 10МБ"
            });
            attachmentsLabel.FormattedText = attachmentsText;
            attachmentsLayout.Children.Add(attachmentsLabel);

            var filesLayout = new StackLayout();
            // Each item in Files gets one view made by CreateFileTemplate. If the collection
            // raises collection-change notifications, BindableLayout adds and removes views as
            // files are attached.
            filesLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Files");
            BindableLayout.SetItemTemplate(filesLayout, CreateFileTemplate());
            attachmentsLayout.Children.Add(filesLayout);

            // SpaceAround spreads the three action buttons evenly across the row, and Wrap moves
            // them onto further rows on narrow screens.
            var actionsLayout = new FlexLayout
            {
                Direction = FlexDirection.Row,
                JustifyContent = FlexJustify.SpaceAround,
                Wrap = FlexWrap.Wrap
            };

            var photoButton = new CustomButton();
            photoButton.ImageColor = (Color)FindResource("Primary", button);
            photoButton.Style = (Style)FindResource("CustomButtonVertical", button);
            photoButton.SetValue(CustomButton.ImageSourceProperty, ImageSource.FromFile("camera.png"));
            photoButton.SetValue(CustomButton.TextBeforeProperty, "Сделать\nФотографию");
            // Each action button binds its command by name: MakePhoto, AddImage and OpenFile here,
            // Send on the send control below. A path the context lacks leaves that button with no
            // command.
            photoButton.SetBinding(CustomButton.CommandProperty, "MakePhoto");
            actionsLayout.Children.Add(photoButton);

            var imageButton = new CustomButton();
            imageButton.ImageColor = (Color)FindResource("Primary", button);
            imageButton.Style = (Style)FindResource("CustomButtonVertical", button);
            imageButton.SetValue(CustomButton.ImageSourceProperty, ImageSource.FromFile("addphoto.png"));
            imageButton.SetValue(CustomButton.TextBeforeProperty, "Добавить\nИзображение");
            imageButton.SetBinding(CustomButton.CommandProperty, "AddImage");
            actionsLayout.Children.Add(imageButton);

            var documentButton = new CustomButton();
            documentButton.ImageColor = (Color)FindResource("Primary", button);
            documentButton.Style = (Style)FindResource("CustomButtonVertical", button);
            documentButton.SetValue(CustomButton.ImageSourceProperty, ImageSource.FromFile("adddocument.png"));
            documentButton.SetValue(CustomButton.TextBeforeProperty, "Добавить\nPDF документ");
            documentButton.SetBinding(CustomButton.CommandProperty, "OpenFile");
            actionsLayout.Children.Add(documentButton);

            attachmentsLayout.Children.Add(actionsLayout);
            attachmentsFrame.Content = attachmentsLayout;
            contentLayout.Children.Add(attachmentsFrame);

            // Send button
            var sendButton = new ContentButton();
            // The send control is a ContentButton whose content is a horizontal stack, not a plain
            // Button, so its look is built from a label and a tinted image.
            sendButton.SetBinding(ContentButton.CommandProperty, "Send");
            sendButton.BackgroundColor = (Color)FindResource("Primary", button);
            // PaddingProperty is set through SetValue with Layout's bindable property;
            // Thickness(30) puts 30 units on every side.
            sendButton.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(30));
            var sendLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            sendLayout.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Text = "Отправить",
                FontSize = (double)FindResource("Medium", button),
                TextColor = Color.White
            });
            var sendImage = new Image
            {
                Source = ImageSource.FromFile("sendbutton.png"),
                WidthRequest = 20
            };
            // The TintImage effect is given white so the icon matches the white label on the
            // "Primary" background.
            sendImage.Effects.Add(new TintImage { TintColor = Color.White });
            sendLayout.Children.Add(sendImage);
            sendButton.SetValue(ContentView.ContentProperty, sendLayout);
            contentLayout.Children.Add(sendButton);

            // The nesting order is stack inside ScrollView inside ContentView. The whole card list
            // scrolls as one, and the ContentView is what the button receives as PageContent.
            scrollView.Content = contentLayout;
            contentView.Content = scrollView;
            button.PageContent = contentView;
            return button;
        }

        /// <summary>
        /// Resolves a resource by key, searching first the given owners in order, then
        /// Application.Current; the first match wins, so a key defined on a nearer element
        /// shadows the same key further out. A key found nowhere throws
        /// KeyNotFoundException, which aborts the whole template load rather than leaving a
        /// control unstyled.
        /// </summary>
        private static object FindResource(string key, params VisualElement[] owners)
        {
            // Owners are tried in the order passed. A call with no owners goes straight to the
            // application resources, and a null owner throws NullReferenceException before any
            // later owner is tried.
            foreach (var owner in owners)
            {
                if (owner.Resources.TryGetValue(key, out var ownValue))
                    return ownValue;
            }

            // Without a current Application the lookup can only succeed through the owners, so a
            // key defined only at application level then reaches the throw below.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                return appValue;

            // Every style, colour and size in CreateAccountButton goes through here, so one
            // missing or misspelled key stops the whole button from being built.
            throw new KeyNotFoundException($"Resource '{key}' not found.");
        }
    }
}

// Stands in for Xamarin.Forms' Android renderers, done headless as a text screen: the current page
// printed as text lines with numbered targets to tap or type into, list items realised from their
// templates, a WebView that fetches its pages only from loopback addresses, and the status bar's colour.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>One numbered thing on the screen.</summary>
    public sealed class Target
    {
        internal Action Tap;
        internal Action<string> Type;

        public int Number { get; internal set; }
        public string Kind { get; internal set; }
        /// <summary>What it shows: a button's text, an entry's text, the texts inside a tappable view.</summary>
        public string Text { get; internal set; }
        /// <summary>An input's placeholder or a picker's title.</summary>
        public string Hint { get; internal set; }
        /// <summary>The text line shown last before it.</summary>
        public string Caption { get; internal set; }
        public bool Enabled { get; internal set; }
        public object Element { get; internal set; }
        public bool CanTap => Tap != null;
        public bool CanType => Type != null;
    }

    public sealed class Screen
    {
        static readonly HttpClient http = new HttpClient();
        static readonly ConditionalWeakTable<object, Dictionary<object, (DataTemplate, View)>> realized =
            new ConditionalWeakTable<object, Dictionary<object, (DataTemplate, View)>>();
        static readonly ConditionalWeakTable<WebView, WebPage> webPages = new ConditionalWeakTable<WebView, WebPage>();
        static int loads;

        readonly List<Target> targets = new List<Target>();
        List<string> lines = new List<string>();
        string caption, image;
        bool spinning;

        /// <summary>The page shown (a Shell's or NavigationPage's current page, not the container).</summary>
        public Page Page { get; private set; }

        public string Text { get; private set; }

        public IReadOnlyList<Target> Targets => targets;

        public override string ToString() => Text;

        /// <summary>True while a web page loads or the screen shows a running ActivityIndicator or refresh.</summary>
        internal static bool Busy() => loads > 0 || Render().spinning;

        public static Screen Render()
        {
            var screen = new Screen();
            var platform = HeadlessPlatform.Current;
            try
            {
                if (platform?.TopPage == null)
                    screen.Line("(no page)");
                else
                    screen.DrawPage(platform.TopPage, platform.ModalStack.Count);
                if (platform?.Activity != null)
                    screen.Line("--- status bar " + new global::Android.Graphics.Color(platform.Activity.Window.StatusBarColor));
            }
            catch (Exception e)
            {
                screen.Line("(error: " + e.Message + ")");
            }
            screen.Text = string.Join("\n", screen.lines) + "\n";
            return screen;
        }

        static Page Leaf(Page page)
        {
            while (true)
            {
                var next = page is Shell shell ? shell.CurrentPage
                    : page is NavigationPage navigation ? navigation.CurrentPage
                    : page is TabbedPage tabbed ? tabbed.CurrentPage
                    : page is FlyoutPage flyout ? flyout.Detail
                    : null;
                if (next == null || next == page)
                    return page;
                page = next;
            }
        }

        void DrawPage(Page top, int modals)
        {
            var page = Page = Leaf(top);
            var shell = top as Shell;
            Line("=== " + page.GetType().Name + (string.IsNullOrEmpty(page.Title) ? "" : $" \"{page.Title}\"")
                + (modals > 0 ? $" (modal {modals})" : ""));
            var titleView = shell != null ? Shell.GetTitleView(page) ?? Shell.GetTitleView(shell) : NavigationPage.GetTitleView(page);
            if (titleView != null)
                Visit(titleView);
            foreach (var tool in page.ToolbarItems)
                Control("Tool", tool.Text, tool, () => ((IMenuItemController)tool).Activate(), tool.IsEnabled);
            Visit(page);
            if (shell?.CurrentItem is ShellItem item && Shell.GetTabBarIsVisible(page))
            {
                var sections = ((IShellItemController)item).GetItems();
                if (sections.Count > 1)
                    Line("--- tabs: " + string.Join(" ", sections.Select(section =>
                    {
                        var tab = Add("Tab", section.Title, section, () => ((IShellItemController)item).ProposeSection(section, true), true);
                        return $"[{tab.Number}] {section.Title}" + (section == item.CurrentItem ? "*" : "");
                    })));
            }
        }

        void Line(string line) => lines.Add(line);

        void Say(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return;
            caption = Regex.Replace(text.Trim(), @"\s*\n\s*", " / ");
            Line(caption);
        }

        Target Add(string kind, string text, object element, Action tap, bool enabled, Action<string> type = null, string hint = null)
        {
            var target = new Target
            {
                Number = targets.Count + 1, Kind = kind, Text = text ?? "", Hint = hint, Caption = caption,
                Enabled = enabled, Element = element, Tap = tap, Type = type
            };
            targets.Add(target);
            return target;
        }

        // A control on one line: [N] Kind "text" (hint).
        void Control(string kind, string text, object element, Action tap, bool enabled, Action<string> type = null,
            string hint = null, string shown = null)
        {
            var t = Add(kind, text, element, tap, enabled, type, hint);
            Line($"[{t.Number}] {kind} {shown ?? $"\"{text}\""}" + (string.IsNullOrEmpty(hint) ? "" : $" ({hint})")
                + (enabled ? "" : " [disabled]"));
        }

        void Visit(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            var view = element as View;
            var taps = view?.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            if (taps?.Count > 0)
                Block(view, () => taps.ForEach(tap => tap.SendTapped(view)), view.IsEnabled, false);
            else if (view != null && !(view is Button || view is ImageButton || view is RefreshView)
                && view.GetType().GetProperty("Command")?.GetValue(view) is ICommand command)
            {
                var parameter = view.GetType().GetProperty("CommandParameter")?.GetValue(view);
                Block(view, () => command.Execute(parameter), view.IsEnabled && command.CanExecute(parameter), true);
            }
            else
                Draw(element);
        }

        // A tappable view: [N] followed by the texts inside on one line, or, when there are targets inside,
        // [N] Kind and its content indented. A leaf block is tappable only when nothing inside it is.
        void Block(Element element, Action tap, bool enabled, bool leaf, string mark = null)
        {
            var outer = lines;
            lines = new List<string>();
            var before = targets.Count;
            image = null;
            var target = leaf ? null : Add(element.GetType().Name, null, element, tap, enabled);
            Draw(element);
            var inner = lines;
            lines = outer;
            if (leaf && targets.Count > before)
            {
                lines.AddRange(inner);
                return;
            }
            target = target ?? Add(element.GetType().Name, null, element, tap, enabled);
            target.Text = string.Join(" | ", inner.Select(l => l.Trim()));
            var head = $"[{target.Number}] " + (mark == null ? "" : mark + " ");
            var tail = enabled ? "" : " [disabled]";
            if (targets.Count > target.Number)
            {
                Line(head + target.Kind + tail);
                lines.AddRange(inner.Select(l => "  " + l));
            }
            else
                Line(head + (target.Text.Length > 0 ? target.Text : image ?? target.Kind) + tail);
        }

        // Content that is not a target of its own (a list item): first line after "- ", the rest indented.
        void Nest(Action draw)
        {
            var outer = lines;
            lines = new List<string>();
            draw();
            var inner = lines;
            lines = outer;
            lines.AddRange(inner.Select((l, i) => (i == 0 ? "- " : "  ") + l));
        }

        void Draw(Element element)
        {
            switch (element)
            {
                case Label label:
                    var text = label.FormattedText?.ToString() ?? label.Text;
                    Say(text == null ? null : label.UpdateFormsText(text, label.TextTransform));
                    return;
                case Button button:
                    Control("Button", string.IsNullOrEmpty(button.Text) ? FileName(button.ImageSource) : button.UpdateFormsText(button.Text, button.TextTransform),
                        button, () => ((IButtonController)button).SendClicked(), button.IsEnabled);
                    return;
                case ImageButton imageButton:
                    Control("ImageButton", FileName(imageButton.Source), imageButton, () => ((IButtonController)imageButton).SendClicked(), imageButton.IsEnabled);
                    return;
                case InputView input:
                    var password = input is Entry entry && entry.IsPassword;
                    Control(input.GetType().Name, input.Text, input, null, input.IsEnabled && !input.IsReadOnly,
                        value => input.Text = value.Length > input.MaxLength ? value.Substring(0, input.MaxLength) : value,
                        input.Placeholder, password ? $"\"{new string('•', input.Text?.Length ?? 0)}\"" : null);
                    return;
                case Switch toggle:
                    Control("Switch", toggle.IsToggled ? "on" : "off", toggle, () => toggle.IsToggled = !toggle.IsToggled, toggle.IsEnabled,
                        hint: TextOf(toggle), shown: toggle.IsToggled ? "on" : "off");
                    return;
                case CheckBox check:
                    Control("CheckBox", check.IsChecked ? "[x]" : "[ ]", check, () => check.IsChecked = !check.IsChecked, check.IsEnabled,
                        shown: check.IsChecked ? "[x]" : "[ ]");
                    return;
                case Picker picker:
                    var items = picker.Items;
                    // A tap steps to the next item, wrapping to the first, where Android's picker
                    // opens a dialog to choose from; a typed value is an index or an item's text,
                    // with case ignored.
                    Control("Picker", picker.SelectedIndex >= 0 ? items[picker.SelectedIndex] : "", picker,
                        () => picker.SelectedIndex = items.Count == 0 ? -1 : (picker.SelectedIndex + 1) % items.Count, picker.IsEnabled,
                        value => picker.SelectedIndex = int.TryParse(value, out var index) ? index
                            : items.IndexOf(items.First(i => string.Equals(i, value, StringComparison.OrdinalIgnoreCase))),
                        picker.Title, $"\"{(picker.SelectedIndex >= 0 ? items[picker.SelectedIndex] : "")}\" [{string.Join(" | ", items)}]");
                    return;
                case DatePicker date:
                    // The date and time are typed and parsed with DateTime.Parse and
                    // TimeSpan.Parse; on Android, tapping these pickers opens a date or time
                    // dialog instead.
                    Control("DatePicker", date.Date.ToString(date.Format), date, null, date.IsEnabled, value => date.Date = DateTime.Parse(value));
                    return;
                case TimePicker time:
                    Control("TimePicker", DateTime.Today.Add(time.Time).ToString(time.Format), time, null, time.IsEnabled, value => time.Time = TimeSpan.Parse(value));
                    return;
                case Image picture:
                    image = FileName(picture.Source);
                    return;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                    {
                        spinning = true;
                        Line("(loading…)");
                    }
                    return;
                case WebView web:
                    Web(web);
                    return;
                case CarouselView carousel:
                    Carousel(carousel);
                    return;
                case ItemsView itemsView:
                    Items(itemsView);
                    return;
                case ListView list:
                    List(list);
                    return;
                case ViewCell viewCell:
                    Visit(viewCell.View);
                    return;
                case TextCell textCell:
                    Say(textCell.Text);
                    Say(textCell.Detail);
                    return;
                case RefreshView refresh:
                    spinning |= refresh.IsRefreshing;
                    Control("Refresh", "", refresh, () => refresh.IsRefreshing = true, refresh.IsEnabled,
                        shown: refresh.IsRefreshing ? "(refreshing)" : "(pull to refresh)");
                    break;
            }
            var count = lines.Count + targets.Count;
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                if (!(child is Page))
                    Visit(child);
            if (count == lines.Count + targets.Count)
                Say(TextOf(element));
        }

        static string TextOf(object element) =>
            element.GetType().GetProperties().FirstOrDefault(p => p.Name == "Text" && p.PropertyType == typeof(string))?.GetValue(element) as string;

        static string FileName(ImageSource source) =>
            source is FileImageSource file ? file.File : source is UriImageSource uri ? uri.Uri?.Segments.LastOrDefault() : null;

        // Header, footer or empty view of a list: a view, a template for an object, or a text.
        void Extra(object content, DataTemplate template, Element parent)
        {
            if (content == null && template == null)
                return;
            if (content is View view)
            {
                view.Parent = view.Parent ?? parent;
                Visit(view);
            }
            else if (template != null)
                Visit(Realize(parent, template, new List<object> { content ?? parent.BindingContext }, template)[0]);
            else
                Say(content.ToString());
        }

        // Item views made from the template, BindingContext the item and Parent the list, kept while
        // the item stays in the list.
        static List<View> Realize(Element list, DataTemplate template, List<object> items, object cache = null)
        {
            var old = realized.GetValue(cache ?? list, _ => new Dictionary<object, (DataTemplate, View)>());
            var now = new Dictionary<object, (DataTemplate, View)>();
            var views = new List<View>();
            foreach (var item in items)
            {
                var chosen = template is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : template;
                var key = item ?? list;
                if (!old.TryGetValue(key, out var entry) || entry.Item1 != chosen)
                {
                    var content = chosen?.CreateContent();
                    var view = content as View ?? (content as ViewCell)?.View ?? new Label { Text = item?.ToString() };
                    view.BindingContext = item;
                    view.Parent = list;
                    entry = (chosen, view);
                }
                now[key] = entry;
                views.Add(entry.Item2);
            }
            old.Clear();
            foreach (var pair in now)
                old[pair.Key] = pair.Value;
            return views;
        }

        static List<object> ItemsOf(ItemsView view) => view.ItemsSource?.Cast<object>().ToList() ?? new List<object>();

        void Items(ItemsView view)
        {
            var structured = view as StructuredItemsView;
            Extra(structured?.Header, structured?.HeaderTemplate, view);
            var items = ItemsOf(view);
            if (items.Count == 0)
                Extra(view.EmptyView, view.EmptyViewTemplate, view);
            var views = Realize(view, view.ItemTemplate, items);
            var selectable = view as SelectableItemsView;
            for (var i = 0; i < items.Count; i++)
            {
                var item = items[i];
                var itemView = views[i];
                if (selectable == null || selectable.SelectionMode == SelectionMode.None)
                    Nest(() => Visit(itemView));
                else if (itemView.IsVisible)
                {
                    var chosen = selectable.SelectionMode == SelectionMode.Single
                        ? Equals(selectable.SelectedItem, item) : selectable.SelectedItems.Contains(item);
                    Block(itemView, () => Select(selectable, item), view.IsEnabled, false, chosen ? "✓" : null);
                }
            }
            Extra(structured?.Footer, structured?.FooterTemplate, view);
        }

        static void Select(SelectableItemsView view, object item)
        {
            if (view.SelectionMode == SelectionMode.Single)
                view.SelectedItem = item;
            else if (!view.SelectedItems.Remove(item))
                view.SelectedItems.Add(item);
        }

        // Shows the current item only; a tap goes to the next one (as a swipe would).
        void Carousel(CarouselView carousel)
        {
            var items = ItemsOf(carousel);
            if (items.Count == 0)
            {
                Extra(carousel.EmptyView, carousel.EmptyViewTemplate, carousel);
                return;
            }
            var position = Math.Max(0, Math.Min(carousel.Position, items.Count - 1));
            if (!Equals(carousel.CurrentItem, items[position]))
                carousel.CurrentItem = items[position];
            void Go(int to)
            {
                carousel.Position = to;
                carousel.CurrentItem = items[to];
            }
            Control("Carousel", $"{position + 1}/{items.Count}", carousel, () => Go((position + 1) % items.Count), carousel.IsEnabled,
                value => Go(int.Parse(value)), shown: $"{position + 1}/{items.Count}");
            Visit(Realize(carousel, carousel.ItemTemplate, items)[position]);
        }

        void List(ListView list)
        {
            spinning |= list.IsRefreshing;
            var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            for (var i = 0; i < cells.Count; i++)
            {
                var cell = cells[i];
                var index = i;
                var chosen = list.SelectedItem != null && Equals(list.SelectedItem, cell.BindingContext);
                Block(cell, () => list.NotifyRowTapped(index, cell), cell.IsEnabled && list.IsEnabled, false, chosen ? "✓" : null);
            }
        }

        sealed class WebPage
        {
            public string Source, Url, Note;
            public List<(string Text, string Href)> Parts = new List<(string, string)>();
        }

        // The page's text lines and its links as targets; the page of a UrlWebViewSource is fetched
        // when it appears (only from a loopback address).
        void Web(WebView web)
        {
            var page = webPages.GetValue(web, _ => new WebPage());
            var source = web.Source is UrlWebViewSource url ? url.Url : (web.Source as HtmlWebViewSource)?.Html;
            if (source != page.Source)
            {
                page.Source = source;
                if (web.Source is HtmlWebViewSource html)
                {
                    page.Url = html.BaseUrl;
                    page.Parts = Parse(html.Html ?? "");
                }
                else if (source != null)
                {
                    page.Note = "loading";
                    HeadlessForms.Loop.Post(() => Open(web, page, source));
                }
            }
            Line($"WebView {page.Url ?? source}" + (page.Note == null ? "" : $" ({page.Note})"));
            foreach (var (text, href) in page.Parts)
            {
                if (href == null)
                    Say(text);
                else
                {
                    var address = Uri.TryCreate(Uri.TryCreate(page.Url, UriKind.Absolute, out var baseUri) ? baseUri : null, href, out var full)
                        ? full.AbsoluteUri : href;
                    Control("Link", text, web, () => Open(web, page, address), true);
                }
            }
        }

        // As the Android WebView client does: Navigating first (which may cancel), then the load and Navigated.
        static async void Open(WebView web, WebPage page, string url)
        {
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url);
            ((IWebViewController)web).SendNavigating(navigating);
            if (navigating.Cancel)
            {
                page.Note = page.Note == "loading" ? "cancelled" : page.Note;
                return;
            }
            page.Url = url;
            page.Parts = new List<(string, string)>();
            // Unlike Android's WebView, which loads any reachable address, this stub fetches only
            // pages on a loopback host whose scheme starts with http. Any other address leaves the
            // page empty with the note "not loaded" and returns before SendNavigated, so no
            // Navigated event follows.
            if (!(Uri.TryCreate(url, UriKind.Absolute, out var uri) && uri.IsLoopback && uri.Scheme.StartsWith("http")))
            {
                page.Note = "not loaded";
                return;
            }
            page.Note = "loading";
            var result = WebNavigationResult.Success;
            loads++;
            try
            {
                page.Parts = Parse(await http.GetStringAsync(uri));
                page.Note = null;
            }
            catch (Exception e)
            {
                result = WebNavigationResult.Failure;
                page.Note = e.Message;
            }
            finally
            {
                loads--;
            }
            ((IWebViewController)web).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url, result));
        }

        static List<(string, string)> Parse(string html)
        {
            const RegexOptions options = RegexOptions.Singleline | RegexOptions.IgnoreCase;
            var parts = new List<(string, string)>();
            void AddText(string fragment)
            {
                foreach (var line in Plain(fragment).Split('\n'))
                    if (line.Trim().Length > 0)
                        parts.Add((line.Trim(), null));
            }
            // Script, style and head blocks are dropped as text; nothing in them runs or styles
            // the page, unlike a real WebView, which renders CSS and can run the page's scripts.
            html = Regex.Replace(html, @"<(script|style|head)\b.*?</\1\s*>", "", options);
            var at = 0;
            foreach (Match link in Regex.Matches(html, @"<a\b[^>]*?href\s*=\s*[""']([^""']*)[""'][^>]*>(.*?)</a\s*>", options))
            {
                AddText(html.Substring(at, link.Index - at));
                var href = WebUtility.HtmlDecode(link.Groups[1].Value);
                var text = Plain(link.Groups[2].Value).Replace('\n', ' ').Trim();
                parts.Add((text.Length > 0 ? text : href, href));
                at = link.Index + link.Length;
            }
            AddText(html.Substring(at));
            return parts;
        }

        static string Plain(string html)
        {
            html = Regex.Replace(html, @"</?(br|p|div|tr|li|h\d|table|form)\b[^>]*>", "\n", RegexOptions.IgnoreCase);
            html = Regex.Replace(html, @"</t[dh]>", " ", RegexOptions.IgnoreCase);
            return Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", "")), @"[ \t\r]+", " ");
        }
    }
}

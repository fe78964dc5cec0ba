// Part of the stand-in for Forms' Android renderer: the phone's screen, as text. After each
// command, once the app is idle, it prints the top page: its title, then each visible element in
// order, with a number on each element that takes input. Commands (a target is a number or the
// text of a numbered element):
//   type T text | tap T | pick T item | back | menu | go T address | answer button | wait seconds | show | quit
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Android.Graphics.Drawables;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Plays the Android platform's part on a text console, with commands running on the UiLoop as
    /// the main thread. Show waits until the app is idle, raises Appearing and Disappearing, then
    /// prints the page tree and numbers each element that takes input. Pages are found the way the
    /// platform would show them: the top modal page, then down through navigation, menu and tab
    /// pages. Alerts and action sheets arrive over MessagingCenter, as on the platform, but they
    /// queue as prompts that block most commands until answered. Only Entry gets a renderer made
    /// through the registrar; every other element is read straight from its Forms properties.
    /// </summary>
    public class Screen
    {
        class Prompt
        {
            public string Text;
            public string[] Buttons;
            public Action<string> Answer;
        }

        class Target
        {
            public string Text;
            public Action<string> Act;
            public string Verb;
        }

        public static Screen Current { get; private set; }

        readonly TextWriter output;
        readonly List<Prompt> prompts = new List<Prompt>();
        readonly List<Target> targets = new List<Target>();
        readonly ConditionalWeakTable<Element, object> renderers = new ConditionalWeakTable<Element, object>();
        readonly ConditionalWeakTable<WebView, string> webPages = new ConditionalWeakTable<WebView, string>();
        List<Page> shownPages = new List<Page>();
        readonly HashSet<Element> walked = new HashSet<Element>();
        StringBuilder page;
        Application application;

        public Screen(TextWriter output)
        {
            this.output = output;
            Loop.Crashed = e => Notify("the app crashed: " + e);
            Current = this;
        }

        public UiLoop Loop { get; } = new UiLoop();

        /// <summary>The text of the page last printed.</summary>
        public string Text { get; private set; } = "";

        /// <summary>Called before each page is printed, so the device can report what changed.</summary>
        public Action Printing { get; set; }

        public void Notify(string notice)
        {
            output.WriteLine("[device] " + notice);
        }

        public void Load(Application application)
        {
            this.application = application;
            // Instead of a native dialog, each alert or action sheet is queued. Only the first in
            // the queue is printed and can be answered; the rest wait their turn.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (sender, args) =>
                prompts.Add(new Prompt
                {
                    Text = "[ALERT] " + args.Title + ": " + args.Message,
                    Buttons = new[] { args.Accept, args.Cancel }.Where(b => b != null).ToArray(),
                    Answer = b => args.SetResult(b == args.Accept)
                }));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (sender, args) =>
                prompts.Add(new Prompt
                {
                    Text = "[CHOOSE] " + args.Title,
                    Buttons = (args.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { args.Destruction, args.Cancel }).Where(b => b != null).ToArray(),
                    Answer = b => args.SetResult(b)
                }));
        }

        /// <summary>Runs one command, waits until the app is idle and returns the page printed.</summary>
        public string Do(string command)
        {
            command = command.Trim();
            int space = command.IndexOf(' ');
            string verb = space < 0 ? command : command.Substring(0, space);
            string rest = space < 0 ? "" : command.Substring(space + 1).Trim();
            try
            {
                if (prompts.Count > 0 && !new[] { "answer", "wait", "show", "" }.Contains(verb.ToLowerInvariant()))
                    throw new InvalidOperationException("an alert is showing: answer it first");
                switch (verb.ToLowerInvariant())
                {
                    case "":
                    case "show":
                        break;
                    case "tap":
                    case "type":
                    case "pick":
                    case "go":
                        (Target target, string value) = verb == "tap" ? (Find(rest, verb), null) : FindWithValue(rest, verb);
                        if (target.Verb != verb) throw new InvalidOperationException("that element takes '" + target.Verb + "', not '" + verb + "'");
                        Act(target, value);
                        break;
                    case "back":
                        Loop.Run(Back);
                        break;
                    case "menu":
                        var menu = VisiblePages().OfType<MasterDetailPage>().LastOrDefault() ?? throw new InvalidOperationException("this page has no menu");
                        Loop.Run(() => menu.IsPresented = true);
                        break;
                    case "answer":
                        Prompt prompt = prompts.FirstOrDefault() ?? throw new InvalidOperationException("no alert is showing");
                        string button = prompt.Buttons.FirstOrDefault(b => string.Equals(b, rest, StringComparison.OrdinalIgnoreCase))
                            ?? throw new InvalidOperationException("the alert has no button " + rest);
                        prompts.Remove(prompt);
                        Loop.Run(() => prompt.Answer(button));
                        break;
                    case "wait":
                        Loop.Wait(TimeSpan.FromSeconds(double.Parse(rest.Length == 0 ? "1" : rest, System.Globalization.CultureInfo.InvariantCulture)));
                        break;
                    default:
                        throw new InvalidOperationException("unknown command: " + verb);
                }
            }
            catch (Exception e)
            {
                output.WriteLine("?? " + e.Message);
            }
            return Show();
        }

        /// <summary>Acts on a target as the app's main thread; the screen's own refusals come back to the command.</summary>
        void Act(Target target, string value)
        {
            ScreenException refused = null;
            Loop.Run(() =>
            {
                try
                {
                    target.Act(value);
                }
                catch (ScreenException e)
                {
                    refused = e;
                }
            });
            if (refused != null) throw refused;
        }

        class ScreenException : InvalidOperationException
        {
            public ScreenException(string message) : base(message) { }
        }

        /// <summary>Reads commands until "quit" or the end of the input.</summary>
        public void Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null && line.Trim() != "quit")
                Do(line);
        }

        public string Show()
        {
            Loop.RunUntilIdle();
            Loop.Run(UpdateLifecycle);
            Printing?.Invoke();
            page = new StringBuilder();
            targets.Clear();
            walked.Clear();
            var pages = VisiblePages();
            Page top = pages.LastOrDefault();
            if (top != null)
            {
                Line(0, "=== " + string.Join(" / ", pages.Where(p => !string.IsNullOrEmpty(p.Title)).Select(p => p.Title).Distinct()) + " ===");
                foreach (Page p in pages)
                {
                    if (p is MasterDetailPage menu && !menu.IsPresented)
                        Line(0, "(menu: type 'menu' to open it)");
                    if (p is TabbedPage tabs)
                        foreach (Page tab in tabs.Children)
                            Numbered(0, "(tab) " + tab.Title + (tab == tabs.CurrentPage ? " *" : ""), _ => tabs.CurrentPage = tab);
                    foreach (ToolbarItem item in p.ToolbarItems)
                        Numbered(0, "(toolbar) " + item.Text, _ => ((IMenuItemController)item).Activate());
                }
                try
                {
                    Walk(Content(top), 0, false);
                }
                catch (Exception e)
                {
                    Line(0, "?? the screen could not show the page: " + e.Message);
                }
            }
            foreach (Prompt prompt in prompts.Take(1))
                Line(0, prompt.Text + "   [" + string.Join("] [", prompt.Buttons) + "]  (answer with 'answer BUTTON')");
            Text = page.ToString();
            output.Write(Text);
            output.Flush();
            return Text;
        }

        List<Page> VisiblePages()
        {
            var pages = new List<Page>();
            Page current = application?.MainPage;
            if (current == null) return pages;
            var modal = current.Navigation.ModalStack;
            if (modal.Count > 0) current = modal[modal.Count - 1];
            while (current != null)
            {
                current.IsPlatformEnabled = true;
                pages.Add(current);
                if (current is NavigationPage navigation) current = navigation.CurrentPage;
                else if (current is MasterDetailPage menu) current = menu.IsPresented ? menu.Master : menu.Detail;
                else if (current is TabbedPage tabs) current = tabs.CurrentPage;
                else current = null;
            }
            return pages;
        }

        static View Content(Page page) => (page as ContentPage)?.Content;

        void UpdateLifecycle()
        {
            var now = VisiblePages();
            foreach (Page gone in shownPages.Where(p => !now.Contains(p)).Reverse())
                gone.SendDisappearing();
            foreach (Page shown in now.Where(p => !shownPages.Contains(p)))
                shown.SendAppearing();
            shownPages = now;
        }

        void Back()
        {
            Page main = application.MainPage;
            var modal = main.Navigation.ModalStack;
            if (modal.Count > 0)
            {
                if (!modal[modal.Count - 1].SendBackButtonPressed())
                    main.Navigation.PopModalAsync();
                return;
            }
            var menu = VisiblePages().OfType<MasterDetailPage>().LastOrDefault();
            if (menu != null && menu.IsPresented)
            {
                menu.IsPresented = false;
                return;
            }
            // When the main page leaves back unhandled, Android's default handling would leave the
            // activity. Here only a notice is printed, and the pages stay as they were.
            if (!main.SendBackButtonPressed())
                Notify("the app went to the background");
        }

        void Line(int indent, string text) => page.Append(new string(' ', indent * 2)).AppendLine(text);

        void Numbered(int indent, string text, Action<string> act, string verb = "tap")
        {
            targets.Add(new Target { Text = text, Act = act, Verb = verb });
            Line(indent, "[" + targets.Count + "] " + text);
        }

        Target Find(string key, string verb)
        {
            if (int.TryParse(key, out int number) && number >= 1 && number <= targets.Count)
                return targets[number - 1];
            key = key.Trim('"');
            var candidates = targets.Where(t => t.Verb == verb).ToList();
            return candidates.FirstOrDefault(t => Label(t.Text).Equals(key, StringComparison.OrdinalIgnoreCase))
                ?? candidates.FirstOrDefault(t => Label(t.Text).StartsWith(key, StringComparison.OrdinalIgnoreCase))
                ?? candidates.FirstOrDefault(t => t.Text.Split(" | ").Any(part => part.Trim().Equals(key, StringComparison.OrdinalIgnoreCase)))
                ?? candidates.FirstOrDefault(t => t.Text.IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0)
                ?? throw new InvalidOperationException("nothing on the screen is " + key);
        }

        (Target, string) FindWithValue(string rest, string verb)
        {
            Match quoted = Regex.Match(rest, "^\"([^\"]*)\"\\s?(.*)$");
            if (quoted.Success) return (Find(quoted.Groups[1].Value, verb), quoted.Groups[2].Value);
            int space = rest.IndexOf(' ');
            return space < 0 ? (Find(rest, verb), "") : (Find(rest.Substring(0, space), verb), rest.Substring(space + 1));
        }

        static string Label(string text)
        {
            Match named = Regex.Match(text, "^\\w+ \"([^\"]*)\"");
            return named.Success ? named.Groups[1].Value.Trim() : Regex.Replace(text, "^\\([^)]*\\) ", "").Split(':')[0].Trim();
        }

        void Walk(Element element, int indent, bool onlyInput)
        {
            if (element == null || (element is VisualElement visual && !visual.IsVisible) || !walked.Add(element)) return;
            if (element is VisualElement ve) ve.IsPlatformEnabled = true;
            var tap = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            if (tap != null)
            {
                Numbered(indent, "(tap) " + string.Join(" | ", Texts(element)) + Colour(element), _ => tap.SendTapped((View)element));
                onlyInput = true;
            }
            switch (element)
            {
                case Label label:
                    if (!onlyInput && tap == null && !string.IsNullOrEmpty(TextOf(label) + Colour(label)))
                        Line(indent, (TextOf(label) + Colour(label)).Trim());
                    return;
                case Entry entry:
                    MakeRenderer(entry);
                    Numbered(indent, "Entry \"" + entry.Placeholder + "\": " + Masked(entry.Text, entry.IsPassword) + (entry.IsEnabled ? "" : " (locked)") + NativeLook(entry),
                        text => entry.Text = text, "type");
                    return;
                case Editor editor:
                    Numbered(indent, "Editor \"" + editor.Placeholder + "\": " + editor.Text + (editor.IsEnabled ? "" : " (locked)"), text => editor.Text = text, "type");
                    return;
                case Button button:
                    Numbered(indent, "Button \"" + button.Text + "\"" + Colour(button) + (button.IsEnabled ? "" : " (disabled)"), _ =>
                    {
                        // On a device a disabled button ignores a tap silently; here the tap is
                        // refused and the command reports an error.
                        if (!button.IsEnabled) throw new ScreenException("the button is disabled");
                        button.SendClicked();
                    });
                    return;
                case Picker picker:
                    Numbered(indent, "Picker \"" + picker.Title + "\": " + (picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "(none)")
                        + "   choices: " + string.Join(" | ", picker.Items) + (picker.IsEnabled ? "" : " (locked)"),
                        item => picker.SelectedIndex = Choose(picker.Items, item), "pick");
                    return;
                case ListView list:
                    WalkList(list, indent, onlyInput);
                    return;
                case CarouselView carousel:
                    WalkCarousel(carousel, indent);
                    return;
                case WebView web:
                    WalkWeb(web, indent);
                    return;
                case Map map:
                    WalkMap(map, indent);
                    return;
                case Image image:
                    if (!onlyInput && tap == null && image.Source != null) Line(indent, "Image: " + Describe(image.Source));
                    return;
                case ActivityIndicator spinner:
                    if (!onlyInput && spinner.IsRunning) Line(indent, "(loading...)");
                    return;
            }
            if (element is Layout || element is ContentPresenter)
                foreach (Element child in ((IElementController)element).LogicalChildren)
                    Walk(child, tap != null ? indent + 1 : indent, onlyInput);
        }

        void WalkList(ListView list, int indent, bool onlyInput)
        {
            if (list.Header is View header) Walk(header, indent, onlyInput);
            var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            int index = 0;
            foreach (Cell cell in cells.Cast<Cell>().ToList())
            {
                int row = index++;
                string text = cell is TextCell textCell ? string.Join(" | ", new[] { textCell.Text, textCell.Detail }.Where(t => !string.IsNullOrEmpty(t)))
                    : cell is ViewCell viewCell ? string.Join(" | ", Texts(viewCell.View)) + Colour(viewCell.View) : "";
                Numbered(indent, "(row) " + text, _ => list.NotifyRowTapped(row, cell));
                if (cell is ViewCell withView) Walk(withView.View, indent + 1, true);
            }
            if (list.Footer is View footer) Walk(footer, indent, onlyInput);
        }

        void WalkCarousel(CarouselView carousel, int indent)
        {
            var items = carousel.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            Numbered(indent, "Carousel: item " + (carousel.Position + 1) + " of " + items.Count + " (pick a number to move it)",
                item => carousel.Position = Choose(items.Select((_, i) => (i + 1).ToString()).ToList(), item), "pick");
            if (carousel.Position >= 0 && carousel.Position < items.Count && carousel.ItemTemplate != null)
            {
                var template = carousel.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(items[carousel.Position], carousel) : carousel.ItemTemplate;
                var view = (View)template.CreateContent();
                view.Parent = carousel;
                view.BindingContext = items[carousel.Position];
                Walk(view, indent + 1, false);
            }
        }

        void WalkWeb(WebView web, int indent)
        {
            string address = (web.Source as UrlWebViewSource)?.Url;
            Numbered(indent, "WebView: " + (address ?? (web.Source is HtmlWebViewSource ? "(page)" : "(blank)")) + "  (go to an address with 'go N ADDRESS')",
                to => Navigate(web, to), "go");
            if (address != null && !webPages.TryGetValue(web, out _))
                Navigate(web, address);
            string html = web.Source is HtmlWebViewSource source ? source.Html : webPages.TryGetValue(web, out string loaded) ? loaded : null;
            if (!string.IsNullOrWhiteSpace(html))
                foreach (string line in PageText(html))
                    Line(indent + 1, line);
        }

        /// <summary>Moves the WebView to an address as a browser would: Navigating, the load (following redirects), Navigated.</summary>
        void Navigate(WebView web, string address)
        {
            webPages.AddOrUpdate(web, "");
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = address }, address);
            web.SendNavigating(navigating);
            if (navigating.Cancel) return;
            string final = address;
            var result = WebNavigationResult.Success;
            // Only loopback addresses are fetched. Any other address is reported as a successful
            // navigation to an empty page, where a real WebView would load it.
            if (Uri.TryCreate(address, UriKind.Absolute, out Uri uri) && (uri.IsLoopback))
            {
                try
                {
                    using (var client = new HttpClient())
                    {
                        HttpResponseMessage response = client.GetAsync(uri).GetAwaiter().GetResult();
                        final = response.RequestMessage.RequestUri.ToString();
                        string type = response.Content.Headers.ContentType?.MediaType ?? "";
                        webPages.AddOrUpdate(web, type.StartsWith("text/") ? response.Content.ReadAsStringAsync().GetAwaiter().GetResult()
                            : "(" + type + ", " + response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult().Length + " bytes)");
                        if (!response.IsSuccessStatusCode) result = WebNavigationResult.Failure;
                    }
                }
                catch (HttpRequestException)
                {
                    result = WebNavigationResult.Failure;
                }
            }
            if (web.Source is UrlWebViewSource current && current.Url != final) web.Source = final;
            web.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = final }, final, result));
        }

        static IEnumerable<string> PageText(string html)
        {
            string text = Regex.Replace(html, "<(script|style)[^>]*>.*?</\\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<a [^>]*href=\"([^\"]*)\"[^>]*>", "[link $1] ", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<(br|/p|/div|/tr|/h\\d|/li|/table)[^>]*>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "</t[dh]>", " | ", RegexOptions.IgnoreCase);
            text = System.Net.WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]+>", ""));
            return text.Split('\n').Select(l => Regex.Replace(l, "\\s+", " ").Trim(' ', '|')).Where(l => l.Length > 0);
        }

        void WalkMap(Map map, int indent)
        {
            Line(indent, "Map (" + map.MapType + ")" + (map.VisibleRegion == null ? "" : " centred on " + map.VisibleRegion.Center
                + ", " + Math.Round(map.VisibleRegion.LatitudeDegrees * 111.32 / 2, 2) + " km across"));
            if (map.GetType().GetProperty("RouteCoordinates")?.GetValue(map) is IEnumerable route)
                Line(indent + 1, "route: " + string.Join(" -> ", route.Cast<object>()));
            foreach (Pin pin in map.Pins)
                Line(indent + 1, "pin: " + pin.Label + " at " + pin.Position);
        }

        void MakeRenderer(Element element)
        {
            if (renderers.TryGetValue(element, out _)) return;
            Type handler = Registrar.Registered.GetHandlerType(element.GetType());
            object renderer = handler == null ? new object() : Activator.CreateInstance(handler);
            renderers.Add(element, renderer);
            if (renderer is EntryRenderer entryRenderer) entryRenderer.SetElement((Entry)element);
        }

        string NativeLook(Element element)
        {
            renderers.TryGetValue(element, out object renderer);
            return (renderer as EntryRenderer)?.Control.Background is GradientDrawable look
                ? "  {fill " + look.FillColor + ", outline " + look.StrokeWidth + "px " + look.StrokeColor + "}" : "";
        }

        IEnumerable<string> Texts(Element element)
        {
            if (element == null || (element is VisualElement visual && !visual.IsVisible)) yield break;
            switch (element)
            {
                case Label label:
                    if (!string.IsNullOrEmpty(TextOf(label) + Colour(label))) yield return (TextOf(label) + Colour(label)).Trim();
                    yield break;
                case Image image:
                    if (image.Source != null) yield return "Image: " + Describe(image.Source);
                    yield break;
                case Button button:
                case Entry _:
                case Editor _:
                case Picker _:
                case ListView _:
                    yield break;
            }
            if (element is Layout || element is ContentPresenter)
                foreach (Element child in ((IElementController)element).LogicalChildren)
                    foreach (string text in Texts(child))
                        yield return text;
        }

        static string TextOf(Label label) => label.FormattedText?.ToString() ?? label.Text;

        static string Masked(string text, bool password) => password && text != null ? new string('*', text.Length) : text;

        static string Colour(Element element)
        {
            Color colour = (element as VisualElement)?.BackgroundColor ?? Color.Default;
            if (element is Frame frame && colour == Color.Default) colour = frame.BorderColor;
            return colour == Color.Default || colour.A == 0 || colour == Color.White ? "" : "  {" + colour.ToHex() + "}";
        }

        static string Describe(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file: return file.File;
                case UriImageSource uri: return uri.Uri?.ToString();
                case StreamImageSource _: return "(picture)";
                default: return source.ToString();
            }
        }

        static int Choose(IList<string> items, string item)
        {
            int index = items.IndexOf(items.FirstOrDefault(i => string.Equals(i, item, StringComparison.OrdinalIgnoreCase)));
            if (index < 0 && int.TryParse(item, out int number)) index = number - 1;
            if (index < 0 || index >= items.Count) throw new ScreenException("no choice " + item);
            return index;
        }
    }
}

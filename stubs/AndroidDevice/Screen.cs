// Stand-in for the phone's screen and touch: prints what the platform stand-in shows and acts on
// it the way a finger would. Elements are named by their x:Name or by the text they show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Syncfusion.SfCalendar.XForms;
using Syncfusion.SfChart.XForms;
using Syncfusion.XForms.ComboBox;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Shapes;
using Platform = Xamarin.Forms.Platform.Android.Platform;

namespace AndroidDevice
{
    class ScreenException : Exception
    {
        public ScreenException(string message) : base(message) { }
    }

    static class Screen
    {
        static IEnumerable<Element> Touchable() =>
            Platform.Popup != null ? Platform.ShownElements().SkipWhile(element => element != Platform.Popup) : Platform.ShownElements();

        static IEnumerable<Cell> Rows(ListView listView)
        {
            var rows = ((ITemplatedItemsView<Cell>)listView).TemplatedItems;
            for (int i = 0; i < rows.Count; i++)
                yield return rows[i];
        }

        static string TextOf(Element element)
        {
            switch (element)
            {
                case Label label: return label.Text ?? label.FormattedText?.ToString();
                case Button button: return button.Text;
                case TextCell cell: return cell.Text;
                case ViewCell cell: return string.Join(" ", new[] { cell.View }.Concat(Inside(cell.View)).OfType<Label>().Select(TextOf));
                default: return null;
            }
        }

        static IEnumerable<Element> Inside(Element element) =>
            ((IElementController)element).LogicalChildren.SelectMany(child => new[] { child }.Concat(Inside(child)));

        static T Find<T>(string key) where T : Element =>
            Touchable().OfType<T>().FirstOrDefault(element => element.StyleId == key || TextOf(element) == key)
            ?? throw new ScreenException($"no {typeof(T).Name} \"{key}\" on screen");

        public static void Dump()
        {
            Console.WriteLine("[screen] " + string.Join(" > ", Platform.ShownPages.Where(page => !(page is NavigationPage)).Select(page => page.GetType().Name)));
            var toolbar = Platform.ShownPages.SelectMany(page => page.ToolbarItems).ToList();
            if (toolbar.Count > 0)
                Console.WriteLine("  Toolbar: " + string.Join(" ", toolbar.Select(item => "\"" + item.Text + "\"")));
            foreach (var element in Platform.ShownElements())
            {
                var description = Describe(element);
                if (description != null)
                    Console.WriteLine("  " + (element == Platform.Popup ? "Popup " : "") + description);
            }
            Console.WriteLine("[end]");
        }

        static string Describe(Element element)
        {
            string name = string.IsNullOrEmpty(element.StyleId) ? "" : " " + element.StyleId;
            switch (element)
            {
                case Label label:
                    var text = TextOf(label);
                    return string.IsNullOrEmpty(text) ? null : $"Label{name}: \"{text}\"";
                case Entry entry:
                    var value = entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? new string('*', entry.Text.Length) : entry.Text;
                    return $"Entry{name}: \"{value}\" ({entry.Placeholder})";
                case SearchBar searchBar:
                    return $"SearchBar{name}: \"{searchBar.Text}\" ({searchBar.Placeholder})";
                case Button button:
                    return $"Button{name}: \"{button.Text}\"" + (button.IsEnabled ? "" : " [disabled]");
                case ImageButton imageButton:
                    return $"ImageButton{name}" + (imageButton.IsEnabled ? "" : " [disabled]");
                case Image image:
                    return $"Image{name}: {Picture(image.Source)}";
                case ListView listView:
                    return $"List{name}:" + string.Concat(Rows(listView).Select(row =>
                        "\n    Row: \"" + TextOf(row) + (row is TextCell cell && cell.Detail != null ? "\" \"" + cell.Detail : "") + "\""
                        + (row is ViewCell viewCell ? string.Concat(Inside(viewCell.View).OfType<Image>().Select(image => " " + Picture(image.Source))) : "")));
                case CarouselView carousel:
                    return $"Carousel{name}: page {carousel.Position + 1}";
                case AbsoluteLayout layout when layout.Children.Count > 0 && layout.Children.All(child => child is Ellipse):
                    return "Dots: " + string.Concat(layout.Children.Select(dot => dot.Opacity >= 0.9 ? "●" : dot.Opacity > 0.2 ? "○" : dot.Opacity > 0 ? "·" : " "));
                case SfChart chart:
                    return chart.ToString().Replace("\n", "\n    ");
                case SfCalendar calendar:
                    var range = calendar.SelectedRange as SelectionRange;
                    return $"Calendar{name}: {Day(calendar.MinDate)}..{Day(calendar.MaxDate)}, blackout [{string.Join(" ", (calendar.BlackoutDates ?? new List<DateTime>()).Select(Day))}], selected {(range == null ? "none" : Day(range.StartDate) + ".." + Day(range.EndDate))}";
                case SfComboBox comboBox:
                    var items = comboBox.ComboBoxSource?.Cast<object>().ToList() ?? new List<object>();
                    return $"ComboBox{name}: \"{(comboBox.SelectedIndex >= 0 ? items[comboBox.SelectedIndex] : "")}\" [{string.Join(", ", items)}]";
                case WebView webView:
                    return $"WebView{name}: {(webView.Source as UrlWebViewSource)?.Url}";
                default:
                    return null;
            }
        }

        static string Day(DateTime date) => date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

        /// <summary>
        /// The screen cannot show a picture: it is named by the app resource with the same bytes,
        /// else by the MD5 of its bytes.
        /// </summary>
        static string Picture(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file: return file.File;
                case IStreamImageSource stream:
                    var bytes = Bytes(System.Threading.Tasks.Task.Run(() => stream.GetStreamAsync()).Result);
                    var assembly = Application.Current.GetType().Assembly;
                    var resource = assembly.GetManifestResourceNames().FirstOrDefault(name => Bytes(assembly.GetManifestResourceStream(name)).SequenceEqual(bytes));
                    using (var md5 = MD5.Create())
                        return resource ?? "#" + BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", "").Substring(0, 8).ToLowerInvariant();
                default: return "none";
            }
        }

        static byte[] Bytes(Stream stream)
        {
            using (var bytes = new MemoryStream())
            {
                stream.CopyTo(bytes);
                return bytes.ToArray();
            }
        }

        public static void Tap(string key)
        {
            var toolbarItem = Platform.ShownPages.SelectMany(page => page.ToolbarItems).FirstOrDefault(item => item.Text == key);
            if (toolbarItem != null)
            {
                ((IMenuItemController)toolbarItem).Activate();
                return;
            }
            foreach (var listView in Touchable().OfType<ListView>())
            {
                var row = Rows(listView).Select((cell, index) => (cell, index)).FirstOrDefault(r => TextOf(r.cell) == key);
                if (row.cell is ViewCell viewCell)
                {
                    TapView(new[] { viewCell.View }.Concat(Inside(viewCell.View)).OfType<View>().First(view => view.GestureRecognizers.Count > 0));
                    return;
                }
                if (row.cell != null)
                {
                    listView.NotifyRowTapped(row.index, row.cell);
                    return;
                }
            }
            var span = Touchable().OfType<Label>().SelectMany(label => (label.FormattedText?.Spans ?? new List<Span>()).Select(s => (label, span: s)))
                .FirstOrDefault(s => s.span.Text == key && s.span.GestureRecognizers.Count > 0);
            if (span.span != null)
            {
                span.span.GestureRecognizers.OfType<TapGestureRecognizer>().ToList().ForEach(tap => tap.SendTapped(span.label));
                return;
            }
            var element = Find<VisualElement>(key);
            // A tap on a disabled element is reported as an error here, whereas on a device such a
            // tap is simply ignored.
            if (!element.IsEnabled)
                throw new ScreenException($"\"{key}\" is disabled");
            if (element is IButtonController button)
            {
                button.SendPressed();
                button.SendReleased();
                button.SendClicked();
                return;
            }
            for (Element target = element; target != null; target = target.Parent)
                if (target is View view && view.GestureRecognizers.Count > 0)
                {
                    TapView(view);
                    return;
                }
            throw new ScreenException($"\"{key}\" does nothing when tapped");
        }

        static void TapView(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList().ForEach(tap => tap.SendTapped(view));

        /// <summary>
        /// "type NAME TEXT" replaces the text of an entry or search bar.
        /// </summary>
        public static void Type(string argument)
        {
            var parts = argument.Split(new[] { ' ' }, 2);
            var element = Find<InputView>(parts[0]);
            // The whole new text is set in one step, so TextChanged is raised once, whereas typing
            // on a device changes the entry's text key by key.
            element.Text = parts.Length > 1 ? parts[1] : "";
        }

        /// <summary>
        /// "pick NAME ITEM" selects an item of a combo box.
        /// </summary>
        public static void Pick(string argument)
        {
            var parts = argument.Split(new[] { ' ' }, 2);
            var comboBox = Find<SfComboBox>(parts[0]);
            var index = comboBox.ComboBoxSource.IndexOf(parts.Length > 1 ? parts[1] : "");
            comboBox.SelectedIndex = index >= 0 ? index : throw new ScreenException($"no item \"{parts[1]}\"");
        }

        public static void SelectTab(string title)
        {
            var tabbedPage = Platform.ShownPages.OfType<TabbedPage>().LastOrDefault() ?? throw new ScreenException("no tabs on screen");
            tabbedPage.CurrentPage = tabbedPage.Children.FirstOrDefault(page => page.Title == title) ?? throw new ScreenException($"no tab \"{title}\"");
        }

        public static void Swipe(int step)
        {
            var carousel = Touchable().OfType<CarouselView>().FirstOrDefault() ?? throw new ScreenException("nothing to swipe");
            var count = carousel.ItemsSource?.Cast<object>().Count() ?? 0;
            carousel.Position = Math.Max(0, Math.Min(count - 1, carousel.Position + step));
        }

        public static void OpenMenu()
        {
            var flyoutPage = Platform.ShownPages.OfType<FlyoutPage>().FirstOrDefault() ?? throw new ScreenException("no menu on screen");
            flyoutPage.IsPresented = true;
        }

        public static void PullToRefresh()
        {
            var listView = Touchable().OfType<ListView>().FirstOrDefault(list => list.IsPullToRefreshEnabled) ?? throw new ScreenException("nothing to refresh");
            listView.SendRefreshing();
        }

        /// <summary>
        /// "range FIRST LAST" taps two days of the calendar on screen (yyyy-MM-dd); days outside its
        /// limits or blacked out cannot be tapped.
        /// </summary>
        public static void PickRange(string argument)
        {
            var calendar = Touchable().OfType<SfCalendar>().FirstOrDefault() ?? throw new ScreenException("no calendar on screen");
            var days = argument.Split(' ').Select(day => DateTime.ParseExact(day, "yyyy-MM-dd", CultureInfo.InvariantCulture)).ToList();
            foreach (var day in days)
                if (day < calendar.MinDate.Date || day > calendar.MaxDate.Date || (calendar.BlackoutDates?.Any(blackout => blackout.Date == day) ?? false))
                    throw new ScreenException($"{Day(day)} cannot be picked");
            calendar.SelectedRange = new SelectionRange { StartDate = days.Min(), EndDate = days.Max() };
        }

        public static void Browse(string url)
        {
            var webView = Touchable().OfType<WebView>().FirstOrDefault() ?? throw new ScreenException("no web page on screen");
            Platform.FollowLink(webView, url);
        }
    }
}

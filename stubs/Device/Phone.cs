// Stand-in for the hand-held: starts the app as Android does (MainApplication, then MainActivity),
// shows the top page as text and plays the user's taps, typing and the scanner's broadcasts.
// Every step runs on the main thread (Android.OS.Looper) until the app is idle.
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using CodeScanner;
using CodeScanner.Android;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Device
{
    public class Phone
    {
        private readonly List<(Element Element, object Row)> handles = new List<(Element, object)>();
        private readonly ConditionalWeakTable<ItemsView, List<object>> shownRows = new ConditionalWeakTable<ItemsView, List<object>>();
        private MainActivity activity;

        /// <summary>The scanner profile: the broadcast's action, category and extra key.</summary>
        public string ScanAction { get; set; } = "bc";
        public string ScanCategory { get; set; } = "cat";
        public string ScanExtra { get; set; } = "data";

        public void Start()
        {
            Looper.MainLooper.Run(() =>
            {
                new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer).OnCreate();
                activity = new MainActivity();
                activity.PerformCreate(null);
            });
            Looper.MainLooper.Run(() => activity.PerformResume());
        }

        /// <summary>The open modal page, else the navigation page's current page.</summary>
        public Page TopPage
        {
            get
            {
                var root = Microsoft.Maui.Controls.Application.Current.Windows[0].Page;
                var page = root.Navigation.ModalStack.LastOrDefault() ?? root;
                return page is NavigationPage navigation ? navigation.CurrentPage : page;
            }
        }

        /// <summary>Runs one command line and returns the screen that follows.</summary>
        public string Do(string line)
        {
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var command = words.Length > 0 ? words[0].ToLowerInvariant() : "";
            var rest = words.Length > 1 ? words[1] : "";
            // The target is looked up before the main thread runs the action, so a wrong command
            // is refused without touching the app.
            Looper.MainLooper.Run(Prepare(command, rest));
            return Screen();
        }

        private Action Prepare(string command, string rest)
        {
            switch (command)
            {
                case "":
                case "screen":
                    return () => { };
                case "tap":
                    var button = Find(rest).Element as Button ?? throw new ArgumentException(rest + " is not a button");
                    return button.SendClicked;
                case "type":
                    var (target, text) = Split(rest);
                    var input = Find(target).Element as InputView ?? throw new ArgumentException(target + " is not an entry");
                    // Typing replaces the whole Text in one assignment, so handlers see a single
                    // TextChanged and never Completed, unlike keys typed on a device.
                    return () => input.Text = text;
                case "check":
                case "uncheck":
                    var box = Find(rest).Element as CheckBox ?? throw new ArgumentException(rest + " is not a check box");
                    return () => box.IsChecked = command == "check";
                case "focus":
                case "unfocus":
                    var view = (IView)Find(rest).Element;
                    return () => view.IsFocused = command == "focus";
                case "select":
                    var row = Find(rest);
                    var list = row.Element as SelectableItemsView ?? throw new ArgumentException(rest + " is not a list row");
                    return () => list.SelectedItem = row.Row;
                case "swipe":
                    var last = rest.LastIndexOf(' ');
                    var (rowTarget, itemText) = last < 0 ? (rest, "") : (rest.Substring(0, last), rest.Substring(last + 1));
                    var swipeItem = SwipeItem(Find(rowTarget), itemText);
                    // Only the item's Command runs here and its Invoked event is never raised,
                    // whereas a swipe on a device raises the event as well.
                    return () => swipeItem.Command?.Execute(swipeItem.CommandParameter);
                case "scan":
                    return () => activity.SendBroadcast(new Intent(ScanAction).AddCategory(ScanCategory).PutExtra(ScanExtra, rest));
                case "answer":
                    var alert = AlertDialog.Open ?? throw new ArgumentException("No alert is open.");
                    // Any word other than the accept text, even a misspelt one, answers as cancel,
                    // where a device dialog offers only its two buttons.
                    return () => AlertDialog.Answer(string.Equals(rest, alert.Accept, StringComparison.OrdinalIgnoreCase));
                case "back":
                    var root = Microsoft.Maui.Controls.Application.Current.Windows[0].Page;
                    if (root.Navigation.ModalStack.Count > 0)
                    {
                        return () => root.Navigation.PopModalAsync();
                    }
                    // At the root page back does nothing here, whereas Android's back button at
                    // the root leaves the activity.
                    return () => { if (root.Navigation.NavigationStack.Count > 1) root.Navigation.PopAsync(); };
                default:
                    throw new ArgumentException("Unknown command: " + command);
            }
        }

        private static (string Target, string Text) Split(string rest)
        {
            var parts = rest.Split(' ', 2);
            return (parts[0], parts.Length > 1 ? parts[1] : "");
        }

        private static SwipeItem SwipeItem((Element Element, object Row) row, string itemText)
        {
            var view = row.Element is ItemsView items && row.Row != null ? RowView(items, row.Row) : throw new ArgumentException("Not a list row");
            return Descendants(view).OfType<SwipeView>().SelectMany(s => s.RightItems.Concat(s.LeftItems))
                .OfType<SwipeItem>().FirstOrDefault(i => string.Equals(i.Text, itemText, StringComparison.OrdinalIgnoreCase))
                ?? throw new ArgumentException("The row has no swipe item " + itemText);
        }

        /// <summary>An element by its handle number, else by the text it shows.</summary>
        private (Element Element, object Row) Find(string target)
        {
            Screen();
            target = target.Trim();
            if (int.TryParse(target, out int number) && number >= 1 && number <= handles.Count)
            {
                return handles[number - 1];
            }
            foreach (var handle in handles)
            {
                // A list row is addressed by any text that one of its labels shows.
                var shown = handle.Row != null && handle.Element is ItemsView items
                    ? Descendants(RowView(items, handle.Row)).Select(Describe).Where(t => t != null)
                    : new[] { Describe(handle.Element) };
                if (shown.Any(t => string.Equals(t, target, StringComparison.OrdinalIgnoreCase) || string.Equals(t, $"({target})", StringComparison.OrdinalIgnoreCase)))
                {
                    return handle;
                }
            }
            throw new ArgumentException("Nothing on the screen is " + target);
        }

        /// <summary>The top page as text, each element with its handle, and the open alert.</summary>
        public string Screen()
        {
            handles.Clear();
            var page = TopPage;
            var text = new StringBuilder();
            var titleView = NavigationPage.GetTitleView(page);
            text.AppendLine("=== " + (titleView == null ? page.Title : string.Join(" | ", Descendants(titleView).Select(Describe).Where(s => s != null))));
            if (titleView != null)
            {
                Add(text, titleView, 0, null);
            }
            if (page is ContentPage content && content.Content != null)
            {
                Add(text, content.Content, 0, null);
            }
            var alert = AlertDialog.Open;
            if (alert != null)
            {
                text.AppendLine($"*** ALERT {alert.Title}: {alert.Message}" + (alert.Accept != null ? $" [{alert.Accept}]" : "") + (alert.Cancel != null ? $" [{alert.Cancel}]" : ""));
            }
            return text.ToString();
        }

        private void Add(StringBuilder text, Element element, int depth, object row)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            var description = Describe(element);
            if (description != null)
            {
                handles.Add((element, row));
                text.AppendLine($"{new string(' ', depth * 2)}[{handles.Count}] {Kind(element)} {description}");
            }
            if (element is ItemsView items && items.ItemsSource != null)
            {
                foreach (var item in Rows(items))
                {
                    handles.Add((items, item));
                    var rowView = RowView(items, item);
                    text.AppendLine($"{new string(' ', depth * 2)}[{handles.Count}] row{ColorName(rowView.BackgroundColor)}");
                    // Buttons inside a row are left out, and row children get no handles, so they
                    // cannot be tapped here as they could be on a device. A row is reached only as
                    // a whole, through select and swipe.
                    foreach (var child in Descendants(rowView).Where(e => e is not Button))
                    {
                        var shown = Describe(child);
                        if (shown != null && (child is not VisualElement v || v.IsVisible))
                        {
                            text.AppendLine($"{new string(' ', depth * 2 + 4)}{Kind(child)} {shown}");
                        }
                    }
                }
                return;
            }
            foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>())
            {
                Add(text, child, depth + 1, row);
            }
        }

        /// <summary>
        /// The rows a list shows. As MAUI's Android handler does, a source without change
        /// notification is copied when it is first shown, and read again only once ItemsSource is
        /// set again.
        /// </summary>
        private IEnumerable Rows(ItemsView items)
        {
            if (items.ItemsSource is INotifyCollectionChanged)
            {
                return items.ItemsSource;
            }
            if (!shownRows.TryGetValue(items, out var rows))
            {
                rows = items.ItemsSource.Cast<object>().ToList();
                shownRows.AddOrUpdate(items, rows);
                items.PropertyChanged -= ItemsSourceSet;
                items.PropertyChanged += ItemsSourceSet;
            }
            return rows;
        }

        private void ItemsSourceSet(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ItemsView.ItemsSource))
            {
                shownRows.Remove((ItemsView)sender);
            }
        }

        private static View RowView(ItemsView items, object item)
        {
            var template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : items.ItemTemplate;
            var view = (View)template.CreateContent();
            view.BindingContext = item;
            view.Parent = items;
            return view;
        }

        private static IEnumerable<Element> Descendants(Element element)
        {
            yield return element;
            foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>())
            {
                foreach (var descendant in Descendants(child))
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>The name of a row's background colour, as its triggers set it.</summary>
        private static string ColorName(Color color) => color == null ? "" : " (" +
            (typeof(Colors).GetFields().FirstOrDefault(f => f.GetValue(null) is Color named && named.Equals(color))?.Name ?? color.ToArgbHex()) + ")";

        private static string Kind(Element element) => element.GetType().Name;

        private static string Describe(Element element) => element switch
        {
            Label label => label.Text ?? label.FormattedText?.ToString() ?? "",
            Entry entry => string.IsNullOrEmpty(entry.Text) ? $"({entry.Placeholder})" : entry.Text,
            Editor editor => string.IsNullOrEmpty(editor.Text) ? $"({editor.Placeholder})" : editor.Text,
            Button button => !string.IsNullOrEmpty(button.Text) ? button.Text : (button.ImageSource as FileImageSource)?.File,
            CheckBox box => box.IsChecked ? "[x]" : "[ ]",
            _ => null
        };
    }
}

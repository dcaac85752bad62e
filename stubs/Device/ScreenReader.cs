// Stand-in for the device's screen and its renderers: finds the page in front (top popup, else top modal page,
// else the main page's current page; a flyout page's detail, or its menu while presented), marks the shown pages
// as rendered, and reads the visible elements in layout order as numbered lines of text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Rg.Plugins.Popup.Services;
using SignaturePad.Forms;
using Xamarin.Forms;

namespace SysaRen.Device
{
    internal sealed class Screen
    {
        public string Text = "";
        public List<Item> Items = new List<Item>();
        public bool Busy;
    }

    /// <summary>One numbered element: a view, or a list row (its cell, list and index).</summary>
    internal sealed class Item
    {
        public int N;
        public Element Element;
        public ListView List;
        public int Row;
        public bool Disabled;
    }

    internal static class ScreenReader
    {
        /// <summary>The cells made for each list's items, kept while the item stays in the list.</summary>
        static readonly ConditionalWeakTable<ListView, Dictionary<object, Cell>> cells = new ConditionalWeakTable<ListView, Dictionary<object, Cell>>();

        static Page Root
        {
            get
            {
                var main = Application.Current?.MainPage;
                return main == null ? null : main.Navigation.ModalStack.LastOrDefault() ?? main;
            }
        }

        public static Page Top()
        {
            var page = (Page)PopupNavigation.Instance.PopupStack.LastOrDefault() ?? Root;
            while (true)
                switch (page)
                {
                    case FlyoutPage flyout:
                        page = flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                        break;
                    case IPageContainer<Page> container when container.CurrentPage != null:
                        page = container.CurrentPage;
                        break;
                    default:
                        return page;
                }
        }

        /// <summary>The flyout page whose menu a swipe opens on the current screen, if any.</summary>
        public static FlyoutPage Flyout()
        {
            var page = PopupNavigation.Instance.PopupStack.Count > 0 ? null : Root;
            while (page != null && !(page is FlyoutPage))
                page = (page as IPageContainer<Page>)?.CurrentPage;
            return (FlyoutPage)page;
        }

        /// <summary>What makes one screen another: the page in front, the open dialog, the menu shown or not.</summary>
        public static object[] Identity(object dialog) => new object[] { Top(), dialog, Flyout()?.IsPresented };

        /// <summary>The shown pages are rendered, as the platform's renderers mark them (pending alerts then come).</summary>
        public static void MarkShown()
        {
            var main = Application.Current?.MainPage;
            if (main == null) return;
            foreach (var page in new[] { main }.Concat(main.Navigation.ModalStack).Concat(PopupNavigation.Instance.PopupStack))
                Mark(page);
        }

        static void Mark(Page page)
        {
            if (page == null) return;
            if (!page.IsPlatformEnabled) page.IsPlatformEnabled = true;
            if (page is FlyoutPage flyout)
            {
                Mark(flyout.Flyout);
                Mark(flyout.Detail);
            }
            else if (page is IPageContainer<Page> container)
                Mark(container.CurrentPage);
        }

        public static Screen Read(string dialogLine)
        {
            var screen = new Screen();
            var text = new StringBuilder();
            var page = Top();
            if (page == null)
                text.Append("== (nothing on screen) ==\n");
            else
            {
                var name = page.GetType().Name;
                text.Append(string.IsNullOrEmpty(page.Title) ? $"== {name} ==\n" : $"== {Flat(page.Title)} · {name} ==\n");
                var reader = new Reader(screen, text);
                if (page.IsBusy)
                    reader.Add(page, 0, false, "busy", "");
                reader.Walk(page, 0, false);
            }
            if (dialogLine != null)
                text.Append(dialogLine).Append('\n');
            screen.Text = text.ToString();
            return screen;
        }

        public static IEnumerable<TapGestureRecognizer> Taps(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>();

        sealed class Reader
        {
            readonly Screen screen;
            readonly StringBuilder text;

            public Reader(Screen screen, StringBuilder text)
            {
                this.screen = screen;
                this.text = text;
            }

            public void Walk(Element e, int depth, bool disabled)
            {
                if (e is VisualElement visual)
                {
                    if (!visual.IsVisible) return;
                    disabled |= !visual.IsEnabled || visual.InputTransparent;
                }
                switch (e)
                {
                    case View view when !(view is Button) && !(view is ImageButton) && Taps(view).Any():
                        var parts = new List<string>();
                        var inner = new List<Element>();
                        Collect(view, parts, inner, true);
                        var summary = Join(parts);
                        Add(view, depth, disabled, "tap", summary.Length > 0 ? summary : $"({view.GetType().Name.ToLowerInvariant()})");
                        foreach (var i in inner) Walk(i, depth + 1, disabled);
                        return;
                    case Label label:
                        var labelText = LabelText(label);
                        if (!string.IsNullOrWhiteSpace(labelText)) Add(label, depth, disabled, "label", labelText);
                        return;
                    case InputView input:
                        var kind = input is Editor ? "editor" : input is SearchBar ? "search" : "entry";
                        var value = input.Text ?? "";
                        if (input is Entry entry && entry.IsPassword) value = new string('*', value.Length);
                        Add(input, depth, disabled, kind + Quoted(input.Placeholder), Flat(value));
                        return;
                    case Button button:
                        Add(button, depth, disabled, "button", string.IsNullOrEmpty(button.Text) ? "image " + ImageName(button.ImageSource) : Flat(button.Text));
                        return;
                    case ImageButton imageButton:
                        Add(imageButton, depth, disabled, "button", "image " + ImageName(imageButton.Source));
                        return;
                    case Picker picker:
                        var selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "(none)";
                        var choices = picker.Items.Count <= 8 ? "  {" + string.Join(" | ", picker.Items) + "}" : $"  {{{picker.Items.Count} items}}";
                        Add(picker, depth, disabled, "picker" + Quoted(picker.Title), selected + choices);
                        return;
                    case DatePicker datePicker:
                        Add(datePicker, depth, disabled, "date", datePicker.Date.ToString(datePicker.Format));
                        return;
                    case TimePicker timePicker:
                        Add(timePicker, depth, disabled, "time", DateTime.Today.Add(timePicker.Time).ToString(timePicker.Format));
                        return;
                    case CheckBox checkBox:
                        Add(checkBox, depth, disabled, "check", checkBox.IsChecked ? "[x]" : "[ ]");
                        return;
                    case Switch toggle:
                        Add(toggle, depth, disabled, "switch", toggle.IsToggled ? "[on]" : "[off]");
                        return;
                    case ActivityIndicator indicator:
                        if (indicator.IsRunning) Add(indicator, depth, false, "busy", "");
                        return;
                    case ProgressBar progress:
                        Add(progress, depth, false, "progress", $"{Math.Round(progress.Progress * 100)}%");
                        return;
                    case SignaturePadView pad:
                        Add(pad, depth, disabled, "signature", pad.IsBlank ? "(blank)" : $"{pad.Strokes.Count} stroke(s)");
                        return;
                    case ListView list:
                        Rows(list, depth, disabled);
                        return;
                    case Image _:
                    case BoxView _:
                        return;
                }
                // There is no scrolling or overlap here. Every visible child is read, including
                // those a real screen would bring into view only by scrolling and those clipped or
                // covered by another view. Only IsVisible decides what is left out.
                foreach (var child in Children(e))
                    Walk(child, depth, disabled);
            }

            void Rows(ListView list, int depth, bool disabled)
            {
                if (list.HeaderElement is View header) Walk(header, depth, disabled);
                var cache = cells.GetOrCreateValue(list);
                var kept = new Dictionary<object, Cell>(ReferenceEqualityComparer.Instance);
                var items = list.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
                // Every item becomes a row at once, while the platform's list makes cells only for
                // the rows in view. With IsGroupingEnabled, each group in ItemsSource is read as
                // one row bound to the group, not as a header followed by its items.
                for (var i = 0; i < items.Count; i++)
                {
                    var item = items[i];
                    if (item == null || !cache.TryGetValue(item, out var cell))
                        cell = CreateCell(list, item);
                    if (item != null) kept[item] = cell;
                    var parts = new List<string>();
                    var inner = new List<Element>();
                    if (cell is ViewCell viewCell && viewCell.View != null)
                    {
                        if (!viewCell.View.IsVisible) continue;
                        Collect(viewCell.View, parts, inner, true);
                    }
                    else if (cell is TextCell textCell)
                        parts.AddRange(new[] { textCell.Text, textCell.Detail });
                    var rowDisabled = disabled || !cell.IsEnabled;
                    Add(cell, depth, rowDisabled, "row", Join(parts), list, i);
                    foreach (var e in inner) Walk(e, depth + 1, rowDisabled);
                }
                cache.Clear();
                foreach (var pair in kept) cache[pair.Key] = pair.Value;
                if (list.FooterElement is View footer) Walk(footer, depth, disabled);
            }

            /// <summary>A cell for the item as the list's renderer makes one: from the item template (or selector), bound to the item.</summary>
            static Cell CreateCell(ListView list, object item)
            {
                var template = list.ItemTemplate;
                if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, list);
                var cell = template != null ? (Cell)template.CreateContent() : list.CreateDefaultCell(item);
                cell.BindingContext = item;
                cell.Parent = list;
                return cell;
            }

            /// <summary>The texts and pictures of a row or tappable view; the elements inside it that take touches are listed apart.</summary>
            static void Collect(Element e, List<string> parts, List<Element> inner, bool root)
            {
                if (e is VisualElement visual && !visual.IsVisible) return;
                if (!root && TakesTouches(e))
                {
                    inner.Add(e);
                    return;
                }
                switch (e)
                {
                    case Label label:
                        parts.Add(LabelText(label));
                        return;
                    case Image image:
                        var name = ImageName(image.Source);
                        if (name != null) parts.Add("image " + name);
                        return;
                }
                foreach (var child in Children(e))
                    Collect(child, parts, inner, false);
            }

            static bool TakesTouches(Element e) =>
                e is Button || e is ImageButton || e is InputView || e is Picker || e is DatePicker || e is TimePicker
                || e is CheckBox || e is Switch || e is ListView || e is SignaturePadView || e is ActivityIndicator
                || e is ProgressBar || (e is View view && Taps(view).Any());

            public void Add(Element e, int depth, bool disabled, string kind, string value, ListView list = null, int row = 0)
            {
                var item = new Item { N = screen.Items.Count + 1, Element = e, List = list, Row = row, Disabled = disabled };
                screen.Items.Add(item);
                if (kind == "busy") screen.Busy = true;
                text.Append(' ', depth * 2).Append($"[{item.N}] {kind}: {value}".TrimEnd());
                if (disabled && kind != "label") text.Append(" (disabled)");
                text.Append('\n');
            }
        }

        /// <summary>Logical children in layout order (a grid's by row, then column).</summary>
        static IEnumerable<Element> Children(Element e)
        {
            var children = ((IElementController)e).LogicalChildren;
            if (e is Grid)
                return children.Select((c, i) => (c, i)).OrderBy(x => Grid.GetRow(x.c)).ThenBy(x => Grid.GetColumn(x.c)).ThenBy(x => x.i).Select(x => x.c);
            return children;
        }

        static string LabelText(Label label)
        {
            var s = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(span => span.Text)) : label.Text;
            s = Flat(s ?? "");
            return label.TextTransform == TextTransform.Uppercase ? s.ToUpper() : label.TextTransform == TextTransform.Lowercase ? s.ToLower() : s;
        }

        static string ImageName(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file: return file.File;
                case UriImageSource uri: return uri.Uri?.ToString();
                case null: return null;
                default: return "(picture)";
            }
        }

        static string Quoted(string s) => string.IsNullOrEmpty(s) ? "" : $" \"{Flat(s)}\"";

        static string Join(IEnumerable<string> parts) => string.Join(" | ", parts.Where(p => !string.IsNullOrWhiteSpace(p)));

        static string Flat(string s) => (s ?? "").Replace("\r\n", " / ").Replace('\n', ' ').Replace('\r', ' ').Trim();
    }
}

// Stand-in for a device: the phone's screen, as text. It shows the top page (the modal stack first):
// the title, the toolbar items, and each visible label, entry, editor, picker, check box, button,
// tappable layout and list row, numbering what can be touched. List rows are built from the list's
// ItemTemplate (or template selector) with the row's item as binding context, as a platform list does.
// No app logic here.
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace MauiHost;

public enum ItemKind
{
    Button, Tap, Row, Toolbar, Entry, Editor, Search, Picker, Date, Time, Check, Switch, Radio, Stepper,
    Slider, Tab, Menu, LoadMore, Refresh
}

/// <summary>Something on the screen that can be touched: its number, what it is, its text as shown.</summary>
public sealed class ScreenItem
{
    internal ScreenItem(int number, ItemKind kind, object element, string text, object? rowItem, Element? list)
    {
        Number = number;
        Kind = kind;
        Element = element;
        Text = text;
        RowItem = rowItem;
        List = list;
    }

    public int Number { get; }
    public ItemKind Kind { get; }
    /// <summary>The element: a view, a ToolbarItem, a page (tabs), a list view (load more), a row's view.</summary>
    public object Element { get; }
    /// <summary>The item as printed, without its number.</summary>
    public string Text { get; internal set; }
    /// <summary>Rows: the row's item (its binding context).</summary>
    public object? RowItem { get; }
    /// <summary>Rows: the list the row belongs to.</summary>
    public Element? List { get; }

    public override string ToString() => $"[{Number}] {Text}";
}

/// <summary>Builds the text of the screen and the list of touchable items (on the UI thread).</summary>
sealed class Screen
{
    // Rows built for lists that have no platform to build them: per list, per item, the view and its template.
    readonly ConditionalWeakTable<Element, Dictionary<object, (DataTemplate? Template, Element View)>> rows = new();

    List<string> lines = [];
    List<ScreenItem> items = [];

    public (string Text, List<ScreenItem> Items) Render(Window? window)
    {
        lines = [];
        items = [];
        if (window?.Page is null)
        {
            lines.Add("(no page)");
            return (string.Join(Environment.NewLine, lines), items);
        }

        var modal = window.Navigation.ModalStack.LastOrDefault();
        RenderPage(modal ?? window.Page, modal is not null, null);
        return (string.Join(Environment.NewLine, lines), items);
    }

    /// <summary>The page the user sees: the top modal page, or the window's page, down through
    /// navigation, tabbed and flyout pages.</summary>
    public static Page? TopPage(Window? window)
    {
        if (window?.Page is null)
            return null;
        var page = window.Navigation.ModalStack.LastOrDefault() ?? window.Page;
        while (true)
        {
            var next = page switch
            {
                NavigationPage n => n.CurrentPage,
                TabbedPage t => t.CurrentPage,
                FlyoutPage f => f.Detail,
                Shell s => s.CurrentPage,
                _ => null
            };
            if (next is null || next == page)
                return page;
            page = next;
        }
    }

    void RenderPage(Page page, bool modal, NavigationPage? navigation)
    {
        switch (page)
        {
            case NavigationPage n when n.CurrentPage is not null:
                RenderPage(n.CurrentPage, modal, n);
                return;
            case TabbedPage t:
                var tabs = t.Children.Select(child =>
                {
                    var number = Add(ItemKind.Tab, child, (child.Title ?? child.GetType().Name) + (child == t.CurrentPage ? " (current)" : ""));
                    return $"[{number}] {items[^1].Text}";
                });
                lines.Add("tabs: " + string.Join("  ", tabs));
                if (t.CurrentPage is not null)
                    RenderPage(t.CurrentPage, modal, navigation);
                return;
            case FlyoutPage f:
                var menu = Add(ItemKind.Menu, f, f.IsPresented ? "menu (open)" : "menu");
                lines.Add($"[{menu}] {items[^1].Text}");
                if (f.IsPresented && f.Flyout is not null)
                {
                    RenderPage(f.Flyout, modal, null);
                    lines.Add("---");
                }
                if (f.Detail is not null)
                    RenderPage(f.Detail, modal, null);
                return;
            case Shell s when s.CurrentPage is not null:
                RenderPage(s.CurrentPage, modal, null);
                return;
        }

        var title = PageName(page);
        var marks = new List<string>();
        if (modal) marks.Add("modal");
        if (navigation is not null && navigation.Navigation.NavigationStack.Count > 1) marks.Add("back: " + PageName(navigation.Navigation.NavigationStack[^2]));
        if (page.IsBusy) marks.Add("busy");
        lines.Add($"=== {title} ===" + (marks.Count > 0 ? $"  ({string.Join(", ", marks)})" : ""));

        var toolbar = page.ToolbarItems.Concat(navigation?.ToolbarItems ?? []).ToList();
        if (toolbar.Count > 0)
        {
            var parts = toolbar.Select(t =>
            {
                var text = Caption(t.Text, t.IconImageSource, t.AutomationId, "toolbar item") + (t.IsEnabled ? "" : " (disabled)");
                return $"[{Add(ItemKind.Toolbar, t, text)}] {text}";
            });
            lines.Add("toolbar: " + string.Join("  ", parts));
        }

        foreach (var child in Children(page))
            Walk(child, 0, null, null);
    }

    /// <summary>The page's title; without one, its type (a popup's page: the popup's type).</summary>
    static string PageName(Page page) =>
        !string.IsNullOrEmpty(page.Title) ? page.Title
        : page.GetType().GetProperty("Popup")?.GetValue(page) is { } popup ? "popup " + popup.GetType().Name
        : page.GetType().Name;

    int Add(ItemKind kind, object element, string text, object? rowItem = null, Element? list = null)
    {
        var item = new ScreenItem(items.Count + 1, kind, element, text, rowItem, list);
        items.Add(item);
        return item.Number;
    }

    static string Pad(int indent) => new(' ', 2 + indent * 4);

    void Line(int indent, string text) => lines.Add(Pad(indent) + text);

    void Numbered(int indent, ItemKind kind, object element, string text)
    {
        var n = Add(kind, element, text);
        lines.Add($"{Pad(indent)[..Math.Max(0, Pad(indent).Length - 2)]}[{n}] {text}");
    }

    /// <summary>Visual children; views that only hold a Content (e.g. without handler) give that.</summary>
    static IEnumerable<Element> Children(Element element)
    {
        var children = (element as IVisualTreeElement)?.GetVisualChildren().OfType<Element>().ToList() ?? [];
        if (children.Count == 0 && element.GetType().GetProperty("Content", BindingFlags.Public | BindingFlags.Instance)?.GetValue(element) is Element content)
            children.Add(content);
        return children;
    }

    static bool Visible(Element element) => element is not VisualElement v || v.IsVisible;

    internal static TapGestureRecognizer? Tap(Element element) =>
        (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();

    static bool IsInput(Element e) => e is InputView or Picker or DatePicker or TimePicker or CheckBox or Switch
        or RadioButton or Button or ImageButton or Stepper or Slider;

    /// <summary>One element and what is inside it. <paramref name="fold"/> collects the texts of a tappable
    /// layout or a row (printed on its line); <paramref name="rowItems"/> marks a list's rows by their items.</summary>
    void Walk(Element element, int indent, List<string>? fold, SfRows? sfRows)
    {
        if (!Visible(element))
            return;

        if (sfRows is not null && element.BindingContext is { } bc && sfRows.Items.Contains(bc) && element != sfRows.List)
        {
            RenderRow(sfRows.List, bc, element, false, indent);
            return;
        }

        switch (element)
        {
            case ItemsView itemsView:
                RenderItemsView(itemsView, indent);
                return;
            case ListView listView:
                RenderListView(listView, indent);
                return;
            case View view when view.GetType().Name == "SfListView":
                RenderSfListView(view, indent, fold);
                return;
        }

        if (!IsInput(element) && Tap(element) is not null)
        {
            var at = lines.Count;
            lines.Add("");
            var n = Add(ItemKind.Tap, element, "");
            var texts = new List<string>();
            WalkInside(element, indent + 1, texts, sfRows);
            items[n - 1].Text = "tap: " + Join(texts, element);
            lines[at] = $"{Pad(indent)[..^2]}[{n}] {items[n - 1].Text}";
            return;
        }

        WalkInside(element, indent, fold, sfRows);
    }

    void WalkInside(Element element, int indent, List<string>? fold, SfRows? sfRows)
    {
        switch (element)
        {
            case Label label:
                var text = LabelText(label);
                if (string.IsNullOrEmpty(text))
                    return;
                if (fold is not null)
                    fold.Add(text.Replace("\n", " / ").Replace("\r", ""));
                else
                    foreach (var l in text.Split('\n'))
                        Line(indent, l.TrimEnd('\r'));
                return;
            case Image image:
                fold?.Add($"(image {ImageName(image.Source) ?? ""})".Replace(" )", ")"));
                return;
            case View camera when camera.GetType().GetMethod("ReportBarcode") is not null:
                var detecting = camera.GetType().GetProperty("BarCodeDetectionEnabled")?.GetValue(camera) is true;
                Line(indent, detecting ? "(camera: detecting barcodes; scan CODE)" : "(camera)");
                return;
            case ActivityIndicator busy:
                if (busy.IsRunning)
                    Line(indent, "(busy)");
                return;
            case Button button:
                Numbered(indent, ItemKind.Button, button, "button " + Caption(button.Text, button.ImageSource, button.AutomationId, "(button)") + Disabled(button));
                return;
            case ImageButton imageButton:
                Numbered(indent, ItemKind.Button, imageButton, "button " + Caption(null, imageButton.Source, imageButton.AutomationId, "(image button)") + Disabled(imageButton));
                return;
            case Entry entry:
                Numbered(indent, ItemKind.Entry, entry, $"entry{Quoted(entry.Placeholder)} = \"{(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}\"" + ReadOnly(entry));
                return;
            case Editor editor:
                Numbered(indent, ItemKind.Editor, editor, $"editor{Quoted(editor.Placeholder)} = \"{editor.Text?.Replace("\n", "\\n")}\"" + ReadOnly(editor));
                return;
            case SearchBar search:
                Numbered(indent, ItemKind.Search, search, $"search{Quoted(search.Placeholder)} = \"{search.Text}\"" + ReadOnly(search));
                return;
            case Picker picker:
                Numbered(indent, ItemKind.Picker, picker, PickerText(picker) + Disabled(picker));
                return;
            case DatePicker date:
                Numbered(indent, ItemKind.Date, date, $"date = {date.Date?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) ?? "(none)"}" + Disabled(date));
                return;
            case TimePicker time:
                Numbered(indent, ItemKind.Time, time, $"time = {time.Time?.ToString(@"hh\:mm", CultureInfo.InvariantCulture) ?? "(none)"}" + Disabled(time));
                return;
            case CheckBox check:
                Numbered(indent, ItemKind.Check, check, (check.IsChecked ? "check [x]" : "check [ ]") + Disabled(check));
                return;
            case Switch toggle:
                Numbered(indent, ItemKind.Switch, toggle, (toggle.IsToggled ? "switch [on]" : "switch [off]") + Disabled(toggle));
                return;
            case RadioButton radio:
                Numbered(indent, ItemKind.Radio, radio, (radio.IsChecked ? "radio (o) " : "radio ( ) ") + (radio.Content as string ?? radio.Value?.ToString()) + Disabled(radio));
                return;
            case Stepper stepper:
                Numbered(indent, ItemKind.Stepper, stepper, $"stepper = {stepper.Value.ToString(CultureInfo.InvariantCulture)}" + Disabled(stepper));
                return;
            case Slider slider:
                Numbered(indent, ItemKind.Slider, slider, $"slider = {slider.Value.ToString(CultureInfo.InvariantCulture)}" + Disabled(slider));
                return;
            case RefreshView refresh when refresh.IsEnabled && refresh.Command is not null:
                Numbered(indent, ItemKind.Refresh, refresh, refresh.IsRefreshing ? "pull to refresh (refreshing)" : "pull to refresh");
                break;
        }

        foreach (var child in Children(element))
            Walk(child, indent, fold, sfRows);
    }

    // Lists ---------------------------------------------------------------------------------------

    void RenderItemsView(ItemsView list, int indent)
    {
        if (list is StructuredItemsView structured)
            RenderHeader(list, structured.Header, structured.HeaderTemplate, indent);

        var grouped = list is GroupableItemsView { IsGrouped: true } groupable ? groupable : null;
        var source = (list.ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? [];
        var selectable = list is SelectableItemsView { SelectionMode: not SelectionMode.None };
        var any = false;
        foreach (var item in source)
        {
            if (grouped is not null && item is IEnumerable group and not string)
            {
                if (grouped.GroupHeaderTemplate is not null)
                    RenderTemplated(list, item, grouped.GroupHeaderTemplate, false, indent, "group");
                foreach (var inner in group)
                {
                    RenderTemplated(list, inner, list.ItemTemplate, selectable, indent, "row");
                    any = true;
                }
                if (grouped.GroupFooterTemplate is not null)
                    RenderTemplated(list, item, grouped.GroupFooterTemplate, false, indent, "group");
                continue;
            }
            RenderTemplated(list, item, list.ItemTemplate, selectable, indent, "row");
            any = true;
        }

        if (!any)
        {
            switch (list.EmptyView)
            {
                case string empty:
                    Line(indent, empty);
                    break;
                case View view:
                    Walk(view, indent, null, null);
                    break;
                default:
                    if (list.EmptyViewTemplate?.CreateContent() is View templated)
                    {
                        templated.BindingContext = list.EmptyView ?? list.BindingContext;
                        templated.Parent = list;
                        Walk(templated, indent, null, null);
                    }
                    else
                        Line(indent, "(empty list)");
                    break;
            }
        }

        if (list is StructuredItemsView withFooter)
            RenderHeader(list, withFooter.Footer, withFooter.FooterTemplate, indent);
    }

    void RenderHeader(Element list, object? content, DataTemplate? template, int indent)
    {
        switch (content)
        {
            case null when template is null:
                return;
            case View view:
                Walk(view, indent, null, null);
                return;
            case string text when template is null:
                Line(indent, text);
                return;
        }
        if (Row(list, content ?? list.BindingContext ?? "", template) is { } built)
            Walk(built, indent, null, null);
    }

    /// <summary>A row of a list, made from the template with the item as binding context (kept while the
    /// item stays in the list, so a tap reaches the same views that were shown).</summary>
    Element? Row(Element list, object item, DataTemplate? template)
    {
        if (template is DataTemplateSelector selector)
            template = selector.SelectTemplate(item, list);
        if (template is null)
            return null;
        var cache = rows.GetOrCreateValue(list);
        if (cache.TryGetValue(item, out var cached) && cached.Template == template)
            return cached.View;
        var content = template.CreateContent();
        if (content is not Element view)
            return null;
        view.BindingContext = item;
        view.Parent = list;
        // Every item gets its own view, which is kept and never reused for another item. All rows
        // are built, including ones that would be off-screen. A platform list instead recycles row
        // views as it scrolls.
        cache[item] = (template, view);
        return view;
    }

    void RenderTemplated(Element list, object item, DataTemplate? template, bool selectable, int indent, string kind)
    {
        var view = Row(list, item, template);
        if (view is null)
        {
            var text = item?.ToString() ?? "";
            if (selectable)
                Numbered(indent, ItemKind.Row, list, $"{kind}{Selected(list, item)}: {text}", item, list);
            else
                Line(indent, $"- {text}");
            return;
        }
        RenderRow(list, item, view, selectable && kind == "row", indent, kind);
    }

    void Numbered(int indent, ItemKind kind, object element, string text, object? rowItem, Element? list)
    {
        var n = Add(kind, element, text, rowItem, list);
        lines.Add($"{Pad(indent)[..^2]}[{n}] {text}");
    }

    /// <summary>A row: its texts on one line; numbered when a tap does something (a tap gesture on the
    /// row, or a list that selects); touchable views inside it get their own numbered lines below.</summary>
    void RenderRow(Element list, object item, Element view, bool selectable, int indent, string kind = "row")
    {
        if (!Visible(view))
            return;
        if (view is ViewCell cell)
            view = cell.View;
        var at = lines.Count;
        lines.Add("");
        var touchable = selectable || Tap(view) is not null;
        var n = touchable ? Add(ItemKind.Row, view, "", item, list) : 0;
        var texts = new List<string>();
        if (view is TextCell textCell)
            texts.AddRange(new[] { textCell.Text, textCell.Detail }.Where(t => !string.IsNullOrEmpty(t))!);
        else
            WalkInside(view, indent + 1, texts, null);
        var text = $"{kind}{Selected(list, item)}: {Join(texts, view)}";
        if (touchable)
        {
            items[n - 1].Text = text;
            lines[at] = $"{Pad(indent)[..^2]}[{n}] {text}";
        }
        else
            lines[at] = $"{Pad(indent)}- {text}";
    }

    static string Selected(Element list, object? item) => list switch
    {
        SelectableItemsView { SelectionMode: SelectionMode.Single } s when Equals(s.SelectedItem, item) => " (selected)",
        SelectableItemsView { SelectionMode: SelectionMode.Multiple } m when m.SelectedItems?.Contains(item) == true => " (selected)",
        ListView l when item is not null && Equals(l.SelectedItem, item) => " (selected)",
        _ => ""
    };

    void RenderListView(ListView list, int indent)
    {
        if (list.Header is View header)
            Walk(header, indent, null, null);
        if (list.IsPullToRefreshEnabled && list.RefreshCommand is not null)
            Numbered(indent, ItemKind.Refresh, list, list.IsRefreshing ? "pull to refresh (refreshing)" : "pull to refresh");
        var source = (list.ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? [];
        foreach (var item in source)
        {
            var view = Row(list, item, list.ItemTemplate);
            if (view is null)
                Numbered(indent, ItemKind.Row, list, $"row{Selected(list, item)}: {item}", item, list);
            else
                RenderRow(list, item, view, true, indent);
        }
        if (source.Count == 0)
            Line(indent, "(empty list)");
        if (list.Footer is View footer)
            Walk(footer, indent, null, null);
    }

    /// <summary>The Syncfusion list stand-in builds its own rows; they are found by their items
    /// (DataSource.DisplayItems). Pull to refresh and load more are touchable when the list offers them.</summary>
    void RenderSfListView(View list, int indent, List<string>? fold)
    {
        var type = list.GetType();
        var dataSource = type.GetProperty("DataSource")?.GetValue(list);
        var shown = dataSource?.GetType().GetProperty("DisplayItems")?.GetValue(dataSource) as IEnumerable;
        var set = new HashSet<object>((shown?.Cast<object>() ?? []).Where(i => i is not null), ReferenceEqualityComparer.Instance);

        if (type.GetProperty("IsPullToRefreshEnabled")?.GetValue(list) is true && type.GetProperty("RefreshCommand")?.GetValue(list) is not null)
            Numbered(indent, ItemKind.Refresh, list, type.GetProperty("IsRefreshing")?.GetValue(list) is true ? "pull to refresh (refreshing)" : "pull to refresh");

        foreach (var child in Children(list))
            Walk(child, indent, fold, new SfRows(list, set));

        if (set.Count == 0)
            Line(indent, "(empty list)");
        if (type.GetProperty("LoadMoreOption")?.GetValue(list) is { } option && option.ToString() != "None")
            Numbered(indent, ItemKind.LoadMore, list, "load more");
    }

    sealed record SfRows(Element List, HashSet<object> Items);

    // Texts ---------------------------------------------------------------------------------------

    static string LabelText(Label label)
    {
        if (label.FormattedText is { } formatted && formatted.Spans.Count > 0)
            return string.Concat(formatted.Spans.Select(s => s.Text));
        return label.Text ?? "";
    }

    static string PickerText(Picker picker)
    {
        var choices = picker.Items;
        var selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < choices.Count ? choices[picker.SelectedIndex] : "(none)";
        var shown = choices.Take(15).Select((c, i) => $"{i}:{c}");
        var more = choices.Count > 15 ? $" ... ({choices.Count} in all)" : "";
        return $"picker{Quoted(picker.Title)} = {selected}  {{{string.Join(" ", shown)}{more}}}";
    }

    static string Quoted(string? text) => string.IsNullOrEmpty(text) ? "" : $" \"{text}\"";

    static string Disabled(VisualElement element) => element.IsEnabled ? "" : " (disabled)";

    static string ReadOnly(InputView input) => !input.IsEnabled ? " (disabled)" : input.IsReadOnly ? " (read-only)" : "";

    static string Join(List<string> texts, Element element) =>
        texts.Count > 0 ? string.Join(" | ", texts) : (element as VisualElement)?.AutomationId ?? "";

    static string Caption(string? text, ImageSource? image, string? automationId, string fallback) =>
        !string.IsNullOrEmpty(text) ? text
        : ImageName(image) is { } name ? $"(image {name})"
        : !string.IsNullOrEmpty(automationId) ? automationId
        : fallback;

    static string? ImageName(ImageSource? source) => source switch
    {
        FileImageSource file => file.File,
        FontImageSource font => "icon " + font.Glyph,
        UriImageSource uri => uri.Uri?.ToString(),
        null => null,
        _ => source.GetType().Name
    };
}

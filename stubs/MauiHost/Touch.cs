// Stand-in for a device: the user's finger and keyboard. A tap, typed text or a picked choice reaches
// the view the way the platform's handler would pass it on (clicked, tapped, selected, completed).
// Runs on the UI thread. No app logic here.
using System.Collections;
using System.Globalization;
using System.Reflection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace MauiHost;

static class Touch
{
    static readonly MethodInfo sendTapped = typeof(TapGestureRecognizer)
        .GetMethod("SendTapped", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)!;

    static void Enabled(object element, ScreenItem item)
    {
        // A disabled element makes the action fail here with a HostException, whereas on a device
        // a tap or keystroke on a disabled control is simply ignored and nothing is reported.
        if (element is VisualElement { IsEnabled: false })
            throw new HostException($"[{item.Number}] is disabled.");
    }

    public static void Tap(ScreenItem item)
    {
        switch (item.Kind)
        {
            case ItemKind.Button:
                Enabled(item.Element, item);
                var button = (IButtonController)item.Element;
                button.SendPressed();
                button.SendReleased();
                button.SendClicked();
                return;
            case ItemKind.Tap:
                Enabled(item.Element, item);
                Gesture((View)item.Element);
                return;
            case ItemKind.Row:
                TapRow(item);
                return;
            case ItemKind.Toolbar:
                var toolbarItem = (ToolbarItem)item.Element;
                if (!toolbarItem.IsEnabled)
                    throw new HostException($"[{item.Number}] is disabled.");
                ((IMenuItemController)toolbarItem).Activate();
                return;
            case ItemKind.Check:
                Enabled(item.Element, item);
                ((CheckBox)item.Element).IsChecked = !((CheckBox)item.Element).IsChecked;
                return;
            case ItemKind.Switch:
                Enabled(item.Element, item);
                ((Switch)item.Element).IsToggled = !((Switch)item.Element).IsToggled;
                return;
            case ItemKind.Radio:
                Enabled(item.Element, item);
                ((RadioButton)item.Element).IsChecked = true;
                return;
            case ItemKind.Tab:
                var tab = (Page)item.Element;
                ((TabbedPage)tab.Parent).CurrentPage = tab;
                return;
            case ItemKind.Menu:
                var flyout = (FlyoutPage)item.Element;
                flyout.IsPresented = !flyout.IsPresented;
                return;
            case ItemKind.LoadMore:
                if (item.Element.GetType().GetMethod("LoadMore", System.Type.EmptyTypes)?.Invoke(item.Element, null) is false)
                    throw new HostException("The list loads no more now.");
                return;
            case ItemKind.Refresh:
                switch (item.Element)
                {
                    case RefreshView refresh:
                        refresh.IsRefreshing = true;
                        return;
                    case ListView list:
                        list.BeginRefresh();
                        return;
                    default:
                        item.Element.GetType().GetMethod("PullToRefresh", System.Type.EmptyTypes)?.Invoke(item.Element, null);
                        return;
                }
            default:
                // Inputs: a tap gesture on them runs; otherwise they are used with type/pick.
                if (item.Element is View view && Screen.Tap(view) is not null)
                {
                    Gesture(view);
                    return;
                }
                throw new HostException(item.Kind is ItemKind.Picker
                    ? $"[{item.Number}] is a picker: pick {item.Number} K."
                    : $"[{item.Number}] takes text: type {item.Number} TEXT.");
        }
    }

    static void Gesture(View view)
    {
        var gesture = Screen.Tap(view)!;
        sendTapped.Invoke(gesture, [view, null]);
    }

    /// <summary>A row: its own tap gesture, else the list's selection (and ListView's ItemTapped).</summary>
    static void TapRow(ScreenItem item)
    {
        if (item.Element is View view && Screen.Tap(view) is not null)
        {
            Gesture(view);
            return;
        }
        switch (item.List)
        {
            case SelectableItemsView { SelectionMode: SelectionMode.Single } single:
                single.SelectedItem = item.RowItem;
                return;
            case SelectableItemsView { SelectionMode: SelectionMode.Multiple } multiple:
                var selected = multiple.SelectedItems?.ToList() ?? [];
                if (!selected.Remove(item.RowItem!))
                    selected.Add(item.RowItem!);
                multiple.SelectedItems = selected;
                return;
            case ListView list:
                var index = (list.ItemsSource as IEnumerable)?.Cast<object>().ToList().IndexOf(item.RowItem!) ?? -1;
                list.NotifyRowTapped(index, (item.Element as View)?.Parent as Cell);
                return;
            default:
                throw new HostException($"Row [{item.Number}] does nothing when tapped.");
        }
    }

    public static void Type(ScreenItem item, string text)
    {
        if (item.Element is VisualElement { IsEnabled: false })
            throw new HostException($"[{item.Number}] is disabled.");
        switch (item.Element)
        {
            // A read-only Entry, Editor or SearchBar also makes typing fail here with a
            // HostException, whereas on a device the text is just left unchanged.
            case InputView { IsReadOnly: true }:
                throw new HostException($"[{item.Number}] is read-only.");
            case Entry entry:
                Focus(entry, true);
                entry.Text = text;
                entry.SendCompleted();
                Focus(entry, false);
                return;
            case Editor editor:
                Focus(editor, true);
                editor.Text = text.Replace("\\n", "\n");
                Focus(editor, false);
                editor.SendCompleted();
                return;
            case SearchBar search:
                Focus(search, true);
                search.Text = text;
                search.OnSearchButtonPressed();
                Focus(search, false);
                return;
            case DatePicker date:
                date.Date = string.IsNullOrWhiteSpace(text) ? null : DateTime.Parse(text, CultureInfo.InvariantCulture);
                return;
            case TimePicker time:
                time.Time = string.IsNullOrWhiteSpace(text) ? null : TimeSpan.Parse(text, CultureInfo.InvariantCulture);
                return;
            case Stepper stepper:
                stepper.Value = double.Parse(text, CultureInfo.InvariantCulture);
                return;
            case Slider slider:
                slider.Value = double.Parse(text, CultureInfo.InvariantCulture);
                return;
            default:
                throw new HostException($"[{item.Number}] takes no text.");
        }
    }

    /// <summary>Focus as the platform reports it (raises Focused / Unfocused).</summary>
    static void Focus(VisualElement element, bool focused) => ((IView)element).IsFocused = focused;

    public static void Pick(ScreenItem item, string choice)
    {
        if (item.Element is not Picker picker)
            throw new HostException($"[{item.Number}] is not a picker.");
        if (!picker.IsEnabled)
            throw new HostException($"[{item.Number}] is disabled.");
        var choices = picker.Items;
        var index = int.TryParse(choice.Trim(), out var k) ? k
            : choices.ToList().FindIndex(c => string.Equals(c, choice.Trim(), StringComparison.OrdinalIgnoreCase));
        if (index < 0)
            index = choices.ToList().FindIndex(c => c.Contains(choice.Trim(), StringComparison.OrdinalIgnoreCase));
        if (index < 0 || index >= choices.Count)
            throw new HostException($"Picker [{item.Number}] has no choice \"{choice}\" (0..{choices.Count - 1}).");
        picker.SelectedIndex = index;
    }
}

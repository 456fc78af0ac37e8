// Stand-in for the picker popup of Maui.NullableDateTimePicker: a modal page with the date as text and
// OK / Clear / Cancel. A host sets DateEntry.Text and calls PressAsync (or SendClicked on a button).
using System.Globalization;
using Microsoft.Maui.Controls;

namespace Maui.NullableDateTimePicker;

public class NullableDateTimePickerPage : ContentPage
{
    private readonly INullableDateTimePickerOptions options;
    private readonly INavigation navigation;
    private readonly TaskCompletionSource<PopupResult?> result = new();
    private readonly Label message = new();

    internal NullableDateTimePickerPage(INullableDateTimePickerOptions options, INavigation navigation)
    {
        this.options = options;
        this.navigation = navigation;

        DateEntry = new Entry
        {
            Placeholder = NullableDateTimePicker.Format,
            Text = options.SelectedDateTime?.ToString(NullableDateTimePicker.Format, CultureInfo.InvariantCulture) ?? ""
        };
        DateEntry.TextChanged += (_, _) => ShowWeek();
        ShowWeek();

        var ok = new Button { Text = "OK" };
        ok.Clicked += async (_, _) => await PressAsync(PopupButtons.Ok);
        var clear = new Button { Text = "Clear" };
        clear.Clicked += async (_, _) => await PressAsync(PopupButtons.Clear);
        var cancel = new Button { Text = "Cancel" };
        cancel.Clicked += async (_, _) => await PressAsync(PopupButtons.Cancel);

        Content = new VerticalStackLayout
        {
            Padding = 10,
            Spacing = 6,
            Children = { DateEntry, message, new HorizontalStackLayout { Spacing = 6, Children = { ok, clear, cancel } } }
        };
    }

    /// <summary>The date being picked, as text in the format yyyy-MM-dd HH:mm (or the current culture's).</summary>
    public Entry DateEntry { get; }

    internal Task<PopupResult?> Result => result.Task;

    /// <summary>Closes the picker as if <paramref name="button"/> was pressed. OK with text that is not a
    /// date keeps the picker open and returns false.</summary>
    public async Task<bool> PressAsync(PopupButtons button)
    {
        DateTime? value = options.SelectedDateTime;
        if (button == PopupButtons.Clear)
            value = null;
        else if (button == PopupButtons.Ok)
        {
            if (string.IsNullOrWhiteSpace(DateEntry.Text))
                value = null;
            else if (NullableDateTimePicker.TryParse(DateEntry.Text, out var parsed))
                value = parsed;
            else
            {
                message.Text = $"Not a date: {DateEntry.Text}";
                return false;
            }
        }

        if (result.Task.IsCompleted)
            return false;
        if (navigation.ModalStack.LastOrDefault() == this)
            await navigation.PopModalAsync(false);
        result.TrySetResult(new PopupResult { ButtonResult = button, SelectedDateTime = value });
        return true;
    }

    private void ShowWeek()
    {
        message.Text = options.ShowWeekNumbers && NullableDateTimePicker.TryParse(DateEntry.Text ?? "", out var date)
            ? $"Week {ISOWeek.GetWeekOfYear(date)}"
            : "";
    }
}

// Stand-in for Maui.NullableDateTimePicker's NullableDateTimePicker view, its OpenAsync picker and
// ConfigureNullableDateTimePicker. The view is an Entry: a date typed into it sets SelectedDateTime,
// an empty text clears it.
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

namespace Maui.NullableDateTimePicker;

public class NullableDateTimePicker : ContentView
{
    internal const string Format = "yyyy-MM-dd HH:mm";

    public static readonly BindableProperty SelectedDateTimeProperty = BindableProperty.Create(
        nameof(SelectedDateTime), typeof(DateTime?), typeof(NullableDateTimePicker), null, BindingMode.TwoWay,
        propertyChanged: (b, _, value) => ((NullableDateTimePicker)b).ShowValue((DateTime?)value));

    /// <summary>The same property as SelectedDateTimeProperty, under the name code binds with.</summary>
    public static readonly BindableProperty NullableDateTimeProperty = SelectedDateTimeProperty;

    private readonly Entry entry = new() { Placeholder = Format };
    private bool showing;

    public NullableDateTimePicker()
    {
        entry.TextChanged += (_, e) =>
        {
            if (showing)
                return;
            if (string.IsNullOrWhiteSpace(e.NewTextValue))
                SelectedDateTime = null;
            else if (TryParse(e.NewTextValue, out var value))
                SelectedDateTime = value;
        };
        Content = entry;
    }

    public DateTime? SelectedDateTime
    {
        get => (DateTime?)GetValue(SelectedDateTimeProperty);
        set => SetValue(SelectedDateTimeProperty, value);
    }

    /// <summary>Shows a modal picker page over <paramref name="page"/> (default: the top page of the first
    /// window; the picker goes on top of any modal pages) and waits for OK, Clear or Cancel.</summary>
    public static async Task<PopupResult?> OpenAsync(INullableDateTimePickerOptions options, Page? page = null)
    {
        page ??= Application.Current?.Windows.FirstOrDefault()?.Page
            ?? throw new InvalidOperationException("There is no page to show the date picker on.");
        var pickerPage = new NullableDateTimePickerPage(options, page.Navigation);
        await page.Navigation.PushModalAsync(pickerPage, false);
        return await pickerPage.Result;
    }

    internal static bool TryParse(string text, out DateTime value)
        => DateTime.TryParseExact(text.Trim(), Format, CultureInfo.InvariantCulture, DateTimeStyles.None, out value)
            || DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out value);

    private void ShowValue(DateTime? value)
    {
        // Leaves the text alone while it already means this value, so typing is not overwritten.
        if (value is not null && TryParse(entry.Text ?? "", out var current) && current == value)
            return;
        showing = true;
        entry.Text = value?.ToString(Format, CultureInfo.InvariantCulture) ?? "";
        showing = false;
    }
}

public static class AppHostBuilderExtensions
{
    /// <summary>The stand-in needs no handlers or services, so this only returns the builder.</summary>
    public static MauiAppBuilder ConfigureNullableDateTimePicker(this MauiAppBuilder builder) => builder;
}

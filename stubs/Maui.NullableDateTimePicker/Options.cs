// Stand-in for Maui.NullableDateTimePicker's picker options and result types.
namespace Maui.NullableDateTimePicker;

public enum PickerModes
{
    DateTime
}

public enum PopupButtons
{
    Ok,
    Cancel,
    Clear
}

public interface INullableDateTimePickerOptions
{
    DateTime? SelectedDateTime { get; }
    PickerModes Mode { get; }
    bool ShowWeekNumbers { get; }
}

public class NullableDateTimePickerOptions : INullableDateTimePickerOptions
{
    public DateTime? SelectedDateTime { get; set; }
    public PickerModes Mode { get; set; }
    /// <summary>Shows the ISO week number of the entered date.</summary>
    public bool ShowWeekNumbers { get; set; }
}

/// <summary>The button that closed the picker and the date it gave: Ok → the entered date, Clear → null,
/// Cancel → the date the picker opened with.</summary>
public class PopupResult
{
    public PopupButtons ButtonResult { get; init; }
    public DateTime? SelectedDateTime { get; init; }
}

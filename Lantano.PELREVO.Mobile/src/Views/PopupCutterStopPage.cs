/*
 * Shows a popup where the user picks an action time for a cutter parameter, then closes it and
 * returns that parameter. Both buttons return the same object, and Cancel also marks it as
 * cancelled.
 */
using CommunityToolkit.Maui.Views;
using Maui.NullableDateTimePicker;
using Lantano.PELREVO.Mobile.Resources;
using Lantano.PELREVO.Mobile.Services;
using Lantano.PELREVO.Mobile.Views;

namespace Lantano.PELREVO.Mobile.Views;

public partial class PopupCutterStopPage : Popup<Models.CutterParam>
{
    public Models.CutterParam Parameter { get; private set; } = new Models.CutterParam();

    public PopupCutterStopPage()
    {
        BindingContext = this;
        InitializeComponent();
    }

    private async void DateTimePicker_Clicked(object sender, EventArgs e)
    {
        PopupResult result = await NullableDateTimePicker.OpenAsync(new NullableDateTimePickerOptions() { SelectedDateTime = Parameter.ActionTime, Mode = PickerModes.DateTime, ShowWeekNumbers = true }, null);
        // A null result or Cancel leaves the previous ActionTime unchanged.
        if (result != null && result.ButtonResult != PopupButtons.Cancel)
        {
            Parameter.ActionTime = result.SelectedDateTime;
            // Re-raises the change for Parameter so bindings show the new time.
            OnPropertyChanged(nameof(Parameter));
        }
    }

    private async void Cancel_Clicked(object sender, EventArgs e)
    {
        Parameter.IsCanceled = true;
        // Cancel still returns the parameter, so callers must check IsCanceled.
        await CloseAsync(Parameter);

    }

    private async void OK_Clicked(object sender, EventArgs e)
    {
        await CloseAsync(Parameter);
    }
}

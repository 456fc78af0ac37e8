/*
 * Collects a CutterParam in a popup: the user can set its action time with a nullable date-time
 * picker, then closes with OK or Cancel, and the same Parameter object is returned either way.
 */
using System;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Resources;

namespace Lantano.PELREVO.Mobile.Views;

public partial class PopupCutterStartPage : Popup<CutterParam>
{
    public CutterParam Parameter { get; private set; } = new CutterParam();

    public PopupCutterStartPage()
    {
        // Set before InitializeComponent so XAML bindings to Parameter resolve against this page.
        BindingContext = this;
        InitializeComponent();
    }

    private async void DateTimePicker_Clicked(object sender, EventArgs e)
    {
        var pickerResult = await Maui.NullableDateTimePicker.NullableDateTimePicker.OpenAsync(
            new Maui.NullableDateTimePicker.NullableDateTimePickerOptions()
            {
                SelectedDateTime = Parameter.ActionTime,
                Mode = Maui.NullableDateTimePicker.PickerModes.DateTime,
                ShowWeekNumbers = true
            });

        if (pickerResult != null)
        {
            // A cancelled picker leaves the existing ActionTime untouched.
            if (pickerResult.ButtonResult != Maui.NullableDateTimePicker.PopupButtons.Cancel)
            {
                Parameter.ActionTime = pickerResult.SelectedDateTime;
                // Parameter is changed in place, so this change notice prompts bindings that go
                // through Parameter to re-read it.
                OnPropertyChanged(nameof(Parameter));
            }
        }
    }

    private async void Cancel_Clicked(object sender, EventArgs e)
    {
        Parameter.IsCanceled = true;
        // The caller tells a cancel from OK only by IsCanceled.
        await CloseAsync(Parameter);
    }

    private async void OK_Clicked(object sender, EventArgs e)
    {
        await CloseAsync(Parameter);
    }
}

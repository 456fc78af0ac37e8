/*
 * Code-behind for a quality-check edit page. Handlers on the detail editors read the detail ID
 * stored in the sender's ClassId and pass it to the view model, which checks, stores or clears
 * that detail's value. Header, cancel and save handlers forward to the view model, and the save
 * handlers await its async methods. Helper methods build the header form in code, binding each
 * control against the page's BindingContext and giving required fields a trigger that tints their
 * background while the value is missing.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System;

namespace Lantano.LORBELIA.MAUI.Views;

using Lantano.LORBELIA.MAUI.ViewModels;
using Microsoft.Maui.Controls;
using Maui.NullableDateTimePicker;

#pragma warning disable CA1001

public partial class TMQualityCheckDetailEditPage : BasePage<TMQualityCheckDetailEditViewModel>
{
    public TMQualityCheckDetailEditPage(ViewModels.TMQualityCheckDetailEditViewModel vm) : base(vm)
    {
        InitializeComponent();
    }

    /// <summary>
    /// The editors of a detail carry the detail's ID in ClassId; null when it is not bound yet.
    /// </summary>
    private static Guid? DetailID(object sender)
        => Guid.TryParse((sender as Element)?.ClassId, out var id) ? id : null;

    /// <summary>
    /// Both Completed and Unfocused lead to the same check, so a typed value is checked whether the
    /// user presses Enter or simply leaves the field.
    /// </summary>
    private void DetailEntry_Completed(object sender, EventArgs e)
    {
        BindingContext.CheckDetailValue(DetailID(sender));
    }

    private void DetailEntry_Unfocused(object sender, FocusEventArgs e)
    {
        BindingContext.CheckDetailValue(DetailID(sender));
    }

    private void DetailPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        BindingContext.CheckDetailValue(DetailID(sender));
    }

    private void DetailRadioButton_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        // Switching a grouped selection also raises CheckedChanged on the button being unchecked
        // (Value false), so only the newly checked button triggers the check, once per selection.
        if (e.Value)
            BindingContext.CheckDetailValue(DetailID(sender));
    }

    /// <summary>
    /// The picker shows the detail's date; a date picked or cleared there is handed to the view
    /// model, which also turns it into the detail's value.
    /// </summary>
    private void DetailDateTimePicker_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // PropertyChanged fires for every property of the picker; only a change of
        // SelectedDateTime is a date picked or cleared by the user.
        if (e.PropertyName != NullableDateTimePicker.SelectedDateTimeProperty.PropertyName || sender is not NullableDateTimePicker picker)
            return;

        var id = DetailID(sender);
        // An unbound picker (null ID) is ignored, and an equal date is not written back, so a date
        // the picker merely shows from the model does not cause another set.
        if (id != null && BindingContext.GetDetailDateTime(id) != picker.SelectedDateTime)
            BindingContext.SetDetailDateTime(id, picker.SelectedDateTime);
    }

    private void DetailClear_Clicked(object sender, EventArgs e)
    {
        BindingContext.ClearDetailValue(DetailID(sender));
    }

    private void Header_Tapped(object sender, TappedEventArgs e)
    {
        BindingContext.IsHeaderExpanded = !BindingContext.IsHeaderExpanded;
    }

    private void CancelButton_Clicked(object sender, EventArgs e)
    {
        BindingContext.CancelButtonClicked();
    }

    /// <summary>
    /// Event handlers must return void, so async void is used to await the view model's save
    /// without blocking the UI thread.
    /// </summary>
    private async void SaveButton_Clicked(object sender, EventArgs e)
    {
        await BindingContext.SaveButtonClicked();
    }

    private void CancelDetailButton_Clicked(object sender, EventArgs e)
    {
        BindingContext.CancelDetailButtonClicked();
    }

    private async void SaveDetailButton_Clicked(object sender, EventArgs e)
    {
        await BindingContext.SaveDetailButtonClicked();
    }

    /// <summary>
    /// Paths carry no source, so they resolve against the page's BindingContext;
    /// "QualityCheck.Factory" reads the view model's QualityCheck.Factory.
    /// </summary>
    private View CreateQualityCheckFields()
    {
        var layout = new VerticalStackLayout();

        layout.Children.Add(CreateRequiredEntry("QualityCheck.ProductionLine"));
        layout.Children.Add(CreateRequiredEntry("QualityCheck.Factory"));

        var operatorPicker = new Picker();
        operatorPicker.SetBinding(Picker.ItemsSourceProperty, "OperatorList");
        operatorPicker.SetBinding(Picker.SelectedItemProperty, "Operator", BindingMode.TwoWay);
        operatorPicker.ItemDisplayBinding = new Binding("Name");
        // This trigger binds to the picker itself, so the picker is tinted while no operator is
        // selected.
        operatorPicker.Triggers.Add(CreateMissingValueTrigger(
            typeof(Picker),
            new Binding("SelectedItem", source: operatorPicker),
            null));
        layout.Children.Add(operatorPicker);

        var dateOfCheckPicker = new NullableDateTimePicker();
        dateOfCheckPicker.SetBinding(NullableDateTimePicker.NullableDateTimeProperty, "QualityCheck.DateOfCheck", BindingMode.TwoWay);
        dateOfCheckPicker.Triggers.Add(CreateMissingValueTrigger(
            typeof(NullableDateTimePicker),
            new Binding("QualityCheck.DateOfCheck"),
            null));
        layout.Children.Add(dateOfCheckPicker);

        layout.Children.Add(CreateRequiredEntry("QualityCheck.CheckType"));
        layout.Children.Add(CreateRequiredEntry("QualityCheck.UsedCheckSet"));

        var noteEditor = new Editor();
        // The note follows QualityCheck.CanEdit and, having no trigger, is not marked when empty.
        noteEditor.SetBinding(IsEnabledProperty, "QualityCheck.CanEdit");
        noteEditor.SetBinding(Editor.TextProperty, "QualityCheck.Note", BindingMode.TwoWay);
        layout.Children.Add(noteEditor);

        var additionalControls = new VerticalStackLayout();
        additionalControls.SetBinding(IsVisibleProperty, "IsAdditionalControls");
        layout.Children.Add(additionalControls);

        return layout;
    }

    private static Entry CreateRequiredEntry(string path)
    {
        var entry = new Entry();
        entry.SetBinding(Entry.TextProperty, path, BindingMode.TwoWay);
        // A DataTrigger matches one value only, so two triggers are needed for a required text to
        // count as missing both when null and when it is "".
        entry.Triggers.Add(CreateMissingValueTrigger(typeof(Entry), new Binding(path), null));
        entry.Triggers.Add(CreateMissingValueTrigger(typeof(Entry), new Binding(path), string.Empty));
        return entry;
    }

    /// <summary>
    /// While the bound value equals value, the background is set to MistyRose; once it differs, the
    /// trigger's setter is undone and the earlier background returns.
    /// </summary>
    private static DataTrigger CreateMissingValueTrigger(Type targetType, BindingBase binding, object value)
    {
        var trigger = new DataTrigger(targetType)
        {
            Binding = binding,
            Value = value
        };
        trigger.Setters.Add(new Setter
        {
            Property = VisualElement.BackgroundColorProperty,
            Value = Colors.MistyRose
        });
        return trigger;
    }
}

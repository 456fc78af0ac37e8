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
    private View CreateQualityCheckFields()
    {
        var layout = new VerticalStackLayout();

        layout.Children.Add(CreateRequiredEntry("QualityCheck.ProductionLine"));
        layout.Children.Add(CreateRequiredEntry("QualityCheck.Factory"));

        var operatorPicker = new Picker();
        operatorPicker.SetBinding(Picker.ItemsSourceProperty, "OperatorList");
        operatorPicker.SetBinding(Picker.SelectedItemProperty, "Operator", BindingMode.TwoWay);
        operatorPicker.ItemDisplayBinding = new Binding("Name");
        // The trigger binds to the picker's own SelectedItem rather than the view model path, so
        // the highlight follows what the picker shows; it is MistyRose only while nothing is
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
        // The note is disabled while QualityCheck.CanEdit is false, but it carries no
        // missing-value trigger, so it may stay empty.
        noteEditor.SetBinding(IsEnabledProperty, "QualityCheck.CanEdit");
        noteEditor.SetBinding(Editor.TextProperty, "QualityCheck.Note", BindingMode.TwoWay);
        layout.Children.Add(noteEditor);

        var additionalControls = new VerticalStackLayout();
        // Hidden unless IsAdditionalControls is true; it starts empty, so showing it adds nothing
        // until children are added.
        additionalControls.SetBinding(IsVisibleProperty, "IsAdditionalControls");
        layout.Children.Add(additionalControls);

        return layout;
    }

    private static Entry CreateRequiredEntry(string path)
    {
        var entry = new Entry();
        entry.SetBinding(Entry.TextProperty, path, BindingMode.TwoWay);
        entry.Triggers.Add(CreateMissingValueTrigger(typeof(Entry), new Binding(path), null));
        // A second trigger is needed because a DataTrigger matches one value only; the first
        // catches null, this one catches an empty string, so a cleared field is highlighted too.
        entry.Triggers.Add(CreateMissingValueTrigger(typeof(Entry), new Binding(path), string.Empty));
        return entry;
    }

    /// <summary>
    /// Sets the background to MistyRose while the binding equals value; when the value changes, the
    /// trigger reverts the background.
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

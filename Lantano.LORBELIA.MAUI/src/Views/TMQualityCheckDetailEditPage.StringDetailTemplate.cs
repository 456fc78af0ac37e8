/*
 * Builds a code-defined row template for one string-valued quality-check detail and connects its
 * controls to the page's view model. The page resolves its view model from the service provider
 * and refreshes it on construction. Clear, completion and unfocus events are forwarded to
 * view-model methods keyed by the sender's ClassId, which each row binds to the detail's ID.
 * Styles and the converter are looked up by key, first in the page's resources and then in the
 * application's.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class TMQualityCheckDetailEditPage : BasePage<TMQualityCheckDetailEditViewModel>
{
    public TMQualityCheckDetailEditPage()
    {
        this.InitializeComponent();
        this.BindingContext = MainPage.ServiceProvider.GetService<TMQualityCheckDetailEditViewModel>();
        this.ViewModel.Refresh();
    }

    /// <summary>
    /// Selects the whole text on focus so typing replaces the current value. A null Text gives a
    /// zero-length selection.
    /// </summary>
    private void DetailControl_Focused(object? sender, FocusEventArgs e)
    {
        if (sender is Entry entry)
        {
            entry.CursorPosition = 0;
            entry.SelectionLength = entry.Text == null ? 0 : entry.Text.Length;
        }
    }

    protected override BasePageViewModel DetachedContext()
    {
        return MainPage.ServiceProvider.GetService<TMQualityCheckDetailEditViewModel>();
    }

    /// <summary>
    /// The button's ClassId holds the detail ID. A sender with no ClassId, or one that is not an
    /// ImageButton, is ignored.
    /// </summary>
    private void EditorClear_Clicked(object sender, EventArgs e)
    {
        if ((sender as ImageButton)?.ClassId is string id)
        {
            ViewModel.ClearValue(id);
        }
    }

    /// <summary>
    /// Both this handler and Entry_Unfocused call ValueChanged. Pressing Return and then leaving
    /// the field therefore reports the same ID twice.
    /// </summary>
    private void Entry_Completed(object sender, EventArgs e)
    {
        if ((sender as Entry)?.ClassId is string id)
        {
            ViewModel.ValueChanged(id);
        }
    }

    /// <summary>
    /// Does the same select-all as DetailControl_Focused and also passes the row's detail to the
    /// view model. If the binding context is not a TMQualityCheckDetail, only the selection
    /// happens.
    /// </summary>
    private void Entry_Focused(object sender, FocusEventArgs e)
    {
        Entry entry = sender as Entry;
        if (entry != null)
        {
            entry.CursorPosition = 0;
            entry.SelectionLength = entry.Text == null ? 0 : entry.Text.Length;
        }
        TMQualityCheckDetail detail = entry?.BindingContext as TMQualityCheckDetail;
        if (detail != null)
            ViewModel.EntryFocused(detail);
    }

    private void Entry_Unfocused(object sender, FocusEventArgs e)
    {
        if ((sender as Entry)?.ClassId is string id)
        {
            ViewModel.ValueChanged(id);
        }
    }

    /// <summary>
    /// Page resources take precedence over application resources for the same key. When neither has
    /// the key, the result is null, and the "as Style" casts below then leave the default style in
    /// place.
    /// </summary>
    private object? GetStaticResource(string key)
    {
        if (this.Resources.TryGetValue(key, out object value))
            return value;
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value;
        return null;
    }

    private DataTemplate CreateStringDetailTemplate()
    {
        // The factory builds a fresh set of controls for each realized item. Every binding path
        // below resolves against that item.
        return new DataTemplate(() =>
        {
            Label nameLabel = new Label
            {
                Style = this.GetStaticResource("LorbeliaQCDetailLabelStyle") as Style
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));

            Label errorLabel = new Label
            {
                Style = this.GetStaticResource("LorbeliaQCDetailErrorLabelStyle") as Style,
                Text = "Incorrect Check Definition"
            };
            errorLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasBadDefinition"));

            Entry valueEntry = new Entry
            {
                Keyboard = Keyboard.Text,
                Style = this.GetStaticResource("LorbeliaQCDetailEntryStyle") as Style
            };
            // The entry and the clear button share editorGrid, in columns 0 and 1.
            Grid.SetColumn(valueEntry, 0);
            valueEntry.SetBinding(Element.ClassIdProperty, new Binding("ID"));
            valueEntry.SetBinding(VisualElement.IsEnabledProperty, new Binding("CanEdit"));
            valueEntry.SetBinding(Entry.TextProperty, new Binding("StringValue"));
            valueEntry.Completed += this.Entry_Completed;
            // The string entry uses DetailControl_Focused rather than Entry_Focused, so focusing
            // it does not call EntryFocused on the view model.
            valueEntry.Focused += this.DetailControl_Focused;
            valueEntry.Unfocused += this.Entry_Unfocused;

            ImageButton clearButton = new ImageButton
            {
                Source = ImageSource.FromFile("clear_red.png"),
                Style = this.GetStaticResource("LorbeliaImageButtonStyle") as Style
            };
            Grid.SetColumn(clearButton, 1);
            clearButton.SetBinding(Element.ClassIdProperty, new Binding("ID"));
            // Visibility comes from Value passed through the ToBoolConverter resource with the
            // parameter "NotEmpty", not from StringValue, which the entry edits.
            clearButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("Value",
                converter: this.GetStaticResource("ToBoolConverter") as IValueConverter,
                converterParameter: "NotEmpty"));
            clearButton.Clicked += this.EditorClear_Clicked;

            Grid editorGrid = new Grid
            {
                Style = this.GetStaticResource("LorbeliaQCDetailEditorGridStyle") as Style
            };
            editorGrid.Children.Add(valueEntry);
            editorGrid.Children.Add(clearButton);

            Label rangeFromLabel = new Label
            {
                Style = this.GetStaticResource("LorbeliaQCDetailRangeLabelStyle") as Style
            };
            // The format adds group separators and at most two decimals, so 1234.5 shows as
            // "1,234.5" and 2 shows as "2".
            rangeFromLabel.SetBinding(Label.TextProperty, new Binding("RangeFrom", stringFormat: "{0:#,0.##}"));

            Border rangeFromBorder = new Border
            {
                Style = this.GetStaticResource("LorbeliaQCDetailRangeBorderStyle") as Style,
                Content = rangeFromLabel
            };
            Grid.SetColumn(rangeFromBorder, 1);
            // Both range borders appear only when HasRanges is true. The from-range border sits in
            // column 1 and the to-range border in column 2.
            rangeFromBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasRanges"));

            Label rangeToLabel = new Label
            {
                Style = this.GetStaticResource("LorbeliaQCDetailRangeLabelStyle") as Style
            };
            rangeToLabel.SetBinding(Label.TextProperty, new Binding("RangeTo", stringFormat: "{0:#,0.##}"));

            Border rangeToBorder = new Border
            {
                Style = this.GetStaticResource("LorbeliaQCDetailRangeBorderStyle") as Style,
                Content = rangeToLabel
            };
            Grid.SetColumn(rangeToBorder, 2);
            rangeToBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasRanges"));

            Grid detailGrid = new Grid
            {
                Style = this.GetStaticResource("LorbeliaQCDetailGridStyle") as Style
            };
            // The name label, error label and editor grid get no column, so they sit in column 0
            // of detailGrid.
            detailGrid.Children.Add(nameLabel);
            detailGrid.Children.Add(errorLabel);
            detailGrid.Children.Add(editorGrid);
            detailGrid.Children.Add(rangeFromBorder);
            detailGrid.Children.Add(rangeToBorder);

            // The outer border is the root view that the template returns for each detail.
            return new Border
            {
                Style = this.GetStaticResource("LorbeliaQCDetailBorderStyle") as Style,
                Content = detailGrid
            };
        });
    }
}

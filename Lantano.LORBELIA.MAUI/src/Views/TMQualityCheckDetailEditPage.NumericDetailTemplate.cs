/*
 * Builds, in code, the card shown for each numeric quality-check detail and connects its controls
 * back to the page. The template binds a name, an error notice, a numeric entry with a clear
 * button and two range badges to a TMQualityCheckDetail, and colours the card from RangeColor.
 * Each event handler looks up the Border above the sending control to recover the bound detail,
 * then selects it, clears its value or resets the entry text. When the page's binding context or
 * the view model's Item changes, focus is queued onto the entry of mrcDetail's item template
 * content.
 */
using Microsoft.Maui.Controls.Shapes;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class TMQualityCheckDetailEditPage : BasePage<TMQualityCheckDetailEditViewModel>
{
    public TMQualityCheckDetailEditPage()
    {
        InitializeComponent();

        BindingContextChanged += OnBindingContextChanged;
        // Item changes are routed to the same focus logic used for binding-context changes.
        ViewModel.PropertyChanged += ViewModel_PropertyChanged;
    }

    /// <summary>
    /// The getter is expression-bodied, so each read returns a new DataTemplate.
    /// </summary>
    DataTemplate DetailItemTemplate => new(() =>
    {
        var nameLabel = new Label { Style = (Style)FindStaticResource("LorbeliaQCDetailLabelStyle") };
        nameLabel.SetBinding(Label.TextProperty, "Name");

        var errorLabel = new Label
        {
            Style = (Style)FindStaticResource("LorbeliaQCDetailErrorLabelStyle"),
            Text = "Incorrect Check Definition"
        };
        errorLabel.SetBinding(VisualElement.IsVisibleProperty, "HasBadDefinition");

        var valueEntry = new Entry
        {
            Keyboard = Global.NumericKeyboard,
            Style = (Style)FindStaticResource("LorbeliaQCDetailEntryStyle")
        };
        Grid.SetColumn(valueEntry, 0);
        valueEntry.SetBinding(Element.ClassIdProperty, "ID");
        valueEntry.Completed += Entry_Completed;
        valueEntry.Focused += DetailControl_Focused;
        valueEntry.SetBinding(VisualElement.IsEnabledProperty, "CanEdit");
        valueEntry.SetBinding(Entry.TextProperty, "NumericValue");
        valueEntry.Unfocused += Entry_Unfocused;

        var clearButton = new ImageButton
        {
            Source = ImageSource.FromFile("clear_red.png"),
            Style = (Style)FindStaticResource("LorbeliaImageButtonStyle")
        };
        Grid.SetColumn(clearButton, 1);
        clearButton.SetBinding(Element.ClassIdProperty, "ID");
        clearButton.Clicked += EditorClear_Clicked;
        // Visibility follows Value, not the NumericValue the entry edits, so the button tracks the
        // stored value rather than the typed text.
        clearButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("Value", converter: (IValueConverter)FindStaticResource("ToBoolConverter"), converterParameter: "NotEmpty"));

        var editorGrid = new Grid { Style = (Style)FindStaticResource("LorbeliaQCDetailEditorGridStyle") };
        editorGrid.Children.Add(valueEntry);
        editorGrid.Children.Add(clearButton);

        var rangeFromLabel = new Label { Style = (Style)FindStaticResource("LorbeliaQCDetailRangeLabelStyle") };
        // The format groups thousands and keeps at most two decimals, for example 1234.567 shows
        // as 1,234.57 and 0 shows as 0.
        rangeFromLabel.SetBinding(Label.TextProperty, new Binding("RangeFrom", stringFormat: "{0:#,0.##}"));

        var rangeFromBorder = new Border
        {
            Style = (Style)FindStaticResource("LorbeliaQCDetailRangeBorderStyle"),
            Content = rangeFromLabel
        };
        Grid.SetColumn(rangeFromBorder, 1);
        rangeFromBorder.SetBinding(VisualElement.IsVisibleProperty, "HasRanges");

        var rangeToLabel = new Label { Style = (Style)FindStaticResource("LorbeliaQCDetailRangeLabelStyle") };
        rangeToLabel.SetBinding(Label.TextProperty, new Binding("RangeTo", stringFormat: "{0:#,0.##}"));

        var rangeToBorder = new Border
        {
            Style = (Style)FindStaticResource("LorbeliaQCDetailRangeBorderStyle"),
            Content = rangeToLabel
        };
        Grid.SetColumn(rangeToBorder, 2);
        rangeToBorder.SetBinding(VisualElement.IsVisibleProperty, "HasRanges");

        var detailGrid = new Grid { Style = (Style)FindStaticResource("LorbeliaQCDetailGridStyle") };
        detailGrid.Children.Add(nameLabel);
        detailGrid.Children.Add(errorLabel);
        detailGrid.Children.Add(editorGrid);
        detailGrid.Children.Add(rangeFromBorder);
        detailGrid.Children.Add(rangeToBorder);

        var detailBorder = new Border { Style = (Style)FindStaticResource("LorbeliaQCDetailBorderStyle") };
        detailBorder.SetBinding(VisualElement.BackgroundProperty, "RangeColor");
        detailBorder.SetBinding(Border.StrokeProperty, "RangeColor");
        detailBorder.Content = detailGrid;

        return detailBorder;
    });

    /// <summary>
    /// Resolves a key from the page's own resources first, then from the application's resources,
    /// and returns null when Application.Current is null.
    /// </summary>
    object? FindStaticResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        return Application.Current?.Resources[key];
    }

    void OnBindingContextChanged(object? sender, EventArgs e)
    {
        // Focus is moved only when the page's BindingContext is itself a detail.
        if (BindingContext is not TMQualityCheckDetail)
        {
            return;
        }

        // Queued on the dispatcher rather than run inline.
        Dispatcher.DispatchAsync(() => mrcDetail.GetItemTemplateContent().FocusEntry());
    }

    void ViewModel_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(ViewModel.Item):
                // Passes the PropertyChangedEventArgs on as plain EventArgs, since the handler
                // ignores them.
                OnBindingContextChanged(sender, e);
                break;
        }
    }

    void Entry_Completed(object? sender, EventArgs e)
    {
        // Pressing return hands the sending entry to NextDetail.
        NextDetail(sender);
    }

    private void EditorClear_Clicked(object? sender, EventArgs e)
    {
        // The entry and clear button sit in editorGrid inside detailGrid inside detailBorder, and
        // that card Border carries the detail as its BindingContext.
        if (FirstParentOfType<Border>(sender) is not Border { BindingContext: TMQualityCheckDetail detail })
        {
            return;
        }

        // Passing null clears the detail's numeric value.
        detail.UpdateNumericValue(null);
    }

    void DetailControl_Focused(object? sender, FocusEventArgs e)
    {
        if (FirstParentOfType<Border>(sender) is not Border { BindingContext: TMQualityCheckDetail detail })
        {
            return;
        }

        // Focusing a card's entry makes its detail the selected item.
        mrcDetail.SelectedItem = detail;
    }

    void Entry_Unfocused(object? sender, FocusEventArgs e)
    {
        if (FirstParentOfType<Border>(sender) is not Border { BindingContext: TMQualityCheckDetail detail })
        {
            return;
        }

        // Typed text that left NumericValue null is wiped on a later dispatch, so the entry never
        // keeps showing a value the detail does not hold.
        if (!string.IsNullOrEmpty((sender as Entry)?.Text) && detail.NumericValue == null)
        {
            (sender as Entry)?.Dispatcher.Dispatch(() => (sender as Entry)!.Text = "");
        }
    }
}

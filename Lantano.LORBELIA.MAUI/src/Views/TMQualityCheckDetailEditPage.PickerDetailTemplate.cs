/*
 * Edits a quality check's details: while the page is visible it listens for the view model's
 * DataReady flag, then hides the loader and may focus one detail's control. Each detail is drawn
 * by a code-built data template with a name, an error notice, a value picker with a clear button
 * and optional range bounds. Picker choices, clear taps and control focus go straight to the view
 * model, which owns all values.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Media;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;
using Syncfusion.Maui.Buttons;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation (XamlCompilationOptions.Compile)]
public partial class TMQualityCheckDetailEditPage : BasePage<TMQualityCheckDetailEditViewModel> {
	/// <summary>
	/// Passing null makes the other constructor take the view model from App.ViewModelLocator.
	/// </summary>
	public TMQualityCheckDetailEditPage() : this(null) { }
	public TMQualityCheckDetailEditPage(TMQualityCheckDetailEditViewModel viewModel) {
		InitializeComponent();
		this.ViewModel = viewModel ?? App.ViewModelLocator.TMQualityCheckDetailEditViewModel;
	}
	protected override void OnAppearing() {
		base.OnAppearing();
		this.ViewModel.PropertyChanged += ViewModel_PropertyChanged;
		// Data may already be ready before the subscription exists, so the ready state is checked
		// once here as well as through PropertyChanged.
		if (ViewModel.DataReady == true)
			ViewModel_DataReady(null, null);
	}
	private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
		if (e.PropertyName == nameof(ViewModel.DataReady) && ViewModel.DataReady == true)
			ViewModel_DataReady(null, null);
	}
	/// <summary>
	/// FocusOnDetail is reset before the lookup, so focusing happens at most once per request; any
	/// failure in finding or focusing the control is ignored.
	/// </summary>
	private void ViewModel_DataReady(object sender, EventArgs e) {
		Loader.IsVisible = false;
		if (ViewModel?.FocusOnDetail == true) {
			ViewModel.FocusOnDetail = false;
			try {
				// The template binds each picker's and clear button's ClassId to the detail's ID,
				// which lets the ID string locate that detail's control.
				var Detail = (ViewModel.Detail?.ID != null) ? CPage.FindByClassId<Microsoft.Maui.Controls.View>(ViewModel.Detail.ID.ToString()) : null;
				Detail?.Focus();
			} catch { }
		}
	}
	protected async override void OnDisappearing() {
		base.OnDisappearing();
		// Unsubscribing mirrors OnAppearing so the handler is not attached twice when the page
		// reappears.
		this.ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
		if (ViewModel is TMQualityCheckDetailEditViewModel wm) await wm.OnDisappearing();
	}
	/// <summary>
	/// A selected item that is not a string reaches SetPickerValue as null.
	/// </summary>
	private void Picker_SelectedIndexChanged (object sender, EventArgs e) => ViewModel?.SetPickerValue((sender as Picker)?.SelectedItem as string);
	private void EditorClear_Clicked(object sender, EventArgs e) => ViewModel.ClearValue();
	/// <summary>
	/// Uses the sender's ClassId if it is a Picker, else if it is an ImageButton; any other sender
	/// stores null.
	/// </summary>
	private void DetailControl_Focused (object sender, FocusEventArgs e) => ViewModel.CurrentControlID = (sender as Picker)?.ClassId as string ?? (sender as ImageButton)?.ClassId as string;

	/// <summary>
	/// Page resources win over application resources; a missing key gives null, and callers cast
	/// it, so a resource of the wrong type throws InvalidCastException.
	/// </summary>
	private object FindResource(string key) {
		if (this.Resources.TryGetValue(key, out var value)) return value;
		if (Application.Current?.Resources.TryGetValue(key, out value) == true) return value;
		return null;
	}

	private DataTemplate CreateDetailTemplate() => new DataTemplate(() => {
		var detailBorder = new Border { Style = (Style)FindResource("LorbeliaQCDetailBorderStyle") };
		var detailGrid = new Grid { Style = (Style)FindResource("LorbeliaQCDetailGridStyle") };

		var nameLabel = new Label { Style = (Style)FindResource("LorbeliaQCDetailLabelStyle") };
		nameLabel.SetBinding(Label.TextProperty, "Name");
		detailGrid.Children.Add(nameLabel);

		var errorLabel = new Label();
		errorLabel.SetBinding(VisualElement.IsVisibleProperty, "HasBadDefinition");
		errorLabel.Style = (Style)FindResource("LorbeliaQCDetailErrorLabelStyle");
		errorLabel.Text = "Incorrect Check Definition";
		detailGrid.Children.Add(errorLabel);

		var editorGrid = new Grid { Style = (Style)FindResource("LorbeliaQCDetailEditorGridStyle") };

		var valuePicker = new Picker();
		Grid.SetColumn(valuePicker, 0);
		valuePicker.SetBinding(Element.ClassIdProperty, "ID");
		valuePicker.Focused += DetailControl_Focused;
		valuePicker.SetBinding(VisualElement.IsEnabledProperty, "CanEdit");
		// The "." path shows each ValueList item as itself.
		valuePicker.ItemDisplayBinding = new Binding(".");
		valuePicker.SetBinding(Picker.ItemsSourceProperty, "ValueList");
		// The handler is attached before the StringValue binding, so a selection set by that
		// binding also reaches SetPickerValue.
		valuePicker.SelectedIndexChanged += Picker_SelectedIndexChanged;
		valuePicker.SetBinding(Picker.SelectedItemProperty, "StringValue");
		valuePicker.Style = (Style)FindResource("LorbeliaQCDetailPickerStyle");
		editorGrid.Children.Add(valuePicker);

		var clearButton = new ImageButton();
		Grid.SetColumn(clearButton, 1);
		clearButton.SetBinding(Element.ClassIdProperty, "ID");
		clearButton.Clicked += EditorClear_Clicked;
		// Visibility comes from Value through the ToBoolConverter resource with the parameter
		// NotEmpty.
		clearButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("Value", converter: (IValueConverter)FindResource("ToBoolConverter"), converterParameter: "NotEmpty"));
		clearButton.Source = ImageSource.FromFile("clear_red.png");
		clearButton.Style = (Style)FindResource("LorbeliaImageButtonStyle");
		editorGrid.Children.Add(clearButton);

		detailGrid.Children.Add(editorGrid);

		var rangeFromBorder = new Border();
		Grid.SetColumn(rangeFromBorder, 1);
		rangeFromBorder.SetBinding(VisualElement.IsVisibleProperty, "HasRanges");
		rangeFromBorder.Style = (Style)FindResource("LorbeliaQCDetailRangeBorderStyle");
		var rangeFromLabel = new Label { Style = (Style)FindResource("LorbeliaQCDetailRangeLabelStyle") };
		// The format adds group separators and keeps at most two decimals, e.g. 1234.567 shows as
		// 1,234.57 and 2 as 2 under a culture using comma grouping.
		rangeFromLabel.SetBinding(Label.TextProperty, new Binding("RangeFrom", stringFormat: "{0:#,0.##}"));
		rangeFromBorder.Content = rangeFromLabel;
		detailGrid.Children.Add(rangeFromBorder);

		var rangeToBorder = new Border();
		Grid.SetColumn(rangeToBorder, 2);
		rangeToBorder.SetBinding(VisualElement.IsVisibleProperty, "HasRanges");
		rangeToBorder.Style = (Style)FindResource("LorbeliaQCDetailRangeBorderStyle");
		var rangeToLabel = new Label { Style = (Style)FindResource("LorbeliaQCDetailRangeLabelStyle") };
		rangeToLabel.SetBinding(Label.TextProperty, new Binding("RangeTo", stringFormat: "{0:#,0.##}"));
		rangeToBorder.Content = rangeToLabel;
		detailGrid.Children.Add(rangeToBorder);

		detailBorder.Content = detailGrid;
		return detailBorder;
	});
}

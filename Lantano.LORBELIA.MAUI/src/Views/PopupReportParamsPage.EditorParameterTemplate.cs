/*
 * Builds the row template for a report-parameters popup: each row is a Grid with a Label showing
 * the parameter's Name and an Editor bound to its Value and tagged with its ID. Styles are looked
 * up by key, popup resources first, then application resources.
 */
using System.ComponentModel;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Lantano.LORBELIA.MAUI;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PopupReportParamsPage : Popup<ReportParameters>
{
	public PopupReportParamsPage()
	{
		InitializeComponent();
	}

	private DataTemplate CreateReportParameterTemplate()
	{
		// The factory runs for each realized row, so every row gets its own controls.
		return new DataTemplate(() =>
		{
			var grid = new Grid
			{
				Style = FindStyle("ReportParamsGridStyle")
			};

			var nameLabel = new Label
			{
				Style = FindStyle("ReportParamsLabelStyle")
			};
			nameLabel.SetBinding(Label.TextProperty, nameof(ReportParameter.Name));
			grid.Children.Add(nameLabel);

			var valueEditor = new Editor();
			valueEditor.SetBinding(Element.ClassIdProperty, nameof(ReportParameter.ID));
			valueEditor.Keyboard = Keyboard.Text;
			valueEditor.MaxLength = 250;
			valueEditor.Style = FindStyle("ReportParamsEditorStyle");
			valueEditor.SetBinding(Editor.TextProperty, nameof(ReportParameter.Value));
			grid.Children.Add(valueEditor);

			return grid;
		});
	}

	private Style FindStyle(string key)
	{
		// A key holding a non-Style value falls through to the application lookup.
		if (Resources != null && Resources.TryGetValue(key, out var localValue) && localValue is Style localStyle)
		{
			return localStyle;
		}

		if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue) && appValue is Style appStyle)
		{
			return appStyle;
		}

		// Null leaves the control with its default look.
		return null;
	}
}

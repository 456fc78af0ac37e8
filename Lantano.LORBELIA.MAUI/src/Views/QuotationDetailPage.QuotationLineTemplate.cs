/*
 * Builds, in code, the data template for one quotation row and looks up the styles and converter
 * it needs. Each row is a three-row, two-column grid with a caption, a material and quantity line,
 * and a description. A forward arrow sits in the right column. Tapping a row runs a command on the
 * page's view model with the row's ID.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class QuotationDetailPage : BasePage<QuotationDetailViewModel>

{
	public QuotationDetailPage() 
	{ }

	/// <summary>
	/// The factory runs once per realised row. The item becomes the grid's BindingContext, so every
	/// plain Binding below reads a QuotationRowShort property.
	/// </summary>
	private DataTemplate CreateQuotationRowTemplate()
	{
		return new DataTemplate(() =>
		{
			var grid = new Grid { RowSpacing = 0 };

			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			var descriptionRow = new RowDefinition();
			// The third row's height is not fixed. The converter produces it from the row's
			// Description value, with "NotEmpty" as its parameter.
			descriptionRow.SetBinding(RowDefinition.HeightProperty,
				new Binding(nameof(QuotationRowShort.Description),
					converter: (IValueConverter)FindResource("ToGridLengthConverter"),
					converterParameter: "NotEmpty"));
			grid.RowDefinitions.Add(descriptionRow);

			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

			var tapGesture = new TapGestureRecognizer();
			// The source is the page, not the row item, so the command is read from the page's
			// view model. The row's own context would not have it.
			tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
				new Binding("BindingContext.QuotationLineClickedCommand", source: this));
			// This binding has no source, so it takes the ID of the tapped row item.
			tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty,
				new Binding(nameof(QuotationRowShort.ID)));
			grid.GestureRecognizers.Add(tapGesture);

			var captionLabel = new Label
			{
				Padding = new Thickness(0),
				LineBreakMode = LineBreakMode.TailTruncation,
				Style = (Style)FindResource("LorbeliaBlueTextLabelStyle")
			};
			Grid.SetRow(captionLabel, 0);
			Grid.SetColumn(captionLabel, 0);
			captionLabel.SetBinding(Label.TextProperty, new Binding(nameof(QuotationRowShort.LineCaption)));
			grid.Children.Add(captionLabel);

			var materialSpan = new Span();
			materialSpan.SetBinding(Span.TextProperty,
				new Binding(nameof(QuotationRowShort.Material), stringFormat: "Material: {0}"));

			// Keeps up to five decimals and adds group separators, e.g. 1234.5 shows ", Qty:
			// 1,234.5" and 2 shows ", Qty: 2", with culture-dependent separators.
			var quantitySpan = new Span();
			quantitySpan.SetBinding(Span.TextProperty,
				new Binding(nameof(QuotationRowShort.Quantity), stringFormat: ", Qty: {0:#,0.#####}"));

			var uomSpan = new Span();
			uomSpan.SetBinding(Span.TextProperty,
				new Binding(nameof(QuotationRowShort.UOM), stringFormat: " {0}"));

			var formattedText = new FormattedString();
			formattedText.Spans.Add(materialSpan);
			formattedText.Spans.Add(quantitySpan);
			formattedText.Spans.Add(uomSpan);

			var materialLabel = new Label
			{
				Padding = new Thickness(0),
				LineBreakMode = LineBreakMode.TailTruncation,
				Style = (Style)FindResource("LorbeliaSubTextLabelStyle"),
				FormattedText = formattedText
			};
			Grid.SetRow(materialLabel, 1);
			Grid.SetColumn(materialLabel, 0);
			grid.Children.Add(materialLabel);

			var descriptionLabel = new Label
			{
				Padding = new Thickness(0),
				LineBreakMode = LineBreakMode.WordWrap,
				Style = (Style)FindResource("LorbeliaSubTextLabelStyle")
			};
			Grid.SetRow(descriptionLabel, 2);
			Grid.SetColumn(descriptionLabel, 0);
			descriptionLabel.SetBinding(Label.TextProperty,
				new Binding(nameof(QuotationRowShort.Description), stringFormat: "Description: {0}"));
			grid.Children.Add(descriptionLabel);

			var forwardImage = new Image
			{
				Style = (Style)FindResource("LorbeliaForwardImageStyle")
			};
			Grid.SetRow(forwardImage, 0);
			// Spanning all three rows lets the arrow sit beside the whole entry.
			Grid.SetRowSpan(forwardImage, 3);
			Grid.SetColumn(forwardImage, 1);
			grid.Children.Add(forwardImage);

			return grid;
		});
	}

	/// <summary>
	/// Page resources win over application resources with the same key. A key in neither returns
	/// null.
	/// </summary>
	private object FindResource(string key)
	{
		if (Resources != null && Resources.TryGetValue(key, out var pageValue))
			return pageValue;

		if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
			return appValue;

		return null;
	}
}

/*
 * Builds in code the item template for a list of earlier requests. Each item becomes a grid of
 * three stacked labels bound to the item's fields, plus a forward arrow whose tap runs a command
 * on the page's view model with that item. Styles are looked up in the page's resources before the
 * application's.
 */
using System;
using global::Microsoft.Maui;
using global::Microsoft.Maui.Controls;
using global::Microsoft.Maui.Controls.Xaml;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class DAAuthorizingRequestDetailPage : BasePage<DAAuthorizingRequestDetailViewModel>
{
	public DAAuthorizingRequestDetailPage()
	{
		InitializeComponent();
	}

	private DataTemplate CreateOldRequestTemplate()
	{
		return new DataTemplate(() =>
		{
			var grid = new Grid
			{
				ColumnDefinitions =
				{
					new ColumnDefinition(GridLength.Star),
					new ColumnDefinition(GridLength.Auto)
				},
				RowDefinitions =
				{
					new RowDefinition(GridLength.Auto),
					new RowDefinition(GridLength.Auto),
					new RowDefinition(GridLength.Auto)
				},
				RowSpacing = 0
			};

			var statusLabel = new Label { Style = (Style)FindStaticResource("LorbeliaTextLabelStyle") };
			statusLabel.SetBinding(Label.TextProperty, new Binding("Status", stringFormat: "Approval Status: {0}"));
			grid.Add(statusLabel, 0, 0);

			var requestNoSpan = new Span();
			requestNoSpan.SetBinding(Span.TextProperty, new Binding("RequestNo", stringFormat: "Request No.: {0}"));
			var versionSpan = new Span();
			versionSpan.SetBinding(Span.TextProperty, new Binding("Version", stringFormat: ", Version: {0}"));
			var requestLabel = new Label
			{
				Style = (Style)FindStaticResource("LorbeliaTextLabelStyle"),
				FormattedText = new FormattedString { Spans = { requestNoSpan, versionSpan } }
			};
			grid.Add(requestLabel, 0, 1);

			var netAmountSpan = new Span();
			// For example, an amount of 1234.5 shows as "Net Amount exl. Tax: 1,234.50" under a
			// culture with comma grouping, and the currency span then appends a space and the
			// code.
			netAmountSpan.SetBinding(Span.TextProperty, new Binding("AprNetAmount", stringFormat: "Net Amount exl. Tax: {0:#,0.00}"));
			var currencySpan = new Span();
			currencySpan.SetBinding(Span.TextProperty, new Binding("Currency", stringFormat: " {0}"));
			var amountLabel = new Label
			{
				Style = (Style)FindStaticResource("LorbeliaTextLabelStyle"),
				FormattedText = new FormattedString { Spans = { netAmountSpan, currencySpan } }
			};
			grid.Add(amountLabel, 0, 2);

			var forwardImage = new Image { Style = (Style)FindStaticResource("LorbeliaForwardImageStyle") };
			// Spanning all three rows keeps the arrow beside the whole item rather than only the
			// status line.
			Grid.SetRowSpan(forwardImage, 3);
			var tapGesture = new TapGestureRecognizer();
			// The source is the page, so this path reaches the page's view model and not the item
			// bound to each grid.
			tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OldRequestClickedCommand", source: this));
			// "." passes the item itself as the command parameter.
			tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
			forwardImage.GestureRecognizers.Add(tapGesture);
			grid.Add(forwardImage, 1, 0);

			return grid;
		});
	}

	/// <summary>
	/// Returns null when neither resource set has the key, and the callers' Style casts then leave
	/// the view unstyled.
	/// </summary>
	private object FindStaticResource(string key)
	{
		if (Resources.TryGetValue(key, out var value))
			return value;
		if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
			return value;
		return null;
	}
}

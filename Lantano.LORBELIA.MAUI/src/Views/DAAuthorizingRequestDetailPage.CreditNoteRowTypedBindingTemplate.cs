/*
 * Defines a page whose constructor loads its declared content, along with a data template for
 * credit note rows. The template binds labels to DACreditNoteRow properties through typed lambda
 * bindings and stacks them into a vertical card.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Lantano.LORBELIA.MAUI.Helpers;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

using static Lantano.LORBELIA.MAUI.Helpers.Styles;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class DAAuthorizingRequestDetailPage : BasePage<DAAuthorizingRequestDetailViewModel>
{
	/// <summary>
	/// Loads the page's markup-declared content; this has to run before any named element from that
	/// markup is used.
	/// </summary>
	public DAAuthorizingRequestDetailPage()
	{
		InitializeComponent();
	}

	/// <summary>
	/// The factory runs each time the template builds a view, so every row gets fresh labels; the
	/// static lambdas read from the view's BindingContext, which must be a DACreditNoteRow.
	/// </summary>
	private static DataTemplate CreateCreditNoteRowTemplate() => new(() =>
	{
		var rowNo = new Label();
		rowNo.SetBinding(Label.TextProperty, static (DACreditNoteRow row) => row.RowNo);

		var rowItem = new Label();
		rowItem.SetBinding(Label.TextProperty, static (DACreditNoteRow row) => row.RowItem);

		var quantity = new Label();
		quantity.SetBinding(Label.TextProperty, static (DACreditNoteRow row) => row.Quantity);

		var uom = new Label();
		uom.SetBinding(Label.TextProperty, static (DACreditNoteRow row) => row.UOM);

		var unitPrice = new Label();
		unitPrice.SetBinding(Label.TextProperty, static (DACreditNoteRow row) => row.UnitPrice);

		var unitPriceCurrency = new Label();
		unitPriceCurrency.SetBinding(Label.TextProperty, static (DACreditNoteRow row) => row.Currency);

		var netAmount = new Label();
		netAmount.SetBinding(Label.TextProperty, static (DACreditNoteRow row) => row.NetAmount);

		var netAmountCurrency = new Label();
		// Currency is bound again here, so the price and the net amount show the same currency.
		netAmountCurrency.SetBinding(Label.TextProperty, static (DACreditNoteRow row) => row.Currency);

		var rowTextHeader = new Label();
		rowTextHeader.SetBinding(Label.TextProperty, static (DACreditNoteRow row) => row.RowText);

		var rowText = new Label();
		rowText.SetBinding(Label.TextProperty, static (DACreditNoteRow row) => row.RowText);

		// Four label pairs sit side by side, followed by two full-width text labels.
		return new VerticalStackLayout
		{
			Children =
			{
				new HorizontalStackLayout { Children = { rowNo, rowItem } },
				new HorizontalStackLayout { Children = { quantity, uom } },
				new HorizontalStackLayout { Children = { unitPrice, unitPriceCurrency } },
				new HorizontalStackLayout { Children = { netAmount, netAmountCurrency } },
				rowTextHeader,
				rowText,
			}
		};
	});
}

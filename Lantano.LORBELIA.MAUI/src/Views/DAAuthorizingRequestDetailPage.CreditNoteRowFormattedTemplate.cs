/*
 * Builds the item template for credit-note rows on this page. Each instance is a vertical stack of
 * styled labels whose spans bind to the row's binding context: RowNo, RowItem, Quantity, UOM,
 * UnitPrice, Currency, NetAmount and RowText. Styles and the converter come from
 * LookupTemplateResource, which looks in the page's resources before the application's. The
 * factory lambda creates a fresh set of controls each time the template is instantiated.
 */
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class DAAuthorizingRequestDetailPage : BasePage<DAAuthorizingRequestDetailViewModel>
{
    private DataTemplate LoadDataTemplate()
    {
        DataTemplate template = null;

        // Resource lookups run inside the factory, so keys resolve when a row is instantiated
        // rather than when LoadDataTemplate is called.
        template = new DataTemplate(() =>
        {
            var layout = new VerticalStackLayout();

            // If a style key is not found, the `as Style` cast yields null and the label keeps its
            // default look.
            var rowLabel = new Label
            {
                Style = LookupTemplateResource("LorbeliaCaptionLabelStyle") as Style
            };
            var rowNoSpan = new Span { FontAttributes = FontAttributes.Bold };
            // Both bold spans sit in one label, so a row shows on one line, e.g. "Row No: 3, Item
            // Code: A100".
            rowNoSpan.SetBinding(Span.TextProperty, new Binding("RowNo", stringFormat: "Row No: {0}"));
            var rowItemSpan = new Span { FontAttributes = FontAttributes.Bold };
            rowItemSpan.SetBinding(Span.TextProperty, new Binding("RowItem", stringFormat: ", Item Code: {0}"));
            var rowText = new FormattedString();
            rowText.Spans.Add(rowNoSpan);
            rowText.Spans.Add(rowItemSpan);
            rowLabel.FormattedText = rowText;
            layout.Children.Add(rowLabel);

            var quantityLabel = new Label
            {
                Style = LookupTemplateResource("LorbeliaSubTextLabelStyle") as Style
            };
            var quantitySpan = new Span();
            // "#,0.###" groups thousands and keeps up to three decimals without trailing zeros, so
            // 1234.5 shows as "Quantity: 1,234.5". The UOM span then adds a space and the unit.
            quantitySpan.SetBinding(Span.TextProperty, new Binding("Quantity", stringFormat: "Quantity: {0:#,0.###}"));
            var uomSpan = new Span();
            uomSpan.SetBinding(Span.TextProperty, new Binding("UOM", stringFormat: " {0}"));
            var quantityText = new FormattedString();
            quantityText.Spans.Add(quantitySpan);
            quantityText.Spans.Add(uomSpan);
            quantityLabel.FormattedText = quantityText;
            layout.Children.Add(quantityLabel);

            var unitPriceLabel = new Label
            {
                Style = LookupTemplateResource("LorbeliaSubTextLabelStyle") as Style
            };
            var unitPriceSpan = new Span();
            // "#,0.00" always keeps two decimals, so 1234.5 shows as "Unit Price: 1,234.50".
            unitPriceSpan.SetBinding(Span.TextProperty, new Binding("UnitPrice", stringFormat: "Unit Price: {0:#,0.00}"));
            var unitPriceCurrencySpan = new Span();
            unitPriceCurrencySpan.SetBinding(Span.TextProperty, new Binding("Currency", stringFormat: " {0}"));
            var unitPriceText = new FormattedString();
            unitPriceText.Spans.Add(unitPriceSpan);
            unitPriceText.Spans.Add(unitPriceCurrencySpan);
            unitPriceLabel.FormattedText = unitPriceText;
            layout.Children.Add(unitPriceLabel);

            var netAmountLabel = new Label
            {
                Style = LookupTemplateResource("LorbeliaSubTextLabelStyle") as Style
            };
            var netAmountSpan = new Span();
            netAmountSpan.SetBinding(Span.TextProperty, new Binding("NetAmount", stringFormat: "Net Amount exl. Tax: {0:#,0.00}"));
            var netAmountCurrencySpan = new Span();
            // Currency is bound again here because each span needs its own binding.
            netAmountCurrencySpan.SetBinding(Span.TextProperty, new Binding("Currency", stringFormat: " {0}"));
            var netAmountText = new FormattedString();
            netAmountText.Spans.Add(netAmountSpan);
            netAmountText.Spans.Add(netAmountCurrencySpan);
            netAmountLabel.FormattedText = netAmountText;
            layout.Children.Add(netAmountLabel);

            var descriptionLabel = new Label();
            // If the ToBoolConverter key is missing, the cast gives null and the binding runs
            // without a converter.
            descriptionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("RowText",
                converter: LookupTemplateResource("ToBoolConverter") as IValueConverter,
                converterParameter: "NotEmpty"));
            descriptionLabel.Style = LookupTemplateResource("LorbeliaSubTextLabelStyle") as Style;
            descriptionLabel.SetBinding(Label.TextProperty, new Binding("RowText", stringFormat: "Desc: {0}"));
            layout.Children.Add(descriptionLabel);

            return layout;
        });

        return template;
    }

    private object LookupTemplateResource(string key)
    {
        // The page is checked first, so a page-level key shadows an application-level key of the
        // same name. Null is returned when neither dictionary has the key.
        if (Resources != null && Resources.TryGetValue(key, out var pageValue))
            return pageValue;

        if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
            return appValue;

        return null;
    }
}

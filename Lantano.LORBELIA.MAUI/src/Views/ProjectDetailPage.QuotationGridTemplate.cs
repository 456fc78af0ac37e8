/*
 * Builds the item template for the project detail page's quotation list: a three-row, two-column
 * grid showing status and document number, the sold-to customer and a delivery area, with a
 * forward arrow beside all three rows. Tapping an item runs the page view model's quotation
 * command with that item as parameter. Styles and the converter come from FindResource, which
 * checks page resources before application resources.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views {

    public partial class ProjectDetailPage : BasePage<ProjectDetailViewModel> {

        private DataTemplate CreateQuotationTemplate() {
            // The factory lambda runs for each realized item, so every item gets its own grid,
            // bindings and resource lookups.
            return new DataTemplate(() => {
                var result = new Grid { RowSpacing = 0D };
                result.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                result.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                var deliveryAreaRow = new RowDefinition();
                // The third row's height is bound to DeliveryAreaProject through the
                // ToGridLengthConverter resource with parameter "NotEmpty", so its size follows
                // the item's delivery area value.
                deliveryAreaRow.SetBinding(RowDefinition.HeightProperty, new Binding("DeliveryAreaProject", converter: (IValueConverter)FindResource("ToGridLengthConverter"), converterParameter: "NotEmpty"));
                result.RowDefinitions.Add(deliveryAreaRow);
                result.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                result.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var tap = new TapGestureRecognizer();
                // The source is the page, so this path reaches the page's view model rather than
                // the item bound to the grid.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.QuotationClickedCommand", source: this));
                // The path "." passes the whole item bound to this grid.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                result.GestureRecognizers.Add(tap);

                var header = new StackLayout { Orientation = StackOrientation.Horizontal };
                Grid.SetRow(header, 0);
                Grid.SetColumn(header, 0);
                var statusLabel = new Label { Style = (Style)FindResource("LorbeliaBlueTextLabelStyle") };
                statusLabel.SetBinding(Label.TextProperty, new Binding("Status"));
                header.Children.Add(statusLabel);
                var docNoLabel = new Label { HorizontalOptions = LayoutOptions.EndAndExpand, Style = (Style)FindResource("LorbeliaBlueTextLabelStyle") };
                docNoLabel.SetBinding(Label.TextProperty, new Binding("DocNo"));
                header.Children.Add(docNoLabel);
                result.Children.Add(header);

                var customerLabel = new Label { FontSize = 12D, LineBreakMode = LineBreakMode.TailTruncation, Style = (Style)FindResource("LorbeliaTextLabelStyle") };
                Grid.SetRow(customerLabel, 1);
                Grid.SetColumn(customerLabel, 0);
                customerLabel.SetBinding(Label.TextProperty, new Binding("Customer", stringFormat: "Sold-to party: {0}"));
                result.Children.Add(customerLabel);

                var deliveryAreaLabel = new Label { FontSize = 12D, LineBreakMode = LineBreakMode.TailTruncation, Style = (Style)FindResource("LorbeliaTextLabelStyle") };
                Grid.SetRow(deliveryAreaLabel, 2);
                Grid.SetColumn(deliveryAreaLabel, 0);
                deliveryAreaLabel.SetBinding(Label.TextProperty, new Binding("DeliveryAreaProject", BindingMode.OneWay));
                result.Children.Add(deliveryAreaLabel);

                var forwardImage = new Image { Style = (Style)FindResource("LorbeliaForwardImageStyle") };
                Grid.SetRow(forwardImage, 0);
                // Spanning rows 0 to 2 keeps the arrow alongside the whole item, whatever height
                // the third row takes.
                Grid.SetRowSpan(forwardImage, 3);
                Grid.SetColumn(forwardImage, 1);
                result.Children.Add(forwardImage);

                return result;
            });
        }

        /// <summary>
        /// When the page lacks the key, the application dictionary's indexer throws for a missing
        /// key; a null Application.Current yields null.
        /// </summary>
        private object FindResource(string key) {
            if (Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current?.Resources[key];
        }
    }
}

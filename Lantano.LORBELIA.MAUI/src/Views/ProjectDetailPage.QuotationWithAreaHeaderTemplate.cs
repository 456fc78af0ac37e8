/*
 * Builds the row template for a list of quotation summaries. Each row shows a bold delivery-area
 * header above a two-by-two grid of document number, status, customer and delivery area. Tapping
 * the grid sends the row's own item to a command on the page's view model.
 */
using Microsoft.Maui.Controls;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class ProjectDetailPage : BasePage<ProjectDetailViewModel>
{
  DataTemplate CreateQuotationItemTemplate()
  {
    // The factory runs once for each row it creates, so each row gets its own labels, grid and tap
    // recognizer instead of sharing them.
    return new DataTemplate(() =>
    {
      var areaHeader = new Label { FontAttributes = FontAttributes.Bold };
      areaHeader.SetBinding(Label.TextProperty, nameof(QuotationShort.DeliveryAreaProject));

      var quotationGrid = new Grid
      {
        RowDefinitions =
        {
          new RowDefinition { Height = GridLength.Auto },
          new RowDefinition { Height = GridLength.Auto },
        },
        ColumnDefinitions =
        {
          new ColumnDefinition { Width = GridLength.Star },
          new ColumnDefinition { Width = GridLength.Auto },
        },
      };

      var tapGesture = new TapGestureRecognizer();
      // The command lives on the project view model, not the row item, so the binding walks up to
      // the nearest ancestor whose binding context is a ProjectDetailViewModel; without one the
      // tap does nothing.
      tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
        new Binding(nameof(CompanyDetailViewModel.QuotationClickedCommand),
          source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ProjectDetailViewModel))));
      // The path "." passes the whole row item as the command parameter instead of one of its
      // properties.
      tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
      quotationGrid.GestureRecognizers.Add(tapGesture);

      var statusLabel = new Label();
      statusLabel.SetBinding(Label.TextProperty, new Binding(nameof(QuotationShort.Status), BindingMode.TwoWay));

      var docNoLabel = new Label { FontAttributes = FontAttributes.Bold };
      docNoLabel.SetBinding(Label.TextProperty, new Binding(nameof(QuotationShort.DocNo), BindingMode.TwoWay));

      var customerLabel = new Label();
      customerLabel.SetBinding(Label.TextProperty, new Binding(nameof(QuotationShort.Customer), BindingMode.TwoWay));

      var areaLabel = new Label();
      areaLabel.SetBinding(Label.TextProperty, new Binding(nameof(QuotationShort.DeliveryAreaProject), BindingMode.OneWay));

      // Column 0 stretches and holds the document number over the customer. Column 1 sizes to its
      // content and holds the status over the area.
      quotationGrid.Add(docNoLabel, 0, 0);
      quotationGrid.Add(statusLabel, 1, 0);
      quotationGrid.Add(customerLabel, 0, 1);
      quotationGrid.Add(areaLabel, 1, 1);

      // The header sits outside the grid, so taps on it never reach the grid's recognizer.
      return new VerticalStackLayout
      {
        Children =
        {
          areaHeader,
          quotationGrid,
        },
      };
    });
  }
}

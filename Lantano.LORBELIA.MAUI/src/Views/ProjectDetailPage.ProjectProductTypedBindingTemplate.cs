/*
 * Builds the row template for ProjectProduct items on the project detail page: each row stacks two
 * labels bound to the product, and tapping the row passes that product to the page view model's
 * command.
 */
using CommunityToolkit.Maui.Converters;
using Microsoft.Maui.Controls;
using Lantano.LORBELIA.MAUI.Controls;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;


namespace Lantano.LORBELIA.MAUI.Views
{
    public partial class ProjectDetailPage : BasePage<ProjectDetailViewModel>
    {
        private DataTemplate CreateProjectProductTemplate()
        {
            return new DataTemplate(() =>
            {
                var typeQtyLabel = new Label();
                typeQtyLabel.SetBinding(Label.TextProperty, static (ProjectProduct product) => product.ProductTypeQty);

                var descLabel = new Label();
                descLabel.SetBinding(Label.TextProperty, static (ProjectProduct product) => product.DescSpecified);
                // The description line is hidden when DescSpecified is null or empty, so such rows
                // show only the type and quantity text.
                descLabel.SetBinding(VisualElement.IsVisibleProperty, static (ProjectProduct product) => product.DescSpecified,
                    converter: new IsStringNotNullOrEmptyConverter());

                var tap = new TapGestureRecognizer();
                // The row's own binding context is the ProjectProduct item, so the command is
                // found on the nearest ancestor whose context is a ProjectDetailViewModel.
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    static (ProjectDetailViewModel viewModel) => viewModel.ProjectProductClickedCommand,
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ProjectDetailViewModel)));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, static (ProjectProduct product) => product);

                var layout = new VerticalStackLayout
                {
                    Children = { typeQtyLabel, descLabel }
                };
                // Attached to the layout rather than a label, so a tap anywhere in the row fires
                // it.
                layout.GestureRecognizers.Add(tap);
                return layout;
            });
        }
    }
}

/*
 * Builds the claim detail section of the approval page in code. One method stacks captioned fields
 * in a fixed order, and three static helpers each return a caption with its value view. In each
 * helper, visibility is bound to the same view model path as the value, so missing data hides the
 * caption too. Paths resolve against the binding context the views inherit from the page.
 */
using CommunityToolkit.Maui.Converters;
using Lantano.LORBELIA.MAUI.Pages;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ECApproveDetailPage : BasePage<ViewModels.ECApproveDetailViewModel>
{
    public ECApproveDetailPage(ViewModels.ECApproveDetailViewModel viewModel, IServiceProvider services) : base(viewModel, services)
    {
        InitializeComponent();
    }

    private View CreateClaimDetailSection()
    {
        // The order of the Add calls is the display order, and Spacing puts 8 units between
        // fields.
        var layout = new VerticalStackLayout { Spacing = 8 };
        layout.Children.Add(CreateTextField("Status", "ClaimApprove.Status"));
        layout.Children.Add(CreateTextField("Subject", "ClaimApprove.Subject"));
        layout.Children.Add(CreateTextField("Customer reason", "ClaimApprove.CustomerReason"));
        layout.Children.Add(CreateTextField("Request type", "ClaimApprove.RequestType"));
        layout.Children.Add(CreateAmountField("Requested amount", "ClaimApprove.RequestedAmount"));
        layout.Children.Add(CreateTextField("Request description", "ClaimApprove.RequestDesc"));
        layout.Children.Add(CreateListSection("Root causes", "RootCauseList"));
        layout.Children.Add(CreateListSection("Actions", "ClaimActionList"));
        return layout;
    }

    private static View CreateTextField(string caption, string path)
    {
        var captionLabel = new Label { Text = caption, FontAttributes = FontAttributes.Bold };
        // The caption and value use the same path and converter so they show or hide together;
        // null, empty or whitespace text hides both.
        captionLabel.SetBinding(IsVisibleProperty, new Binding(path, converter: new IsStringNotNullOrWhiteSpaceConverter()));

        var valueLabel = new Label();
        valueLabel.SetBinding(Label.TextProperty, new Binding(path));
        valueLabel.SetBinding(IsVisibleProperty, new Binding(path, converter: new IsStringNotNullOrWhiteSpaceConverter()));

        return new VerticalStackLayout { Children = { captionLabel, valueLabel } };
    }

    private static View CreateAmountField(string caption, string path)
    {
        var captionLabel = new Label { Text = caption, FontAttributes = FontAttributes.Bold };
        // The converter parameter is 0d, so an amount equal to zero hides the caption and value.
        captionLabel.SetBinding(IsVisibleProperty, new Binding(path, converter: new IsNotEqualConverter(), converterParameter: 0d));

        var valueLabel = new Label();
        // N2 gives two decimals with group separators: 1234.5 shows as 1,234.50 under an en-US
        // culture.
        valueLabel.SetBinding(Label.TextProperty, new Binding(path, stringFormat: "{0:N2}"));
        valueLabel.SetBinding(IsVisibleProperty, new Binding(path, converter: new IsNotEqualConverter(), converterParameter: 0d));

        return new VerticalStackLayout { Children = { captionLabel, valueLabel } };
    }

    private static View CreateListSection(string caption, string path)
    {
        var captionLabel = new Label { Text = caption, FontAttributes = FontAttributes.Bold };

        var list = new CollectionView();
        list.SetBinding(ItemsView.ItemsSourceProperty, new Binding(path));

        var section = new VerticalStackLayout { Children = { captionLabel, list } };
        // IntToBoolConverter maps a Count of 0 to false, which hides the caption and the list for
        // an empty collection; any nonzero count shows them.
        section.SetBinding(IsVisibleProperty, new Binding($"{path}.Count", converter: new IntToBoolConverter()));
        return section;
    }
}

/*
 * Page that receives its view model through the constructor, hands it to the generic base page,
 * then loads its compiled XAML.
 */
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class DAAuthorizingRequestDetailPage : BasePage<DAAuthorizingRequestDetailViewModel>
{

    public DAAuthorizingRequestDetailPage(DAAuthorizingRequestDetailViewModel viewModel)
        : base(viewModel)
    {
        // The base constructor has already received the view model before this builds the XAML
        // elements.
        InitializeComponent();
    }
}

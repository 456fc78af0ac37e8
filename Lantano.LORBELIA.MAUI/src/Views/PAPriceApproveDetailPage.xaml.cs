/*
 * Page that takes its view model through the constructor and passes it to the generic base page.
 */
using Lantano.LORBELIA.MAUI.ViewModels;
namespace Lantano.LORBELIA.MAUI.Views;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PAPriceApproveDetailPage : BasePage<PAPriceApproveDetailViewModel>
{
    public PAPriceApproveDetailPage(PAPriceApproveDetailViewModel viewModel)
    : base(viewModel)
    {
        // Loads this page's XAML layout, compiled ahead of time by the XamlCompilation attribute.
        InitializeComponent();
    }
}

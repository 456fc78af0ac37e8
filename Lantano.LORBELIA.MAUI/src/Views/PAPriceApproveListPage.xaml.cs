/*
 * Page for the price approval list, built from the container; only the layout is set up here.
 */
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class PAPriceApproveListPage : BasePage<PAPriceApproveListViewModel>
{
    public PAPriceApproveListPage(PAPriceApproveListViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }
}

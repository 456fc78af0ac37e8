/*
 * Page built from the container with its view model; it holds no code besides the layout.
 */
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class PAApproveHistoryPage : BasePage<PAApproveHistoryViewModel>
{
    public PAApproveHistoryPage(PAApproveHistoryViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }
}

/*
 * Page whose view model arrives through its constructor and is handed to BasePage before the XAML
 * layout loads.
 */
using Lantano.LORBELIA.MAUI.ViewModels;
namespace Lantano.LORBELIA.MAUI.Views;

public partial class DAApprovalRequestDetailPage : BasePage<DAApprovalRequestDetailViewModel>
{
	public DAApprovalRequestDetailPage(DAApprovalRequestDetailViewModel viewModel)
        : base(viewModel)
    {
        // Builds the controls declared in the matching XAML; without this call the page shows
        // nothing.
        InitializeComponent();
    }
}

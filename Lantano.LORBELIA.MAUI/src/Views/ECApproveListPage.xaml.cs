/*
 * Page shell whose view model is passed to BasePage before its XAML markup loads.
 */
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class ECApproveListPage : BasePage<ECApproveListViewModel>
{
	public ECApproveListPage(ECApproveListViewModel viewModel) : base(viewModel)
	{
		InitializeComponent();
	}
}

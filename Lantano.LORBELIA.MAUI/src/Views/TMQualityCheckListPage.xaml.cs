/*
 * Code-behind that only builds the page around the TMQualityCheckListViewModel handed to its
 * constructor.
 */
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class TMQualityCheckListPage : BasePage<TMQualityCheckListViewModel>
{
    public TMQualityCheckListPage(TMQualityCheckListViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }
}

/*
 * Page that builds its components and passes the injected OtherMaterialPickingMaterialsViewModel
 * to the BasePage constructor.
 */
using Lantano.PELREVO.Mobile.ViewModels;

namespace Lantano.PELREVO.Mobile.Views;

public partial class OtherMaterialPickingMaterialsPage : BasePage<OtherMaterialPickingMaterialsViewModel>
{
    public OtherMaterialPickingMaterialsPage(OtherMaterialPickingMaterialsViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }
}

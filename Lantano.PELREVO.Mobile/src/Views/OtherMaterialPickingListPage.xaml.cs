/*
 * MAUI page with build-time compiled XAML that receives its view model through the constructor and
 * hands it to the base page.
 */
using Microsoft.Maui.Controls.Xaml;

namespace Lantano.PELREVO.Mobile.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class OtherMaterialPickingListPage : BasePage<ViewModels.OtherMaterialPickingListViewModel>
{
    public OtherMaterialPickingListPage(ViewModels.OtherMaterialPickingListViewModel viewModel) : base(viewModel)
    {
        // Builds the controls declared in the page's XAML; without it the page shows none of them.
        InitializeComponent();
    }
}

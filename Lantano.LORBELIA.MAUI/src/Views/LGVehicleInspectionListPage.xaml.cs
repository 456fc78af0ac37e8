/*
 * Code-behind for a compiled XAML page that takes its view model in the constructor and passes it
 * to the base page.
 */
#nullable disable
namespace Lantano.LORBELIA.MAUI.Views;

using Lantano.LORBELIA.MAUI.ViewModels;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class LGVehicleInspectionListPage : BasePage<LGVehicleInspectionListViewModel>
{

    public LGVehicleInspectionListPage(LGVehicleInspectionListViewModel viewModel)
        : base(viewModel)
    {
        // Builds the controls declared in the XAML; this runs only after the base constructor has
        // received the view model.
        this.InitializeComponent();
    }
}

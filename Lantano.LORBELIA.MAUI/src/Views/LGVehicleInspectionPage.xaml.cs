/*
 * A vehicle inspection page whose Delete and Save buttons only forward to the view model's
 * handlers, each awaited inside an async void event handler.
 */
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class LGVehicleInspectionPage : BasePage<LGVehicleInspectionViewModel>
{
    public LGVehicleInspectionPage(LGVehicleInspectionViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }

    private async void DeleteButton_Clicked(object sender, EventArgs e)
    {
        await BindingContext.DeleteButtonClicked();
    }

    private async void SaveButton_Clicked(object sender, EventArgs e)
    {
        await BindingContext.SaveButtonClicked();
    }
}

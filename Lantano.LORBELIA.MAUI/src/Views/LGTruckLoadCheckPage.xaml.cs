/*
 * A truck load check page whose Delete and Save go straight to the view model. The scan button
 * opens the barcode popup and passes a non-empty scan to the view model as the GPS tracker ID.
 */
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class LGTruckLoadCheckPage : BasePage<LGTruckLoadCheckViewModel>
{
    public LGTruckLoadCheckPage(LGTruckLoadCheckViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }

    private async void ScanGPSTrackerButton_Clicked(object sender, EventArgs e)
    {
        // The camera popup returns the first barcode it sees; a dismissed popup returns nothing.
        var result = await PopupService.ShowPopupAsync<PopupScanBarcodePage, string>(Navigation, Global.DismisablePopupOptions);

        // An empty or missing result is ignored, so the view model is left unchanged.
        if (!string.IsNullOrEmpty(result.Result))
            BindingContext.ScanGPSTrackerID(result.Result);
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

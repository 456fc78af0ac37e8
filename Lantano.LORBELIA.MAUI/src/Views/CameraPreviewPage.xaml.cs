/*
 * Hosts the camera preview, passing its view model to the base page and forwarding the email and
 * save toolbar taps to that view model's async methods.
 */
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class CameraPreviewPage : BasePage<CameraPreviewViewModel>
{
    public CameraPreviewPage(CameraPreviewViewModel viewModel)
        : base(viewModel)
    {
        InitializeComponent();
    }

    /// <summary>
    /// Event handlers must return void, so the awaited work runs as async void.
    /// </summary>
    private async void EmailToolbarItem_Clicked(object sender, EventArgs e)
    {
        await BindingContext.EmailPicture();
    }

    private async void SaveToolbarItem_Clicked(object sender, EventArgs e)
    {
        await BindingContext.SavePicture();
    }
}

/*
 * A camera page that starts the first camera once the device lists its cameras. Its button takes a
 * photo and hands the bytes to the view model, which stores them and closes the page.
 */
using Camera.MAUI;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class CameraViewPage : BasePage<CameraViewViewModel>
{
    public CameraViewPage(CameraViewViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
        // The handler is subscribed in the constructor, before the cameras load.
        CameraView.CamerasLoaded += CameraView_CamerasLoaded;
    }

    /// <summary>
    /// The first camera is started as soon as the device lists its cameras.
    /// </summary>
    private void CameraView_CamerasLoaded(object sender, EventArgs e)
    {
        if (CameraView.Cameras.Count == 0)
            return;

        CameraView.Camera = CameraView.Cameras[0];
        // If the start fails, a warning is shown and the page stays open.
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            if (await CameraView.StartCameraAsync() != CameraResult.Success)
                await Utils.DisplayAlert("Problem with camera initialization.");
        });
    }

    private async void TakePhotoButton_Clicked(object sender, EventArgs e)
    {
        // The button is disabled so a second tap cannot start another capture, and finally
        // re-enables it even after an exception.
        TakePhotoButton.IsEnabled = false;
        try
        {
            using var stream = await CameraView.TakePhotoAsync();
            // With a null stream nothing is added and the page stays open.
            if (stream != null)
                await BindingContext.AddPhoto(stream.ReadAllBytes());
        }
        finally
        {
            TakePhotoButton.IsEnabled = true;
        }
    }
}

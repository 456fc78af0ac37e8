/*
 * Shows a camera popup that decodes one CODE_128 barcode and closes with its text as the result.
 * The constructor sets decode options, then subscribes to camera events. When cameras load, the
 * first one is started on the main thread and detection is turned on. The first detection closes
 * the popup.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Camera.MAUI;
using Camera.MAUI.ZXingHelper;
using ZXing;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class PopupScanBarcodePage : Popup<string>
{
    public BarcodeDecodeOptions BarCodeOptions { get; set; }

    private bool isDetected = false;

    public PopupScanBarcodePage()
    {
        BindingContext = this;

        BarCodeOptions = new BarcodeDecodeOptions
        {
            AutoRotate = true,
            PossibleFormats = { BarcodeFormat.CODE_128 },
            ReadMultipleCodes = false,
            TryHarder = true,
            TryInverted = true
        };

        OnPropertyChanged(nameof(BarCodeOptions));

        InitializeComponent();
        CameraView.CamerasLoaded += CameraView_CamerasLoaded;
        CameraView.BarcodeDetected += CameraView_BarcodeDetected;
    }

    private void CameraView_CamerasLoaded(object sender, EventArgs e)
    {
        if (CameraView.Cameras.Any())
        {
            var camera = CameraView.Cameras[0];
            if (camera != null)
            {
                CameraView.Camera = camera;
                Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(async () =>
                {
                    if (await CameraView.StartCameraAsync() != CameraResult.Success)
                    {
                        await Utils.DisplayAlert("Problem with camera initialization.");
                        return;
                    }

                    // Detection is enabled only after a successful start; if starting fails, an
                    // alert is shown and detection stays off.
                    CameraView.BarCodeDetectionEnabled = true;
                });
            }
        }
    }

    private async void CameraView_BarcodeDetected(object sender, BarcodeEventArgs args)
    {
        // More events can arrive before detection is switched off, so this flag makes the popup
        // close only once.
        if (isDetected)
        {
            return;
        }

        isDetected = true;

        // Only the first result is used, matching ReadMultipleCodes being false.
        var data = args.Result[0].Text;

        CameraView.BarCodeDetectionEnabled = false;

        await CloseAsync(data);

    }
}

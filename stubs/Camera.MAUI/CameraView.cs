// Stand-in for Camera.MAUI's CameraView with barcode detection and photos. There is no camera: a host lists the
// cameras with LoadCameras, reports what the camera sees with ReportBarcode and gives the picture that
// TakePhotoAsync takes as the file that answers MediaPicker.CapturePhotoAsync.
using System.Collections.ObjectModel;
using System.Text;
using Camera.MAUI.ZXingHelper;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Media;
using ZXing;

namespace Camera.MAUI;

public enum CameraResult
{
    Success,
    NoCameraSelected
}

public enum ImageFormat
{
    JPEG,
    PNG
}

public class CameraInfo(string name)
{
    public string Name { get; } = name;

    public override string ToString() => Name;
}

public class BarcodeEventArgs : EventArgs
{
    public Result[] Result { get; init; } = [];
}

public class CameraView : ContentView
{
    public static readonly BindableProperty AutoStartPreviewProperty = BindableProperty.Create(
        nameof(AutoStartPreview), typeof(bool), typeof(CameraView), false,
        propertyChanged: (b, _, _) => ((CameraView)b).StartIfAuto());

    public static readonly BindableProperty BarCodeOptionsProperty = BindableProperty.Create(
        nameof(BarCodeOptions), typeof(BarcodeDecodeOptions), typeof(CameraView));

    public static readonly BindableProperty CameraProperty = BindableProperty.Create(
        nameof(Camera), typeof(CameraInfo), typeof(CameraView),
        propertyChanged: (b, _, _) => ((CameraView)b).StartIfAuto());

    public static readonly BindableProperty BarCodeDetectionEnabledProperty = BindableProperty.Create(
        nameof(BarCodeDetectionEnabled), typeof(bool), typeof(CameraView), false);

    /// <summary>Starts the camera as soon as one is selected.</summary>
    public bool AutoStartPreview { get => (bool)GetValue(AutoStartPreviewProperty); set => SetValue(AutoStartPreviewProperty, value); }

    /// <summary>Which barcodes are detected (PossibleFormats; empty means any).</summary>
    public BarcodeDecodeOptions? BarCodeOptions { get => (BarcodeDecodeOptions?)GetValue(BarCodeOptionsProperty); set => SetValue(BarCodeOptionsProperty, value); }

    public CameraInfo? Camera { get => (CameraInfo?)GetValue(CameraProperty); set => SetValue(CameraProperty, value); }

    public bool BarCodeDetectionEnabled { get => (bool)GetValue(BarCodeDetectionEnabledProperty); set => SetValue(BarCodeDetectionEnabledProperty, value); }

    public ObservableCollection<CameraInfo> Cameras { get; } = [];

    /// <summary>True once the selected camera has started.</summary>
    public bool IsStarted { get; private set; }

    public event EventHandler? CamerasLoaded;

    public event EventHandler<BarcodeEventArgs>? BarcodeDetected;

    /// <summary>Host hook: the device's cameras are known; fills Cameras and raises CamerasLoaded.</summary>
    public void LoadCameras(params string[] names)
    {
        Cameras.Clear();
        foreach (var name in names)
            Cameras.Add(new CameraInfo(name));
        CamerasLoaded?.Invoke(this, EventArgs.Empty);
    }

    public Task<CameraResult> StartCameraAsync()
    {
        if (Camera is null)
            return Task.FromResult(CameraResult.NoCameraSelected);
        IsStarted = true;
        return Task.FromResult(CameraResult.Success);
    }

    /// <summary>Takes a photo with the started camera: the device hands the picture over as a file
    /// (MediaPicker.CapturePhotoAsync). Null when the camera is not started or no picture was taken.</summary>
    public async Task<Stream?> TakePhotoAsync(ImageFormat imageFormat = ImageFormat.JPEG)
    {
        if (!IsStarted)
            return null;
        var file = await MediaPicker.Default.CapturePhotoAsync();
        return file is null ? null : File.OpenRead(file.FullPath);
    }

    /// <summary>Host hook: the camera sees a barcode. Raises BarcodeDetected when the camera runs, detection
    /// is on and the format is one of BarCodeOptions.PossibleFormats; returns whether it was raised.</summary>
    public bool ReportBarcode(string text, BarcodeFormat format = BarcodeFormat.CODE_128)
    {
        var formats = BarCodeOptions?.PossibleFormats;
        if (!IsStarted || !BarCodeDetectionEnabled || (formats is { Count: > 0 } && !formats.Contains(format)))
            return false;
        var result = new Result(text, Encoding.UTF8.GetBytes(text), [], format);
        BarcodeDetected?.Invoke(this, new BarcodeEventArgs { Result = [result] });
        return true;
    }

    private void StartIfAuto()
    {
        if (AutoStartPreview && Camera is not null)
            IsStarted = true;
    }
}

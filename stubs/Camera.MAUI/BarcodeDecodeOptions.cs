// Stand-in for Camera.MAUI.ZXingHelper's BarcodeDecodeOptions: the decoder settings for CameraView.
using ZXing;

namespace Camera.MAUI.ZXingHelper;

public class BarcodeDecodeOptions
{
    public bool AutoRotate { get; set; }
    /// <summary>The formats CameraView detects; empty means any.</summary>
    public List<BarcodeFormat> PossibleFormats { get; set; } = [];
    public bool ReadMultipleCodes { get; set; }
    public bool TryHarder { get; set; }
    public bool TryInverted { get; set; }
}

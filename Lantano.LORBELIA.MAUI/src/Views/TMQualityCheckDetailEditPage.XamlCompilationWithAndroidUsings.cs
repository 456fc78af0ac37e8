#nullable enable

using Microsoft.Maui.Controls.Xaml;

#if ANDROID
using Android.Content;
using Android.Graphics;
using Android.Hardware.Camera2;
using Android.Hardware.Camera2.Params;
using Android.Media;
using Android.Nfc;
using Android.Util;
using Android.Views;
using Android.Widget;
using Lantano.LORBELIA.MAUI.Services;

using Java.IO;
using Java.Lang;
using Java.Net;
using Java.Nio;
using Java.Util.Concurrent;
using static Android.Views.ViewGroup;

using ColorMatrix = Android.Graphics.ColorMatrix;

using Matrix = Android.Graphics.Matrix;
using Path = Android.Graphics.Path;
using Point = System.Drawing.Point;
using String = System.String;
using Size = System.Drawing.Size;
using static System.Formats.Asn1.AsnWriter;
using static Microsoft.Maui.ApplicationModel.Permissions;
using nh = Android.Nfc.NdefRecord;

#endif

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TMQualityCheckDetailEditPage : BasePage<ViewModels.TMQualityCheckDetailEditViewModel>
{
    
}

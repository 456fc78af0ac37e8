/*
 * Android application entry point that forces light mode, installs the global unhandled-exception
 * handlers and builds the MAUI app through MauiProgram.
 */
using Android.App;
using Android.Runtime;
using AndroidX.AppCompat.App;

namespace Lantano.LORBELIA.MAUI
{
    [Application]
    public class MainApplication : MauiApplication
    {
        public MainApplication(nint handle, JniHandleOwnership ownership)
            : base(handle, ownership)
        {
            AppCompatDelegate.DefaultNightMode = AppCompatDelegate.ModeNightNo;

            UnhandledExceptionHandler.SetHandlers();
        }

        protected override Microsoft.Maui.Hosting.MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
    }
}

/*
 * Opens or closes the Android soft keyboard for a native view through the input method service
 * taken from the view's context. Both methods return silently when the view has no context, and
 * dispose the service wrapper after their single call.
 */
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using AView = Android.Views.View;

namespace Syncfusion.Maui.ImageEditor
{
    internal static class AndroidKeyboardExtensions
    {
        internal static void ShowKeyboard(this AView view)
        {
            if (view.Context == null)
                return;

            using var inputMethodManager = (InputMethodManager)view.Context.GetSystemService(Context.InputMethodService);
            inputMethodManager?.ShowSoftInput(view, default(ShowFlags));
        }

        internal static void HideKeyboard(this AView view)
        {
            if (view.Context == null)
                return;

            using var inputMethodManager = (InputMethodManager)view.Context.GetSystemService(Context.InputMethodService);
            inputMethodManager?.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
        }
    }
}

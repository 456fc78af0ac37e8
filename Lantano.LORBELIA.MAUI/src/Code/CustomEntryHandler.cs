#if __ANDROID__

using AndroidX.AppCompat.Widget;
using Microsoft.Maui.Handlers;

namespace Lantano.LORBELIA.MAUI.Code
{
    class CustomEntryHandler : EntryHandler
    {
        protected override void ConnectHandler(AppCompatEditText platformView)
        {
            base.ConnectHandler(platformView);

            platformView.EditorAction += OnEditorAction;
        }

        protected override void DisconnectHandler(AppCompatEditText platformView)
        {
            base.DisconnectHandler(platformView);

            platformView.EditorAction -= OnEditorAction;
        }

        void OnEditorAction(object? sender, Android.Widget.TextView.EditorActionEventArgs e)
        {
            var actionId = e.ActionId;
            var keyEvent = e.Event;
            if (actionId == Android.Views.InputMethods.ImeAction.Done ||
                (actionId == Android.Views.InputMethods.ImeAction.ImeNull && keyEvent?.KeyCode == Android.Views.Keycode.Enter && keyEvent?.Action == Android.Views.KeyEventActions.Up))
            {
                return;
            }

            if (actionId != Android.Views.InputMethods.ImeAction.ImeNull)
            {
                VirtualView?.Completed();
            }

            e.Handled = true;
        }
    }
}
#endif

/*
 * Shows a popup holding the notification ID passed to its constructor, with buttons that copy that
 * ID to the clipboard or close the popup.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls.Xaml;

namespace Lantano.LORBELIA.MAUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupNotificationIDPage : Popup
    {
        public PopupNotificationIDPage(string notificationID)
        {
            NotificationID = notificationID;
            OnPropertyChanged(nameof(NotificationID));  // Updates the UI binding
            // The popup is its own binding context and is set before InitializeComponent, so the
            // XAML bindings resolve against NotificationID when they are created.
            BindingContext = this;  // Bind the model to the UI
            InitializeComponent();
        }

        private async void Copy_Clicked(object sender, EventArgs e)
        {
            await Clipboard.Default.SetTextAsync(NotificationID);
        }

        private async void Close_Clicked(object sender, EventArgs e)
        {
            await CloseAsync();
        }

        /// <summary>
        /// Only the constructor sets this, so no later change notification is needed.
        /// </summary>
        public string NotificationID { get; private set; }
    }
}

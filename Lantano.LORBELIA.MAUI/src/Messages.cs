using CommunityToolkit.Mvvm.Messaging.Messages;

namespace Lantano.LORBELIA.MAUI
{
    /// <summary>The background-task icon to show on every page.</summary>
    public class IconMessage : ValueChangedMessage<string>
    {
        public IconMessage(string value) : base(value) { }
    }

    /// <summary>Asks the platform to run the background tasks (Android: BackgroundTaskService).</summary>
    public class StartBackgroundTaskMessage : ValueChangedMessage<bool>
    {
        public StartBackgroundTaskMessage() : base(true) { }
    }

    /// <summary>Asks the platform to stop running the background tasks.</summary>
    public class StopBackgroundTaskMessage : ValueChangedMessage<bool>
    {
        public StopBackgroundTaskMessage() : base(false) { }
    }
}

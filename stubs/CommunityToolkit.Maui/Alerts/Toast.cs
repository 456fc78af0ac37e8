// Stand-in for CommunityToolkit.Maui.Alerts' Toast. There is no screen: Show records the text in
// LastText and raises the static Shown event so a host can print it.
using CommunityToolkit.Maui.Core;

namespace CommunityToolkit.Maui.Alerts;

public class Toast
{
    private Toast(string text) => Text = text;

    /// <summary>The message of this toast.</summary>
    public string Text { get; }

    /// <summary>The text of the last toast shown, or null.</summary>
    public static string? LastText { get; private set; }

    /// <summary>Raised by Show with the toast as sender and its text.</summary>
    public static event EventHandler<string>? Shown;

    public static Toast Make(string message, ToastDuration duration = ToastDuration.Short, double textSize = 14)
        => new(message);

    public Task Show(CancellationToken token = default)
    {
        token.ThrowIfCancellationRequested();
        LastText = Text;
        Shown?.Invoke(this, Text);
        return Task.CompletedTask;
    }
}

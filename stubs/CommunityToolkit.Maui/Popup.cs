// Stand-in for CommunityToolkit.Maui's Popup and Popup<T> (Popup v2): a view that is shown on a
// modal PopupPage and closes itself with CloseAsync.
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Views;

public class Popup : ContentView
{
    public static readonly BindableProperty CanBeDismissedByTappingOutsideOfPopupProperty = BindableProperty.Create(
        nameof(CanBeDismissedByTappingOutsideOfPopup), typeof(bool), typeof(Popup), true);

    /// <summary>Whether a tap outside the popup (or the back button) closes it without a result.</summary>
    public bool CanBeDismissedByTappingOutsideOfPopup
    {
        get => (bool)GetValue(CanBeDismissedByTappingOutsideOfPopupProperty);
        set => SetValue(CanBeDismissedByTappingOutsideOfPopupProperty, value);
    }

    /// <summary>Raised after the popup's page has been pushed.</summary>
    public event EventHandler? Opened;

    /// <summary>Raised after the popup's page has been popped.</summary>
    public event EventHandler? Closed;

    /// <summary>The page showing this popup, or null while it is not shown.</summary>
    internal PopupPage? ShowingPage { get; set; }

    /// <summary>Closes the popup without a result.</summary>
    public Task CloseAsync(CancellationToken token = default) => CloseCoreAsync(null, token);

    private protected Task CloseCoreAsync(object? result, CancellationToken token)
    {
        token.ThrowIfCancellationRequested();
        if (ShowingPage is null)
            throw new InvalidOperationException("The popup is not shown.");
        return ShowingPage.CloseAsync(result, false);
    }

    internal void RaiseOpened() => Opened?.Invoke(this, EventArgs.Empty);

    internal void RaiseClosed() => Closed?.Invoke(this, EventArgs.Empty);
}

public class Popup<T> : Popup
{
    /// <summary>Closes the popup; the awaiting ShowPopupAsync returns <paramref name="result"/>.</summary>
    public Task CloseAsync(T result, CancellationToken token = default) => CloseCoreAsync(result, token);
}

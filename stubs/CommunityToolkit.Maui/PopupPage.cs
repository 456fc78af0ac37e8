// Stand-in for the modal page CommunityToolkit.Maui (Popup v2) wraps a popup in. A host finds it on
// top of the modal stack; TapOutsideAsync models a tap outside the popup.
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Views;

public class PopupPage : ContentPage
{
    private readonly INavigation navigation;
    private readonly TaskCompletionSource<(object? Result, bool Dismissed)> done = new();
    private bool closing;

    private PopupPage(Popup popup, IPopupOptions? options, INavigation navigation)
    {
        this.navigation = navigation;
        Popup = popup;

        // Settings the popup has not set itself (locally or by a style) come from SetPopupDefaults.
        var defaults = Options.PopupDefaults;
        if (!popup.IsSet(Popup.CanBeDismissedByTappingOutsideOfPopupProperty))
            popup.CanBeDismissedByTappingOutsideOfPopup = defaults.CanBeDismissedByTappingOutsideOfPopup;
        if (!popup.IsSet(View.HorizontalOptionsProperty))
            popup.HorizontalOptions = defaults.HorizontalOptions;
        if (!popup.IsSet(View.VerticalOptionsProperty))
            popup.VerticalOptions = defaults.VerticalOptions;
        if (!popup.IsSet(View.MarginProperty))
            popup.Margin = defaults.Margin;
        if (!popup.IsSet(ContentView.PaddingProperty))
            popup.Padding = defaults.Padding;

        CanBeDismissedByTappingOutsideOfPopup = popup.CanBeDismissedByTappingOutsideOfPopup
            && (options?.CanBeDismissedByTappingOutsideOfPopup ?? true);
        Content = popup;
    }

    /// <summary>The popup shown on this page.</summary>
    public Popup Popup { get; }

    /// <summary>Whether TapOutsideAsync closes the popup (the popup's and the options' setting together).</summary>
    public bool CanBeDismissedByTappingOutsideOfPopup { get; }

    /// <summary>A tap outside the popup: closes it without a result when allowed; returns whether it closed.</summary>
    public async Task<bool> TapOutsideAsync()
    {
        if (!CanBeDismissedByTappingOutsideOfPopup || closing)
            return false;
        await CloseAsync(null, true);
        return true;
    }

    protected override bool OnBackButtonPressed()
    {
        _ = TapOutsideAsync();
        return true;
    }

    /// <summary>Pushes a page for <paramref name="popup"/> and waits until the popup closes.</summary>
    internal static async Task<(object? Result, bool Dismissed)> ShowAsync(
        INavigation navigation, Popup popup, IPopupOptions? options, CancellationToken token)
    {
        ArgumentNullException.ThrowIfNull(navigation);
        token.ThrowIfCancellationRequested();
        if (popup.ShowingPage is not null)
            throw new InvalidOperationException("The popup is already shown.");

        var page = new PopupPage(popup, options, navigation);
        popup.ShowingPage = page;
        await navigation.PushModalAsync(page, false);
        popup.RaiseOpened();

        // Cancelling the token closes the popup; the caller then gets a cancelled task.
        using (token.Register(() => _ = page.CloseAsync(null, false, token)))
            return await page.done.Task;
    }

    internal async Task CloseAsync(object? result, bool dismissed, CancellationToken cancelled = default)
    {
        if (closing)
            return;
        if (navigation.ModalStack.LastOrDefault() != this)
            throw new InvalidOperationException("The popup's page is not the top-most modal page.");
        closing = true;

        await navigation.PopModalAsync(false);
        Content = null;
        Popup.ShowingPage = null;
        Popup.RaiseClosed();

        if (cancelled.IsCancellationRequested)
            done.TrySetCanceled(cancelled);
        else
            done.TrySetResult((result, dismissed));
    }
}

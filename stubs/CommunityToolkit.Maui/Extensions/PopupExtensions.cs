// Stand-in for CommunityToolkit.Maui.Extensions' Page.ShowPopupAsync (Popup v2).
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Extensions;

public static class PopupExtensions
{
    /// <summary>Shows <paramref name="view"/> as a popup over <paramref name="page"/> and waits until it closes.</summary>
    public static async Task<IPopupResult> ShowPopupAsync(
        this Page page, View view, IPopupOptions? options = null, CancellationToken token = default)
    {
        var popup = view as Popup ?? new Popup { Content = view };
        var (result, dismissed) = await PopupPage.ShowAsync(page.Navigation, popup, options, token);
        return new PopupResult<object>(result, dismissed);
    }
}

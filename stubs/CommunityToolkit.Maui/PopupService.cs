// Stand-in for CommunityToolkit.Maui's IPopupService / PopupService, IPopupOptions / PopupOptions
// (Popup v2): resolves a popup from the service provider and shows it on a modal page.
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui;

public interface IPopupOptions
{
    bool CanBeDismissedByTappingOutsideOfPopup { get; }
}

public class PopupOptions : IPopupOptions
{
    public bool CanBeDismissedByTappingOutsideOfPopup { get; set; } = true;
}

public interface IPopupService
{
    /// <summary>Shows the popup <typeparamref name="TPopup"/> and waits until it closes.</summary>
    Task<IPopupResult<TResult>> ShowPopupAsync<TPopup, TResult>(
        INavigation navigation, IPopupOptions? options = null, CancellationToken cancellationToken = default)
        where TPopup : View;
}

public class PopupService(IServiceProvider services) : IPopupService
{
    public async Task<IPopupResult<TResult>> ShowPopupAsync<TPopup, TResult>(
        INavigation navigation, IPopupOptions? options = null, CancellationToken cancellationToken = default)
        where TPopup : View
    {
        // A registered popup (AddTransientPopup) comes from the container; otherwise it is constructed
        // with its dependencies from the container.
        View view = ActivatorUtilities.GetServiceOrCreateInstance<TPopup>(services);
        var popup = view as Popup ?? new Popup { Content = view };

        var (result, dismissed) = await PopupPage.ShowAsync(navigation, popup, options, cancellationToken);
        return new PopupResult<TResult>(result is TResult value ? value : default, dismissed);
    }
}

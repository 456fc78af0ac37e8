/*
 * Drives page navigation through the Navigation of the first window's page, for pages resolved
 * from the service provider. Each show method builds its page through CreatePage, which prepares a
 * BaseViewModel binding context before the page is pushed, inserted before the root or set as the
 * window's new root. The close methods empty the modal stack first and then work on the navigation
 * stack.
 */
using Lantano.PELREVO.Mobile.ViewModels;

namespace Lantano.PELREVO.Mobile.Services;

internal class NavigationService : INavigationService
{
    private readonly IServiceProvider services;

    public NavigationService(IServiceProvider services)
    {
        this.services = services;
    }

    /// <summary>
    /// Read again on every use, so after CloseAllAndShowPageWithReset replaces the window's page,
    /// later calls act on the new navigation page.
    /// </summary>
    private static INavigation Navigation => Application.Current.Windows[0].Page.Navigation;

    private TPage CreatePage<TPage>(Guid id, Dictionary<string, object> parameters) where TPage : Page
    {
        // Prepare runs before the page is shown; if the binding context is not a BaseViewModel,
        // the page is returned unprepared.
        var page = services.GetRequiredService<TPage>();
        (page.BindingContext as BaseViewModel)?.Prepare(id, parameters);
        return page;
    }

    public async Task ShowPageEx<TPage>(bool clearPages) where TPage : Page
    {
        var page = CreatePage<TPage>(Guid.Empty, null);
        // With a stack of one page nothing is removed, so the root page stays even if it is a
        // TPage. ToList copies the matches first because RemovePage changes the stack being
        // enumerated.
        if (clearPages && Navigation.NavigationStack.Count > 1)
        {
            foreach (var open in Navigation.NavigationStack.OfType<TPage>().ToList())
                Navigation.RemovePage(open);
        }
        await Navigation.PushAsync(page);
    }

    public async Task ShowPageEx<TPage>(Guid id, Dictionary<string, object> parameters) where TPage : Page
    {
        await Navigation.PushAsync(CreatePage<TPage>(id, parameters));
    }

    public async Task CloseActivePage()
    {
        // Only the top modal page is closed when any is open. The navigation stack is popped only
        // when it holds more than the root, so with a single page nothing happens.
        if (Navigation.ModalStack.Count > 0)
            await Navigation.PopModalAsync();
        else if (Navigation.NavigationStack.Count > 1)
            await Navigation.PopAsync();
    }

    public async Task CloseAllAndShowPage<TPage>() where TPage : Page
    {
        BaseViewModel.ResetCaller(true);
        // Modal pages are popped one by one until none remain, before the navigation stack is
        // touched.
        while (Navigation.ModalStack.Count > 0)
            await Navigation.PopModalAsync();
        var page = CreatePage<TPage>(Guid.Empty, null);
        // The new page goes in front of the current root, and PopToRootAsync then drops every page
        // above it, leaving it as the only page.
        Navigation.InsertPageBefore(page, Navigation.NavigationStack[0]);
        await Navigation.PopToRootAsync();
    }

    public async Task CloseAllAndShowPageWithReset<TPage>() where TPage : Page
    {
        BaseViewModel.ResetCaller(true);
        while (Navigation.ModalStack.Count > 0)
            await Navigation.PopModalAsync();
        // A new window page builds every page again, so their texts come in the new culture.
        Application.Current.Windows[0].Page = new NavigationPage(CreatePage<TPage>(Guid.Empty, null));
    }

    public void CloseAllButActivePage()
    {
        var stack = Navigation.NavigationStack.ToList();
        // Every page but the last one, the visible page, is removed. On a one-page stack Take
        // yields nothing.
        foreach (var page in stack.Take(stack.Count - 1))
            Navigation.RemovePage(page);
    }
}

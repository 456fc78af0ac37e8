/*
 * Opens and closes pages on the navigation of the app's first window. Each page is taken from the
 * container and its view model is prepared with the ID and parameters before the push, so its
 * state is ready when the page appears. Every ShowPageEx overload funnels into the one taking a
 * Guid, parameters and a bool, and a nullable flag counts only when it is true. The close methods
 * handle the modal stack before the navigation stack, and the only state held is the service
 * provider.
 */
using Lantano.LORBELIA.MAUI.ViewModels;
using Lantano.LORBELIA.MAUI.Views;

namespace Lantano.LORBELIA.MAUI.Services
{
    internal class NavigationService : INavigationService
    {
        private readonly IServiceProvider services;

        public NavigationService(IServiceProvider services)
        {
            this.services = services;
        }

        /// <summary>
        /// Read afresh on each use, so a replaced root page is picked up; at least one window with
        /// a page must exist.
        /// </summary>
        private static INavigation Navigation => Application.Current.Windows[0].Page.Navigation;

        private TPage CreatePage<TPage>(Guid id, Dictionary<string, object> parameters) where TPage : Page
        {
            // GetRequiredService throws when TPage is not registered, and only a BaseViewModel
            // binding context gets Prepare.
            var page = services.GetRequiredService<TPage>();
            (page.BindingContext as BaseViewModel)?.Prepare(id, parameters);
            return page;
        }

        private static void RemoveOpenPages<TPage>()
        {
            // The matches are copied into a list first so that removing pages does not change the
            // sequence being walked.
            foreach (var open in Navigation.NavigationStack.OfType<TPage>().Cast<Page>().ToList())
                Navigation.RemovePage(open);
        }

        public Task ShowPageEx<TPage>(bool clearPages) where TPage : Page
            => ShowPageEx<TPage>(Guid.Empty, null, clearPages);

        public Task ShowPageEx<TPage>(Guid Value, bool savePage) where TPage : Page
            => ShowPageEx<TPage>(Value, null, savePage);

        public Task ShowPageEx<TPage>(Guid Value, Dictionary<string, object> parameters, bool? refreshIfShown) where TPage : Page
            => ShowPageEx<TPage>(Value, parameters, refreshIfShown == true);

        public async Task ShowPageEx<TPage>(Guid Value, Dictionary<string, object> parameters = null, bool clearPages = false) where TPage : Page
        {
            var page = CreatePage<TPage>(Value, parameters);
            // With a single page on the stack nothing is removed. For example, [Menu, Company,
            // Person] showing Company gives [Menu, Person, Company].
            if (clearPages && Navigation.NavigationStack.Count > 1)
                RemoveOpenPages<TPage>();
            await Navigation.PushAsync(page);
        }

        public async Task CloseActiveAndShowPageEx<TPage>(Guid Value = default, Dictionary<string, object> parameters = null) where TPage : Page
        {
            var active = Navigation.NavigationStack.LastOrDefault();
            var page = CreatePage<TPage>(Value, parameters);
            // The new page is pushed before the old one is removed, so the stack never empties:
            // [Menu, A] becomes [Menu, A, B] and then [Menu, B].
            await Navigation.PushAsync(page);
            if (active != null)
                Navigation.RemovePage(active);
        }

        public async Task CloseActivePage()
        {
            // A lone root page is never popped.
            if (Navigation.ModalStack.Count > 0)
                await Navigation.PopModalAsync();
            else if (Navigation.NavigationStack.Count > 1)
                await Navigation.PopAsync();
        }

        public async Task CloseAllAndShowPage<TPage>() where TPage : Page
        {
            BaseViewModel.ResetCaller(true);
            while (Navigation.ModalStack.Count > 0)
                await Navigation.PopModalAsync();
            var page = CreatePage<TPage>(Guid.Empty, null);
            var stack = Navigation.NavigationStack.ToList();
            if (stack.Count == 0)
            {
                await Navigation.PushAsync(page);
                return;
            }
            // The new page goes under the current root, and PopToRoot then drops everything above
            // it: [Menu, A] becomes [X, Menu, A] and then [X].
            Navigation.InsertPageBefore(page, stack[0]);
            await Navigation.PopToRootAsync();
        }

        public void CloseAllButActivePage()
        {
            var stack = Navigation.NavigationStack.ToList();
            // On an empty stack Take(-1) yields nothing, and only the top page remains.
            foreach (var page in stack.Take(stack.Count - 1))
                Navigation.RemovePage(page);
        }
    }
}

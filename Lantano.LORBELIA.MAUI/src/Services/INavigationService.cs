namespace Lantano.LORBELIA.MAUI.Services
{
    /// <summary>
    /// Page navigation on the window's NavigationPage. Pages and their view models come from the
    /// container; the view model gets Prepare(id, parameters) before the page is shown. The
    /// trailing flag (named clearPages, savePage or refreshIfShown by the callers) removes a page
    /// of the same type that is already open before the new one is shown, so going round a loop
    /// (company, person, company ...) does not stack copies.
    /// </summary>
    internal interface INavigationService
    {
        Task ShowPageEx<TPage>(bool clearPages) where TPage : Page;
        Task ShowPageEx<TPage>(Guid Value, Dictionary<string, object> parameters = null, bool clearPages = false) where TPage : Page;
        Task ShowPageEx<TPage>(Guid Value, bool savePage) where TPage : Page;
        Task ShowPageEx<TPage>(Guid Value, Dictionary<string, object> parameters, bool? refreshIfShown) where TPage : Page;
        Task CloseActiveAndShowPageEx<TPage>(Guid Value = default, Dictionary<string, object> parameters = null) where TPage : Page;
        Task CloseActivePage();
        Task CloseAllAndShowPage<TPage>() where TPage : Page;
        void CloseAllButActivePage();
    }
}

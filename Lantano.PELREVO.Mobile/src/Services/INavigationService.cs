namespace Lantano.PELREVO.Mobile.Services;

/// <summary>
/// Page navigation on the window's NavigationPage. Pages and their view models come from the
/// container; the view model gets Prepare(id, parameters) before the page is shown. The flag of
/// ShowPageEx(bool) removes a page of the same type that is already open before the new one is
/// shown.
/// </summary>
internal interface INavigationService
{
    Task ShowPageEx<TPage>(bool clearPages) where TPage : Page;
    Task ShowPageEx<TPage>(Guid id, Dictionary<string, object> parameters) where TPage : Page;
    Task CloseActivePage();
    Task CloseAllAndShowPage<TPage>() where TPage : Page;
    Task CloseAllAndShowPageWithReset<TPage>() where TPage : Page;
    void CloseAllButActivePage();
}

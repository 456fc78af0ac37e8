/*
 * Shows companies matching a ContactSearch, loaded page by page from the REST API. Prepare takes
 * the search from the navigation parameters. LoadData fetches the list settings and resets paging,
 * then loads the first page. The list view's lazy-load command pulls later pages through
 * LoadMoreItems. pageNo is shared by all of these and counts the pages already added to
 * CompanyItems.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;
using Syncfusion.Maui.ListView;

namespace Lantano.LORBELIA.MAUI.ViewModels
{

    public partial class CompanyListViewModel : BaseViewModel
    {
        public ContactSearch ContactSearch { get; set; }

        /// <summary>
        /// Number of pages loaded so far; it is zero after a reset, so the next request is for page
        /// pageNo + 1.
        /// </summary>
        int pageNo;

        [ObservableProperty]
        ListSettings listSettings;

        public override void Prepare(Guid id, Dictionary<string, object> otherParams)
        {
            ContactSearch = (ContactSearch)otherParams["ContactSearch"];
        }

        protected async override Task LoadData(bool initializing)
        {
            await LORBELIARestApi.CheckAccessibility();
            // Supplies PageCount, which CanLoadMoreItems compares against pageNo.
            ListSettings = await LORBELIARestApi.CompanyGetListSettingsByFilter(ContactSearch.SAPCode, ContactSearch.CompanyName, ContactSearch.OfficialName, ContactSearch.City, ContactSearch.Country?.ID);
            // Reset before the items are cleared, so a reload starts again from page 1.
            pageNo = 0;
            CompanyItems.Clear();
            await LoadNextPage();
        }

        [RelayCommand]
        async Task CompanyClicked(CompanyShort item)
        {
            try
            {
                await LORBELIARestApi.CheckAccessibility();
                await NavigationService.ShowPageEx<CompanyDetailPage>(item.ID);
            }
            catch (Exception ex)
            {
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
        }

        public ObservableCollection<CompanyShort> CompanyItems { get; } = [];

        public async Task LoadNextPage()
        {
            // Counts loaded pages only, so a page whose request failed is asked for again.
            var list = await LORBELIARestApi.CompanyGetListByFilter(ContactSearch.SAPCode, ContactSearch.CompanyName, ContactSearch.OfficialName, ContactSearch.City, ContactSearch.Country?.ID, pageNo + 1);
            pageNo++;
            CompanyItems.AddRange(list);
        }

        public async Task LoadMoreItems(object obj)
        {
            var listView = obj as SfListView;
            // Shows the list's loading indicator until the finally block clears it, whether the
            // page loaded or failed.
            listView!.IsLazyLoading = true;
            try
            {
                await LoadNextPage();
            }
            catch (Exception ex)
            {
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
            finally
            {
                listView.IsLazyLoading = false;
            }
        }

        bool CanLoadMoreItems(object obj)
        {
            // Loading stays enabled while pageNo is at most PageCount; with PageCount 3 it turns
            // off only once pageNo reaches 4.
            if(ListSettings.PageCount < pageNo)
                return false;
            return true;
        }

        /// <summary>
        /// Expression-bodied, so each read builds a new command instance.
        /// </summary>
        public RelayCommand<object> LoadNextPageCommand => new (async x =>
            await LoadMoreItems(x),
            x=> CanLoadMoreItems(x));
    }
}

/*
 * Shows a paged list of price approvals fetched from the REST API and opens the detail page for a
 * tapped one. LoadData fetches the list settings, resets pageNo and loads page 1. After that, the
 * list view's load-more command calls LoadMoreItems, which calls LoadNextPage to append each
 * following page to PriceApproveItems. CanLoadMoreItems compares pageNo with
 * ListSettings.PageCount to decide whether another page may be requested.
 */
using System.Collections.ObjectModel;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using Syncfusion.Maui.ListView;

using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;

namespace Lantano.LORBELIA.MAUI.ViewModels
{
    public partial class PAPriceApproveListViewModel : BaseViewModel
    {

        [ObservableProperty]
        public partial ListSettings? ListSettings { get; set; }

        public ObservableCollection<PAPriceApproveShort> PriceApproveItems { get; } = [];

        private int pageNo;

        /// <summary>
        /// Awaits each step in order, so an exception from the accessibility check or the settings
        /// request stops the load before any page is fetched.
        /// </summary>
        protected override async Task LoadData(bool initializing)
        {
            PriceApproveItems.Clear();

            await LORBELIARestApi.CheckAccessibility();

            ListSettings = await LORBELIARestApi.PAPriceApproveGetListSettings();

            pageNo = 0;
            PriceApproveItems.Clear();
            await LoadNextPage();
        }

        [RelayCommand]
        async Task PriceApproveClicked(PAPriceApproveShort item)
        {
            await NavigationService.ShowPageEx<PAPriceApproveDetailPage>(item.ID);
        }

        public async Task LoadNextPage()
        {
            // Counts loaded pages only, so a page whose request failed is asked for again.
            var items = await LORBELIARestApi.PAPriceApproveGetList(pageNo + 1);
            pageNo++;
            PriceApproveItems.AddRange(items);
        }
        
        public async Task LoadMoreItems(object obj)
        {
            var listView = obj as SfListView;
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

        bool CanLoadMoreItems(object? obj)
        {
            // Needs ListSettings from LoadData. With PageCount 3 it allows loading while pageNo is
            // 0 to 3 and refuses once pageNo is 4.
            if (ListSettings!.PageCount < pageNo) { return false; }

            return true;
        }

        public RelayCommand<object> LoadNextPageCommand
        {
            get
            {
                return new RelayCommand<object>(async x => await LoadMoreItems(x), CanLoadMoreItems);
            }
        }


    }
}

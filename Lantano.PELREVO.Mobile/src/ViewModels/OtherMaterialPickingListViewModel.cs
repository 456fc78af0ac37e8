/*
 * Shows a paged list of material pickings and opens a picking's materials page when one is tapped.
 * LoadData fetches the list settings, clears the list and loads page one. The list view's
 * lazy-load command then appends later pages through LoadNextPage, and pageNo, checked against
 * ListSettings.PageCount, decides when to stop.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Lantano.PELREVO.Mobile.Code;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Views;
using System.Collections.ObjectModel;
using Syncfusion.Maui.ListView;

namespace Lantano.PELREVO.Mobile.ViewModels
{
    public partial class OtherMaterialPickingListViewModel : BaseViewModel
    {
        /// <summary>
        /// Pages appended since the last reset; 0 means the next request is page 1.
        /// </summary>
        int pageNo;
        [ObservableProperty]
        private ListSettings listSettings;

        protected override async Task LoadData(bool initializing)
        {
            await RestApi.CheckAccessibility();
            // Fetched before any page loads, since CanLoadMoreItems reads PageCount from it.
            ListSettings = await RestApi.OtherMaterialPickingGetListSettings();

            pageNo = 0;
            MaterialPickingItems.Clear();

            await LoadNextPage();
        }

        [RelayCommand]
        async Task PickingClicked(MaterialPicking item)
        {
            try
            {
                await RestApi.CheckAccessibility();
                await NavigationService.ShowPageEx<OtherMaterialPickingMaterialsPage>(item.ID, new() { { "MaterialPicking", item } });
            }
            catch (Exception ex)
            {
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
        }

        public async Task LoadNextPage()
        {
            // Counts loaded pages only, so a page whose request failed is asked for again.
            var items = await RestApi.OtherMaterialPickingGetList(pageNo + 1);
            pageNo++;
            MaterialPickingItems.AddRange(items);
        }

        public async Task LoadMoreItems(object obj)
        {
            var listView = obj as SfListView;
            // Cleared in finally, so the busy indicator goes off even when the request fails.
            listView.IsLazyLoading = true;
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
            // Returns false only once pageNo exceeds PageCount. With PageCount 3 and pageNo 3, it
            // still allows a request for page 4, and only then does it return false.
            if (ListSettings.PageCount < pageNo)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The property builds a new command each time it is read.
        /// </summary>
        public RelayCommand<object> LoadNextPageCommand => new RelayCommand<object>(async(x) => await LoadMoreItems(x), CanLoadMoreItems);

        public ObservableCollection<MaterialPicking> MaterialPickingItems { get; set; } = new ObservableCollection<MaterialPicking>();

        public OtherMaterialPickingListViewModel()
        {
        }
    }
}

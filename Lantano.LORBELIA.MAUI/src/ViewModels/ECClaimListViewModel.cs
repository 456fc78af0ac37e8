/*
 * Pages through the claims that match an ECClaimSearch received from the search page. LoadData
 * first fetches ListSettings for the same filter, whose PageCount bounds paging, then resets the
 * page counter and the list and loads page one. The list view asks for more pages through
 * LoadNextPageCommand, which calls LoadMoreItems and so LoadNextPage. pageNo is the shared state
 * and holds how many pages have been appended to ClaimItems. Tapping a claim opens its detail page
 * by ID.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Flurl.Util;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;
using Syncfusion.Maui.ListView;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantano.LORBELIA.MAUI.ViewModels
{
    public partial class ECClaimListViewModel: BaseViewModel
    {
        /// <summary>
        /// Number of pages appended so far; page numbers sent to the server start at 1, so each
        /// request asks for pageNo + 1.
        /// </summary>
        private int pageNo = 0;

        /// <summary>
        /// The toolkit generates the public ListSettings property, with change notification, from
        /// this field.
        /// </summary>
        [ObservableProperty]
        ListSettings listSettings;

        ObservableCollection<ECClaimShort> claimItems = new ObservableCollection<ECClaimShort>();
        public ObservableCollection<ECClaimShort> ClaimItems { get => claimItems; set => claimItems = value; }

        public ECClaimSearch ClaimSearch { get; set; }

        public override void Prepare(Guid id, Dictionary<string, object> otherParams)
        {
            // The entry must be present or the lookup throws; the id argument is not used because
            // the filter carries everything needed.
            ClaimSearch = (ECClaimSearch)otherParams["ECClaimSearch"];
        }
        
        protected override async Task LoadData(bool initializing)
        {
            await LORBELIARestApi.CheckAccessibility();

            ListSettings = await LORBELIARestApi.ECClaimGetListSettingsByFilter(ClaimSearch.ClaimNumber,
                                                                                          ClaimSearch.OrderNumber,
                                                                                          ClaimSearch.ExtInt?.ID,
                                                                                          ClaimSearch.SalesOffice?.ID,
                                                                                          ClaimSearch.Supplier?.ID,
                                                                                          ClaimSearch.Customer,
                                                                                          ClaimSearch.Responsible?.ID,
                                                                                          ClaimSearch.Status?.ID);

            // Reset before loading so a reload starts again at page 1 instead of appending to
            // earlier results.
            pageNo = 0;
            ClaimItems.Clear();
            await LoadNextPage();
        }

        /// <summary>
        /// The toolkit exposes this as ClaimClickedCommand; errors are shown to the user instead of
        /// rethrown.
        /// </summary>
        [RelayCommand]
        private async Task ClaimClicked(ECClaimShort item)
        {
            try
            {                
                await LORBELIARestApi.CheckAccessibility();

                // The claim's ID becomes the ID that ECClaimDetailViewModel.Prepare stores for its
                // fetches.
                await NavigationService.ShowPageEx<ECClaimDetailPage>(item.ID);
            }
            catch (Exception ex)
            {
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
        }

        /// <summary>
        /// Perform lazy loading (read next 50 records)
        /// </summary>
        public async Task LoadNextPage()
        {
            // Counts loaded pages only, so a page whose request failed is asked for again.
            ObservableCollection<ECClaimShort> list = await LORBELIARestApi.ECClaimGetListByFilter(ClaimSearch.ClaimNumber, 
                                                                                               ClaimSearch.OrderNumber, 
                                                                                               ClaimSearch.ExtInt?.ID,
                                                                                               ClaimSearch.SalesOffice?.ID,
                                                                                               ClaimSearch.Supplier?.ID,
                                                                                               ClaimSearch.Customer, 
                                                                                               ClaimSearch.Responsible?.ID,
                                                                                               ClaimSearch.Status?.ID,
                                                                                               pageNo + 1);
            pageNo++;
            // Appended rather than replaced, so earlier pages stay in the list.
            ClaimItems.AddRange(list);
        }

        /// <summary>
        /// Neccessary for lazy loading
        /// </summary>
        /// <param name="obj">SfListView</param>
        /// <returns></returns>
        public async Task LoadMoreItems(object obj) 
        {
            SfListView sfListView = obj as SfListView;
            // IsLazyLoading stays true only while the page loads; the finally block clears it even
            // when the load fails.
            sfListView.IsLazyLoading = true;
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
                sfListView.IsLazyLoading = false;
            }

            return;
        }

        /// <summary>
        /// Neccessary for lazy loading
        /// </summary>
        /// <param name="obj">SfListView</param>
        /// <returns></returns>
        private bool CanLoadMoreItems(object obj)
        {
            // Paging stays enabled until pageNo exceeds the PageCount fetched in LoadData.
            if (ListSettings.PageCount < pageNo)
                return false;

            return true;
        }

        public RelayCommand<object> LoadNextPageCommand
        {
            get
            {
                // The lambda wraps LoadMoreItems, which already turns its exceptions into error
                // messages.
                return new RelayCommand<object>(async x => await LoadMoreItems(x), CanLoadMoreItems);
            }
        }
    }
}

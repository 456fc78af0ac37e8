/*
 * Lists the quotations that match a search handed over by the search page and loads them one
 * server page at a time. Prepare must run first, since LoadData reads QuotationSearch from it.
 * LoadData fetches the list settings for that filter, including the page count, then clears the
 * list and loads page one. The list view asks for later pages through LoadNextPageCommand. Its
 * CanLoadMoreItems check compares the page count with pageNo, which LoadNextPage advances.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;
using Syncfusion.Maui.ListView;

namespace Lantano.LORBELIA.MAUI.ViewModels
{
    public partial class QuotationListViewModel : BaseViewModel
    {
        /// <summary>
        /// Number of pages appended to QuotationItems so far, reset to 0 by LoadData; the next
        /// request asks for pageNo + 1, so server pages are one-based.
        /// </summary>
        private int pageNo;


        /// <summary>
        /// Holds PageCount for the current filter, the upper bound that CanLoadMoreItems checks
        /// pageNo against.
        /// </summary>
        [ObservableProperty]
        ListSettings listSettings;

        public QuotationSearch QuotationSearch { get; set; }

        public ObservableCollection<QuotationShort> QuotationItems { get; } = new ObservableCollection<QuotationShort>();

        public RelayCommand<object> LoadNextPageCommand
        {
            // The parameter is expected to be the SfListView that raised the request;
            // CanLoadMoreItems decides whether it may run.
            get { return new RelayCommand<object>(async (x) => await LoadMoreItems(x), CanLoadMoreItems); }
        }


        [RelayCommand]
        async Task QuotationClicked(QuotationShort item)
        {
            await NavigationService.ShowPageEx<QuotationDetailPage>(item.ID);
        }


        public override void Prepare(Guid id, Dictionary<string, object> otherParams)
        {
            // The id is not used; the search arrives under the same key that
            // QuotationSearchViewModel.SearchButtonClicked puts in the dictionary.
            QuotationSearch = (QuotationSearch)otherParams["QuotationSearch"];
        }

        protected override async Task LoadData(bool initializing)
        {
            await LORBELIARestApi.CheckAccessibility();

            // Passes the same filter arguments as LoadNextPage, so the page count describes the
            // pages that will be requested.
            ListSettings = await LORBELIARestApi.QuotationGetListSettingsByFilter2(QuotationSearch.Customer?.ID, QuotationSearch.Status?.ID,
                QuotationSearch.DeliveryArea, QuotationSearch.Project?.ID, QuotationSearch.QuotationNumber, QuotationSearch.FollowUpDateFrom,
                QuotationSearch.FollowUpDateTo, QuotationSearch.Branch?.ID, QuotationSearch.Division?.ID, QuotationSearch.Territory?.ID,
                QuotationSearch.Salesman?.ID, int.Parse(QuotationSearch.KeyQuotation));

            // Resetting before the first page makes a reload start again from page 1 instead of
            // appending to the old results.
            pageNo = 0;
            QuotationItems.Clear();
            await LoadNextPage();
        }


        public async Task LoadNextPage()
        {
            // Counts loaded pages only, so a page whose request failed is asked for again.
            var quotationList = await LORBELIARestApi.QuotationGetListByFilter2(QuotationSearch.Customer?.ID, QuotationSearch.Status?.ID,
                QuotationSearch.DeliveryArea, QuotationSearch.Project?.ID, QuotationSearch.QuotationNumber, QuotationSearch.FollowUpDateFrom,
                QuotationSearch.FollowUpDateTo, QuotationSearch.Branch?.ID, QuotationSearch.Division?.ID, QuotationSearch.Territory?.ID,
                QuotationSearch.Salesman?.ID, int.Parse(QuotationSearch.KeyQuotation), pageNo + 1);
            pageNo++;

            QuotationItems.AddRange(quotationList);
        }

        public async Task LoadMoreItems(object obj)
        {
            var sfListView = obj as SfListView;
            // IsLazyLoading shows the list view's loading indicator while the page is fetched.
            sfListView.IsLazyLoading = true;

            try
            {
                await LoadNextPage();
            }
            catch (Exception ex)
            {
                // Errors are shown to the user instead of being rethrown; an inner exception's
                // message is preferred when present.
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
            finally
            {
                // stop indication after loading completed.
                sfListView.IsLazyLoading = false;
            }
        }

        private bool CanLoadMoreItems(object obj)
        {
            // Example: with PageCount 3, after pages 1, 2 and 3 have loaded pageNo is 3 and no
            // further page is requested.
            if (ListSettings.PageCount > pageNo)
            {
                return true;
            }
            return false;
        }
    }
}

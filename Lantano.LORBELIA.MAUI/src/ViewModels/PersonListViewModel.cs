/*
 * Runs a contact search and shows the matching people page by page, opening the detail page for a
 * tapped person. Prepare must receive a ContactSearch under the key "ContactSearch". Its SAP code,
 * first and last name, country id and company name go unchanged to the settings request and to
 * every page request, so all pages use the same filter. LoadData resets to page 1, and the list
 * view's load-more command appends further pages while CanLoadMoreItems allows it.
 */
using System.Collections.ObjectModel;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using Syncfusion.Maui.ListView;

using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;

namespace Lantano.LORBELIA.MAUI.ViewModels
{
    public partial class PersonListViewModel : BaseViewModel
    {
        public ContactSearch? ContactSearch { get; set; }

        [ObservableProperty]
        public partial ListSettings? ListSettings { get; set; }

        public ObservableCollection<PersonShort> PersonItems { get; } = [];


        public override void Prepare(Guid id, Dictionary<string, object>? otherParams)
        {
            // A missing key throws from the dictionary indexer, and a value of another type fails
            // the cast.
            ContactSearch = ((ContactSearch)otherParams!["ContactSearch"]);
        }

        protected override async Task LoadData(bool initializing)
        {
            await LORBELIARestApi.CheckAccessibility();

            ListSettings = await LORBELIARestApi.PersonGetListSettingsByFilter(ContactSearch!.SAPCode, ContactSearch!.FirstName, ContactSearch!.LastName, ContactSearch!.Country?.ID, ContactSearch!.CompanyName);

            pageNo = 0;
            PersonItems.Clear();
            await LoadNextPage();
        }

        int pageNo;

        [RelayCommand]
        async Task PersonClicked(PersonShort item)
        {
            try
            {
                // Errors from the accessibility check or from navigation are caught here and
                // shown, so a failed tap leaves the list as it is.
                await LORBELIARestApi.CheckAccessibility();

                await NavigationService.ShowPageEx<PersonDetailPage>(item.ID);
            }
            catch (Exception ex)
            {
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
        }

        public async Task LoadNextPage()
        {
            // Counts loaded pages only, so a page whose request failed is asked for again.
            var items = await LORBELIARestApi.PersonGetListByFilter(ContactSearch!.SAPCode, ContactSearch!.FirstName, ContactSearch!.LastName, ContactSearch!.Country?.ID, ContactSearch!.CompanyName, pageNo + 1);
            pageNo++;
            PersonItems.AddRange(items);
        }
        
        public async Task LoadMoreItems(object obj)
        {
            var listView = obj as SfListView;
            // Expects the SfListView as the parameter. Its lazy-loading indicator is switched on
            // for the request and turned off in finally, even when the page fails to load.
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

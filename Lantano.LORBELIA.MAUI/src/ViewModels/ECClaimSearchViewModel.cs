/*
 * Builds the claim search form, filling the filter object from values saved in Settings and
 * loading the pick lists its fields choose from. Each list is fetched before its saved selection
 * is looked up, because the selection must be one of that list's own items. SearchButtonClicked
 * writes the current filter back to Settings. It then opens the claim list page with the filter as
 * a parameter, which ECClaimListViewModel.Prepare reads.
 */
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Services;
using Lantano.LORBELIA.MAUI.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Lantano.LORBELIA.MAUI.ViewModels
{
    public class ECClaimSearchViewModel : BaseViewModel
    {
        public ECClaimSearch ClaimSearch { get; set; } = new ECClaimSearch();

        public ObservableCollection<GuidRecord> ClaimSalesOfficeList { get; set; }

        public ObservableCollection<GuidRecord> ClaimSupplierList { get; set; }

        public ObservableCollection<GuidRecord> ClaimResponsibleList { get; set; }

        public ObservableCollection<GuidRecord> ClaimStatusList { get; set; }
   
        /// <summary>
        /// A fixed two-entry list, unlike the others, which come from the server; it is created
        /// here because LoadData clears it before filling it.
        /// </summary>
        public ObservableCollection<StringRecord> ClaimExtIntList { get; set; } = new ObservableCollection<StringRecord>();    

        protected override async Task LoadData(bool initializing)
        {
            if (!initializing)
                await LORBELIARestApi.CheckAccessibility();
            
            ClaimSearch.ClaimNumber = Settings.ClaimClaimNumber;
            ClaimSearch.OrderNumber = Settings.ClaimOrderNumber;

            // Cleared first so a reload does not add the two entries again.
            ClaimExtIntList.Clear();
            ClaimExtIntList.Add(new StringRecord("E", "External", 0));
            ClaimExtIntList.Add(new StringRecord("I", "Internal", 0));
            // An empty saved value leaves no selection; a saved ID that matches no entry also
            // gives null from FirstOrDefault.
            ClaimSearch.ExtInt = string.IsNullOrEmpty(Settings.ClaimExtInt) ? null : ClaimExtIntList.FirstOrDefault(x => x.ID == Settings.ClaimExtInt);   

            ClaimSalesOfficeList = await LORBELIARestApi.CompanyGetRecordsIsBranch(true);
            OnPropertyChanged(nameof(ClaimSalesOfficeList));
            // Settings holds GUIDs as strings, so the saved text is parsed and compared with each
            // record's ID.
            ClaimSearch.SalesOffice = string.IsNullOrEmpty(Settings.ClaimSalesOffice) ? null : 
                                                           ClaimSalesOfficeList.FirstOrDefault(x => x.ID == Guid.Parse(Settings.ClaimSalesOffice));

            ClaimSearch.Customer = Settings.ClaimCustomer;

            ClaimSupplierList = await LORBELIARestApi.CompanyGetRecordsIsClaimSupplier();
            OnPropertyChanged(nameof(ClaimSupplierList));
            ClaimSearch.Supplier = string.IsNullOrEmpty(Settings.ClaimSupplier) ? null : 
                                                        ClaimSupplierList.FirstOrDefault(x => x.ID == Guid.Parse(Settings.ClaimSupplier));            

            ClaimResponsibleList = await LORBELIARestApi.PersonGetRecordsIsSolrorelContact();
            OnPropertyChanged(nameof(ClaimResponsibleList));
            ClaimSearch.Responsible = string.IsNullOrEmpty(Settings.ClaimResponsible) ? null : 
                                                           ClaimResponsibleList.FirstOrDefault(x => x.ID == Guid.Parse(Settings.ClaimResponsible));   

            ClaimStatusList = await LORBELIARestApi.StatusGetRecordsByEntity(8650, true);
            OnPropertyChanged(nameof(ClaimStatusList));
            ClaimSearch.Status = string.IsNullOrEmpty(Settings.ClaimStatus) ? null : 
                                                     ClaimStatusList.FirstOrDefault(x => x.ID == Guid.Parse(Settings.ClaimStatus));
            
            // Raised once at the end, since the filter's fields were set one by one above.
            OnPropertyChanged(nameof(ClaimSearch));
        }

        public bool IsSearchPending { get; set; }

        public async Task SearchButtonClicked()
        {
            // IsBusy and IsSearchPending are cleared in the finally block on every path.
            IsBusy = true;
            IsSearchPending = true;
            OnPropertyChanged(nameof(IsSearchPending));

            try
            {
                // Filters are saved before the accessibility check, so they persist even if the
                // search does not go ahead; IDs are stored as strings, or null when nothing is
                // picked.
                Settings.ClaimExtInt = ClaimSearch.ExtInt?.ID;
                Settings.ClaimSalesOffice = ClaimSearch.SalesOffice?.ID.ToString();
                Settings.ClaimCustomer = ClaimSearch.Customer;
                Settings.ClaimStatus = ClaimSearch.Status?.ID.ToString();                
                Settings.ClaimSupplier = ClaimSearch.Supplier?.ID.ToString();
                Settings.ClaimResponsible = ClaimSearch.Responsible?.ID.ToString();
                Settings.ClaimClaimNumber = ClaimSearch.ClaimNumber;
                Settings.ClaimOrderNumber = ClaimSearch.OrderNumber;

                await LORBELIARestApi.CheckAccessibility();

                // A new GUID is passed as the page value each time; the list page ignores it and
                // reads only the ECClaimSearch entry.
                await NavigationService.ShowPageEx<ECClaimListPage>(
                                    Value: Guid.NewGuid(),
                                    parameters: new Dictionary<string, object>() {
                                    { "ECClaimSearch", ClaimSearch } },
                                    clearPages: true);
            }
            catch (Exception ex)
            {
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
            finally
            {
                IsBusy = false;
                IsSearchPending = false;
                OnPropertyChanged(nameof(IsSearchPending));
            }
        }
    }
}

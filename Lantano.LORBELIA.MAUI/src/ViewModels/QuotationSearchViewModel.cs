/*
 * Drives the quotation search form and hands the finished QuotationSearch to QuotationListPage. It
 * loads the choice lists for customer, status, project, branch, division, territory and salesman.
 * Branch, division, territory and salesman form a cascade, with each list fetched for the
 * selection above it. Customer and project lists are fetched by a text filter instead. The private
 * fields remember what each list was last fetched for, so a Load method calls the server again
 * only when that input changed or initialize is true. Searching saves the cascade selections and
 * the key-quotation flag to Settings, and LoadData restores them from there on the next visit.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;

namespace Lantano.LORBELIA.MAUI.ViewModels
{
    public class QuotationSearchViewModel : BaseViewModel
    {
        /// <summary>
        /// Starts empty, so before the first fetch the label shows nothing and the customer list is
        /// requested unfiltered.
        /// </summary>
        private string customerFilter = "";
        /// <summary>
        /// Filter text used for the last customer fetch; LoadCustomer compares it with
        /// CustomerFilter to skip repeated fetches.
        /// </summary>
        private string customerFilterOld;
        private string projectFilter = "";
        private string projectFilterOld;
        /// <summary>
        /// Branch, division and territory IDs that the division, territory and salesman lists were
        /// last loaded for; null stands for no selection.
        /// </summary>
        private Guid? divisionBranch;
        private Guid? territoryDivision;
        private Guid? salesmanTerritory;


        public QuotationSearch QuotationSearch { get; set; } = new QuotationSearch();
        /// <summary>
        /// True while SearchButtonClicked runs; change notification is raised by hand.
        /// </summary>
        public bool IsSearchPending { get; set; }

        public string CustomerFilter
        {
            get { return customerFilter; }
            // Also notifies CustomerFilterLabel, whose text is derived from this value.
            set 
            { 
                customerFilter = value; 
                OnPropertyChanged("CustomerFilter"); 
                OnPropertyChanged("CustomerFilterLabel");
            }
        }

        public string CustomerFilterLabel
        {
            get 
            {
                // Example: a filter of abc gives (Filtered by 'abc'); null or empty gives an empty
                // label.
                if (!string.IsNullOrEmpty(CustomerFilter))
                {
                    return $"(Filtered by '{CustomerFilter}')";
                }
                return string.Empty;
            }
        }

        public string ProjectFilter
        {
            get { return projectFilter; }
            set 
            { 
                projectFilter = value; 
                OnPropertyChanged("ProjectFilter"); 
                OnPropertyChanged("ProjectFilterLabel");
            }
        }

        public string ProjectFilterLabel
        {
            get
            {
                if (!string.IsNullOrEmpty(ProjectFilter))
                {
                    return $"(Filtered by '{ProjectFilter}')";
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Set around LoadData; as a plain auto-property it raises no change notification.
        /// </summary>
        public bool IsLoading { get; set; }

        public ObservableCollection<GuidRecord> QuotationCustomerList { get; set; }

        public ObservableCollection<GuidRecord> QuotationStatusList { get; set; }
        public ObservableCollection<GuidRecord> QuotationBranchList { get; set; }
        public ObservableCollection<GuidRecord> QuotationDivisionList { get; set; }
        public ObservableCollection<GuidRecord> QuotationTerritoryList { get; set; }
        public ObservableCollection<GuidRecord> QuotationSalesmanList { get; set; }
        public ObservableCollection<GuidRecord> QuotationProjectList { get; set; }


        protected override async Task LoadData(bool initializing)
        {
            if (!initializing)
            {
                await LORBELIARestApi.CheckAccessibility();
            }
            IsLoading = true;

            try
            {
                // initialize forces the fetch whatever the stored filter, and a null id leaves no
                // customer selected.
                await LoadCustomer(null, true);
                QuotationStatusList = await LORBELIARestApi.StatusGetRecordsByEntity(8500, true);
                OnPropertyChanged("QuotationStatusList");

                await LoadProject(null, true);
                QuotationBranchList = await LORBELIARestApi.CompanyGetRecordsIsBranch(false);
                OnPropertyChanged("QuotationBranchList");
                // The saved branch is matched by ID against the fetched list, giving null when
                // nothing is saved or no entry matches.
                QuotationSearch.Branch = string.IsNullOrEmpty(Settings.QuotationBranch) ? null : QuotationBranchList.FirstOrDefault(x => x.ID == Guid.Parse(Settings.QuotationBranch));
                // Must follow the branch step because LoadDivision reads the branch just set;
                // territory and salesman rely on the same top-down order.
                await LoadDivision(string.IsNullOrEmpty(Settings.QuotationDivision) ? null : Guid.Parse(Settings.QuotationDivision), true);
                await LoadTerritory(string.IsNullOrEmpty(Settings.QuotationTerritory) ? null : Guid.Parse(Settings.QuotationTerritory), true);
                await LoadSalesman(string.IsNullOrEmpty(Settings.QuotationSalesman) ? null : Guid.Parse(Settings.QuotationSalesman), true);               
                // KeyQuotation is restored as stored; the list page later parses it as an integer.
                QuotationSearch.KeyQuotation = Settings.QuotationIsKeyQuotation;
                OnPropertyChanged("QuotationSearch");
            }
            finally
            {
                IsLoading = false;
            }
        }


        public async Task LoadCustomer(Guid? id, bool initialize = false)
        {
            // Example: with a previous filter ab and a new filter abc the list is fetched again;
            // null and empty count as the same filter, so clearing an empty box does not fetch.
            if (initialize || customerFilterOld != (CustomerFilter ?? ""))
            {
                customerFilterOld = CustomerFilter ?? "";
                QuotationCustomerList = await LORBELIARestApi.CompanyGetRecordsIsCustomerByFilter(customerFilter);
                OnPropertyChanged("QuotationCustomerList");
                // Each fetch replaces the selection with the entry matching id, or with null if id
                // is null or not in the new list.
                QuotationSearch.Customer = id == null ? null : QuotationCustomerList.FirstOrDefault(x => x.ID == id);
                OnPropertyChanged("QuotationSearch");
            }
        }

        public async Task LoadDivision(Guid? id, bool initialize = false)
        {
            // When the branch has not changed since the last fetch nothing happens, so the current
            // division selection is kept.
            if (initialize || (divisionBranch != QuotationSearch.Branch?.ID))
            {
                divisionBranch = QuotationSearch.Branch?.ID;
                QuotationDivisionList = await LORBELIARestApi.DivisionGetRecordsByBranch(QuotationSearch.Branch?.ID);
                OnPropertyChanged("QuotationDivisionList");
                QuotationSearch.Division = id == null ? null : QuotationDivisionList.FirstOrDefault(x => x.ID == id);
                OnPropertyChanged("QuotationSearch");
            }
        }

        public async Task LoadTerritory(Guid? id, bool initialize = false)
        {
            if (initialize || (territoryDivision != QuotationSearch.Division?.ID))
            {
                territoryDivision = QuotationSearch.Division?.ID;
                // The query passes both branch and division.
                QuotationTerritoryList = await LORBELIARestApi.TerritoryGetRecordsByDivision(QuotationSearch.Branch?.ID, QuotationSearch.Division?.ID);
                OnPropertyChanged("QuotationTerritoryList");
                QuotationSearch.Territory = id == null ? null : QuotationTerritoryList.FirstOrDefault(x => x.ID == id);
                OnPropertyChanged("QuotationSearch");
            }
        }

        public async Task LoadSalesman(Guid? id, bool initialize = false)
        {
            if (initialize || (salesmanTerritory != QuotationSearch.Territory?.ID))
            {
                salesmanTerritory = QuotationSearch.Territory?.ID;
                QuotationSalesmanList = await LORBELIARestApi.SalesmanGetRecordsByTerritory(QuotationSearch.Territory?.ID);
                OnPropertyChanged("QuotationSalesmanList");
                QuotationSearch.Salesman = id == null ? null : QuotationSalesmanList.FirstOrDefault(x => x.ID == id);
                OnPropertyChanged("QuotationSearch");
            }
        }

        public async Task LoadProject(Guid? id, bool initialize = false)
        {
            if (initialize || projectFilterOld != (ProjectFilter ?? ""))
            {
                projectFilterOld = ProjectFilter ?? "";
                QuotationProjectList = await LORBELIARestApi.ProjectGetRecordsByFilter(projectFilter);
                OnPropertyChanged("QuotationProjectList");
                QuotationSearch.Project = id == null ? null : QuotationProjectList.FirstOrDefault(x => x.ID == id);
                OnPropertyChanged("QuotationSearch");
            }
        }


        public async Task SearchButtonClicked()
        {
            try
            {
                // The finally block clears both busy flags even when navigation fails.
                IsBusy = true;
                IsSearchPending = true;
                OnPropertyChanged("IsSearchPending");

                // Only the cascade selections and the key flag are saved; a null selection saves
                // null, which LoadData reads back as no selection.
                Settings.QuotationBranch = QuotationSearch.Branch?.ID.ToString();
                Settings.QuotationDivision = QuotationSearch.Division?.ID.ToString();
                Settings.QuotationTerritory = QuotationSearch.Territory?.ID.ToString();
                Settings.QuotationSalesman = QuotationSearch.Salesman?.ID.ToString();
                Settings.QuotationIsKeyQuotation = QuotationSearch.KeyQuotation;

                // A fresh Guid is passed as the page ID; the list view model reads the search from
                // the dictionary under this key.
                await NavigationService.ShowPageEx<QuotationListPage>(Guid.NewGuid(), new Dictionary<string, object> { { "QuotationSearch", QuotationSearch } });
            }
            catch (Exception ex)
            {
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
            finally
            {
                IsBusy = false;
                IsSearchPending = false;
                OnPropertyChanged("IsSearchPending");
            }
        }
    }
}

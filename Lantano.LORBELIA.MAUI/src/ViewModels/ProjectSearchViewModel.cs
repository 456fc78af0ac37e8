/*
 * Restores the project search criteria saved in Settings, fills the territory, salesman, specifier
 * and status pick lists from the REST API, and passes the criteria on to the project list page.
 * LoadData first loads the territories and reselects the saved one, then calls LoadSalesman and
 * LoadSpecifier, which fetch lists filtered by that territory, so the territory must be set before
 * those calls. Later calls to LoadSalesman or LoadSpecifier without initialize fetch again only
 * when the territory differs from the one each list was last loaded for. SearchButtonClicked
 * writes the criteria back to Settings before it navigates.
 */
using System.Collections.ObjectModel;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;

namespace Lantano.LORBELIA.MAUI.ViewModels
{
    public class ProjectSearchViewModel : BaseViewModel
    {
        #region Private properties

        /// <summary>
        /// Territory ID the salesman list was last fetched for, or null before the first fetch and
        /// when no territory is chosen; LoadSalesman compares it with the current territory to
        /// decide whether to fetch again.
        /// </summary>
        private Guid? salesmanTerritory;
        private Guid? specifierTerritory;

        #endregion

        #region Constructors

        public ProjectSearchViewModel()
        {
            ProjectSearch = new ProjectSearch();
        }

        #endregion

        #region Protected Methods

        protected override async Task LoadData(bool initializing)
        {
            // On the first load the accessibility check is skipped; on later reloads it runs
            // before any data is fetched.
            if (!initializing)
                await LORBELIARestApi.CheckAccessibility();

            ProjectSearch.ProjectSAPCode = Settings.ProjectSAPCode;
            ProjectSearch.ProjectName = Settings.ProjectName;

            ProjectTerritoryList = await LORBELIARestApi.TerritoryGetRecords();
            OnPropertyChanged(nameof(ProjectTerritoryList));
            // Settings holds the territory as a GUID string, and an empty string means none was
            // chosen; an ID that is not in the fetched list also leaves Territory null.
            ProjectSearch.Territory = string.IsNullOrEmpty(Settings.ProjectTerritory) ? null : ProjectTerritoryList?.FirstOrDefault(x => (x.ID == Guid.Parse(Settings.ProjectTerritory)));

            // initialize forces the fetch. On a fresh view model with no territory, both
            // salesmanTerritory and Territory?.ID are null, so the comparison alone would skip
            // loading the list.
            await LoadSalesman(string.IsNullOrEmpty(Settings.ProjectSalesman) ? null : Guid.Parse(Settings.ProjectSalesman), true);
            await LoadSpecifier(string.IsNullOrEmpty(Settings.ProjectSpecifier) ? null : Guid.Parse(Settings.ProjectSpecifier), true);

            ProjectStatusList = await LORBELIARestApi.StatusGetRecordsByEntity(entity: 8030, useSortColumn: true);
            OnPropertyChanged(nameof(ProjectStatusList));
            ProjectSearch.Status = string.IsNullOrEmpty(Settings.ProjectStatus) ? null : ProjectStatusList?.FirstOrDefault(x => (x.ID == Guid.Parse(Settings.ProjectStatus)));

            OnPropertyChanged(nameof(ProjectSearch));
        }

        public async Task LoadSalesman(Guid? id, bool initialize = false)
        {
            // For example, if the list was loaded for territory A and the user picks B, the list
            // is fetched again; picking A again right after loading A changes nothing and keeps
            // the current Salesman.
            if ((initialize) || (salesmanTerritory != ProjectSearch.Territory?.ID))
            {
                salesmanTerritory = ProjectSearch.Territory?.ID;

                ProjectSalesmanList = await LORBELIARestApi.SalesmanGetRecordsByTerritory(territoryID: ProjectSearch.Territory?.ID);
                OnPropertyChanged(nameof(ProjectSalesmanList));
                // The salesman is reselected by ID from the new list, so one who is not in the new
                // territory's list becomes null.
                ProjectSearch.Salesman = ((id == null) ? null : ProjectSalesmanList?.FirstOrDefault(x => (x.ID == id)));
                OnPropertyChanged(nameof(ProjectSearch));
            }
        }

        /// <summary>
        /// Uses the same pattern as LoadSalesman, with its own cached territory, so the salesman
        /// and specifier lists are refreshed independently of each other.
        /// </summary>
        public async Task LoadSpecifier(Guid? id, bool initialize = false)
        {
            if ((initialize) || (specifierTerritory != ProjectSearch.Territory?.ID))
            {
                specifierTerritory = ProjectSearch.Territory?.ID;

                ProjectSpecifierList = await LORBELIARestApi.SpecifierGetRecordsByTerritory(territoryID: ProjectSearch.Territory?.ID);
                OnPropertyChanged(nameof(ProjectSpecifierList));
                ProjectSearch.Specifier = ((id == null) ? null : ProjectSpecifierList?.FirstOrDefault(x => (x.ID == id)));
                OnPropertyChanged(nameof(ProjectSearch));
            }
        }

        public async Task SearchButtonClicked()
        {
            try
            {
                // IsBusy and IsSearchPending are set together, but only IsSearchPending raises a
                // change notification here.
                IsBusy = IsSearchPending = true;
                OnPropertyChanged(nameof(IsSearchPending));

                // save values
                Settings.ProjectSAPCode = ProjectSearch.ProjectSAPCode;
                Settings.ProjectName = ProjectSearch.ProjectName;
                // When nothing is selected, null is stored; LoadData reads that back through
                // IsNullOrEmpty and leaves the selection empty.
                Settings.ProjectTerritory = ProjectSearch.Territory?.ID.ToString();
                Settings.ProjectSalesman = ProjectSearch.Salesman?.ID.ToString();
                Settings.ProjectSpecifier = ProjectSearch.Specifier?.ID.ToString();
                Settings.ProjectStatus = ProjectSearch.Status?.ID.ToString();

                // The ProjectSearch object itself is passed under the key "ProjectSearch", and
                // each search uses a new Guid as the page ID.
                await NavigationService.ShowPageEx<ProjectListPage>(Guid.NewGuid(), new Dictionary<string, object> { { "ProjectSearch", ProjectSearch } }, true);
            }
            catch (Exception ex)
            {
                // The inner exception's message is shown when there is one, otherwise the outer
                // message.
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
            finally
            {
                // Runs on success and on failure, so the busy flags are always cleared.
                IsBusy = IsSearchPending = false;
                OnPropertyChanged(nameof(IsSearchPending));
            }
        }

        #endregion

        #region Public properties

        public ProjectSearch ProjectSearch { get; set; }
        public bool IsSearchPending { get; set; }
        public ObservableCollection<GuidRecord> ProjectTerritoryList { get; set; }
        public ObservableCollection<GuidRecord> ProjectSalesmanList { get; set; }
        public ObservableCollection<GuidRecord> ProjectSpecifierList { get; set; }
        public ObservableCollection<GuidRecord> ProjectStatusList { get; set; }

        #endregion
    }
}

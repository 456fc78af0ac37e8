/*
 * Runs a project search and shows the matching projects page by page, opening the detail page for
 * a tapped project. Prepare takes the ProjectSearch from the "ProjectSearch" parameter. Its SAP
 * code and name, plus the ids of territory, salesman, specifier and status, are sent to both the
 * settings request and each page request. LoadData resets to page 1, and the list view's load-more
 * command then appends pages through LoadMoreItems while CanLoadMoreItems allows it.
 */
using System.Collections.ObjectModel;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;

namespace Lantano.LORBELIA.MAUI.ViewModels
{
    public partial class ProjectListViewModel : BaseViewModel
    {
        public ProjectSearch? ProjectSearch { get; set; }

        [ObservableProperty]
        public partial ListSettings? ListSettings { get; set; }

        public ObservableCollection<ProjectShort> ProjectItems { get; } = [];
        public override void Prepare(Guid id, Dictionary<string, object>? otherParams)
        {
            ProjectSearch = ((ProjectSearch)otherParams!["ProjectSearch"]);
        }

        protected override async Task LoadData(bool initializing)
        {
            await LORBELIARestApi.CheckAccessibility();

            // Territory, salesman, specifier and status are optional; a null one is sent as a null
            // id instead of throwing.
            ListSettings = await LORBELIARestApi.ProjectGetListSettingsByFilter(ProjectSearch!.ProjectSAPCode, ProjectSearch!.ProjectName, ProjectSearch!.Territory?.ID, ProjectSearch!.Salesman?.ID, ProjectSearch!.Specifier?.ID, ProjectSearch!.Status?.ID);

            pageNo = 0;
            ProjectItems.Clear();
            await LoadNextPage();
        }

        int pageNo;

        [RelayCommand]
        async Task ProjectClicked(ProjectShort item)
        {
            await NavigationService.ShowPageEx<ProjectDetailPage>(item.ID);
        }

        public async Task LoadNextPage()
        {
            // Counts loaded pages only, so a page whose request failed is asked for again.
            var items = await LORBELIARestApi.ProjectGetListByFilter(ProjectSearch!.ProjectSAPCode, ProjectSearch!.ProjectName, ProjectSearch!.Territory?.ID, ProjectSearch!.Salesman?.ID, ProjectSearch!.Specifier?.ID, ProjectSearch!.Status?.ID, pageNo + 1);
            pageNo++;
            ProjectItems.AddRange(items);
        }
        
        public async Task LoadMoreItems(object obj)
        {
            var listView = obj as Syncfusion.Maui.ListView.SfListView;
            // The lazy-loading flag is cleared in finally, so a failed page request is shown as an
            // error without leaving the list in a loading state.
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
            // Relies on LoadData having set ListSettings. With PageCount 2, loading stays allowed
            // until pageNo reaches 3.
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

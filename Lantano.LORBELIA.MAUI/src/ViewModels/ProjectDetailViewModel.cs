/*
 * Shows one project together with its products and quotations, and lets the user open either kind
 * of item. Prepare stores the project id. LoadData then fetches the project, its product list and
 * its quotation list in that order, and builds report parameters from the loaded project.
 */
using System.Collections.ObjectModel;

using CommunityToolkit.Mvvm.Input;

using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;

namespace Lantano.LORBELIA.MAUI.ViewModels
{
    public partial class ProjectDetailViewModel : BaseViewModel
    {
        public Project? Project { get; set; }

        public ObservableCollection<ProjectProduct>? ProjectProductList { get; set; }

        public ObservableCollection<QuotationShort>? QuotationList { get; set; }

        private Guid projectId;

        public override void Prepare(Guid id, Dictionary<string, object>? otherParams)
        {
            projectId = id;
        }

        protected override async Task LoadData(bool initializing)
        {
            if (!initializing)
            {
                await LORBELIARestApi.CheckAccessibility();
            }

            Project = await LORBELIARestApi.ProjectGet(projectId);
            ProjectProductList = await LORBELIARestApi.ProjectProductGetListByProject(projectId);
            OnPropertyChanged(nameof(ProjectProductList));
            QuotationList = await LORBELIARestApi.QuotationGetListByProject(projectId);
            OnPropertyChanged(nameof(QuotationList));

            // Needs Project loaded above, because the file name is its SAP code. Project's change
            // notification is raised only after the report parameters are set.
            ReportParams = new ReportParameters() { ReportName = "ProjectOverview", DocumentID = projectId, FileName = Project.ProjectSAPCode };
            OnPropertyChanged(nameof(Project));
        }

        [RelayCommand]
        async Task ProjectProductClicked(ProjectProduct item)
        {
            // The new random id is not used for loading; ProjectProductDetailViewModel takes the
            // item itself from the "ProjectProduct" entry.
            await NavigationService.ShowPageEx<ProjectProductDetailPage>(Guid.NewGuid(), new Dictionary<string, object>() { { "ProjectProduct", item } });
        }

        [RelayCommand]
        async Task QuotationClicked(QuotationShort item)
        {
            await NavigationService.ShowPageEx<QuotationDetailPage>(item.ID);
        }

    }
}

/*
 * Shows one approval request handed over by the caller and loads its authorizing persons; each
 * person's history opens on a separate page.
 */
using CommunityToolkit.Mvvm.Input;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;
using System.Collections.ObjectModel;

namespace Lantano.LORBELIA.MAUI.ViewModels
{
    public partial class DAApprovalRequestDetailViewModel : BaseViewModel
    {
        public DAApprovalRequestDetailViewModel()
        {

        }

        public DAApprovalRequest ApprovalRequest { get; private set; }

        public override void Prepare(Guid id, Dictionary<string, object> otherParams)
        {
            // The caller must supply the request under this key; a missing key makes the
            // dictionary indexer throw.
            ApprovalRequest = (DAApprovalRequest)otherParams["DAApprovalRequest"];
            OnPropertyChanged(nameof(ApprovalRequest));
        }

        protected async override Task LoadData(bool initializing)
        {
            if (!initializing)
                await LORBELIARestApi.CheckAccessibility();
            // Passes null as the person argument, where the authorizing-request page passes a
            // person ID.
            AuthorizingPersonList = await LORBELIARestApi.DAAuthorizingPersonGetList(ApprovalRequest.ID, null);
            OnPropertyChanged(nameof(AuthorizingPersonList));
        }

        public ObservableCollection<DAAuthorizingPerson> AuthorizingPersonList { get; set; }

        [RelayCommand]
        async Task AuthHistoryClicked(IEnumerable<DAAuthHistory> list)
        {
            // An empty history opens nothing; the key string must match the one
            // DAAuthHistoryViewModel.Prepare reads.
            if(list.Any())
                await NavigationService.ShowPageEx<DAAuthHistoryPage>(Guid.NewGuid(), new Dictionary<string, object>() {{ "IEnumerable<DAAuthHistory>", list } });
        }
    }
}

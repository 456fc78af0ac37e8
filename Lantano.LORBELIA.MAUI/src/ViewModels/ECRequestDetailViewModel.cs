/*
 * Shows one claim request read-only. Prepare takes the claim ID and the ECRequest from the
 * navigation parameters. LoadData then fetches three lists for that request's ID: authorizing
 * persons, related objects and people to be informed. Prepare must run before LoadData, because
 * the loads dereference Item. The edit button opens the edit page with the same claim ID and Item.
 * The history command opens a page only for a non-empty list.
 */
using CommunityToolkit.Mvvm.Input;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;
using System.Collections.ObjectModel;

namespace Lantano.LORBELIA.MAUI.ViewModels {
    public partial class ECRequestDetailViewModel : BaseViewModel {
        Guid claimID;

        public ECRequestDetailViewModel() {
        }

        public override void Prepare(Guid id, Dictionary<string, object> otherParams) {
            claimID = id;

            // The "ECRequest" key is required. If it is missing, a KeyNotFoundException is thrown;
            // if it holds another type, an InvalidCastException is thrown.
            Item = (ECRequest)otherParams["ECRequest"];
            OnPropertyChanged(nameof(Item));

            // When the key is absent, CanEdit keeps its current value, which is false on a fresh
            // instance.
            if (otherParams.ContainsKey("CanEdit")) {
                CanEdit = (bool)otherParams["CanEdit"];
                OnPropertyChanged(nameof(CanEdit));
            }
        }

        protected override async Task LoadData(bool initializing) {
            // When initializing is true, the accessibility check is not run. On every later load
            // it runs before the fetches.
            if (!initializing)
                await LORBELIARestApi.CheckAccessibility();

            // The lists are fetched one after another and each is replaced whole. The
            // auto-properties raise nothing themselves, so each assignment is followed by its own
            // notification.
            ClaimAuthorizingPersonList = await LORBELIARestApi.ECAuthorizingPersonGetList(Item.ID, null);
            OnPropertyChanged(nameof(ClaimAuthorizingPersonList));

            RelatedObjectList = await LORBELIARestApi.ECRelatedObjectGetListByRequest(Item.ID);
            OnPropertyChanged(nameof(RelatedObjectList));

            ToBeInformedList = await LORBELIARestApi.ECToBeInformedGetListByRequest(Item.ID);
            OnPropertyChanged(nameof(ToBeInformedList));
        }

        public async Task EditButtonClicked() {
            IsBusy = true;
            // IsSavePending is raised while the edit page is being opened. The finally block
            // clears it whether navigation succeeded or threw.
            IsSavePending = true;
            OnPropertyChanged(nameof(IsSavePending));

            try {
                await NavigationService.ShowPageEx<ECRequestEditPage>(claimID, new Dictionary<string, object>() { { "ECRequest", Item } });
            }
            catch (Exception ex) {
                // The inner exception's message is preferred when there is one; otherwise the
                // outer message is shown.
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
            finally {
                IsBusy = false;
                IsSavePending = false;
                OnPropertyChanged(nameof(IsSavePending));
            }
        }

        [RelayCommand]
        private async Task AuthHistoryClicked(IEnumerable<ECAuthHistory> list) {
            // An empty list does nothing; a null list throws inside Any().
            if (list.Any()) {
                // The page ID is a new Guid, so the history page is not keyed to this claim.
                await NavigationService.ShowPageEx<ECAuthHistoryPage>(Guid.NewGuid(), new Dictionary<string, object>() { { "IEnumerable<ECAuthHistory>", list } });
            }
        }


        public ECRequest Item { get; private set; }

        public bool CanEdit { get; set; }

        public bool IsSavePending { get; set; }

        public ObservableCollection<ECAuthorizingPerson> ClaimAuthorizingPersonList { get; set; }

        public ObservableCollection<ECRelatedObject> RelatedObjectList { get; set; }

        public ObservableCollection<ECRelatedPerson> ToBeInformedList { get; set; }

    }
}

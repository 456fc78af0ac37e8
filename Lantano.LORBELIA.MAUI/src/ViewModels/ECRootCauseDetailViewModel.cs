/*
 * Read-only view of one root cause of a claim. Prepare takes the claim ID, the "ECRootCause" item
 * and an optional CanEdit flag, and nothing is fetched from the server. The edit button opens the
 * edit page with the same claim ID and item, with busy flags raised while navigating.
 */
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;

namespace Lantano.LORBELIA.MAUI.ViewModels {
    public class ECRootCauseDetailViewModel : BaseViewModel {
        Guid claimID;

        public ECRootCauseDetailViewModel() {
        }

        public override void Prepare(Guid id, Dictionary<string, object> otherParams) {
            claimID = id;

            Item = (ECRootCause)otherParams["ECRootCause"];
            OnPropertyChanged(nameof(Item));

            // Without the key, CanEdit keeps its current value, which is false on a fresh
            // instance.
            if (otherParams.ContainsKey("CanEdit")) {
                CanEdit = (bool)otherParams["CanEdit"];
                OnPropertyChanged(nameof(CanEdit));
            }
        }

        /// <summary>
        /// There is nothing to fetch; all shown data comes through Prepare.
        /// </summary>
        protected override Task LoadData(bool initializing) {
            return Task.CompletedTask;
        }

        public async Task EditButtonClicked() {
            IsBusy = true;
            IsSavePending = true;
            OnPropertyChanged(nameof(IsSavePending));

            try {
                // The edit page receives the claim ID stored by Prepare. Its save path later calls
                // Prepare on this view model again.
                await NavigationService.ShowPageEx<ECRootCauseEditPage>(claimID, new Dictionary<string, object>() { { "ECRootCause", Item } });
            }
            catch (Exception ex) {
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
            finally {
                IsBusy = false;
                IsSavePending = false;
                OnPropertyChanged(nameof(IsSavePending));
            }
        }


        public ECRootCause Item { get; private set; }

        public bool CanEdit { get; set; }

        public bool IsSavePending { get; set; }
    }
}

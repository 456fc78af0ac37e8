/*
 * Edits one root cause of a claim. Prepare stores the claim ID and the item, and LoadData fetches
 * the root cause types and selects the item's type. The RootCauseType setter copies each choice
 * into Item. Save writes to the server, then either swaps to the detail page for a new entry or
 * re-prepares the calling view model and closes.
 */
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;
using System.Collections.ObjectModel;

namespace Lantano.LORBELIA.MAUI.ViewModels {
    public class ECRootCauseEditViewModel : BaseViewModel {
        Guid claimID;
        private GuidRecord rootCauseType;

        public ECRootCauseEditViewModel() {
        }

        public override void Prepare(Guid id, Dictionary<string, object> otherParams) {
            claimID = id;

            Item = (ECRootCause)otherParams["ECRootCause"];
            OnPropertyChanged(nameof(Item));
        }

        protected override async Task LoadData(bool initializing) {
            if (!initializing)
                await LORBELIARestApi.CheckAccessibility();

            // The list is replaced on each load, so an entry appended below does not pile up
            // across reloads.
            RootCauseTypeList = await LORBELIARestApi.ECRootCauseTypeGetRecords();

            // If the item's current type is absent from the fetched records, an entry is appended
            // from the item's own TypeID and Type. This keeps the current choice selectable.
            // Item.Type is taken as non-null here.
            if (Item.TypeID != null && !RootCauseTypeList.Any(x => x.ID == Item.TypeID))
                RootCauseTypeList.Add(new GuidRecord((Guid)Item.TypeID, Item.Type!));

            // When TypeID is null, no record matches, RootCauseType becomes null and the setter
            // clears the item's type.
            RootCauseType = RootCauseTypeList.FirstOrDefault(x => x.ID == Item.TypeID);

            OnPropertyChanged(nameof(RootCauseTypeList));
            OnPropertyChanged(nameof(RootCauseType));
        }

        public async Task CancelButtonClicked() {
            await NavigationService.CloseActivePage();
        }

        public async Task SaveButtonClicked() {
            // Only the type is mandatory; the root cause text is not checked.
            if (Item.TypeID == null) {
                await Utils.DisplayInfo("Fill all mandatory fields.");
                return;
            }

            IsBusy = true;
            IsSavePending = true;
            OnPropertyChanged(nameof(IsSavePending));

            try {
                await LORBELIARestApi.CheckAccessibility();

                await LORBELIARestApi.ECRootCauseSave(claimID, Item.ID, Item.TypeID, Item.RootCause);

                // A new entry has IsNew cleared and this page replaced by the detail page with
                // CanEdit true. An existing one re-prepares the caller, flags the caller's caller
                // and closes.
                if (Item.IsNew) {
                    Item.IsNew = false;
                    Caller.RefreshPending = true;

                    await NavigationService.CloseActiveAndShowPageEx<ECRootCauseDetailPage>(claimID, new Dictionary<string, object>() { { "ECRootCause", Item }, { "CanEdit", true } });
                }
                else {
                    Caller.Prepare(claimID, new Dictionary<string, object>() { { "ECRootCause", Item } });
                    Caller.Caller.RefreshPending = true;
                    await NavigationService.CloseActivePage();
                }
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
        /// <summary>
        /// Writes ID and Name into Item and raises Item. A null value clears both, which makes Save
        /// refuse.
        /// </summary>
        public GuidRecord RootCauseType {
            get => rootCauseType; set {
                rootCauseType = value;
                Item.TypeID = value?.ID;
                Item.Type = value?.Name;
                OnPropertyChanged(nameof(Item));
            }
        }
        public bool IsSavePending { get; set; }

        public ObservableCollection<GuidRecord> RootCauseTypeList { get; set; }
    }
}

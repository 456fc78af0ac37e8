/*
 * Edits one request of a claim. Prepare stores the claim ID and the ECRequest. LoadData builds a
 * fixed list of three request types, selects the one matching Item.RequestTypeID, and reloads the
 * three related lists. Choosing through RequestType writes the ID and name back into Item. The add
 * and delete methods change links on the server at once, not at save; each then flags Caller for
 * refresh and updates its local list. Save checks the type and writes the request. It then either
 * swaps this page for the detail page, for a new request, or re-prepares the calling view model
 * and closes.
 */
using CommunityToolkit.Mvvm.Input;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;
using System.Collections.ObjectModel;

namespace Lantano.LORBELIA.MAUI.ViewModels {
    public class ECRequestEditViewModel : BaseViewModel {
        private StringRecord requestType;

        /// <summary>
        /// The list is created here so that LoadData can Clear it on the first call.
        /// </summary>
        public ObservableCollection<StringRecord> RequestTypeList { get; set; } = new ObservableCollection<StringRecord>();
        public ECRequestEditViewModel() {
        }

        public override void Prepare(Guid id, Dictionary<string, object> otherParams) {
            ClaimID = id;

            Item = (ECRequest)otherParams["ECRequest"];
            OnPropertyChanged(nameof(Item));
        }

        protected override async Task LoadData(bool initializing) {
            if (!initializing)
                await LORBELIARestApi.CheckAccessibility();

            // Clearing before refilling keeps repeated loads from stacking duplicate entries.
            RequestTypeList.Clear();
            RequestTypeList.Add(new StringRecord("C", "Credit Note", 0));
            RequestTypeList.Add(new StringRecord("R", "Replacement Order", 0));
            RequestTypeList.Add(new StringRecord("O", "Other", 0));

            // Example: with RequestTypeID "R", "Replacement Order" is selected, and the setter
            // rewrites Item.RequestType to that name. If the ID is null or not one of C, R or O,
            // RequestType becomes null. The setter then nulls both Item fields, and Save refuses
            // until a type is picked.
            RequestType = RequestTypeList.FirstOrDefault(x => x.ID == Item.RequestTypeID);

            OnPropertyChanged(nameof(RequestTypeList));
            OnPropertyChanged(nameof(RequestType));

            ClaimAuthorizingPersonList = await LORBELIARestApi.ECAuthorizingPersonGetList(Item.ID, null);
            OnPropertyChanged(nameof(ClaimAuthorizingPersonList));

            RelatedObjectList = await LORBELIARestApi.ECRelatedObjectGetListByRequest(Item.ID);
            OnPropertyChanged(nameof(RelatedObjectList));

            ToBeInformedList = await LORBELIARestApi.ECToBeInformedGetListByRequest(Item.ID);
            OnPropertyChanged(nameof(ToBeInformedList));
        }

        public async Task GenerateAuhorizingPersons() {
            // IsBusy is set before the confirmation prompt. Declining resets it and returns
            // without any server call.
            IsBusy = true;

            if (!await Utils.DisplayQuestion("Do you want to generate authorizing persons and send request approval?")) {
                IsBusy = false;
                return;
            }

            try {
                await LORBELIARestApi.CheckAccessibility();
                // After generation, Item is re-read from the server and the authorizing persons
                // are reloaded. The related-object and to-be-informed lists are left as they were.
                await LORBELIARestApi.ECGenerateAuhorizingPersons(Item.ID, 1);

                Caller.RefreshPending = true;

                // Replacing Item does not run the RequestType setter, so the requestType field
                // keeps its earlier selection.
                Item = await LORBELIARestApi.ECRequestGet(Item.ID);
                OnPropertyChanged(nameof(Item));

                ClaimAuthorizingPersonList = await LORBELIARestApi.ECAuthorizingPersonGetList(Item.ID, null);
                OnPropertyChanged(nameof(ClaimAuthorizingPersonList));
            }
            catch (Exception ex) {
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
            finally {
                IsBusy = false;
            }
        }

        public async Task DeleteRelatedObject(ECRelatedObject item) {
            IsBusy = true;

            try {
                await LORBELIARestApi.CheckAccessibility();
                // The link is deleted by the row's own ID. The row is removed locally only after
                // the server call returns, so on failure the list stays unchanged and an error is
                // shown.
                await LORBELIARestApi.Entity2EntityDelete(item.ID);

                Caller.RefreshPending = true;

                RelatedObjectList.Remove(item);
            }
            catch (Exception ex) {
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
            finally {
                IsBusy = false;
            }
        }

        
        public async Task AddRelatedObject(Guid objectID) {
            IsBusy = true;

            try {
                await LORBELIARestApi.CheckAccessibility();                
                // Links the object to this request, passing 80190 as the third argument. Only the
                // object's Guid is at hand, so the whole list is re-fetched rather than appended
                // to.
                await LORBELIARestApi.Entity2EntityAdd(objectID, Item.ID, 80190);

                Caller.RefreshPending = true;

                RelatedObjectList = await LORBELIARestApi.ECRelatedObjectGetListByRequest(Item.ID);
                OnPropertyChanged(nameof(RelatedObjectList));
            }
            catch (Exception ex) {
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
            finally {
                IsBusy = false;
            }
        }

        public async Task DeleteToBeInformed(ECRelatedPerson item) {
            IsBusy = true;

            try {
                await LORBELIARestApi.CheckAccessibility();
                await LORBELIARestApi.Entity2EntityDelete(item.ID);

                Caller.RefreshPending = true;

                ToBeInformedList.Remove(item);
            }
            catch (Exception ex) {
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
            finally {
                IsBusy = false;
            }
        }


        public async Task AddToBeInformed(Guid personID) {
            IsBusy = true;

            try {
                await LORBELIARestApi.CheckAccessibility();
                // Same pattern as AddRelatedObject, with 80200 as the third argument and the
                // to-be-informed list re-fetched.
                await LORBELIARestApi.Entity2EntityAdd(personID, Item.ID, 80200);

                Caller.RefreshPending = true;

                ToBeInformedList = await LORBELIARestApi.ECToBeInformedGetListByRequest(Item.ID);
                OnPropertyChanged(nameof(ToBeInformedList));
            }
            catch (Exception ex) {
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
            finally {
                IsBusy = false;
            }
        }


        public async Task CancelButtonClicked() {
            await NavigationService.CloseActivePage();
        }

        public async Task SaveButtonClicked() {
            // Only the request type is checked here. Amounts and description are sent as they are.
            if (Item.RequestTypeID == null) {
                await Utils.DisplayInfo("Fill all mandatory fields.");
                return;
            }

            IsBusy = true;
            IsSavePending = true;
            OnPropertyChanged(nameof(IsSavePending));

            try {
                await LORBELIARestApi.CheckAccessibility();
                await LORBELIARestApi.ECRequestSave(ClaimID, Item.ID, Item.RequestTypeID, Item.RequestedAmount, Item.ExpectedAmount, Item.Description);

                // For a new request, IsNew is cleared so that later saves take the update branch.
                // This page is then replaced by the detail page, opened with CanEdit set to true.
                if (Item.IsNew) {
                    Item.IsNew = false;
                    Caller.RefreshPending = true;

                    await NavigationService.CloseActiveAndShowPageEx<ECRequestDetailPage>(ClaimID, new Dictionary<string, object>() { { "ECRequest", Item }, { "CanEdit", true } });
                }
                else {
                    // For an existing request, Prepare is called on the view model that opened
                    // this page, so it shows the saved Item. Its own caller, two levels up, is
                    // flagged for refresh.
                    Caller.Prepare(ClaimID, new Dictionary<string, object>() { { "ECRequest", Item } });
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


        public Guid ClaimID { get; private set; }

        public ECRequest Item { get; private set; }
        /// <summary>
        /// The setter copies ID and Name into Item and raises Item, not RequestType. A null value
        /// clears both fields. Item must already be set before this setter runs.
        /// </summary>
        public StringRecord RequestType {
            get => requestType; set {
                requestType = value;
                Item.RequestTypeID = value?.ID;
                Item.RequestType = value?.Name;
                OnPropertyChanged(nameof(Item));
            }
        }
        public bool IsSavePending { get; set; }

        public bool IsRequestAmountValid { get; set; }

        public bool IsExpectedAmountValid { get; set; }

        public ObservableCollection<ECAuthorizingPerson> ClaimAuthorizingPersonList { get; set; }

        public ObservableCollection<ECRelatedObject> RelatedObjectList { get; set; }

        public ObservableCollection<ECRelatedPerson> ToBeInformedList { get; set; }
    }
}

/*
 * Edits one communication entry of a claim: its date, its description and its linked
 * representatives. Prepare takes the claim ID and the entry, and LoadData fetches representatives
 * by the entry's ID. Adding or removing a representative goes to the server at once and sets
 * Caller.RefreshPending. Saving sends the fields with the claim ID. For a new entry it then
 * replaces this page with the detail page; otherwise it re-prepares the existing detail page and
 * returns to it.
 */
using Flurl.Util;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Services;
using Lantano.LORBELIA.MAUI.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantano.LORBELIA.MAUI.ViewModels
{
    public class ECCommunicationEditViewModel : BaseViewModel
    {
        private Guid claimID;

        public ECCommunication Item { get; private set; }

        /// <summary>
        /// Indicates that Save operation is running
        /// </summary>
        public bool IsSavePending { get; set; }

        /// <summary>
        /// List of representatives
        /// </summary>
        public ObservableCollection<ECRelatedPerson> KSRepresentativeList { get; set; }

        public override void Prepare(Guid id, Dictionary<string, object> otherParams)
        {
            claimID = id;
            Item = (ECCommunication)otherParams["ECCommunication"];
            OnPropertyChanged(nameof(Item));
        }

        protected override async Task LoadData(bool initializing)
        {
            if (!initializing) await LORBELIARestApi.CheckAccessibility();

            KSRepresentativeList = await LORBELIARestApi.ECKSRepresentativeGetListByClaim(Item.ID);
            OnPropertyChanged(nameof(KSRepresentativeList));
        }

        /// <summary>
        /// After a successful delete the item is removed from the list locally, without a refetch.
        /// </summary>
        public async Task DeleteRelatedPerson(ECRelatedPerson item)
        {
            IsBusy = true;
            try
            {
                await LORBELIARestApi.CheckAccessibility();

                await LORBELIARestApi.Entity2EntityDelete(item.ID);
                Caller.RefreshPending = true;

                KSRepresentativeList.Remove(item);
            }
            catch (Exception ex)
            {
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        public async Task AddRelatedPerson(Guid personID)
        {
            IsBusy = true;
            try
            {
                await LORBELIARestApi.CheckAccessibility();
                
                // Links the person to this entry; the call's result is not used, so the whole list
                // is fetched again to show the new row.
                await LORBELIARestApi.Entity2EntityAdd(personID, Item.ID, 80180);
                Caller.RefreshPending = true;

                KSRepresentativeList = await LORBELIARestApi.ECKSRepresentativeGetListByClaim(Item.ID);
                OnPropertyChanged(nameof(KSRepresentativeList));
            }
            catch (Exception ex)
            {
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        public async Task CancelButtonClicked()
        {
            await NavigationService.CloseActivePage();
        }

        public async Task SaveButtonClicked()
        {
            // DateAndTime is the only mandatory field checked; the check runs before the busy
            // flags are set, so the early return leaves them untouched.
            if (!Item.DateAndTime.HasValue)
            {
                await Utils.DisplayInfo("Fill all mandatory fields.");
                return;
            }

            IsBusy = true;
            IsSavePending = true;
            OnPropertyChanged(nameof(IsSavePending));

            try
            {
                await LORBELIARestApi.CheckAccessibility();
                await LORBELIARestApi.ECCommunicationSave(claimID, Item.ID, Item.DateAndTime, Item.Description);

                // A new entry has no detail page behind it yet, so this page is replaced by one
                // opened with CanEdit true; IsNew is cleared first so a later save takes the
                // update path.
                if (Item.IsNew)
                {
                    Item.IsNew = false;
                    Caller.RefreshPending = true;
                    await NavigationService.CloseActiveAndShowPageEx<ECCommunicationDetailPage>(
                                        Value: claimID,
                                        parameters: new Dictionary<string, object>() { { "ECCommunication", Item }, { "CanEdit", true } });
                }
                else
                {
                    // Caller is re-prepared with the saved entry and no CanEdit entry, so it keeps
                    // its current CanEdit value, and Caller.Caller is flagged for refresh, so the
                    // change reaches two levels up.
                    Caller.Prepare(claimID, new Dictionary<string, object>() { { "ECCommunication", Item } });
                    Caller.Caller.RefreshPending = true;
                    await NavigationService.CloseActivePage();
                }
            }
            catch (Exception ex)
            {
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
            finally
            {
                IsBusy = false;
                IsSavePending = false;
            }

            // Raised after the finally block, so it runs on every path that got past validation.
            OnPropertyChanged(nameof(IsSavePending));
        }
    }
}

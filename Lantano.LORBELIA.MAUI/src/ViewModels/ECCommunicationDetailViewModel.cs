/*
 * Shows one communication entry of a claim, with its representatives, and opens the edit page for
 * it. Prepare takes the claim ID, the entry and an optional CanEdit flag; LoadData then fetches
 * representatives for the entry's own ID.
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
    public class ECCommunicationDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// Kept only to pass on to the edit page as its value.
        /// </summary>
        private Guid claimID;

        public ECCommunication Item { get; private set; }

        public bool CanEdit { get; set; }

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

            // CanEdit is optional; without the key the current value is kept, which is false on a
            // new instance.
            if (otherParams.ContainsKey("CanEdit"))
            {
                CanEdit = (bool)otherParams["CanEdit"];
                OnPropertyChanged(nameof(CanEdit));
            }
        }

        protected override async Task LoadData(bool initializing)
        {
            if (!initializing)
                await LORBELIARestApi.CheckAccessibility();

            // Uses Item.ID, so Prepare must have run first; otherwise Item is null.
            KSRepresentativeList = await LORBELIARestApi.ECKSRepresentativeGetListByClaim(Item.ID);
            OnPropertyChanged(nameof(KSRepresentativeList));
        }

        public async Task EditButtonClicked()
        {
            // IsSavePending doubles as the busy marker while navigating and is cleared in the
            // finally block.
            IsBusy = true;
            IsSavePending = true;
            OnPropertyChanged(nameof(IsSavePending));

            try
            {
                // Only the entry is passed; CanEdit stays with this view model.
                await NavigationService.ShowPageEx<ECCommunicationEditPage>(
                                    Value: claimID,
                                    parameters: new Dictionary<string, object>() { { "ECCommunication", Item } },
                                    clearPages: true);
            }
            catch (Exception ex)
            {
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
            finally
            {
                IsBusy = false;
                IsSavePending = false;
                OnPropertyChanged(nameof(IsSavePending));
            }
        }
    }
}

/*
 * Shows one claim and its related records, fetched from LORBELIARestApi using the ID handed to
 * Prepare. Prepare only stores that ID, and LoadData must run after it. LoadData loads the claim,
 * the edit rights and six related sets one call at a time, raising a change notification for each.
 * EditStatus changes the claim's status on the server after a server-side check, then mirrors the
 * change in the local Claim. The row handlers open a detail page for a tapped row, passing the
 * claim ID as the page value plus the row and, for editable kinds, the matching flag from
 * EditRights.
 */
using CommunityToolkit.Mvvm.Input;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Services;
using Lantano.LORBELIA.MAUI.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantano.LORBELIA.MAUI.ViewModels
{
    public class ECClaimDetailViewModel : BaseViewModel
    {
        public ECClaim Claim { get; set; } = new ECClaim();
        public Guid? BackgroundTaskID { get; set; }       

        /// <summary>
        /// Set by Prepare and used as the key for every fetch and for the status change, and passed
        /// as the value to each child page.
        /// </summary>
        private Guid claimId;

        public ECEditRights EditRights { get; set; } = new ECEditRights();

        /// <summary>
        /// Indicates that Save operation is running
        /// </summary>
        public bool IsSavePending { get; set; }

        /// <summary>
        /// List of order rows
        /// </summary>
        public ObservableCollection<ECOrderRow> OrderRowList { get; set; }

        /// <summary>
        /// List of root causes
        /// </summary>
        public ObservableCollection<ECRootCause> RootCauseList { get; set; }

        /// <summary>
        /// List of actions
        /// </summary>
        public ObservableCollection<ECAction> ClaimActionList { get; set; }

        /// <summary>
        /// List of requests
        /// </summary>
        public ObservableCollection<ECRequest> ClaimRequestList { get; set; }

        /// <summary>
        /// List of team members
        /// </summary>
        public ObservableCollection<ECTeamMember> TeamMemberList { get; set; }

        /// <summary>
        /// List of communicetions 
        /// </summary>
        public ObservableCollection<ECCommunication> CommunicationList { get; set; }    

        /// <summary>
        /// List of documents
        /// </summary>
        public DMSFiles DMS { get; set; }

        /// <summary>
        /// Only records the ID and ignores otherParams; nothing is fetched until LoadData runs.
        /// </summary>
        public override void Prepare(Guid id, Dictionary<string, object> otherParams)
        {
            claimId = id;
        }

        protected override async Task LoadData(bool initializing)
        {
            // When initializing is false, meaning a reload rather than the first load,
            // accessibility is checked first; nothing in LoadData catches what that call raises.
            if (!initializing)
                await LORBELIARestApi.CheckAccessibility();
            
            // Claim gets no change notification here; it is raised at the end, once DMS has been
            // built from Claim.ClaimNo.
            Claim = await LORBELIARestApi.ECClaimGet(claimId);

            EditRights = await LORBELIARestApi.ECEditRightsGet(claimId);
            OnPropertyChanged(nameof(EditRights));

            OrderRowList = await LORBELIARestApi.ECOrderRowGetListByClaim(claimId); 
            OnPropertyChanged(nameof(OrderRowList));

            RootCauseList = await LORBELIARestApi.ECRootCauseGetListByClaim(claimId);
            OnPropertyChanged(nameof(RootCauseList));

            ClaimActionList = await LORBELIARestApi.ECActionGetListByClaim(claimId);
            OnPropertyChanged(nameof(ClaimActionList));

            ClaimRequestList = await LORBELIARestApi.ECRequestGetListByClaim(claimId);
            OnPropertyChanged(nameof(ClaimRequestList));

            TeamMemberList = await LORBELIARestApi.ECTeamMemberGetListByClaim(claimId);
            OnPropertyChanged(nameof(TeamMemberList));

            CommunicationList = await LORBELIARestApi.ECCommunicationGetListByClaim(claimId);
            OnPropertyChanged(nameof(CommunicationList));

            // Built after Claim is loaded because its caption takes the claim number; the
            // documents are selected by this claim's ID.
            DMS = new DMSFiles(DMSLoadType.ClaimsByClaimID, claimId, Guid.Parse("5A6C5B77-EAA7-4D27-A42E-73C283E99764"), true)
            {
                BackgroundCaption = Claim.ClaimNo
            };
            OnPropertyChanged(nameof(DMS));

            OnPropertyChanged(nameof(Claim));
        }

        /// <summary>
        /// IsSavePending is raised for the whole operation, and the finally block clears it on
        /// every path, including the early return when the change is refused and any exception.
        /// </summary>
        public async Task EditStatus(GuidRecord newStatus) 
        {
            IsSavePending = true;
            OnPropertyChanged(nameof(IsSavePending));

            try
            {
                await LORBELIARestApi.CheckAccessibility();

                // A non-empty message means the server refuses the move from the current StatusID
                // to the new one; the message is shown and nothing is saved.
                string msg = await LORBELIARestApi.ECClaimStatusCanChange(claimId, Claim.StatusID, newStatus.ID);
                if (!string.IsNullOrEmpty(msg))
                {
                    await Utils.DisplayError(msg);
                    return;
                }
                await LORBELIARestApi.ECClaimStatusSave(claimId, newStatus.ID);
                // Set only after the save succeeds, so a refused or failed change does not flag
                // Caller.
                Caller.RefreshPending = true;

                // The local claim is patched rather than reloaded, so the page shows the new
                // status without another fetch.
                Claim.StatusID = newStatus.ID;
                Claim.Status = newStatus.Name;
                OnPropertyChanged(nameof(Claim));

                // Runs only after the status is saved; when solving took longer than the allowed
                // days, a message asks the user to fill in the late reason.
                ECClaimSolvedTooLong solvedTooLong = await LORBELIARestApi.ECClaimSolvedTooLongCheck(claimId);
                if (solvedTooLong.Result)
                    await Global.ShowMessage($"Solving in Plant took {solvedTooLong.ActDays} days (\"Solved On\" - \"Received on - Plant\") which is more than {solvedTooLong.MaxDays} (\"Maximal number of Days to solve claim in Plant\"), please fill in \"Solved Late Reason\".", 5);
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred, falling back to the outer one when
                // there is no inner exception.
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
            finally
            {
                IsSavePending = false;
                OnPropertyChanged(nameof(IsSavePending));
            }
        }

        /// <summary>
        /// Unlike the other row handlers, this one passes no CanEdit entry;
        /// ECOrderRowDetailViewModel reads only the row itself.
        /// </summary>
        public async Task OrderRowClicked(ECOrderRow item) 
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("ECOrderRow", item);
            await NavigationService.ShowPageEx<ECOrderRowDetailPage>(
                                    Value: claimId,
                                    parameters: parameters,
                                    clearPages: true);
        }

        /// <summary>
        /// CanEdit comes from the rights fetched in LoadData, so before loading it is whatever a
        /// new ECEditRights holds.
        /// </summary>
        public async Task ActionClicked(ECAction item)
        {
            var parameters = new Dictionary<string, object>
            {
                { "ECAction", item },
                { "CanEdit", EditRights.CanEditActions }
            };
            await NavigationService.ShowPageEx<ECActionDetailPage>(
                                    Value: claimId,
                                    parameters: parameters,
                                    clearPages: true);
        }
        /// <summary>
        /// Same pattern as ActionClicked, using the request-specific right.
        /// </summary>
        public async Task RequestClicked(ECRequest item)
        {
            var parameters = new Dictionary<string, object>
            {
                { "ECRequest", item },
                { "CanEdit", EditRights.CanEditRequest }
            };
            await NavigationService.ShowPageEx<ECRequestDetailPage>(
                                    Value: claimId,
                                    parameters: parameters,
                                    clearPages: true);
        }
        /// <summary>
        /// Same pattern as ActionClicked, using the root-cause right.
        /// </summary>
        public async Task RootCauseClicked(ECRootCause item)
        {
            var parameters = new Dictionary<string, object>
            {
                { "ECRootCause", item },
                { "CanEdit", EditRights.CanEditRootCause }
            };
            await NavigationService.ShowPageEx<ECRootCauseDetailPage>(
                                    Value: claimId,
                                    parameters: parameters,
                                    clearPages: true);
        }
        /// <summary>
        /// Same pattern as ActionClicked, using the communication right.
        /// </summary>
        public async Task CommunicationClicked(ECCommunication item)
        {
            var parameters = new Dictionary<string, object>
            {
                { "ECCommunication", item },
                { "CanEdit", EditRights.CanEditCommunication }
            };
            await NavigationService.ShowPageEx<ECCommunicationDetailPage>(
                                    Value: claimId,
                                    parameters: parameters,
                                    clearPages: true);
        }
    }   
}

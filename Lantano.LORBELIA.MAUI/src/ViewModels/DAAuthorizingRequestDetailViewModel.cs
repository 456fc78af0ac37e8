/*
 * Shows one authorizing request with its credit note rows, earlier approval requests and
 * authorizing persons, and lets the user approve or reject it. Prepare stores the request ID.
 * LoadData fetches the request and then the related lists keyed by its fields. The approve and
 * reject commands post a status change and set the caller's refresh flag. Both command properties
 * build new commands on each read, so raising change notifications for them makes bindings fetch
 * fresh commands whose can-execute checks see the current status.
 */
using CommunityToolkit.Mvvm.Input;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;
using System.Collections.ObjectModel;

namespace Lantano.LORBELIA.MAUI.ViewModels
{

    public partial class DAAuthorizingRequestDetailViewModel : BaseViewModel
    {
        Guid requestAuthId;
        /// <summary>
        /// Starts as an empty object so bindings and command checks have something to read before
        /// LoadData replaces it.
        /// </summary>
        public DAAuthorizingRequest AuthorizingRequest { get; set; } = new DAAuthorizingRequest();

        public override void Prepare(Guid id, Dictionary<string, object> otherParams)
        {
            requestAuthId = id;
        }

        protected async override Task LoadData(bool initializing)
        {
            if (!initializing)
                await LORBELIARestApi.CheckAccessibility();
            // Must come first: the following calls take CreditNoteID, RequestID and PersonID from
            // this result.
            AuthorizingRequest = await LORBELIARestApi.DAAuthorizingRequestGet(requestAuthId);
            DACreditNoteRowList = await LORBELIARestApi.DACreditNoteRowGetList(AuthorizingRequest.CreditNoteID);
            // Requests for the same credit note, stored as DAApprovalRequestOldList.
            DAApprovalRequestOldList = await LORBELIARestApi.DAApprovalRequestGetList(AuthorizingRequest.CreditNoteID, true);
            AuthorizingPersonList = await LORBELIARestApi.DAAuthorizingPersonGetList(AuthorizingRequest.RequestID, AuthorizingRequest.PersonID);
            OnPropertyChanged(nameof(AuthorizingRequest));
            OnPropertyChanged(nameof(DACreditNoteRowList));
            OnPropertyChanged(nameof(DAApprovalRequestOldList));
            OnPropertyChanged(nameof(AuthorizingPersonList));
            OnPropertyChanged(nameof(ApproveClickedCommand));
            OnPropertyChanged(nameof(RejectClickedCommand));
        }

        public ObservableCollection<DACreditNoteRow> DACreditNoteRowList { get; set; }
        public ObservableCollection<DAApprovalRequest> DAApprovalRequestOldList { get; set; }
        public ObservableCollection<DAAuthorizingPerson> AuthorizingPersonList { get; set; }

        /// <summary>
        /// Approval and rejection share this condition: each is allowed while no status is set or
        /// while AuthStatusState reports it pending.
        /// </summary>
        public IAsyncRelayCommand ApproveClickedCommand => new AsyncRelayCommand(ApproveClicked, () => AuthorizingRequest.AuthorizingStatus == null || AuthorizingRequest.AuthStatusState.IsAuthPending);
        public IAsyncRelayCommand RejectClickedCommand => new AsyncRelayCommand(RejectClicked, () => AuthorizingRequest.AuthorizingStatus == null || AuthorizingRequest.AuthStatusState.IsAuthPending);

        [RelayCommand]
        async Task CompanyClicked(Guid companyID)
        {
            try
            {
                await LORBELIARestApi.CheckAccessibility();
                await NavigationService.ShowPageEx<CompanyDetailPage>(companyID);
            }
            catch (Exception ex)
            {
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
        }

        [RelayCommand]
        async Task AuthHistoryClicked(IEnumerable<DAAuthHistory> list)
        {
            if(list.Any())
                await NavigationService.ShowPageEx<DAAuthHistoryPage>(Guid.NewGuid(), new Dictionary<string, object>() { { "IEnumerable<DAAuthHistory>", list } });
        }

        [RelayCommand]
        async Task OldRequestClicked(DAApprovalRequest request)
        {
            try
            {
                await LORBELIARestApi.CheckAccessibility();
                // Passes the whole request object under the key that
                // DAApprovalRequestDetailViewModel.Prepare reads, so that page needs no fetch for
                // it.
                await NavigationService.ShowPageEx<DAApprovalRequestDetailPage>(Guid.NewGuid(), new Dictionary<string, object>() { { "DAApprovalRequest", request } });
            }
            catch (Exception ex)
            {
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
        }
        async Task ApproveClicked()
        {
            // Declining the confirmation returns before IsBusy is set, so nothing is sent.
            if (!await Utils.DisplayQuestion("Are you sure to Approve Request?"))
                return;
            IsBusy = true;
            try
            {
                await LORBELIARestApi.CheckAccessibility();
                // Set before the call because the call sends this field; on an exception the error
                // is shown and no change notification is raised.
                AuthorizingRequest.AuthorizingStatus = "A";
                await LORBELIARestApi.DAAuthorizingRequestStatusSet(AuthorizingRequest.AuthorizingID, AuthorizingRequest.AuthorizingStatus, string.Empty);
                // Sets the caller's RefreshPending flag only after the status call has succeeded.
                Caller.RefreshPending = true;
                // Re-raising the command properties hands the view new commands whose can-execute
                // check sees the new status.
                OnPropertyChanged(nameof(AuthorizingRequest));
                OnPropertyChanged(nameof(ApproveClickedCommand));
                OnPropertyChanged(nameof(RejectClickedCommand));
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
        async Task RejectClicked()
        {
            // A rejection reason is required and is checked before the confirmation question.
            if (string.IsNullOrEmpty(AuthorizingRequest.AuthorizingReason))
            {
                await Utils.DisplayInfo("Reason of Rejection must be provided.");
                return;
            }
            if (!await Utils.DisplayQuestion("Are you sure to Reject Request?"))
                return;
            IsBusy = true;
            try
            {
                await LORBELIARestApi.CheckAccessibility();
                // "R" marks rejection and, unlike approval, sends the entered reason.
                AuthorizingRequest.AuthorizingStatus = "R";
                await LORBELIARestApi.DAAuthorizingRequestStatusSet(AuthorizingRequest.AuthorizingID, AuthorizingRequest.AuthorizingStatus, AuthorizingRequest.AuthorizingReason);
                Caller.RefreshPending = true;
                OnPropertyChanged(nameof(AuthorizingRequest));
                OnPropertyChanged(nameof(ApproveClickedCommand));
                OnPropertyChanged(nameof(RejectClickedCommand));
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
    }
}

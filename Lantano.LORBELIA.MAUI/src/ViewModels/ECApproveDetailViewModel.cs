/*
 * Shows one approval request and lets the user approve or reject it. LoadData fetches the
 * ECApprove record by the id from Prepare, then loads root causes, actions, authorizing persons
 * and history keyed by its RequestID and PersonID. Approve and Reject ask for confirmation, set
 * AuthStatus locally, send the status to the server and flag the caller for refresh. Both commands
 * are enabled only while the status is unset or still pending.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;

namespace Lantano.LORBELIA.MAUI.ViewModels;

#pragma warning disable MVVMTK0034
public partial class ECApproveDetailViewModel : BaseViewModel
{
    #region fields
    private Guid requestAuthId;
    #endregion
    #region methods
    public override void Prepare(Guid id, Dictionary<string, object> otherParams)
    {
        requestAuthId = id;
    }

    protected override async Task LoadData(bool initializing)
    {
        if (!initializing)
            await LORBELIARestApi.CheckAccessibility();
        // Must come first, because every later request uses this record's RequestID.
        ClaimApprove = await LORBELIARestApi.ECRequestToApproveGet(requestAuthId);
        RootCauseList = await LORBELIARestApi.ECRootCauseGetListByRequest(ClaimApprove.RequestID);
        ClaimActionList = await LORBELIARestApi.ECActionGetListByRequest(ClaimApprove.RequestID);
        ClaimAuthorizingPersonList = await LORBELIARestApi.ECAuthorizingPersonGetList(ClaimApprove.RequestID,ClaimApprove.PersonID);
        ClaimAuthHistoryList = await LORBELIARestApi.ECAuthHistoryGetListByPerson(ClaimApprove.RequestID, ClaimApprove.PersonID);
        OnPropertyChanged(nameof(ClaimApprove));
        // The command properties build new instances on each read, so announcing them makes
        // bindings fetch commands whose CanExecute sees the loaded record.
        OnPropertyChanged(nameof(ApproveClickedCommand));
        OnPropertyChanged(nameof(RejectClickedCommand));
        OnPropertyChanged(nameof(RootCauseList));
        OnPropertyChanged(nameof(ClaimActionList));
        OnPropertyChanged(nameof(ClaimAuthorizingPersonList));
        OnPropertyChanged(nameof(ClaimAuthHistoryList));
    }
    [RelayCommand]
    async Task ActionClicked(ECAction item)
    {
        // No CanEdit entry is passed, so the detail page gets no edit permission.
        await NavigationService.ShowPageEx<ECActionDetailPage>(Guid.NewGuid(), new Dictionary<string, object>() { { "ECAction", item } });
    }
    [RelayCommand]
    async Task AuthHistoryClicked(IEnumerable<ECAuthHistory> list)
    {
        // An empty history opens nothing; the dictionary key must match the one
        // ECAuthHistoryViewModel.Prepare reads.
        if (list.Any())
            await NavigationService.ShowPageEx<ECAuthHistoryPage>(Guid.NewGuid(), new Dictionary<string, object>() { { "IEnumerable<ECAuthHistory>", list } });
    }

    private async Task ApproveClicked()
    {
        if (!await Utils.DisplayQuestion("Are you sure to Approve Request?"))
            return;
        IsBusy = true;
        try
        {
            await LORBELIARestApi.CheckAccessibility();
            // AuthStatus changes before the server call and is not reset in the catch block, so
            // after a failure the local record keeps the new status.
            ClaimApprove.AuthStatus = "A";
            // Approval sends an empty description, while rejection sends AuthDesc.
            await LORBELIARestApi.ECAuthorizationStatusSet(requestAuthId, ClaimApprove.AuthStatusState.ID, string.Empty);
            Caller.RefreshPending = true;
            OnPropertyChanged(nameof(ClaimApprove));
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
    private async Task RejectClicked()
    {
        // The reason is checked before the confirmation, so the user is not asked to confirm an
        // incomplete rejection.
        if (string.IsNullOrEmpty(ClaimApprove.AuthDesc))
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
            ClaimApprove.AuthStatus = "R";
            await LORBELIARestApi.ECAuthorizationStatusSet(requestAuthId, ClaimApprove.AuthStatusState.ID, ClaimApprove.AuthDesc);
            Caller.RefreshPending = true;
            OnPropertyChanged(nameof(ClaimApprove));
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
    #endregion
    #region properties
    public ObservableCollection<ECRootCause> RootCauseList { get; set; }
    public ObservableCollection<ECAction> ClaimActionList { get; set; }
    public ObservableCollection<ECAuthorizingPerson> ClaimAuthorizingPersonList { get; set; }
    public List<ECAuthHistory> ClaimAuthHistoryList { get; set; }
    public IAsyncRelayCommand ApproveClickedCommand
    {
        get { return new AsyncRelayCommand(ApproveClicked, () => ClaimApprove.AuthStatus == null || ClaimApprove.AuthStatusState.IsAuthPending); }
    }
    public IAsyncRelayCommand RejectClickedCommand
    {
        get { return new AsyncRelayCommand(RejectClicked, () => ClaimApprove.AuthStatus == null || ClaimApprove.AuthStatusState.IsAuthPending); }
    }
    #endregion
    /// <summary>
    /// Starts as an empty object so the command predicates and bindings have a record to read
    /// before LoadData replaces it.
    /// </summary>
    public ECApprove ClaimApprove{ get; set; } = new ECApprove();
}
#pragma warning restore MVVMTK0034

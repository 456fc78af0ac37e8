/*
 * Shows one price approval request with its price rows and history, and lets the user approve or
 * reject it. Prepare stores only the request ID. LoadData fetches the request, then its price rows
 * by RowID, then its history by ID. Approve and reject send a status code for RowID, update the
 * local status and set Caller.RefreshPending so the previous list reloads. IsAuthPending and
 * BtnOpacity derive from ResponseStatus, so each change re-raises them.
 */
namespace Lantano.LORBELIA.MAUI.ViewModels;

public partial class PAPriceApproveDetailViewModel : BaseViewModel
{
    private Guid approveId;
    public PAPriceApprove PriceApprove { get; set; }

    public PAPriceApproveDetailViewModel() { }

    public override void Prepare(Guid id, Dictionary<string, object> otherParams)
    {
        // otherParams is ignored, and only the ID is used.
        approveId = id;
    }

    protected override async Task LoadData(bool initializing)
    {
        if (!initializing)
        {
            await LORBELIARestApi.CheckAccessibility();
        }

        PriceApprove = await LORBELIARestApi.PAPriceApproveGet(approveId);
        // Must follow the request fetch, because the price rows are keyed by the request's RowID.
        TranRowPriceList = await LORBELIARestApi.TranRowPriceGetList(PriceApprove.RowID);
        OnPropertyChanged("TranRowPriceList");
        PriceApproveHistory = await LORBELIARestApi.PAApproveHistoryGetList(approveId);
        OnPropertyChanged("PriceApproveHistory");

        // These notifications come last so that the status-dependent properties are read from the
        // loaded request.
        OnPropertyChanged("PriceApprove");
        OnPropertyChanged("IsAuthPending");
        OnPropertyChanged("BtnOpacity");
    }

    [RelayCommand]
    private async Task CompanyClicked(Guid companyID)
    {
        await NavigationService.ShowPageEx<CompanyDetailPage>(companyID, null, true);
    }

    [RelayCommand]
    private async Task ProjectClicked(Guid projectID)
    {
        await NavigationService.ShowPageEx<ProjectDetailPage>(projectID, null, true);
    }

    [RelayCommand]
    private async Task PriceApproveHistoryClicked()
    {
        // Passes the history already loaded, so the history page shows it as of the last LoadData.
        await NavigationService.ShowPageEx<PAApproveHistoryPage>(Guid.NewGuid(), new() { { "ObservableCollection<PAApproveHistory>", PriceApproveHistory } }, true);
    }

    private async Task ApproveClicked()
    {
        bool answer = await Utils.DisplayQuestion("Are you sure to Approve Request?");
        if (!answer)
        {
            return;
        }

        IsBusy = true;
        try
        {
            await LORBELIARestApi.CheckAccessibility();

            await LORBELIARestApi.PAPriceApproveSetStatus(PriceApprove.RowID, "A", string.Empty);

            // The local status changes only after the server call returns. On an exception it
            // stays unchanged and the error is shown.
            PriceApprove.ResponseStatus = "A";
            OnPropertyChanged("PriceApprove");
            OnPropertyChanged("IsAuthPending");
            OnPropertyChanged("BtnOpacity");

            Caller.RefreshPending = true;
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
        // A reason is required only for rejection, and it is checked before the confirmation
        // dialog.
        if (string.IsNullOrEmpty(PriceApprove.RejectReason))
        {
            await Utils.DisplayInfo("Reason of Rejection must be provided.");
            return;
        }

        bool answer = await Utils.DisplayQuestion("Are you sure to Reject Request?");
        if (!answer)
        {
            return;
        }

        IsBusy = true;
        try
        {
            await LORBELIARestApi.CheckAccessibility();

            await LORBELIARestApi.PAPriceApproveSetStatus(PriceApprove.RowID, "R", PriceApprove.RejectReason);

            PriceApprove.ResponseStatus = "R";
            OnPropertyChanged("PriceApprove");
            OnPropertyChanged("IsAuthPending");
            OnPropertyChanged("BtnOpacity");

            Caller.RefreshPending = true;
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

    #region Getters and Setters
    public ObservableCollection<TranRowPrice> TranRowPriceList { get; set; }

    public ObservableCollection<PAApproveHistory> PriceApproveHistory { get; set; }

    /// <summary>
    /// Expression-bodied, so each read returns a new AsyncRelayCommand wrapping the method.
    /// </summary>
    public IAsyncRelayCommand ApproveClickedCommand => new AsyncRelayCommand(ApproveClicked);
    public IAsyncRelayCommand RejectClickedCommand => new AsyncRelayCommand(RejectClicked);

    public bool IsAuthPending
    {
        // Only "W" counts as pending. After approval the status is "A", so this gives false and
        // BtnOpacity gives "0.3".
        get => PriceApprove?.ResponseStatus == "W";
    }

    public string BtnOpacity
    {
        get => IsAuthPending ? "1" : "0.3";
    }
    #endregion
}

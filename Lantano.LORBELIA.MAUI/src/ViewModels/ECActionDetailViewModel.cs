/*
 * Shows one corrective action passed in through Prepare and opens the edit page for that same
 * ECAction object, so edits made there change the instance this page displays.
 */
using CommunityToolkit.Mvvm.Input;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;

namespace Lantano.LORBELIA.MAUI.ViewModels;

public partial class ECActionDetailViewModel : BaseViewModel
{
    #region fields
    private Guid claimID;
    #endregion
    #region methods
    public override void Prepare(Guid id, Dictionary<string, object> otherParams)
    {
        claimID = id;
        Item = (ECAction)otherParams["ECAction"];
        OnPropertyChanged(nameof(Item));
        // CanEdit is set only when the key is present; a later Prepare without it keeps the
        // earlier value.
        if (otherParams.ContainsKey("CanEdit"))
        {
            CanEdit = (bool)otherParams["CanEdit"];
            OnPropertyChanged(nameof(CanEdit));
        }
    }
    protected override Task LoadData(bool initializing)
    {
        return Task.CompletedTask;
    }
    public async Task EditButtonClicked()
    {
        IsBusy = true;
        IsSavePending = true;
        OnPropertyChanged(nameof(IsSavePending));
        try
        {
            // Passes the stored claim id on, since the edit page needs it to save the action.
            await NavigationService.ShowPageEx<ECActionEditPage>(claimID, new Dictionary<string, object>() { { "ECAction", Item} });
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
        OnPropertyChanged(nameof(IsSavePending));
    }
    #endregion
    #region properties
        public ECAction Item { get; private set; }
        public bool CanEdit { get; set; }
        public bool IsSavePending { get; set; }
    #endregion

}

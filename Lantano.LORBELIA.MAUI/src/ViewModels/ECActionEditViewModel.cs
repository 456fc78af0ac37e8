/*
 * Edits one corrective action in place. Prepare takes the shared ECAction and records its editable
 * fields, and LoadData fills three lookup lists and selects the item's current entries. The
 * ActionType, RootCause and Responsible setters write each choice straight back into the item.
 * Cancel restores the recorded values. Save sends the item to the server and either swaps this
 * page for a detail page or re-prepares the caller and closes.
 */
using CommunityToolkit.Mvvm.Input;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;
using System.Collections.ObjectModel;

namespace Lantano.LORBELIA.MAUI.ViewModels;

public partial class ECActionEditViewModel : BaseViewModel
{
    #region fields
    GuidRecord actionType;
    GuidRecord rootCause;
    GuidRecord responsible; 
    private Guid claimID;
    /// <summary>
    /// Undoes edits on cancel by writing the values captured in Prepare back into the shared item.
    /// </summary>
    private Action restoreItem;
    #endregion
    #region methods
    public override void Prepare(Guid id, Dictionary<string, object> otherParams)
    {
        claimID = id;
        Item = (ECAction)otherParams["ECAction"];
        var item = Item;
        // Snapshot of the eight editable fields, taken before any selection runs.
        var saved = (item.ActionTypeID, item.ActionType, item.ActionDesc, item.TargetDate, item.RootCauseID, item.RootCause, item.ResponsibleID, item.Responsible);
        restoreItem = () => { (item.ActionTypeID, item.ActionType, item.ActionDesc, item.TargetDate, item.RootCauseID, item.RootCause, item.ResponsibleID, item.Responsible) = saved; };
        OnPropertyChanged(nameof(Item));
    }

	protected override async Task LoadData(bool initializing)
	{
        // The accessibility check is skipped on the initial load.
        if (!initializing)
			await LORBELIARestApi.CheckAccessibility();
		ActionTypeList = await LORBELIARestApi.ECActionTypeGetRecords();
		// Adds the item's current entry when the server list lacks it, so the selection below
		// still finds it; ?? Guid.Empty only converts the already-checked nullable id.
		if (Item.ActionTypeID != null && !ActionTypeList.Any(x => x.ID == Item.ActionTypeID))
			ActionTypeList.Add(new GuidRecord(Item.ActionTypeID ?? Guid.Empty,Item.ActionType));
		// Assigning through the setter also copies the chosen record's ID and Name back into Item;
		// with no match both become null.
		ActionType = ActionTypeList.FirstOrDefault(x => x.ID == Item.ActionTypeID);
        OnPropertyChanged(nameof(ActionTypeList));
		OnPropertyChanged(nameof(ActionType));

		RootCauseList = await LORBELIARestApi.ECRootCauseGetRecordsByClaim(claimID);
		if (Item.RootCauseID != null && !RootCauseList.Any(x => x.ID == Item.RootCauseID))
			RootCauseList.Add(new GuidRecord(Item.RootCauseID ?? Guid.Empty, Item.RootCause));
		RootCause = RootCauseList.FirstOrDefault(x => x.ID == Item.RootCauseID);
		OnPropertyChanged(nameof(RootCauseList));
		OnPropertyChanged(nameof(RootCause));

		ResponsibleList = await LORBELIARestApi.ECResponsibleGetRecords();
		if (Item.ResponsibleID != null && !ResponsibleList.Any(x => x.ID == Item.ResponsibleID))
			ResponsibleList.Add(new GuidRecord(Item.ResponsibleID ?? Guid.Empty, Item.Responsible));
		Responsible = ResponsibleList.FirstOrDefault(x => x.ID == Item.ResponsibleID);
		OnPropertyChanged(nameof(ResponsibleList));
		OnPropertyChanged(nameof(Responsible));
    }

	public async Task CancelButtonClicked()
    {
        restoreItem?.Invoke();
        await NavigationService.CloseActivePage();
    }
    public async Task SaveButtonClicked()
    {
        // Action type and responsible are required; root cause may stay empty.
        if (Item.ActionTypeID == null 
            || Item.ResponsibleID == null)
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
            await LORBELIARestApi.ECActionSave(claimID, Item.ID, Item.ActionTypeID, Item.ActionDesc, Item.TargetDate, Item.RootCauseID, Item.ResponsibleID);
            if (Item.IsNew)
            {
            	// A new action is marked saved and the caller is flagged for refresh. This page is
            	// then replaced by a detail page that allows editing.
            	Item.IsNew = false;
				Caller.RefreshPending = true;
				await NavigationService.CloseActiveAndShowPageEx<ECActionDetailPage>(claimID, new Dictionary<string, object>() { { "ECAction", Item },{"CanEdit",true} });
            }
            else
            {
				// Re-prepares the calling view model with the updated item and flags the view
				// model one level further back for refresh.
				Caller.Prepare(claimID, new Dictionary<string, object>() { { "ECAction", Item } });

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
        OnPropertyChanged(nameof(IsSavePending));
    }

	#endregion
	#region properties
	public ECAction Item { get; private set; }
	public GuidRecord ActionType
	{
		get { return actionType; }
		// Setting null clears both the id and the name on Item; the change is announced as Item,
		// not as this property.
		set
		{
			actionType = value;
			Item.ActionTypeID = value?.ID;
			Item.ActionType = value?.Name;
			OnPropertyChanged(nameof(Item));
		}
	}
	public GuidRecord RootCause
	{
		get { return rootCause; }
		set
		{
			rootCause = value;
			Item.RootCauseID = value?.ID;
			Item.RootCause = value?.Name;
			OnPropertyChanged(nameof(Item));
		}
	}
	public GuidRecord Responsible
	{
		get { return responsible; }
		set
		{
			responsible = value;
			Item.ResponsibleID = value?.ID;
			Item.Responsible = value?.Name;
			OnPropertyChanged(nameof(Item));
		}
	}
	public bool IsSavePending { get; set; }
	public ObservableCollection<GuidRecord> ActionTypeList { get; set; }
	public ObservableCollection<GuidRecord> RootCauseList { get; set; }
	public ObservableCollection<GuidRecord> ResponsibleList { get; set; }
    #endregion
}

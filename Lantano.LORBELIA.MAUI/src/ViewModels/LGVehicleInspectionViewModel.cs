/*
 * Lets the user edit one vehicle inspection passed in by the calling page, and saves it by queuing
 * a background task instead of calling the server directly. Prepare takes the inspection and an
 * optional DMSFiles set from the navigation parameters. LoadData creates an empty file set when
 * none was passed and reloads the result options. Save and delete both look up an earlier task by
 * the inspection's BackgroundTaskID and remove it from Global.BackgroundTaskList, so an edited
 * entry replaces its queued predecessor. IsSavePending is set for the duration of both operations.
 */
namespace Lantano.LORBELIA.MAUI.ViewModels;

public class LGVehicleInspectionViewModel : BaseViewModel
{
    private bool isSavePending = false;

    public LGVehicleInspection VehicleInspection { get; set; }

    public bool IsSavePending
    {
        get => isSavePending;
        private set
        {
            isSavePending = value;
            OnPropertyChanged();
        }
    }

    public ObservableCollection<StringRecord> InspectionResultList { get; set; }

    public DMSFiles DMS { get; set; }

    /// <summary>
    /// The "LGVehicleInspection" key is required: the indexer throws KeyNotFoundException when it
    /// is absent, and the cast throws InvalidCastException when it holds another type.
    /// </summary>
    public override void Prepare(Guid id, Dictionary<string, object> otherParams)
    {
        VehicleInspection = (LGVehicleInspection)otherParams!["LGVehicleInspection"];
        OnPropertyChanged("VehicleInspection");

        // DMSFiles is optional here, because LoadData creates an empty set when none was supplied.
        if (otherParams.Keys.Contains("DMSFiles"))
        {
            DMS = (DMSFiles)otherParams!["DMSFiles"];
            OnPropertyChanged("DMS");
        }
    }

    protected override async Task LoadData(bool initializing)
    {
        // On the first load the accessibility check is skipped, and only later reloads run it.
        if (!initializing)
        {
            await LORBELIARestApi.CheckAccessibility();
        }

        if (DMS == null)
        {
            DMS = new DMSFiles(DMSLoadType.DoNotLoad, null, Guid.Parse("{57af5c26-22c6-4af5-94cc-c6dff11e1e23}"), false);
            OnPropertyChanged("DMS");
        }

        // The selected ID is captured before the list is replaced, so the selection can be
        // re-bound to an element of the new list. If no record with that ID comes back,
        // FirstOrDefault gives null and the selection is cleared.
        var resultID = VehicleInspection.Result != null ? VehicleInspection.Result.ID : null;
        InspectionResultList = await LORBELIARestApi.LGInspectionResultGetRecords();
        OnPropertyChanged("InspectionResultList");
        VehicleInspection.Result = resultID != null ? InspectionResultList.FirstOrDefault(x => x.ID == resultID) : null;
        OnPropertyChanged("VehicleInspection");
    }

    public async Task DeleteButtonClicked()
    {
        if (!await Utils.DisplayQuestion("Are you sure you want to delete this entry?"))
        {
            return;
        }

        IsSavePending = true;
        try
        {
            // Deleting only drops the queued task from the shared list, and no server call is made
            // here.
            var btVehicleInspection = Global.BackgroundTaskList.FirstOrDefault(x => x.ID == VehicleInspection.BackgroundTaskID);

            if (btVehicleInspection != null)
            {
                Global.BackgroundTaskList.Remove(btVehicleInspection);
            }

            // Two pages leave the stack. For a stack of Menu, List and Inspection, RemovePage
            // takes off Inspection, and PopAsync then removes List and shows Menu.
            var navigation = App.Current.Windows[0].Page!.Navigation;
            var thisPageToRemove = navigation.NavigationStack[navigation.NavigationStack.Count - 1];

            navigation.RemovePage(thisPageToRemove);
            await navigation.PopAsync();
        }
        catch (Exception ex)
        {
            await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
        }
        finally
        {
            IsSavePending = false;
        }
    }

    public async Task SaveButtonClicked()
    {
        // The result is the only field checked before saving.
        if (string.IsNullOrEmpty(VehicleInspection.Result?.ID))
        {
            await Utils.DisplayInfo("Fill all mandatory fields.");
            return;
        }

        IsBusy = true;
        IsSavePending = true;
        try
        {
            // The new task holds the same VehicleInspection and DMS objects that this page edits.
            var bgTask = new BTVehicleInspection(Guid.NewGuid(), VehicleInspection, DMS);

            // A BackgroundTaskID means the inspection was reopened from a queued task, so that
            // task is removed before its replacement is added.
            if (VehicleInspection.BackgroundTaskID != null)
            {
                var btVehicleInspection = Global.BackgroundTaskList.FirstOrDefault(x => x.ID == VehicleInspection.BackgroundTaskID);

                if (btVehicleInspection != null)
                {
                    Global.BackgroundTaskList.Remove(btVehicleInspection);
                }
            }

            Global.BackgroundTaskList.Add(bgTask);

            // A reopened task leaves two pages, as in delete. A new entry flags the caller for
            // refresh and closes only this page, and the list's reload then hides the entry while
            // its task is unfinished.
            if (VehicleInspection.BackgroundTaskID != null)
            {
                var navigation = App.Current.Windows[0].Page!.Navigation;
                var thisPageToRemove = navigation.NavigationStack[navigation.NavigationStack.Count - 1];

                navigation.RemovePage(thisPageToRemove);
                await navigation.PopAsync();
            }
            else
            {
                Caller.RefreshPending = true;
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
    }
}

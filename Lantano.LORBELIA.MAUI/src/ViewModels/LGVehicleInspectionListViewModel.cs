namespace Lantano.LORBELIA.MAUI.ViewModels;

public partial class LGVehicleInspectionListViewModel : BaseViewModel
{
    public ObservableCollection<LGVehicleInspection> VehicleInspectionItems { get; set; }

    protected override async Task LoadData(bool initializing)
    {
        await LORBELIARestApi.CheckAccessibility();

        VehicleInspectionItems = await LORBELIARestApi.LGVehicleInspectionGetList();

        // Inspections queued as background tasks are hidden from the server list until their task
        // has finished, so an entry waiting to upload is not offered for a second recording.
        foreach (var task in Global.BackgroundTaskList.Where(x => x is BTVehicleInspection && x.Status != BackgroundTaskStatus.Finished))
        {
            var taskVI = task as BTVehicleInspection;

            var id = taskVI!.VehicleInspection.GatehouseID;
            var item = VehicleInspectionItems.FirstOrDefault(p => p.GatehouseID == id);

            VehicleInspectionItems.Remove(item!);
        }

        // The collection is replaced, not changed in place, so the binding is told the property
        // itself changed.
        OnPropertyChanged("VehicleInspectionItems");
    }

    [RelayCommand]
    private async Task VehicleInspectionClicked(LGVehicleInspection item)
    {
        await NavigationService.ShowPageEx<LGVehicleInspectionPage>(Guid.NewGuid(), new() { { "LGVehicleInspection", item } }, true);
    }
}

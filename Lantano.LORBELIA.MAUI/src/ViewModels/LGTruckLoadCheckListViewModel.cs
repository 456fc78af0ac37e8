/*
 * Lists truck load checks from the server and marks those still held by an unfinished background
 * task as uploading. Tapping an uploading row does nothing. Tapping any other row opens the check
 * page with the item.
 */
using CommunityToolkit.Mvvm.Input;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;
using System.Collections.ObjectModel;

namespace Lantano.LORBELIA.MAUI.ViewModels {
    public partial class LGTruckLoadCheckListViewModel : BaseViewModel {
        /// <summary>
        /// Rows whose gatehouse has a queued background task that has not finished are marked as
        /// uploading; matching is by GatehouseID, so every row sharing it is affected.
        /// </summary>
        protected override async Task LoadData(bool initializing) {
            // Unlike the edit view models, the accessibility check runs on every load, including
            // the first.
            await LORBELIARestApi.CheckAccessibility();

            TruckLoadCheckItems = await LORBELIARestApi.LGTruckLoadCheckGetList();

            foreach (BTBackgroundTask task in Global.BackgroundTaskList.Where(x => x is BTTruckLoadCheck && x.Status != BackgroundTaskStatus.Finished)) {
                Guid gatehouseID = ((BTTruckLoadCheck)task).TruckLoadCheck.GatehouseID;

                // Per task, only the first row with a matching gatehouse ID is flagged.
                LGTruckLoadCheck? truckLoadCheck = TruckLoadCheckItems.FirstOrDefault(p => p.GatehouseID == gatehouseID);

                if (truckLoadCheck != null)
                    truckLoadCheck.IsUploading = true;
            }

            OnPropertyChanged(nameof(TruckLoadCheckItems));
        }

        [RelayCommand]
        private async Task TruckLoadCheckClicked(LGTruckLoadCheck item) {
            // Rows being uploaded ignore taps, so a queued task's check cannot be reopened until
            // the list is reloaded without it.
            if (item.IsUploading == true)
                return;

            await NavigationService.ShowPageEx<LGTruckLoadCheckPage>(Guid.NewGuid(), new Dictionary<string, object>() { { "LGTruckLoadCheck", item } });
        }

        public ObservableCollection<LGTruckLoadCheck> TruckLoadCheckItems { get; set; }
    }
}

/*
 * Edits one truck load check. The check is not sent to the server here; it is queued as a
 * BTTruckLoadCheck in Global.BackgroundTaskList together with its DMS file set. Prepare takes the
 * check and, optionally, an existing DMSFiles. LoadData asks whether a GPS tracker is mandatory,
 * creates the file set if none was passed, and loads the inspection results. Delete drops any task
 * queued for this check and leaves the page. Save replaces an earlier task for the check with a
 * new one, then leaves.
 */
using Lantano.LORBELIA.MAUI.Models;
using System.Collections.ObjectModel;

namespace Lantano.LORBELIA.MAUI.ViewModels {
    public class LGTruckLoadCheckViewModel : BaseViewModel {
        private bool isSavePending;

        public override void Prepare(Guid id, Dictionary<string, object> otherParams) {
            TruckLoadCheck = (LGTruckLoadCheck)otherParams["LGTruckLoadCheck"];
            OnPropertyChanged(nameof(TruckLoadCheck));

            // DMSFiles is optional; when absent, LoadData creates a fresh set.
            if (otherParams.ContainsKey("DMSFiles")) {
                DMS = (DMSFiles)otherParams["DMSFiles"];
                OnPropertyChanged(nameof(DMS));
            }
        }

        protected override async Task LoadData(bool initializing) {
            if (!initializing)
                await LORBELIARestApi.CheckAccessibility();

            // This needs TruckLoadCheck, so Prepare must have run first.
            IsGPSTrackerMandatory = await LORBELIARestApi.LGIsGPSTrackerMandatoryGet(TruckLoadCheck.TruckLoadInfoID);
            OnPropertyChanged(nameof(IsGPSTrackerMandatory));

            // The set is created only once, so later reloads keep files already attached.
            if (DMS == null) {
                DMS = new DMSFiles(DMSLoadType.ByParentID, TruckLoadCheck.TruckLoadCheckID, Guid.Parse("{7b7c484f-6765-4375-b078-c8ec90a1a520}"), true);
                OnPropertyChanged(nameof(DMS));
            }

            InspectionResultList = await LORBELIARestApi.LGInspectionResultGetRecords();
            OnPropertyChanged(nameof(InspectionResultList));

            OnPropertyChanged(nameof(TruckLoadCheck));
        }

        /// <summary>
        /// Stores the scanned value as it is, without validation, and refreshes the bound check.
        /// </summary>
        public void ScanGPSTrackerID(string gpsTrackerID) {
            TruckLoadCheck.GPSTrackerID = gpsTrackerID;
            OnPropertyChanged(nameof(TruckLoadCheck));
        }

        public async Task DeleteButtonClicked() {
            // Declining returns before any state changes.
            if (!await Utils.DisplayQuestion("Are you sure you want to delete this entry?"))
                return;

            IsSavePending = true;

            try {                
                // When BackgroundTaskID is null or no task matches, nothing is removed, but the
                // page is still closed.
                BTBackgroundTask? task = Global.BackgroundTaskList.FirstOrDefault(x => x.ID == TruckLoadCheck.BackgroundTaskID);
                if (task != null)
                    Global.BackgroundTaskList.Remove(task);

                // Using NavigationService here results in error "System.InvalidOperationException: 'Could not find a view ModelBinding Context.'"
                INavigation? navigation = App.Current.Windows[0].Page!.Navigation;
                Page? page = navigation.NavigationStack.LastOrDefault();
                navigation.RemovePage(page);
                await navigation.PopAsync();
            }
            catch (Exception ex) {
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
            finally {
                IsSavePending = false;
            }
        }

        public async Task SaveButtonClicked() {
            // && binds tighter than ||, so the save is refused when a tracker is mandatory and
            // missing, or when detail, tracker ID and files are all empty. Example: tracker not
            // mandatory, empty detail, tracker ID "X" and no files is accepted.
            if (IsGPSTrackerMandatory && string.IsNullOrEmpty(TruckLoadCheck.GPSTrackerID) ||
                string.IsNullOrEmpty(TruckLoadCheck.CheckDetail) && string.IsNullOrEmpty(TruckLoadCheck.GPSTrackerID) && !DMS.Files.Any()) {
                await Utils.DisplayInfo("Fill all mandatory fields.");
                return;
            }

            IsBusy = true;
            IsSavePending = true;

            try {
                // Each save queues a task with a new ID, even when it resends an earlier one.
                BTTruckLoadCheck bgTask = new(Guid.NewGuid(), TruckLoadCheck, DMS);

                // If previous background task already exist, remove it
                if (TruckLoadCheck.BackgroundTaskID != null) {
                    BTBackgroundTask? prevTask = Global.BackgroundTaskList.FirstOrDefault(x => x.ID == TruckLoadCheck.BackgroundTaskID);
                    if (prevTask != null)
                        Global.BackgroundTaskList.Remove(prevTask);
                }

                // Only the queue changes here; the upload itself is left to the background task.
                Global.BackgroundTaskList.Add(bgTask);

                // If this is new request comming from LGLoadInfoPage (BackgroundTaskID == null), then refresh the page and close;
                // If it is 'resend' request comming from LGTruckLoadCheckListPage (BackgroundTaskID != null),
                // then remove the page from navigation stack and return to LGTruckLoadCheckListPage
                if (TruckLoadCheck.BackgroundTaskID != null) {
                    INavigation? navigation = App.Current.Windows[0].Page!.Navigation;
                    Page? page = navigation.NavigationStack[^1];
                    navigation.RemovePage(page);
                    await navigation.PopAsync();
                }
                else {
                    // A first send flags the caller for refresh and closes through
                    // NavigationService.
                    Caller.RefreshPending = true;
                    await NavigationService.CloseActivePage();
                }
            }
            catch (Exception ex) {
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
            finally {
                IsBusy = false;
                IsSavePending = false;
            }
        }



        public LGTruckLoadCheck TruckLoadCheck { get; set; }
        public bool IsGPSTrackerMandatory { get; set; }

        /// <summary>
        /// The setter raises its own notification, so callers here only assign the value.
        /// </summary>
        public bool IsSavePending {
            get => isSavePending;
            private set {
                isSavePending = value;
                OnPropertyChanged(nameof(IsSavePending));
            }
        }

        public ObservableCollection<StringRecord> InspectionResultList { get; set; }

        public DMSFiles DMS { get; set; }
    }
}

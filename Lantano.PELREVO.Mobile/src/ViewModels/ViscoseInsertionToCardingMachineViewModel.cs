using CommunityToolkit.Mvvm.Input;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Resources;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Lantano.PELREVO.Mobile.ViewModels
{
    /// <summary>
    /// View model for the Viscose insertion to the carding machine feature
    /// </summary>
    public partial class ViscoseInsertionToCardingMachineViewModel : BaseViewModel
    {
        #region Public properties

        /// <summary>
        /// Fired when a package filter parameter has changed
        /// </summary>
        public event EventHandler PackagesFilerChange;

        /// <summary>
        /// Viscose processing tables contents
        /// </summary>
        public ViscoseProcessingTables Tables { get; set; } = new ViscoseProcessingTables();

        #endregion// Public properties

        #region Commands

        /// <summary>
        /// Changes the active table
        /// </summary>
        /// <param name="Table">table name</param>
        [RelayCommand]
        private void ChangeTable(string Table)
        {
            // Setting the table alone does not refresh the package list; the event tells the view
            // to re-apply its package filter for the new table.
            Tables.ActiveTable = Table;
            PackagesFilerChange?.Invoke(this, EventArgs.Empty);
        }

        #endregion // Commands

        #region Public methods

        /// <summary>
        /// Loads the required data
        /// </summary>
        /// <param name="initializing">true if it is called from constructor</param>
        protected override async Task LoadData(bool initializing)
        {
            await RestApi.CheckAccessibility();
            // The active table is captured before Tables is replaced, because the fetched object
            // may carry a different one; "1" is used when nothing was chosen yet.
            string _activeTable = Tables?.ActiveTable ?? "1";
            Tables = await RestApi.ViscoseProcessingTablesGet();
            // Packages come from a separate call and are attached to the freshly fetched tables,
            // so they must be set after the assignment above or they would be lost.
            Tables.Packages = await RestApi.ViscosePackagesGetList();
            // Restores the remembered table on the new object and raises the filter event once
            // here and once more after the property change below.
            ChangeTable(_activeTable);
            OnPropertyChanged(nameof(Tables));
            PackagesFilerChange?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Starts cutting on the active table
        /// </summary>
        public async Task StartCutter(DateTime startTime)
        {
            // The time must lie between the last table change and now; an earlier or future time
            // is refused with a message and an error beep, and nothing is sent.
            if (startTime < Tables.LastChange || startTime > DateTime.Now)
            {
                await Global.ShowMessage(AppRes.CutterStartBadTime);
                await Global.ErrorBeep();
                return;
            }
            // The change is sent for the active table, then everything is reloaded so LastChange
            // and the table state match the server.
            await RestApi.VPStartCutter(Tables.ActiveTable, startTime);
            await LoadData(false);
        }

        /// <summary>
        /// Stops cutting on the active table
        /// </summary>
        public async Task StopCutter(DateTime stopTime)
        {
            // Same window as for starting: no earlier than the last change and not in the future.
            if (stopTime < Tables.LastChange || stopTime > DateTime.Now)
            {
                await Global.ShowMessage(AppRes.CutterStopBadTime);
                await Global.ErrorBeep();
                return;
            }
            await RestApi.VPStopCutter(Tables.ActiveTable, stopTime);
            await LoadData(false);
        }

        /// <summary>
        /// Adds a new batch to the active table
        /// </summary>
        /// <param name="param">parameter object</param>
        public async Task AddNewBatch(AddNewBatchParam param)
        {
            // Firstly finish the current batch
            if ((param.Table == "1" && Tables.T1CurrentBatch is not null) || (param.Table == "2" && Tables.T2CurrentBatch is not null))
            {
                // Only tables "1" and "2" are handled; any other value skips finishing and goes
                // straight to the insert.
                Guid? batchID = param.Table == "1" ? Tables.T1CurrentBatch : Tables.T2CurrentBatch;
                // The batch name is built from the earliest loading time among its packages; with
                // no packages the current time is used, e.g. 5 March 2024 14:07:09 gives
                // "240305140709".
                DateTime? firstLoadingTime = Tables.Packages.Where(x => x.BatchID == batchID).MinBy(p => p.LoadingTime)?.LoadingTime;
                string batchName = (firstLoadingTime ?? DateTime.Now).ToString("yyMMddHHmmss");
                await Global.ShowMessage(string.Format(AppRes.ViscoseBatchWasConsumed, batchName));
                await Global.OKBeep();
                // The old batch is reported consumed before the insert, and data is reloaded so
                // the insert works against the updated tables.
                await RestApi.VPBatchConsumed(param.Table, batchID);
                await LoadData(false);
            }
            // then add the new batch
            await RestApi.VPBatchInsert(param.Table, param.BatchID, param.Packages.ToList());
            await LoadData(false);
        }

        /// <summary>
        /// Adds a new package to the current batch
        /// </summary>
        /// <param name="param">parameter object</param>
        public async Task AddNewPackage(AddNewPackageParam param)
        {
            await RestApi.VPPackageInsert(param.Table, param.CurrentBatchID, param.Package);
            await LoadData(false);
        }

        /// <summary>
        /// Removes a package
        /// </summary>
        /// <param name="package">package to be removed</param>
        public async Task RemovePackage(ViscosePackage package)
        {
            await RestApi.VPRemovePackage(package);
            await LoadData(false);
        }

        /// <summary>
        /// Returns a package
        /// </summary>
        /// <param name="param">parameter object</param>
        public async Task ReturnPackage(EditPackageParam param)
        {
            // A missing returned weight is sent as zero.
            await RestApi.VPReturnPackage(param.ReturnedWeight ?? 0, param.Package);
            await LoadData(false);
        }

        /// <summary>
        /// Consumes a package
        /// </summary>
        /// <param name="package">package to be consumed</param>
        public async Task ConsumePackage(ViscosePackage package)
        {
            await RestApi.VPConsumePackage(package);
            await LoadData(false);
        }

        /// <summary>
        /// Edits an existing package
        /// </summary>
        /// <param name="param">parameter object</param>
        public async Task EditPackage(EditPackageParam param)
        {
            await RestApi.VPEditPackage(param.Package);
            await LoadData(false);
        }
        #endregion Public methods
    }
}

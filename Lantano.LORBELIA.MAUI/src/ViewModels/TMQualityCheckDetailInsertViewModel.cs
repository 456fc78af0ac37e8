/*
 * Backs a form that creates a new quality check record for one module. Prepare stores the module
 * number from the navigation parameters. LoadData then fills QualityCheck with a fresh ID, the
 * user's factory and the current date, and loads the check set and operator pick lists for that
 * factory. The selection properties copy each chosen record's ID and name into QualityCheck, and
 * choosing a production order also reloads the factory from that order. SaveButtonClicked checks
 * the mandatory fields for the module, saves through the REST API and replaces this page with the
 * edit page for the same ID.
 */
using CommunityToolkit.Mvvm.Input;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Views;
using System.Collections.ObjectModel;

namespace Lantano.LORBELIA.MAUI.ViewModels
{
    public class TMQualityCheckDetailInsertViewModel : BaseViewModel
    {
        // --- Private Fields ---
        int module;
        string? prodOrderFilter;
        string? salesOrderFilter;
        /// <summary>
        /// Backing fields for the selection properties below, whose setters also copy ID and name
        /// into QualityCheck.
        /// </summary>
        GuidRecord? prodOrder;
        GuidRecord? checkType;
        GuidRecord? usedCheckSet;
        GuidRecord? lineOperator;
        /// <summary>
        /// Open state of the combo boxes, exposed through the matching Is...CboOpen properties.
        /// </summary>
        bool isProdOrderCboOpen;
        bool isSalesOrderCboOpen;
        bool isCheckTypeCboOpen;
        bool isDateOfCheckPickerEmpty;

        /// <summary>
        /// Expects otherParams to hold the module as a boxed int under the Module key; a missing
        /// key or another type throws. ModuleName and IsAdditionalControls are computed from
        /// module, so both are notified here.
        /// </summary>
        public override void Prepare(Guid id, Dictionary<string, object> otherParams)
        {
            module = (int)otherParams["Module"];
            OnPropertyChanged(nameof(ModuleName));
            OnPropertyChanged(nameof(IsAdditionalControls));
        }

        protected override async Task LoadData(bool initializing)
        {
            // The accessibility check runs only on reloads, not on the first load.
            if (!initializing)
                await LORBELIARestApi.CheckAccessibility();

            // A new ID is made on every load, so a reload starts a different record;
            // SaveButtonClicked later uses this ID to open the edit page.
            QualityCheck.ID = Guid.NewGuid();
            // FactoryID must be set before the two list loads below, which both filter by it.
            QualityCheck.FactoryID = await LORBELIARestApi.TMFactoryGetByUserAndModule(module);
            QualityCheck.Factory = await LORBELIARestApi.ObjectGetNameByEntityAndID(8010, QualityCheck.FactoryID);
            QualityCheck.DateOfCheck = DateTime.Now;
            OnPropertyChanged(nameof(QualityCheck));

            // DateOfCheck was just set to now, so this is false after a load.
            IsDateOfCheckPickerEmpty = QualityCheck.DateOfCheck == null;

            UsedCheckSetList = await LORBELIARestApi.TMCheckSetGetRecordsByFactoryAndModule(QualityCheck.FactoryID, module);
            OnPropertyChanged(nameof(UsedCheckSetList));

            OperatorList = await LORBELIARestApi.TMOperatorGetRecordsByFactoryAndModule(QualityCheck.FactoryID, module);
            OnPropertyChanged(nameof(OperatorList));
        }

        public async Task LoadProdOrder(string filter, GuidRecord? current)
        {
            // LoadSalesOrder uses the same call with false instead of true.
            ProdOrderList = await LORBELIARestApi.TMProdOrderGetRecordsByFilterForQC(filter, true);
            // The current selection is appended when the filter excludes it, so the combo box can
            // still show it.
            if (current != null && !ProdOrderList.Any(x => x.ID == current.ID))
                ProdOrderList.Add(current);
            OnPropertyChanged(nameof(ProdOrderList));
            // Going through the setter rewrites the order fields in QualityCheck and schedules a
            // factory reload.
            ProdOrder = current;
            OnPropertyChanged(nameof(ProdOrder));
        }

        /// <summary>
        /// Fills the same ProdOrderList and ProdOrder as LoadProdOrder, differing only in the false
        /// flag passed to the search.
        /// </summary>
        public async Task LoadSalesOrder(string filter, GuidRecord? current)
        {
            ProdOrderList = await LORBELIARestApi.TMProdOrderGetRecordsByFilterForQC(filter, false);
            if (current != null && !ProdOrderList.Any(x => x.ID == current.ID))
                ProdOrderList.Add(current);
            OnPropertyChanged(nameof(ProdOrderList));
            ProdOrder = current;
            OnPropertyChanged(nameof(ProdOrder));
        }

        public async Task LoadCheckType()
        {
            // Uses ProdOrderID and FactoryID as they stand at the call, so the list follows the
            // order and factory chosen before it.
            CheckTypeList = await LORBELIARestApi.TMQualityCheckTypeGetRecordsByModuleOrderAndFactory(module, QualityCheck.ProdOrderID, QualityCheck.FactoryID);
            OnPropertyChanged(nameof(CheckTypeList));
        }

        public async Task ChangeFactory(Guid? prodOrderID)
        {
            // With no order the factory stays as it was, for example when the selection is
            // cleared.
            if (prodOrderID != null)
            {
                QualityCheck.FactoryID = await LORBELIARestApi.TMFactoryGetByProductionOrder(prodOrderID.Value);
                QualityCheck.Factory = await LORBELIARestApi.ObjectGetNameByEntityAndID(8010, QualityCheck.FactoryID);
                OnPropertyChanged(nameof(QualityCheck));
            }
        }

        public async Task CancelButtonClicked()
        {
            // Asks the calling page to refresh, even though nothing was saved.
            Caller.RefreshPending = true;
            await NavigationService.CloseActivePage();
        }

        public async Task SaveButtonClicked()
        {
            // Additional controls need a check set, operator and date picked directly; the other
            // modules need an order, operator, check type and date, and the check set is derived
            // from them.
            if (IsAdditionalControls)
            {
                if (QualityCheck.UsedCheckSetID == null || QualityCheck.OperatorID == null || QualityCheck.DateOfCheck == null)
                {
                    await Utils.DisplayInfo("Fill all mandatory fields.");
                    return;
                }
            }
            else
            {
                if (QualityCheck.ProdOrderID == null || QualityCheck.OperatorID == null || QualityCheck.CheckTypeID == null || QualityCheck.DateOfCheck == null)
                {
                    await Utils.DisplayInfo("Fill all mandatory fields.");
                    return;
                }

                // These lookups sit outside the try below, so their exceptions are not displayed
                // here and pass to the caller.
                await LORBELIARestApi.CheckAccessibility();
                QualityCheck.Material = await LORBELIARestApi.MaterialCodeGetByTranRowItem(QualityCheck.ProdOrderID);
                // The looked-up ID overwrites any check set already stored in QualityCheck, and a
                // null result stops the save.
                QualityCheck.UsedCheckSetID = await LORBELIARestApi.TMCheckSetIDGet(QualityCheck.FactoryID, QualityCheck.Material, QualityCheck.CheckTypeID, QualityCheck.DateOfCheck);

                if (QualityCheck.UsedCheckSetID == null)
                {
                    await Utils.DisplayInfo("No Set Found.");
                    return;
                }
            }

            // IsSavePending has no change notification of its own, so it is raised by hand here
            // and in finally.
            IsBusy = true;
            IsSavePending = true;
            OnPropertyChanged(nameof(IsSavePending));

            try
            {
                await LORBELIARestApi.CheckAccessibility();
                await LORBELIARestApi.TMQualityCheckSave(
                    QualityCheck.ID, module, QualityCheck.FactoryID, QualityCheck.ProdOrderID,
                    QualityCheck.CheckTypeID, QualityCheck.OperatorID, QualityCheck.DateOfCheck,
                    QualityCheck.UsedCheckSetID, QualityCheck.Note, QualityCheck.Info1, QualityCheck.Info2);

                Caller.RefreshPending = true;
                // Closes this page and opens the edit page for the saved ID with the same module,
                // so the record continues in edit mode.
                await NavigationService.CloseActiveAndShowPageEx<TMQualityCheckDetailEditPage>(
                    Guid.NewGuid(),
                    new Dictionary<string, object> { { "TMQualityCheckParams", new TMQualityCheckParams(module, QualityCheck.ID) } });
            }
            catch (Exception ex)
            {
                // Shows the inner exception's message when there is one, else the outer message;
                // the page stays open for another try.
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
            finally
            {
                IsBusy = false;
                IsSavePending = false;
                OnPropertyChanged(nameof(IsSavePending));
            }
        }

        // --- Properties ---

        public GuidRecord? ProdOrder
        {
            get => prodOrder;
            set
            {
                prodOrder = value;
                // The order ID, number and sales order number come from the record's ID, Name and
                // Name2; a null value clears all three.
                QualityCheck.ProdOrderID = value?.ID;
                QualityCheck.ProdOrderNo = value?.Name;
                QualityCheck.SalesOrderNo = value?.Name2;

                // The factory lookup is posted to the main thread and not awaited, so
                // QualityCheck's factory updates after this setter returns.
                MainThread.BeginInvokeOnMainThread(async () => await ChangeFactory(value?.ID));

                OnPropertyChanged(nameof(QualityCheck));
                OnPropertyChanged(nameof(ProdOrder));
            }
        }

        public GuidRecord? CheckType
        {
            get => checkType;
            set
            {
                checkType = value;
                // A null selection clears both the ID and the name in QualityCheck.
                QualityCheck.CheckTypeID = value?.ID;
                QualityCheck.CheckType = value?.Name;
                OnPropertyChanged(nameof(QualityCheck));
            }
        }

        public GuidRecord? UsedCheckSet
        {
            get => usedCheckSet;
            set
            {
                usedCheckSet = value;
                // For modules other than additional controls, SaveButtonClicked replaces this ID
                // with a looked-up one.
                QualityCheck.UsedCheckSetID = value?.ID;
                QualityCheck.UsedCheckSet = value?.Name;
                OnPropertyChanged(nameof(QualityCheck));
            }
        }

        public GuidRecord? Operator
        {
            get => lineOperator;
            set
            {
                lineOperator = value;
                // OperatorID is mandatory for every module in SaveButtonClicked.
                QualityCheck.OperatorID = value?.ID;
                QualityCheck.Operator = value?.Name;
                OnPropertyChanged(nameof(QualityCheck));
            }
        }

        public bool IsProdOrderCboOpen
        {
            get => isProdOrderCboOpen;
            set
            {
                isProdOrderCboOpen = value;
                OnPropertyChanged(nameof(IsProdOrderCboOpen));
            }
        }

        public string? ProdOrderFilter
        {
            get => prodOrderFilter;
            set
            {
                prodOrderFilter = value;
                OnPropertyChanged(nameof(ProdOrderFilter));
                // The label is computed from this value, so it is notified too.
                OnPropertyChanged(nameof(ProdOrderFilterLabel));
            }
        }

        /// <summary>
        /// For a filter of AB the label reads (Filtered by 'AB'); null or empty gives an empty
        /// label.
        /// </summary>
        public string ProdOrderFilterLabel => !string.IsNullOrEmpty(ProdOrderFilter)
            ? $"(Filtered by '{ProdOrderFilter}')"
            : string.Empty;

        public bool IsSalesOrderCboOpen
        {
            get => isSalesOrderCboOpen;
            set
            {
                isSalesOrderCboOpen = value;
                OnPropertyChanged(nameof(IsSalesOrderCboOpen));
            }
        }

        public string? SalesOrderFilter
        {
            get => salesOrderFilter;
            set
            {
                salesOrderFilter = value;
                OnPropertyChanged(nameof(SalesOrderFilter));
                // The label is computed from this value, so it is notified too.
                OnPropertyChanged(nameof(SalesOrderFilterLabel));
            }
        }

        public string SalesOrderFilterLabel => !string.IsNullOrEmpty(SalesOrderFilter)
            ? $"(Filtered by '{SalesOrderFilter}')"
            : string.Empty;

        public bool IsCheckTypeCboOpen
        {
            get => isCheckTypeCboOpen;
            set
            {
                isCheckTypeCboOpen = value;
                OnPropertyChanged(nameof(IsCheckTypeCboOpen));
            }
        }

        public bool IsDateOfCheckPickerEmpty
        {
            get => isDateOfCheckPickerEmpty;
            set
            {
                isDateOfCheckPickerEmpty = value;
                OnPropertyChanged(nameof(IsDateOfCheckPickerEmpty));
            }
        }

        public bool IsSavePending { get; set; }

        /// <summary>
        /// The record being built; changes to its fields are announced by raising QualityCheck as a
        /// whole.
        /// </summary>
        public TMQualityCheck QualityCheck { get; set; } = new TMQualityCheck();
        public ObservableCollection<GuidRecord> ProdOrderList { get; set; } = new ObservableCollection<GuidRecord>();
        public ObservableCollection<GuidRecord> OperatorList { get; set; } = new ObservableCollection<GuidRecord>();
        public ObservableCollection<GuidRecord> CheckTypeList { get; set; } = new ObservableCollection<GuidRecord>();
        public ObservableCollection<GuidRecord> UsedCheckSetList { get; set; } = new ObservableCollection<GuidRecord>();

        /// <summary>
        /// True only for the AdditionalControls module; it switches which fields SaveButtonClicked
        /// treats as mandatory.
        /// </summary>
        public bool IsAdditionalControls => module == (int)TMModules.AdditionalControls;

        /// <summary>
        /// Any module other than the first two falls to the additional control title.
        /// </summary>
        public string ModuleName => module switch
        {
            (int)TMModules.ProductionControl => "New Production Control",
            (int)TMModules.FinalQualityChecklist => "New Final Quality Checklist",
            _ => "New Additional Control"
        };
    }
}

/*
 * Backs a form for recording process-control readings of a production run. LoadData resolves the
 * user's factory and then fills the operator, production-order and glue-supplier pick lists for
 * that factory. SaveButtonClicked validates the form, sends every field in one save call and
 * clears the temperature readings ready for the next entry. LoadProdOrder queries orders again
 * only when the text filter has changed since the last load, and it keeps the current selection
 * when that order is still in the new list.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Lantano.LORBELIA.MAUI.Models;
using System.Collections.ObjectModel;
using System.Linq;

namespace Lantano.LORBELIA.MAUI.ViewModels;

public class TMMWProcessControlViewModel : BaseViewModel
{
    public TMMWProcessControl MWProcessControl { get; } = new TMMWProcessControl();
    /// <summary>
    /// Reports whether a factory has been resolved, by comparing Factory against Guid.Empty.
    /// </summary>
    public bool IsFactorySet => MWProcessControl.Factory != Guid.Empty;
    public bool IsSavePending { get; set; } = false;
    /// <summary>
    /// Holds the filter text used for the last order load. It starts null, so the first
    /// LoadProdOrder call differs from the initial "" filter and always loads.
    /// </summary>
    private string prodOrderFilterOld;
    private string prodOrderFilter = "";
    public string ProdOrderFilter 
    { 
        get => prodOrderFilter;
        set
        {
            prodOrderFilter = value;
            OnPropertyChanged(nameof(ProdOrderFilter));
            // The label is derived from the filter, so it has to be notified together with it.
            OnPropertyChanged(nameof(ProdOrderFilterLabel));
        }
    }
    /// <summary>
    /// For example, a filter of "A12" gives "(Filtered by 'A12')", while a null or empty filter
    /// gives an empty label.
    /// </summary>
    public string ProdOrderFilterLabel => string.IsNullOrEmpty(ProdOrderFilter) ? string.Empty : $"(Filtered by '{ProdOrderFilter}')";
    public ObservableCollection<GuidRecord> OperatorList { get; set; }
    public ObservableCollection<GuidRecord> ProdOrderList { get; set; }
    public ObservableCollection<String> GlueSupplierList { get; set; }
    #region Method(s)
    protected override async Task LoadData(bool initializing)
    {
        // On the initial load the accessibility check is skipped. On later reloads it runs before
        // any data call.
        if (!initializing) await LORBELIARestApi.CheckAccessibility();
        // The factory has to be resolved first because every lookup after this one is scoped by
        // it.
        MWProcessControl.Factory = await LORBELIARestApi.TMFactoryGetByUserAndModule((int)TMModules.MWProcessControl);
        OperatorList = await LORBELIARestApi.TMOperatorGetRecordsByFactoryAndModule(MWProcessControl.Factory, (int)TMModules.MWProcessControl);
        OnPropertyChanged(nameof(OperatorList));
        // Passes the selected order's ID so the selection can be restored. The call does nothing
        // unless the filter changed since the previous load.
        await LoadProdOrder(MWProcessControl.ProdOrder?.ID);
        GlueSupplierList = await LORBELIARestApi.TMGlueSupplierGetListByFactory(MWProcessControl.Factory);
        OnPropertyChanged(nameof(GlueSupplierList));
        OnPropertyChanged(nameof(MWProcessControl));
        OnPropertyChanged(nameof(IsFactorySet));
    }
    public async Task LoadProdOrder(Guid? id)
    {
        // A null filter is treated as "", so switching between null and empty does not trigger a
        // reload.
        if (prodOrderFilterOld != (ProdOrderFilter ?? ""))
        {
            prodOrderFilterOld = ProdOrderFilter ?? "";
            ProdOrderList = await LORBELIARestApi.TMProdOrderGetRecordsByFilterWOC(MWProcessControl.Factory, prodOrderFilter);
            OnPropertyChanged(nameof(ProdOrderList));
            // The selection is looked up again in the newly loaded list. If the order is not among
            // the filtered results, it is cleared to null.
            MWProcessControl.ProdOrder = (id == null ? null : ProdOrderList.FirstOrDefault(x => x.ID == id));
            OnPropertyChanged(nameof(MWProcessControl));
        }
    }
    public async Task SaveButtonClicked()
    {
        // Operator, production order, glue supplier and test time are required. The temperature
        // readings are optional.
        if (MWProcessControl.Operator?.ID == null || MWProcessControl.ProdOrder?.ID == null ||
            string.IsNullOrEmpty(MWProcessControl.GlueSupplier) || MWProcessControl.WhenTested == null)
        {
            await Utils.DisplayInfo("Fill all mandatory fields.");
            return;
        }

        // Both flags stay set for the whole server round trip.
        IsBusy = true;
        IsSavePending = true;
        OnPropertyChanged(nameof(IsSavePending));
        try
        {
            await LORBELIARestApi.CheckAccessibility();
            await LORBELIARestApi.TMMWProcessControlSave(MWProcessControl.Factory, MWProcessControl.WhenTested, MWProcessControl.Operator?.ID, MWProcessControl.ProdOrder?.ID,
                                                  MWProcessControl.GlueSupplier, MWProcessControl.TopTempBeforeGlue, MWProcessControl.TopTempAfterStirring,
                                                  MWProcessControl.TopTempBeforeLaminator, MWProcessControl.TopLaminatorPlatesTemp, MWProcessControl.BotTempBeforeGlue,
                                                  MWProcessControl.BotTempAfterStirring, MWProcessControl.BotTempBeforeLaminator, MWProcessControl.BotLaminatorPlatesTemp);
            IsSavePending = false;
            // After a successful save the operator, order and glue supplier stay selected. The
            // timestamp resets to now and all eight readings are cleared, so the next measurement
            // of the same run can be entered straight away.
            MWProcessControl.WhenTested = DateTime.Now;
            MWProcessControl.TopTempBeforeGlue = null;
            MWProcessControl.TopTempAfterStirring = null;
            MWProcessControl.TopTempBeforeLaminator = null;
            MWProcessControl.TopLaminatorPlatesTemp = null;
            MWProcessControl.BotTempBeforeGlue = null;
            MWProcessControl.BotTempAfterStirring = null;
            MWProcessControl.BotTempBeforeLaminator = null;
            MWProcessControl.BotLaminatorPlatesTemp = null;
            OnPropertyChanged(nameof(MWProcessControl));
        }
        catch (Exception exc)
        {
            // Shows the inner exception's message when there is one, otherwise the outer message.
            await Utils.DisplayError(exc.InnerException?.Message ?? exc.Message);
        }
        finally
        {
            // Both flags are reset on success and on failure. The pending flag is notified after
            // the try block.
            IsBusy = false;
            IsSavePending = false;
        }
        OnPropertyChanged(nameof(IsSavePending));
    }
    #endregion
}

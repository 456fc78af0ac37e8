/*
 * Backs a form that records protective foil consumption against a production order. LoadData first
 * fetches the user's factory, then loads production orders, operators, interior/exterior options
 * and foils for it; scanned or typed values are matched against those lists into FoilConsumption.
 * LoadProdOrder refetches production orders only when the filter text differs from the last one
 * used. SaveButtonClicked checks the mandatory fields, sends the record, then clears the per-entry
 * values while keeping factory and operator.
 */
using Lantano.LORBELIA.MAUI.Models;
using System.Collections.ObjectModel;

namespace Lantano.LORBELIA.MAUI.ViewModels;

public class TMProtectiveFoilConsumptionViewModel : BaseViewModel
{
    private string prodOrderFilter = "";

    public string ProdOrderFilter
    {
        get => prodOrderFilter;
        set
        {
            prodOrderFilter = value;
            OnPropertyChanged(nameof(ProdOrderFilter));
            OnPropertyChanged(nameof(ProdOrderFilterLabel));
        }
    }

    /// <summary>
    /// Starts null, so the first LoadProdOrder call always fetches, even with an empty filter,
    /// because "" differs from null.
    /// </summary>
    private string prodOrderFilterOld;

    public string ProdOrderFilterLabel
    {
        get
        {
            if (!string.IsNullOrEmpty(ProdOrderFilter))
                return $"(Filtered by '{ProdOrderFilter}')";
            return string.Empty;
        }
    }

    public TMProtectiveFoilConsumption FoilConsumption { get; set; } = new();

    public ObservableCollection<GuidRecord> ProdOrderList { get; set; }

    public ObservableCollection<GuidRecord> OperatorList { get; set; }

    public ObservableCollection<StringRecord> ExtIntList { get; set; }

    public ObservableCollection<GuidRecord> FoilList { get; set; }

    protected override async Task LoadData(bool initializing)
    {
        if (!initializing)
            await LORBELIARestApi.CheckAccessibility();

        // Factory must be set before the later lookups, which all use it.
        FoilConsumption.Factory = await LORBELIARestApi.TMFactoryGetByUserAndModule((int)TMModules.ProtectiveFoilConsumption);

        await LoadProdOrder(FoilConsumption.ProdOrder?.ID);

        OperatorList = await LORBELIARestApi.TMOperatorGetRecordsByFactoryAndModule(FoilConsumption.Factory, (int)TMModules.ProtectiveFoilConsumption);
        OnPropertyChanged(nameof(OperatorList));

        ExtIntList = await LORBELIARestApi.InteriorExteriorGetRecords();
        OnPropertyChanged(nameof(ExtIntList));

        FoilList = await LORBELIARestApi.TMProtectiveFoilGetRecordsByFactory(FoilConsumption.Factory);
        OnPropertyChanged(nameof(FoilList));

        OnPropertyChanged(nameof(FoilConsumption));
    }

    public async Task LoadProdOrder(Guid? id)
    {
        // Repeating the same filter, such as "A12" twice, skips the fetch and leaves ProdOrder and
        // the list untouched.
        if (prodOrderFilterOld != (ProdOrderFilter ?? ""))
        {
            prodOrderFilterOld = ProdOrderFilter ?? "";

            ProdOrderList = await LORBELIARestApi.TMProdOrderGetRecordsByFilterPFC(FoilConsumption.Factory, prodOrderFilter);
            OnPropertyChanged(nameof(ProdOrderList));

            // The previous selection survives only if its id is in the newly fetched list;
            // otherwise ProdOrder becomes null.
            FoilConsumption.ProdOrder = id == null ? null : ProdOrderList.FirstOrDefault(x => x.ID == id);
            OnPropertyChanged(nameof(FoilConsumption));
        }
    }

    public async Task SetScannedValues(string prodNo, string extInt, string foil, string batchNo)
    {
        if (string.IsNullOrEmpty(prodNo)) 
            FoilConsumption.ProdOrder = null;
        else
        { 
            ProdOrderFilter = prodNo;
            await LoadProdOrder(null);
            // Matches Name case-insensitively; no match leaves ProdOrder null. If the filter was
            // unchanged, no fetch happens and the match runs against the current list.
            FoilConsumption.ProdOrder = ProdOrderList.FirstOrDefault(x => x.Name.Equals(prodNo, StringComparison.OrdinalIgnoreCase));

            OnPropertyChanged(nameof(ProdOrderFilter));
        }

        // Interior/exterior is matched on ID, while foil below is matched on Name.
        FoilConsumption.ExtInt = string.IsNullOrEmpty(extInt) ? null : ExtIntList.FirstOrDefault(x => x.ID.Equals(extInt, StringComparison.OrdinalIgnoreCase));

        FoilConsumption.Foil = string.IsNullOrEmpty(foil) ? null : FoilList.FirstOrDefault(x => x.Name.Equals(foil, StringComparison.OrdinalIgnoreCase));

        FoilConsumption.BatchNo = batchNo;

        OnPropertyChanged(nameof(FoilConsumption));
    }

    public async Task SetSingleScannedValue(ScanMethod type, string value)
    {
        // An empty scan returns here, so it never clears a field.
        if (string.IsNullOrEmpty(value))
            return;

        if (type == ScanMethod.ProdOrder)
        {
            if (string.IsNullOrEmpty(value))
                FoilConsumption.ProdOrder = null;
            else
            { 
                ProdOrderFilter = value;
                await LoadProdOrder(null);
                FoilConsumption.ProdOrder = ProdOrderList.FirstOrDefault(x => x.Name.Equals(value, StringComparison.OrdinalIgnoreCase));

                OnPropertyChanged(nameof(ProdOrderFilter));
            }
        }
        else if (type == ScanMethod.ExtInt)
            FoilConsumption.ExtInt = string.IsNullOrEmpty(value) ? null : ExtIntList.FirstOrDefault(x => x.ID.Equals(value, StringComparison.OrdinalIgnoreCase));
        else if (type == ScanMethod.Foil)
            FoilConsumption.Foil = string.IsNullOrEmpty(value) ? null : FoilList.FirstOrDefault(x => x.Name.Equals(value, StringComparison.OrdinalIgnoreCase));
        else if (type == ScanMethod.BatchNo)
            FoilConsumption.BatchNo = value;

        OnPropertyChanged(nameof(FoilConsumption));
    }

    public bool IsSavePending { get; set; } = false;

    public async Task SaveButtonClicked()
    {
        // Factory and Description are not checked; Description may stay empty.
        if (FoilConsumption.ProdOrder?.ID == null || FoilConsumption.Operator?.ID == null || FoilConsumption.ExtInt?.ID == null || FoilConsumption.Foil?.ID == null || string.IsNullOrEmpty(FoilConsumption.BatchNo))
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

            // The null checks above make these dereferences of Operator, ProdOrder, ExtInt and
            // Foil succeed.
            await LORBELIARestApi.TMProtectiveFoilConsumptionSave(FoilConsumption.Factory, FoilConsumption.Operator.ID, FoilConsumption.ProdOrder.ID, FoilConsumption.ExtInt.ID, FoilConsumption.Foil.ID, FoilConsumption.BatchNo, FoilConsumption.Description);

            IsSavePending = false;

            // Operator and Factory are kept, so consecutive entries by the same operator need not
            // reselect them.
            FoilConsumption.ProdOrder = null;
            FoilConsumption.ExtInt = null;
            FoilConsumption.Foil = null;
            FoilConsumption.BatchNo = null;
            FoilConsumption.Description = null;

            ProdOrderFilter = "";
            // ProdOrder was just cleared, so this passes null and refetches the unfiltered list
            // unless the filter was already empty.
            await LoadProdOrder(FoilConsumption.ProdOrder?.ID);
        }
        catch (Exception ex)
        {

            // Prefers the inner exception's message; entered values stay in place so the user can
            // retry.
            await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
        }
        finally
        {
            IsBusy = false;
            IsSavePending = false;
        }

        // Runs after both success and failure because the catch does not rethrow, so the UI sees
        // IsSavePending cleared.
        OnPropertyChanged(nameof(IsSavePending));
    }
}

/*
 * Drives a form that records wool consumption for a production order and saves each entry straight
 * to the server through LORBELIARestApi. LoadData fetches the user's factory for the module, then
 * the production orders, operators and wool types of that factory. LoadProdOrder refetches orders
 * only when the filter text changed. After a successful save, only the pallet number and unused
 * quantity are cleared, so the other fields stay filled for the next pallet.
 */
namespace Lantano.LORBELIA.MAUI.ViewModels;

public class TMWoolConsumptionViewModel : BaseViewModel
{
    /// <summary>
    /// Starts null, so the first LoadProdOrder call always fetches.
    /// </summary>
    private string prodOrderFilterOld;

    public TMWoolConsumption WoolConsumption { get; } = new TMWoolConsumption();
    /// <summary>
    /// A plain auto-property, so its changes are raised by hand around the save.
    /// </summary>
    public bool IsSavePending { get; set; }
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
    /// A filter of "W1" gives "(Filtered by 'W1')", and an empty or null filter gives an empty
    /// string.
    /// </summary>
    public string ProdOrderFilterLabel
    {
        get
        {
            if (!string.IsNullOrEmpty(ProdOrderFilter))
            {
                return $"(Filtered by '{ProdOrderFilter}')";
            }
            else
            {
                return string.Empty;
            }
        }
    }
    public ObservableCollection<GuidRecord> ProdOrderList { get; set; }
    public ObservableCollection<GuidRecord> OperatorList { get; set; }
    public ObservableCollection<StringRecord> WoolList { get; set; }
    private string prodOrderFilter="";

    protected override async Task LoadData(bool initializing)
    {
        if (!initializing)
        {
            await LORBELIARestApi.CheckAccessibility();
        }
        WoolConsumption.Factory = await LORBELIARestApi.TMFactoryGetByUserAndModule((int)TMModules.WoolConsumption);
        
        await LoadProdOrder(WoolConsumption.ProdOrder?.ID);
        
        // The operator and wool lists are replaced without re-selecting the earlier choice by ID.
        OperatorList = await LORBELIARestApi.TMOperatorGetRecordsByFactoryAndModule(WoolConsumption.Factory, (int)TMModules.WoolConsumption);
		OnPropertyChanged(nameof(OperatorList));

        WoolList = await LORBELIARestApi.TMMaterialWoolTypeGetRecordsByFactory(WoolConsumption.Factory);
        OnPropertyChanged(nameof(WoolList));

        OnPropertyChanged(nameof(WoolConsumption));
    }
    
    public async Task LoadProdOrder(Guid? id)
    {
        // A null filter counts as empty. If the filter is unchanged, the list and the selection
        // stay as they are.
        if (prodOrderFilterOld != (ProdOrderFilter ?? ""))
        {
            prodOrderFilterOld = ProdOrderFilter ?? "";
            ProdOrderList = await LORBELIARestApi.TMProdOrderGetRecordsByFilterWOC(WoolConsumption.Factory, prodOrderFilter);
            OnPropertyChanged(nameof(ProdOrderList));
            WoolConsumption.ProdOrder = id == null ? null : ProdOrderList.FirstOrDefault(x => x.ID == id);
            OnPropertyChanged(nameof(WoolConsumption));
        }
    }
    public async Task SaveButtonClicked()
    {
        // Production order, operator, wool and a non-empty batch number are mandatory. The pallet
        // number and quantities are not checked.
        if (WoolConsumption.ProdOrder?.ID == null || WoolConsumption.Operator?.ID == null || WoolConsumption.Wool?.ID == null || string.IsNullOrEmpty(WoolConsumption.BatchNo))
        {
            await Utils.DisplayInfo("Fill all mandatory fields.");
        }
        else 
        {
            IsBusy = true;
            IsSavePending = true;
            OnPropertyChanged(nameof(IsSavePending));

            try
            {
                // Checked before every save, even though LoadData skips it on the first load.
                await LORBELIARestApi.CheckAccessibility();

                await LORBELIARestApi.TMWoolConsumptionSave(WoolConsumption.Factory, WoolConsumption.ProdOrder.ID, WoolConsumption.Operator.ID, 
                                                        WoolConsumption.Wool.ID, WoolConsumption.BatchNo, WoolConsumption.PalletNo, 
                                                        WoolConsumption.UsedQuantity, 
                                                        WoolConsumption.NotUsedQuantity, 
                                                        WoolConsumption.WhenReceived);

                IsSavePending = false;
                // For example, pallet "P7" becomes " (Last Pallet No. P7)", and no pallet gives an
                // empty string.
                WoolConsumption.LastPalletNo = !string.IsNullOrEmpty(WoolConsumption.PalletNo) ? $" (Last Pallet No. {WoolConsumption.PalletNo})" : "";
                WoolConsumption.PalletNo = null;
                WoolConsumption.NotUsedQuantity = null;
                OnPropertyChanged(nameof(WoolConsumption));
            }
            catch (Exception ex)
            {
                // On failure the fields are left as entered, so the same entry can be saved again.
                await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
            }
            finally
            {
                IsBusy = false;
                IsSavePending = false;
            }

            // Raised after the finally block has reset the flag, since the property has no
            // notifying setter.
            OnPropertyChanged(nameof(IsSavePending));
        }
    }
}

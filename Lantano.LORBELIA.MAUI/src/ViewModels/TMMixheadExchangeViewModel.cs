/*
 * Backs a form for logging a mixhead exchange. LoadData resolves the user's factory for the
 * chemistry module and loads the operator, mixhead and material lists for that factory.
 * LoadMaterial fetches the tanks that match the chosen material. SaveButtonClicked validates the
 * form and saves the exchange, after which material, tanks and slurry are cleared while operator
 * and mixhead stay selected.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Lantano.LORBELIA.MAUI.Models;
using System.Collections.ObjectModel;

namespace Lantano.LORBELIA.MAUI.ViewModels;

public class TMMixheadExchangeViewModel : BaseViewModel
{
    public TMMixheadExchange MixheadExchange { get; } = new TMMixheadExchange();
    public bool IsSavePending { get; set; } = false;
    public ObservableCollection<GuidRecord> OperatorList { get; set; }
    public ObservableCollection<GuidRecord> MixheadList { get; set; }
    public ObservableCollection<GuidRecord> MaterialList { get; set; }
    public ObservableCollection<GuidRecord> TankList { get; set; }
    #region Method(s)
    protected override async Task LoadData(bool initializing)
    {
        // The accessibility check is skipped during initialization and runs first on later
        // reloads.
        if (!initializing) await LORBELIARestApi.CheckAccessibility();
        // The factory is set before the lists because each list query is scoped by it.
        MixheadExchange.Factory = await LORBELIARestApi.TMFactoryGetByUserAndModule((int)TMModules.Chemistry);
        OperatorList = await LORBELIARestApi.TMOperatorGetRecordsByFactoryAndModule(MixheadExchange.Factory, (int)TMModules.Chemistry);
        OnPropertyChanged(nameof(OperatorList));
        MixheadList = await LORBELIARestApi.TMMixheadTypeGetRecordsByFactory(MixheadExchange.Factory);
        OnPropertyChanged(nameof(MixheadList));
        MaterialList = await LORBELIARestApi.TMChemMaterialGetRecordsByFactory(MixheadExchange.Factory);
        OnPropertyChanged(nameof(MaterialList));
        OnPropertyChanged(nameof(MixheadExchange));
    }
    public async Task LoadMaterial()
    {
        // A null material ID is still passed on when no material is selected. The tank list is
        // replaced with whatever the server returns for that.
        TankList = await LORBELIARestApi.TMTankTypeGetRecordsByFactoryAndChemMaterial(MixheadExchange.Factory, MixheadExchange.Material?.ID);
        OnPropertyChanged(nameof(TankList));
    }
    public async Task SaveButtonClicked()
    {
        // Operator and mixhead are always required. A material is required only when Switch is
        // set.
        if (MixheadExchange.Operator?.ID == null || MixheadExchange.Mixhead?.ID == null ||
            (MixheadExchange.Switch && MixheadExchange.Material?.ID == null))
        {
            await Utils.DisplayInfo("Fill all mandatory fields.");
            return;
        }

        // The pending flag is notified at once, then reset in finally and notified again after the
        // try block.
        IsBusy = true;
        IsSavePending = true;
        OnPropertyChanged(nameof(IsSavePending));
        try
        {
            await LORBELIARestApi.CheckAccessibility();
            await LORBELIARestApi.TMMixheadExchangeSave(MixheadExchange.Factory, MixheadExchange.Operator?.ID, MixheadExchange.Mixhead?.ID,
                                                  MixheadExchange.Material?.ID, MixheadExchange.TankOff?.ID, MixheadExchange.TankOn?.ID, 
                                                  MixheadExchange.Slurry);
            IsSavePending = false;
            // Operator and mixhead are kept for the next entry. Only the material-related fields
            // and the slurry flag are reset.
            MixheadExchange.Material = null;
            MixheadExchange.TankOff = null;
            MixheadExchange.TankOn = null;
            MixheadExchange.Slurry = false;
            OnPropertyChanged(nameof(MixheadExchange));
        }
        catch (Exception exc)
        {
            // Prefers the inner exception's message over the outer one.
            await Utils.DisplayError(exc.InnerException?.Message ?? exc.Message);
        }
        finally
        {
            // This runs whether the save succeeded or failed, so the form is never left busy.
            IsBusy = false;
            IsSavePending = false;
        }
        OnPropertyChanged(nameof(IsSavePending));
    }
    #endregion
}

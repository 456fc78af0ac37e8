/*
 * Drives a transfer of other material between stock locations. LoadData fills the materials and
 * the destination list, while the source list is built per scan. A scanner message that arrives
 * while the page is shown is matched to a material and its packagings are fetched.
 * MaterialPackagingChanged then parses quantity, batch and serial number from the kept raw code
 * and awaits MaterialPropertiesChanged, which asks the server for the locations holding that
 * material with that batch and serial number. SendToProcessing needs a material and both
 * locations, builds an "OMT" ScanBarCode with this instance's batch ID and the note, records it
 * locally and globally, clears the form and sends it.
 */
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Lantano.PELREVO.Mobile.Code;
using Lantano.PELREVO.Mobile.Messages;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Resources;
using Lantano.PELREVO.Mobile.Services;

namespace Lantano.PELREVO.Mobile.ViewModels;

/// <summary>
/// Other material moves between stock locations: a scanned code is matched to a material, the
/// chosen packaging reads quantity, batch and serial number from it, the locations that hold
/// that material are offered to take it from, and Send hands the transfer to the server as an
/// "OMT" scan.
/// </summary>
public partial class OtherMaterialTransferViewModel : BaseViewModel, IRecipient<DataWedgeMessage>, IRecipient<PackageStatusMessage>
{
    /// <summary>
    /// Scanner profile, enabled only between Appearing and Disappearing.
    /// </summary>
    private readonly IDataWedgeService dataWedgeService;
    /// <summary>
    /// Tags every code this instance sends; OKCodesCountGet counts by it.
    /// </summary>
    private Guid batchID;
    /// <summary>
    /// Filled by LoadData; matching takes the first material whose phrase fits, so order decides
    /// overlaps.
    /// </summary>
    private ObservableCollection<Material> materialList = new();
    /// <summary>
    /// Raw text of the last matched scan, re-parsed on packaging changes and sent as the code.
    /// </summary>
    private string materialCode;

    public ObservableCollection<ScanBarCode> ScannedCodes { get; set; } = new();

    public int OKCodesCount { get; set; }

    public ObservableCollection<MaterialPackaging> MaterialPackagingList { get; set; } = new();

    /// <summary>
    /// Per scan, only locations that hold the matched material with the parsed batch and serial
    /// number; emptied by Clear.
    /// </summary>
    public ObservableCollection<StockLocation> StockFromLocationList { get; set; } = new();

    /// <summary>
    /// Loaded by LoadData and not tied to the scanned material.
    /// </summary>
    public ObservableCollection<StockLocation> StockToLocationList { get; set; } = new();

    [ObservableProperty]
    public partial Material Material { get; set; }

    [ObservableProperty]
    public partial MaterialPackaging MaterialPackaging { get; set; }

    [ObservableProperty]
    public partial StockLocation LocationFrom { get; set; }

    [ObservableProperty]
    public partial StockLocation LocationTo { get; set; }

    [ObservableProperty]
    public partial double? Quantity { get; set; }

    [ObservableProperty]
    public partial string Batch { get; set; }

    [ObservableProperty]
    public partial string SerialNo { get; set; }

    /// <summary>
    /// Free text sent with the transfer and reset by Clear.
    /// </summary>
    [ObservableProperty]
    public partial string Note { get; set; }

    public string InfoMessage => AppRes.OtherMaterialScanMaterialInfoLabel;

    public OtherMaterialTransferViewModel(IDataWedgeService dataWedgeService)
    {
        this.dataWedgeService = dataWedgeService;
        this.dataWedgeService.DisableProfile();
        batchID = Guid.NewGuid();
    }

    protected override async Task LoadData(bool initializing)
    {
        if (!initializing)
            await RestApi.CheckAccessibility();
        materialList = await RestApi.MaterialGetList(true);
        // The list is replaced, so its change is raised by hand; the source list is not loaded
        // here.
        StockToLocationList = await RestApi.StockLocationGetList();
        OnPropertyChanged(nameof(StockToLocationList));
    }

    /// <summary>
    /// The scanned code belongs to the first material whose validation phrase it matches.
    /// </summary>
    public async void Receive(DataWedgeMessage message)
    {
        try
        {
            // A null or invalid phrase makes Regex.IsMatch throw; the catch below shows the
            // message.
            var material = materialList.FirstOrDefault(x => Regex.IsMatch(message.Value, x.ValidationPhrase));
            if (material == null)
            {
                await Global.ShowMessage(string.Format(AppRes.ScanStatusError_MBV, message.Value));
                await Global.ErrorBeep();
                return;
            }
            materialCode = message.Value;
            Material = material;
            MaterialPackagingList.Clear();
            MaterialPackagingList.AddRange(await RestApi.MaterialPackagingGetListByMaterial(material.ID));
            // Awaited so the source locations are loaded before the handler ends; failures of that
            // query are reported inside MaterialPropertiesChanged.
            await MaterialPackagingChanged();
        }
        catch (Exception ex)
        {
            await Utils.DisplayError(ex.Message);
        }
    }

    public async void Receive(PackageStatusMessage message)
    {
        try
        {
            // Re-reads this batch's accepted "OMT" count from the server on each status message.
            OKCodesCount = await RestApi.OKCodesCountGet("OMT", batchID);
            OnPropertyChanged(nameof(OKCodesCount));
        }
        catch (Exception ex)
        {
            await Utils.DisplayError(ex.Message);
        }
    }

    /// <summary>
    /// The chosen packaging reads quantity, batch and serial number from the scanned code.
    /// </summary>
    public async Task MaterialPackagingChanged()
    {
        Quantity = MaterialPackaging?.CodeQuantity(materialCode);
        Batch = MaterialPackaging?.CodeBatch(materialCode);
        SerialNo = MaterialPackaging?.CodeSerialNo(materialCode);
        // Runs after the three fields are set, because the location query reads Batch and
        // SerialNo.
        await MaterialPropertiesChanged();
    }

    /// <summary>
    /// The locations to take from are those holding the material with this batch and serial number.
    /// </summary>
    public async Task MaterialPropertiesChanged()
    {
        try
        {
            // Cleared first, so with no material or a failed query the source list stays empty.
            StockFromLocationList.Clear();
            if (Material != null)
                StockFromLocationList.AddRange(await RestApi.MaterialGetLocationListWithBalance(Material.ID, Batch, SerialNo));
        }
        catch (Exception ex)
        {
            // Prefers the inner exception's message when there is one.
            await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
        }
    }

    [RelayCommand]
    private void Appearing()
    {
        try
        {
            WeakReferenceMessenger.Default.Register<DataWedgeMessage>(this);
            WeakReferenceMessenger.Default.Register<PackageStatusMessage>(this);
            dataWedgeService.EnableProfile();
        }
        catch (Exception)
        {
        }
    }

    [RelayCommand]
    private void Disappearing()
    {
        try
        {
            dataWedgeService.DisableProfile();
            WeakReferenceMessenger.Default.Unregister<DataWedgeMessage>(this);
            WeakReferenceMessenger.Default.Unregister<PackageStatusMessage>(this);
        }
        catch (Exception)
        {
        }
    }

    [RelayCommand]
    private void Restore()
    {
        ScannedCodes.Clear();
        // Filters by type only, so "OMT" codes of other batch IDs are restored too.
        foreach (var code in Global.ScannedCodes.Where(x => x.Type == "OMT"))
            ScannedCodes.Add(code);
        OnPropertyChanged(nameof(ScannedCodes));
    }

    [RelayCommand]
    private void Clear()
    {
        materialCode = null;
        Material = null;
        MaterialPackagingList.Clear();
        MaterialPackaging = null;
        // The source list is emptied along with the material it was derived from.
        StockFromLocationList.Clear();
        LocationFrom = null;
        LocationTo = null;
        Quantity = null;
        Batch = null;
        SerialNo = null;
        Note = null;
    }

    [RelayCommand]
    private async Task SendToProcessing()
    {
        // Quantity, batch, serial number and note are optional; the material and both locations
        // are not.
        if (Material == null || LocationFrom == null || LocationTo == null)
        {
            await Global.ShowMessage(InfoMessage);
            await Global.ErrorBeep();
            return;
        }

        var code = new ScanBarCode(batchID, "OMT", materialCode)
        {
            MaterialID = Material.ID,
            Material = Material.Name,
            Weight = Quantity,
            Microbatch = Batch,
            SerialNo = SerialNo,
            Note = Note,
            LocationFrom = LocationFrom.Name,
            LocationTo = LocationTo.Name
        };
        ScannedCodes.Insert(0, code);
        Global.ScannedCodes.Insert(0, code);
        OnPropertyChanged(nameof(ScannedCodes));
        // Cleared before the send is awaited; the code object already carries its values.
        Clear();
        await code.SendForProcessing();
    }
}

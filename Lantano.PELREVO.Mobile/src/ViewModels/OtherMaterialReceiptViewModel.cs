/*
 * Drives the receipt of other material into stock. LoadData fills the material and stock location
 * lists. Each scanner message that arrives while the page is shown is matched to a material at
 * once. The matched material's packagings are fetched, and the selected packaging parses quantity,
 * batch and serial number from the kept raw code. SendToProcessing requires a material and a
 * destination location, builds an "OMR" ScanBarCode carrying this instance's batch ID, records it
 * locally and globally, clears the form and sends it. Package status messages refresh the server's
 * OK count for the batch.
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
/// Other material is received into stock: a scanned code is matched to a material, the chosen
/// packaging reads quantity, batch and serial number from it, and Send hands the receipt to the
/// chosen stock location to the server as an "OMR" scan.
/// </summary>
public partial class OtherMaterialReceiptViewModel : BaseViewModel, IRecipient<DataWedgeMessage>, IRecipient<PackageStatusMessage>
{
    /// <summary>
    /// Off from construction, switched on in Appearing and off again in Disappearing.
    /// </summary>
    private readonly IDataWedgeService dataWedgeService;
    /// <summary>
    /// Tags every code sent from this instance and is the key OKCodesCountGet counts by.
    /// </summary>
    private Guid batchID;
    /// <summary>
    /// Empty until LoadData completes; the first material whose phrase matches wins, so list order
    /// decides overlaps.
    /// </summary>
    private ObservableCollection<Material> materialList = new();
    /// <summary>
    /// Raw scanned text that MaterialPackagingChanged parses and SendToProcessing sends.
    /// </summary>
    private string materialCode;

    public ObservableCollection<ScanBarCode> ScannedCodes { get; set; } = new();

    public int OKCodesCount { get; set; }

    public ObservableCollection<MaterialPackaging> MaterialPackagingList { get; set; } = new();

    public ObservableCollection<StockLocation> StockLocationList { get; set; } = new();

    [ObservableProperty]
    public partial Material Material { get; set; }

    [ObservableProperty]
    public partial MaterialPackaging MaterialPackaging { get; set; }

    [ObservableProperty]
    public partial StockLocation Location { get; set; }

    [ObservableProperty]
    public partial double? Quantity { get; set; }

    [ObservableProperty]
    public partial string Batch { get; set; }

    [ObservableProperty]
    public partial string SerialNo { get; set; }

    /// <summary>
    /// Fixed prompt, also shown as the error when SendToProcessing finds the form incomplete.
    /// </summary>
    public string InfoMessage => AppRes.OtherMaterialScanMaterialInfoLabel;

    public OtherMaterialReceiptViewModel(IDataWedgeService dataWedgeService)
    {
        this.dataWedgeService = dataWedgeService;
        this.dataWedgeService.DisableProfile();
        batchID = Guid.NewGuid();
    }

    protected override async Task LoadData(bool initializing)
    {
        // The initializing load skips the accessibility check; reloads run it.
        if (!initializing)
            await RestApi.CheckAccessibility();
        materialList = await RestApi.MaterialGetList(true);
        // Replaces the list instance, hence the explicit change notification.
        StockLocationList = await RestApi.StockLocationGetList();
        OnPropertyChanged(nameof(StockLocationList));
    }

    /// <summary>
    /// The scanned code belongs to the first material whose validation phrase it matches.
    /// </summary>
    public async void Receive(DataWedgeMessage message)
    {
        try
        {
            // Any scan is tried at once; a null or invalid phrase makes Regex.IsMatch throw, which
            // the catch reports.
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
            // Packagings are fetched afresh for each matched scan, replacing those of the previous
            // material.
            MaterialPackagingList.AddRange(await RestApi.MaterialPackagingGetListByMaterial(material.ID));
            // With no packaging selected, the three parsed fields are reset to null.
            MaterialPackagingChanged();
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
            // Counts this instance's accepted "OMR" codes on the server each time a package status
            // arrives.
            OKCodesCount = await RestApi.OKCodesCountGet("OMR", batchID);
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
    public void MaterialPackagingChanged()
    {
        Quantity = MaterialPackaging?.CodeQuantity(materialCode);
        Batch = MaterialPackaging?.CodeBatch(materialCode);
        SerialNo = MaterialPackaging?.CodeSerialNo(materialCode);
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
        // Filters the global list by type only, so "OMR" codes from other batch IDs are included.
        ScannedCodes.Clear();
        foreach (var code in Global.ScannedCodes.Where(x => x.Type == "OMR"))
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
        Location = null;
        Quantity = null;
        Batch = null;
        SerialNo = null;
    }

    [RelayCommand]
    private async Task SendToProcessing()
    {
        // Only the material and the destination are required; quantity, batch and serial number
        // may be null.
        if (Material == null || Location == null)
        {
            await Global.ShowMessage(InfoMessage);
            await Global.ErrorBeep();
            return;
        }

        // The location becomes LocationTo, the receiving side; no source location is set.
        var code = new ScanBarCode(batchID, "OMR", materialCode)
        {
            MaterialID = Material.ID,
            Material = Material.Name,
            Weight = Quantity,
            Microbatch = Batch,
            SerialNo = SerialNo,
            LocationTo = Location.Name
        };
        ScannedCodes.Insert(0, code);
        Global.ScannedCodes.Insert(0, code);
        OnPropertyChanged(nameof(ScannedCodes));
        // Clearing happens before the awaited send, which works from the code object already
        // built.
        Clear();
        await code.SendForProcessing();
    }
}

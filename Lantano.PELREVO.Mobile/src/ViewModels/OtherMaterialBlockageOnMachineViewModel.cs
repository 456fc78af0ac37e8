/*
 * Records material blocked on a machine. Each load fetches the material list, a refresh included.
 * The first scan looks up the machine; each later scan is matched against that list, which picks
 * the material and loads all of its packagings. MaterialPackagingChanged then reads quantity,
 * batch and serial number from the scanned code with the selected packaging. SendToProcessing
 * sends an "OMB" code tagged with this instance's batchID. It then clears the material but keeps
 * the machine. Package-status messages reload OKCodesCount for that type and batch.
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
/// Other material is blocked on a machine: the first scan is the machine, later scans are matched
/// to a material, the chosen packaging reads quantity, batch and serial number from the code, and
/// Send hands the blockage to the server as an "OMB" scan.
/// </summary>
public partial class OtherMaterialBlockageOnMachineViewModel : BaseViewModel, IRecipient<DataWedgeMessage>, IRecipient<PackageStatusMessage>
{
    private readonly IDataWedgeService dataWedgeService;
    private Guid batchID;
    /// <summary>
    /// Replaced on each load and only read by scans; the view does not bind to it.
    /// </summary>
    private ObservableCollection<Material> materialList = new();
    /// <summary>
    /// Raw text of the last matched scan, kept so that choosing another packaging can read the same
    /// code again.
    /// </summary>
    private string materialCode;
    private string machineCode;

    public ObservableCollection<ScanBarCode> ScannedCodes { get; set; } = new();

    public int OKCodesCount { get; set; }

    public ObservableCollection<MaterialPackaging> MaterialPackagingList { get; set; } = new();

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(InfoMessage))]
    public partial Machine Machine { get; set; }

    [ObservableProperty]
    public partial Material Material { get; set; }

    [ObservableProperty]
    public partial MaterialPackaging MaterialPackaging { get; set; }

    [ObservableProperty]
    public partial double? Quantity { get; set; }

    [ObservableProperty]
    public partial string Batch { get; set; }

    [ObservableProperty]
    public partial string SerialNo { get; set; }

    [ObservableProperty]
    public partial string Note { get; set; }

    public string InfoMessage => Machine == null ? AppRes.ScanMachineInfoLabel : AppRes.OtherMaterialScanMaterialInfoLabel;

    public OtherMaterialBlockageOnMachineViewModel(IDataWedgeService dataWedgeService)
    {
        this.dataWedgeService = dataWedgeService;
        this.dataWedgeService.DisableProfile();
        batchID = Guid.NewGuid();
    }

    protected override async Task LoadData(bool initializing)
    {
        if (!initializing)
            await RestApi.CheckAccessibility();
        // Fetched again on refresh as well, not only on the first load.
        materialList = await RestApi.MaterialGetList(true);
    }

    /// <summary>
    /// The first scan is the machine; a later code belongs to the first material whose validation
    /// phrase it matches.
    /// </summary>
    public async void Receive(DataWedgeMessage message)
    {
        try
        {
            if (Machine == null)
            {
                var machine = await RestApi.MachineGetByFilterAndBarcode("ABMR", message.Value);
                if (machine == null)
                {
                    await Global.ShowMessage(string.Format(AppRes.MachineWithCodeNotFound, message.Value));
                    await Global.ErrorBeep();
                    return;
                }
                machineCode = message.Value;
                Machine = machine;
                // Returns so that the machine scan is not also tested as a material code.
                return;
            }
            // The first match wins, so list order decides when validation phrases overlap.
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
            // The list is replaced, but MaterialPackaging is not set here, so the next call reads
            // with whatever packaging is still selected.
            MaterialPackagingList.AddRange(await RestApi.MaterialPackagingGetListByMaterial(material.ID));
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
            // Counts only "OMB" codes of this batch.
            OKCodesCount = await RestApi.OKCodesCountGet("OMB", batchID);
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
        // A null packaging yields null values; Note is not read from the code.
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
        ScannedCodes.Clear();
        // Picks up "OMB" codes from any batch in the global list.
        foreach (var code in Global.ScannedCodes.Where(x => x.Type == "OMB"))
            ScannedCodes.Add(code);
        OnPropertyChanged(nameof(ScannedCodes));
    }

    [RelayCommand]
    private void Clear()
    {
        // Machine and machineCode are kept, so the next scan is read as a material code.
        materialCode = null;
        Material = null;
        MaterialPackagingList.Clear();
        MaterialPackaging = null;
        Quantity = null;
        Batch = null;
        SerialNo = null;
        Note = null;
    }

    [RelayCommand]
    private async Task SendToProcessing()
    {
        // Material is only set after a machine was accepted, and Clear keeps the machine, so this
        // check also makes Machine.ID below safe to read.
        if (Material == null)
        {
            await Global.ShowMessage(InfoMessage);
            await Global.ErrorBeep();
            return;
        }

        var code = new ScanBarCode(batchID, "OMB", materialCode, machineCode)
        {
            MachineID = Machine.ID,
            MaterialID = Material.ID,
            Material = Material.Name,
            Weight = Quantity,
            Microbatch = Batch,
            SerialNo = SerialNo,
            Note = Note
        };
        ScannedCodes.Insert(0, code);
        Global.ScannedCodes.Insert(0, code);
        OnPropertyChanged(nameof(ScannedCodes));
        // Cleared before sending; a failure in the send is not caught here.
        Clear();
        await code.SendForProcessing();
    }
}

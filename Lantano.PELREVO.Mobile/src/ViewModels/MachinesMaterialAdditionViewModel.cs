/*
 * Records material added to a machine. The first scan looks up the machine by barcode. The machine
 * is accepted only if a product is planned on it at the current time and that product's bill of
 * materials is not empty. Later scans are package codes: with no material chosen, a code picks the
 * first bill-of-materials entry it matches and loads that entry's default packaging. The packaging
 * then reads quantity, batch, serial number and note from the code. IsProcessingEnabled gates
 * sending. SendToProcessing sends an "MMA" code and keeps machine and material, so the next
 * package of the same material can follow.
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
/// Material is added to a machine: the first scan is the machine, whose planned product gives the
/// materials to choose from; then the chosen material's package code is scanned (a code scanned
/// first chooses the material it fits), its quantity, batch and serial number are read from it,
/// and Send hands the addition to the server as an "MMA" scan.
/// </summary>
public partial class MachinesMaterialAdditionViewModel : BaseViewModel, IRecipient<DataWedgeMessage>
{
    private readonly IDataWedgeService dataWedgeService;
    private Guid batchID;
    /// <summary>
    /// Raw text of the accepted machine scan, sent with each code; set together with Machine.
    /// </summary>
    private string machineCode;

    /// <summary>
    /// The planned product's bill of materials, filled on the machine scan and emptied by Clear.
    /// </summary>
    public ObservableCollection<Material> MaterialList { get; set; } = new();

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(InfoMessage), nameof(IsProcessingEnabled))]
    public partial Machine Machine { get; set; }

    [ObservableProperty]
    public partial Product Product { get; set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(InfoMessage), nameof(IsProcessingEnabled))]
    public partial Material Material { get; set; }

    /// <summary>
    /// Supplies the readers that take values from the package code; when it is null those values
    /// stay null and Quantity blocks sending.
    /// </summary>
    [ObservableProperty]
    public partial MaterialPackaging MaterialPackaging { get; set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsProcessingEnabled))]
    public partial string MaterialCode { get; set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsProcessingEnabled))]
    public partial double? Quantity { get; set; }

    [ObservableProperty]
    public partial string Batch { get; set; }

    [ObservableProperty]
    public partial string SerialNo { get; set; }

    [ObservableProperty]
    public partial string Note { get; set; }

    /// <summary>
    /// Whether what is left of the material used before must be entered.
    /// </summary>
    [ObservableProperty]
    public partial bool IsPreviouslyUsedMaterialBalanceVisible { get; set; }

    /// <summary>
    /// Sent as Volume; only required when IsPreviouslyUsedMaterialBalanceVisible is true.
    /// </summary>
    [ObservableProperty]
    public partial double? PreviouslyUsedMaterialBalance { get; set; }

    /// <summary>
    /// True while a sent addition is being processed.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsProcessingEnabled))]
    public partial bool IsProcessing { get; set; }

    /// <summary>
    /// Quantity &gt; 0 is false for null, so a Quantity of null or 0 disables sending.
    /// PreviouslyUsedMaterialBalance does not notify this property, which is why InfoChanged
    /// exists.
    /// </summary>
    public bool IsProcessingEnabled => !IsProcessing && Machine != null && Material != null && !string.IsNullOrEmpty(MaterialCode) && Quantity > 0
                                       && (!IsPreviouslyUsedMaterialBalanceVisible || PreviouslyUsedMaterialBalance != null);

    public string InfoMessage
    {
        get
        {
            // Checks follow the order of the steps: machine, then material, then its code.
            if (Machine == null)
                return AppRes.ScanMachineInfoLabel;
            if (Material == null)
                return AppRes.RuggliChooseMaterialInfoLabel;
            return string.Format(AppRes.MachinesScanMaterialInfoLabel, Material.Name);
        }
    }

    public MachinesMaterialAdditionViewModel(IDataWedgeService dataWedgeService)
    {
        this.dataWedgeService = dataWedgeService;
        this.dataWedgeService.DisableProfile();
        batchID = Guid.NewGuid();
    }

    protected override async Task LoadData(bool initializing)
    {
        if (!initializing)
            await RestApi.CheckAccessibility();
    }

    public async void Receive(DataWedgeMessage message)
    {
        try
        {
            if (Machine == null)
                await ScanMachineCode(message.Value);
            else
                await ScanMaterialCode(message.Value);
        }
        catch (Exception ex)
        {
            await Utils.DisplayError(ex.Message);
        }
    }

    private async Task ScanMachineCode(string rawCode)
    {
        var machine = await RestApi.MachineGetByFilterAndBarcode("ABMR", rawCode);
        if (machine == null)
        {
            await Global.ShowMessage(string.Format(AppRes.MachineWithCodeNotFound, rawCode));
            await Global.ErrorBeep();
            return;
        }
        // The plan is looked up for the machine at Global's current time.
        var product = await RestApi.ProductGetFromPlanByMachineAndTime(machine.ID, Global.GetCurrentDateTime());
        if (product == null)
        {
            await Global.ShowMessage(AppRes.MachinesNoPlanFound);
            await Global.ErrorBeep();
            return;
        }
        var materials = await RestApi.ProductBOMGetList(product.ID);
        // A product with an empty bill of materials is refused, because no material could be
        // picked from it.
        if (materials.Count == 0)
        {
            await Global.ShowMessage(string.Format(AppRes.ProductBOMEmpty, product.Name));
            await Global.ErrorBeep();
            return;
        }

        // Machine is set last because Receive routes on it, and its notification updates
        // InfoMessage and IsProcessingEnabled after the list and product are in place.
        machineCode = rawCode;
        Product = product;
        MaterialList.Clear();
        MaterialList.AddRange(materials);
        Machine = machine;
    }

    private async Task ScanMaterialCode(string rawCode)
    {
        if (Material == null)
        {
            // A label scanned before a material is chosen chooses the material of the bill of
            // materials whose validation phrase it fits.
            var material = MaterialList.FirstOrDefault(x => Regex.IsMatch(rawCode, x.ValidationPhrase));
            if (material == null)
            {
                await Global.ShowMessage(AppRes.RuggliChooseMaterialInfoLabel);
                await Global.ErrorBeep();
                return;
            }
            Material = material;
            // An automatic choice loads the default packaging itself, as MaterialChanged does for
            // a manual choice.
            MaterialPackaging = await RestApi.MaterialPackagingGetDefaultByMaterial(material.ID);
        }
        // For a material picked just above this test passes; for one already chosen it rejects
        // codes that belong to other materials.
        if (!Regex.IsMatch(rawCode, Material.ValidationPhrase))
        {
            await Global.ShowMessage(string.Format(AppRes.ScanStatusError_MBV, rawCode));
            await Global.ErrorBeep();
            return;
        }

        MaterialCode = rawCode;
        // Each value is null when the material has no default packaging.
        Quantity = MaterialPackaging?.CodeQuantity(rawCode);
        Batch = MaterialPackaging?.CodeBatch(rawCode);
        SerialNo = MaterialPackaging?.CodeSerialNo(rawCode);
        Note = MaterialPackaging?.CodeNote(rawCode);
    }

    /// <summary>
    /// A new choice of material takes its default packaging and waits for its code.
    /// </summary>
    public async void MaterialChanged()
    {
        try
        {
            MaterialCode = null;
            Quantity = null;
            Batch = null;
            SerialNo = null;
            Note = null;
            PreviouslyUsedMaterialBalance = null;
            // With no material there is no packaging to fetch.
            MaterialPackaging = Material == null ? null : await RestApi.MaterialPackagingGetDefaultByMaterial(Material.ID);
            // Needed because the cleared balance does not notify IsProcessingEnabled on its own.
            InfoChanged();
        }
        catch (Exception ex)
        {
            await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
        }
    }

    public void InfoChanged()
    {
        // For changes the bindings do not report, such as an edited previously used balance.
        OnPropertyChanged(nameof(IsProcessingEnabled));
    }

    [RelayCommand]
    private void Appearing()
    {
        try
        {
            WeakReferenceMessenger.Default.Register<DataWedgeMessage>(this);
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
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Starts again from the machine scan.
    /// </summary>
    [RelayCommand]
    private void Clear()
    {
        // Resets everything, including the machine and its bill of materials, so the next scan is
        // read as a machine again.
        Material = null;
        MaterialPackaging = null;
        MaterialCode = null;
        Quantity = null;
        Batch = null;
        SerialNo = null;
        Note = null;
        PreviouslyUsedMaterialBalance = null;
        MaterialList.Clear();
        Product = null;
        Machine = null;
    }

    [RelayCommand]
    private async Task SendToProcessing()
    {
        // Machine, Product and Material are read without null checks; only IsProcessingEnabled
        // requires them.
        var code = new ScanBarCode(batchID, "MMA", MaterialCode, machineCode)
        {
            MachineID = Machine.ID,
            ProductID = Product.ID,
            MaterialID = Material.ID,
            Material = Material.Name,
            Weight = Quantity,
            Microbatch = Batch,
            SerialNo = SerialNo,
            Note = Note,
            Volume = PreviouslyUsedMaterialBalance
        };
        // This screen keeps no list of its own, so the code goes only into the global one.
        Global.ScannedCodes.Insert(0, code);
        // Clears only the package fields; machine, product and material stay for the next package.
        MaterialCode = null;
        Quantity = null;
        Batch = null;
        SerialNo = null;
        Note = null;
        PreviouslyUsedMaterialBalance = null;

        IsProcessing = true;
        try
        {
            await code.SendForProcessing();
            // A status of "E" after sending is shown with an error beep; any other status gets the
            // OK beep.
            if (code.Status == "E")
            {
                await Global.ShowMessage(code.StatusText);
                await Global.ErrorBeep();
            }
            else
                await Global.OKBeep();
        }
        finally
        {
            IsProcessing = false;
        }
    }
}

/*
 * Drives the screen where scanned barcodes are recorded as prepared quantities of one material in
 * a picking. Prepare(Guid, ...) stores the picking material from the navigation parameters, and
 * LoadData then loads the material, its default packaging and the list of prepared entries. While
 * the page is visible, Appearing and Disappearing register for scanner messages and switch the
 * DataWedge profile on and off. Each scan goes from Receive to ScanMaterialCode, which checks the
 * barcode and fills the shared Scan object from fixed barcode positions. Prepare() submits Scan
 * and Remove deletes an entry; both then reload the list and recompute the prepared quantity.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Lantano.PELREVO.Mobile.Messages;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Resources;
using Lantano.PELREVO.Mobile.Services;
using Lantano.PELREVO.Mobile.Views;

namespace Lantano.PELREVO.Mobile.ViewModels;

public partial class OtherMaterialPickingPrepareViewModel : BaseViewModel, IRecipient<DataWedgeMessage>
{
    private readonly IDataWedgeService dataWedgeService;

    [ObservableProperty]
    private Material material;

    [ObservableProperty]
    private MaterialPackaging materialPackaging;

    public MaterialPickingPrepared Scan { get; private set; } = new MaterialPickingPrepared();

    public OtherMaterialPickingPrepareViewModel()
    {
    }

    public OtherMaterialPickingPrepareViewModel(IDataWedgeService dataWedgeService)
    {
        this.dataWedgeService = dataWedgeService;
        // The profile starts disabled, so no scan reaches this view model until Appearing enables
        // it.
        this.dataWedgeService.DisableProfile();
    }

    public override void Prepare(Guid id, Dictionary<string, object> otherParams)
    {
        // A missing key or a value of another type throws here.
        PickingMaterial = (MaterialPickingMaterial)otherParams["MaterialPickingMaterial"];
        OnPropertyChanged(nameof(PickingMaterial));
    }

    protected override async Task LoadData(bool initializing)
    {
        // The accessibility check runs only on reloads, not on the first load.
        if (!initializing)
        {
            await RestApi.CheckAccessibility();
        }

        // Order matters: the packaging and prepared-list calls use Material.ID, so Material must
        // load first.
        Material = await RestApi.MaterialGet(PickingMaterial.MaterialID);
        MaterialPackaging = await RestApi.MaterialPackagingGetDefaultByMaterial(Material.ID);
        PreparedList = await RestApi.OtherMaterialPickingPreparedGetList(PickingMaterial.PickingID, Material.ID);

        OnPropertyChanged(nameof(Material));
        OnPropertyChanged(nameof(MaterialPackaging));
        OnPropertyChanged(nameof(PreparedList));
        OnPropertyChanged(nameof(RemainsToPrepare));
    }

    public async void Receive(DataWedgeMessage message)
    {
        // ScanMaterialCode reads Material and PickingMaterial, so it relies on LoadData having set
        // them.
        await ScanMaterialCode(message.Value);
    }

    /// <summary>
    /// A null PickingMaterial yields 0; requested 10 with 4 prepared gives 6.
    /// </summary>
    public double RemainsToPrepare => (PickingMaterial?.RequestedQuantity - PickingMaterial?.PreparedQuantity) ?? 0;

    public MaterialPickingMaterial PickingMaterial { get; private set; }

    public ObservableCollection<MaterialPickingPrepared> PreparedList { get; set; }

    [RelayCommand]
    private void Appearing()
    {
        try
        {
            // Exceptions from registering or enabling are swallowed, so the page still appears.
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

    private async Task ScanMaterialCode(string rawCode)
    {
        // ValidationPhrase is used as a regex pattern, and IsMatch accepts a match anywhere in the
        // code unless the pattern is anchored.
        var regex = new Regex(Material.ValidationPhrase);
        if (!regex.IsMatch(rawCode))
        {
            await Global.ShowMessage(string.Format(AppRes.ScanStatusError_MBV, rawCode));
            await Global.ErrorBeep();
            return;
        }

        // Scan is one reused object, and every field is reassigned on each successful check.
        Scan.Barcode = null;
        Scan.ID = Guid.Empty;
        Scan.PickingID = PickingMaterial.PickingID;
        Scan.MaterialID = Material.ID;
        Scan.Barcode = rawCode;
        if (MaterialPackaging != null)
        {
            // Start positions are 1-based, so the field counts only if its start falls inside the
            // barcode. PadRight to StartPos+Length keeps Substring within bounds. For example,
            // "ABC12" with start 4 and length 5 is padded to 9 characters, and Substring(3, 5)
            // gives "12   ".
            if (MaterialPackaging.QuantityStartPos != null && MaterialPackaging.QuantityLength != null &&
                Scan.Barcode.Length > MaterialPackaging.QuantityStartPos.GetValueOrDefault() - 1)
            {
                // Dots and commas are removed before parsing, and int.TryParse's default style
                // accepts the trailing padding spaces.
                if (int.TryParse(Scan.Barcode
                        .PadRight(MaterialPackaging.QuantityStartPos.GetValueOrDefault() +
                                  MaterialPackaging.QuantityLength.GetValueOrDefault())
                        .Substring(MaterialPackaging.QuantityStartPos.GetValueOrDefault() - 1,
                            MaterialPackaging.QuantityLength.GetValueOrDefault()).Replace(".", "")
                        .Replace(",", ""), out var quantity))
                {
                    Scan.Quantity = quantity;
                    // The parsed integer is scaled by the decimal places, so 12345 with 2 places
                    // becomes 123.45.
                    if (MaterialPackaging.QuantityDecPlace != null && MaterialPackaging.QuantityDecPlace != 0)
                    {
                        Scan.Quantity =
                            Math.Round(quantity * Math.Pow(10, -MaterialPackaging.QuantityDecPlace.GetValueOrDefault()),
                                MaterialPackaging.QuantityDecPlace.GetValueOrDefault());
                    }
                }
                else
                {
                    Scan.Quantity = null;
                }
            }
            else
            {
                Scan.Quantity = null;
            }

            // Batch and serial number keep any padding spaces; only the note is trimmed.
            if (MaterialPackaging.BatchNoStartPos != null && MaterialPackaging.BatchNoLength != null &&
                Scan.Barcode.Length > MaterialPackaging.BatchNoStartPos.GetValueOrDefault() - 1)
            {
                Scan.Batch = Scan.Barcode
                    .PadRight(MaterialPackaging.BatchNoStartPos.GetValueOrDefault() +
                              MaterialPackaging.BatchNoLength.GetValueOrDefault())
                    .Substring(MaterialPackaging.BatchNoStartPos.GetValueOrDefault() - 1,
                        MaterialPackaging.BatchNoLength.GetValueOrDefault());
            }
            else
            {
                Scan.Batch = null;
            }

            if (MaterialPackaging.SerNoStartPos != null && MaterialPackaging.SerNoLength != null &&
                Scan.Barcode.Length > MaterialPackaging.SerNoStartPos.GetValueOrDefault() - 1)
            {
                Scan.SerialNo = Scan.Barcode
                    .PadRight(MaterialPackaging.SerNoStartPos.GetValueOrDefault() +
                              MaterialPackaging.SerNoLength.GetValueOrDefault())
                    .Substring(MaterialPackaging.SerNoStartPos.GetValueOrDefault() - 1,
                        MaterialPackaging.SerNoLength.GetValueOrDefault());
            }
            else
            {
                Scan.SerialNo = null;
            }

            if (MaterialPackaging.NoteStartPos != null && MaterialPackaging.NoteLength != null &&
                Scan.Barcode.Length > MaterialPackaging.NoteStartPos.GetValueOrDefault() - 1)
            {
                Scan.Note = Scan.Barcode
                    .PadRight(MaterialPackaging.NoteStartPos.GetValueOrDefault() +
                              MaterialPackaging.NoteLength.GetValueOrDefault())
                    .Substring(MaterialPackaging.NoteStartPos.GetValueOrDefault() - 1,
                        MaterialPackaging.NoteLength.GetValueOrDefault()).TrimEnd();
            }
            else
            {
                Scan.Note = null;
            }
        }
        else
        {
            // Without packaging, the barcode fields are cleared but PickingID and MaterialID keep
            // the values set above.
            Scan.ID = Guid.Empty;
            Scan.Barcode = null;
            Scan.Quantity = null;
            Scan.Batch = null;
            Scan.SerialNo = null;
            Scan.Note = null;
            await Global.ShowMessage(string.Format(AppRes.MaterialHasNoPackaging, rawCode));
            await Global.ErrorBeep();
        }
    }

    private async Task RefreshQuantity()
    {
        Caller.RefreshPending = true;
        // The list is refetched from the server rather than updated locally, so it matches what
        // the server stored.
        PreparedList = await RestApi.OtherMaterialPickingPreparedGetList(PickingMaterial.PickingID, Material.ID);
        OnPropertyChanged(nameof(PreparedList));
        // PreparedQuantity is the sum of the refetched entries, which RemainsToPrepare then uses.
        PickingMaterial.PreparedQuantity = PreparedList.Sum(x => x.Quantity) ?? 0;
        OnPropertyChanged(nameof(PickingMaterial));
        OnPropertyChanged(nameof(RemainsToPrepare));
    }

    public async Task Prepare()
    {
        var processStatus = await RestApi.OtherMaterialPickingAddToPrepared(Scan);
        // Only status "F" counts as success. Any other status shows its text and leaves Scan
        // unchanged, so the same scan can be submitted again.
        if (processStatus.Status != "F")
        {
            await Global.ShowMessage(processStatus.StatusText);
            await Global.ErrorBeep();
            return;
        }

        // The reset clears PickingID and MaterialID too; the next scan sets them again before it
        // is submitted.
        Scan.ID = Guid.Empty;
        Scan.PickingID = Guid.Empty;
        Scan.MaterialID = Guid.Empty;
        Scan.Barcode = null;
        Scan.Quantity = null;
        Scan.Batch = null;
        Scan.SerialNo = null;
        Scan.Note = null;
        await RefreshQuantity();
    }

    [RelayCommand]
    private async Task Remove(Guid id)
    {
        var processStatus = await RestApi.OtherMaterialPickingRemoveFromPrepared(id);
        // Uses the same "F" success convention as Prepare; on failure the list is not refreshed.
        if (processStatus.Status != "F")
        {
            await Global.ShowMessage(processStatus.StatusText);
            await Global.ErrorBeep();
            return;
        }

        await RefreshQuantity();
    }
}

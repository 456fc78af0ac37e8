/*
 * Records blue boxes returned from a wrapper, one scan at a time. Appearing registers for scanner
 * and package-status messages and turns the DataWedge profile on; Disappearing undoes both. A scan
 * means one of two things depending on state: without ProductID it is looked up as a product's
 * internal code, otherwise it is read as the quantity. SendToProcessing makes a "BRW" code tagged
 * with this instance's batchID, puts it at the head of the local and global lists, clears the
 * entry and sends it. Package-status messages reload OKCodesCount for that type and batch.
 */
using System.Collections.ObjectModel;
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
/// A blue box comes back from a wrapper: the first scan is the box's code (its product is looked
/// up), the next one the quantity left in it, and Send hands both to the server as a "BRW" scan.
/// </summary>
public partial class BlueBoxRefundFromWrapperViewModel : BaseViewModel, IRecipient<DataWedgeMessage>, IRecipient<PackageStatusMessage>
{
    private readonly IDataWedgeService dataWedgeService;
    /// <summary>
    /// Made once per instance; each code sent from here carries it, and OKCodesCount counts within
    /// it.
    /// </summary>
    private Guid batchID;

    public ObservableCollection<ScanBarCode> ScannedCodes { get; set; } = new();

    /// <summary>
    /// Has no notification of its own, so Receive(PackageStatusMessage) raises it by hand.
    /// </summary>
    public int OKCodesCount { get; set; }

    [ObservableProperty]
    public partial string BlueBoxCode { get; set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(InfoMessage))]
    public partial Guid? ProductID { get; set; }

    [ObservableProperty]
    public partial double? QuantityInBox { get; set; }

    /// <summary>
    /// True while a sent box is being processed.
    /// </summary>
    [ObservableProperty]
    public partial bool IsProcessing { get; set; }

    public string InfoMessage => ProductID == null ? AppRes.BlueBoxesScanInfoLabel : AppRes.ReturnedQuantityLabel;

    public BlueBoxRefundFromWrapperViewModel(IDataWedgeService dataWedgeService)
    {
        this.dataWedgeService = dataWedgeService;
        // Scanning stays off until Appearing turns the profile on.
        this.dataWedgeService.DisableProfile();
        batchID = Guid.NewGuid();
    }

    protected override async Task LoadData(bool initializing)
    {
        // The first load fetches nothing; a refresh only checks that the server can be reached.
        if (!initializing)
            await RestApi.CheckAccessibility();
    }

    public async void Receive(DataWedgeMessage message)
    {
        try
        {
            // Once a product is known, every scan is treated as a quantity, so another box needs
            // Clear first.
            if (ProductID == null)
            {
                // Nothing changes when the lookup fails, so the screen still waits for a box code.
                var productID = await RestApi.ProductGetProductIDByInternalCode(message.Value);
                if (productID == null)
                {
                    await Global.ShowMessage(string.Format(AppRes.ProductWithCodeNotFound, message.Value));
                    await Global.ErrorBeep();
                    return;
                }
                BlueBoxCode = message.Value;
                ProductID = productID;
            }
            else if (double.TryParse(message.Value, out var quantity))
            {
                QuantityInBox = quantity;
            }
            else
            {
                await Global.ShowMessage(AppRes.ScanStatusError_IBF);
                await Global.ErrorBeep();
            }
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
            // Counts only "BRW" codes of this batch.
            OKCodesCount = await RestApi.OKCodesCountGet("BRW", batchID);
            OnPropertyChanged(nameof(OKCodesCount));
        }
        catch (Exception ex)
        {
            await Utils.DisplayError(ex.Message);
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
        // Picks up "BRW" codes from any batch in the global list, not just this instance's.
        foreach (var code in Global.ScannedCodes.Where(x => x.Type == "BRW"))
            ScannedCodes.Add(code);
        OnPropertyChanged(nameof(ScannedCodes));
    }

    [RelayCommand]
    private void Clear()
    {
        BlueBoxCode = null;
        ProductID = null;
        QuantityInBox = null;
    }

    [RelayCommand]
    private async Task SendToProcessing()
    {
        // A quantity can only be set after a product was found, so this check also ensures
        // BlueBoxCode and ProductID are set.
        if (QuantityInBox == null)
        {
            await Global.ShowMessage(InfoMessage);
            await Global.ErrorBeep();
            return;
        }

        // Built before Clear, which nulls the values read here.
        var code = new ScanBarCode(batchID, "BRW", BlueBoxCode) { ProductID = ProductID, Volume = QuantityInBox };
        ScannedCodes.Insert(0, code);
        Global.ScannedCodes.Insert(0, code);
        OnPropertyChanged(nameof(ScannedCodes));
        // Cleared before the send is awaited, so the next box can be scanned while this one is
        // processed.
        Clear();

        IsProcessing = true;
        try
        {
            await code.SendForProcessing();
        }
        finally
        {
            // Reset even if sending throws; the exception itself is not caught here.
            IsProcessing = false;
        }
    }
}

/*
 * Drives a two-step scan flow. The first scan must resolve to a known location. Each later scan
 * becomes a "BRS" barcode tagged with the current batch ID and location; it is added to both the
 * page list and the global list and sent for processing. Package status messages refresh the count
 * of OK codes for the batch. Appearing registers for both message types and enables the scanner
 * profile, and Disappearing undoes this, so scans arrive only while the page is shown.
 * ResetLocation starts a new batch after the user confirms.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using Lantano.PELREVO.Mobile.Code;
using Lantano.PELREVO.Mobile.Messages;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Resources;
using Lantano.PELREVO.Mobile.Services;

namespace Lantano.PELREVO.Mobile.ViewModels;

public partial class BlueBoxRuggliStockingViewModel : BaseViewModel, IRecipient<DataWedgeMessage>, IRecipient<PackageStatusMessage>
{
    readonly IDataWedgeService dataWedgeService;

    /// <summary>
    /// Groups this session's scans for the OK-code count query; replacing it in ResetLocation
    /// restarts the count.
    /// </summary>
    Guid batchID;

    public ObservableCollection<ScanBarCode> ScannedCodes { get; set; } = new ObservableCollection<ScanBarCode>();

    public BlueBoxRuggliStockingViewModel(IDataWedgeService dataWedgeService)
    {
        this.dataWedgeService = dataWedgeService;
        // The profile stays off until Appearing enables it.
        this.dataWedgeService.DisableProfile();

        batchID = Guid.NewGuid();
    }

    protected override async Task LoadData(bool initializing)
    {
        if (!initializing)
        {
            await RestApi.CheckAccessibility();
        }
    }

    /// <summary>
    /// Async void cannot be awaited by the sender, so every failure is caught and shown here.
    /// </summary>
    public async void Receive(DataWedgeMessage message)
    {
        try
        {
            // With no location yet, the scan is taken as a location code. An unknown code leaves
            // LocationCode null, so the next scan is tried as a location again.
            if (LocationCode == null)
            {
                    Guid? id = await RestApi.LocationGetByCode(message.Value);
                    if (!id.HasValue)
                    {
                        await Global.ShowMessage(string.Format(AppRes.ScanStatusError_LNF, message.Value));
                        await Global.ErrorBeep();
                        return;
                    }

                    LocationCode = message.Value;
                // InfoMessage is computed from LocationCode, so it needs its own notification.
                OnPropertyChanged(nameof(InfoMessage));
            }
            else
            {
                ScanBarCode scannedCode = new ScanBarCode(batchID, "BRS", message.Value, LocationCode);
                // Inserting at index 0 keeps the newest scan first in both lists.
                ScannedCodes.Insert(0, scannedCode);
                Global.ScannedCodes.Insert(0, scannedCode);
                scannedCode.SendForProcessing();

                OnPropertyChanged(nameof(ScannedCodes));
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
            OKCodesCount = await RestApi.OKCodesCountGet("BRS", batchID);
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

        // Rebuilds the page list from the global list, keeping only "BRS" scans in their stored
        // newest-first order.
        foreach (ScanBarCode scannedCode in Global.ScannedCodes.Where(x => x.Type == "BRS"))
        {
            ScannedCodes.Add(scannedCode);
        }

        OnPropertyChanged(nameof(ScannedCodes));
    }

    public async Task ResetLocation()
    {
        if (await Utils.DisplayQuestion(string.Format(AppRes.BlueBoxStopLoading, LocationCode)))
        {
            batchID = Guid.NewGuid();
            LocationCode = null;
            // Only the page list is cleared; Global.ScannedCodes keeps the old scans, so Restore
            // can bring them back.
            ScannedCodes.Clear();
            OnPropertyChanged(nameof(InfoMessage));
        }
    }

    public string InfoMessage => LocationCode == null ? AppRes.BlueBoxScanLocationInfoLabel : string.Format(AppRes.BlueBoxScanBlueBoxInfoLabel, LocationCode);

    [ObservableProperty]
    private string locationCode;

    [ObservableProperty]
    private ScanBarCode scannedCode;

    /// <summary>
    /// A plain property, so Receive raises its change notification explicitly.
    /// </summary>
    public int OKCodesCount { get; set; }
}

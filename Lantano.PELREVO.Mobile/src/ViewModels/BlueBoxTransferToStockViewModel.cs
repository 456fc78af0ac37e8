/*
 * Handles transfer-to-stock scanning in two phases: the first scanned value must resolve to a
 * location through the REST API, and each later scan becomes a "BTS" ScanBarCode carrying the
 * current batch ID and that location code. New codes go to the front of both the page list and
 * Global.ScannedCodes, and are then sent for processing. Scans and package status messages reach
 * this view model only between Appearing and Disappearing, when it is registered with the
 * messenger and the DataWedge profile is enabled. Each status message refreshes the OK count for
 * the current batch, and ResetLocation starts a new batch and returns to location scanning.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Lantano.PELREVO.Mobile.Code;
using Lantano.PELREVO.Mobile.Messages;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Resources;
using Lantano.PELREVO.Mobile.Services;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace Lantano.PELREVO.Mobile.ViewModels;

public partial class BlueBoxTransferToStockViewModel : BaseViewModel,
    IRecipient<DataWedgeMessage>,
    IRecipient<PackageStatusMessage>
{
    private readonly IDataWedgeService dataWedgeService;
    /// <summary>
    /// Groups the scans of one location session and is replaced in ResetLocation, so OK count
    /// queries cover only codes scanned since the last reset.
    /// </summary>
    private Guid batchID;

    public BlueBoxTransferToStockViewModel(IDataWedgeService dataWedgeService)
    {
        this.dataWedgeService = dataWedgeService;
        // The profile stays disabled until Appearing enables it.
        this.dataWedgeService.DisableProfile();
        this.batchID = Guid.NewGuid();
    }

    [ObservableProperty]
    private string? locationCode;

    public ObservableCollection<ScanBarCode> ScannedCodes { get; set; } = new();

    protected override async Task LoadData(bool initializing)
    {
        // On the initializing load the accessibility check is skipped; it runs only on later
        // loads.
        if (initializing == true)
        {
            return;
        }
        await RestApi.CheckAccessibility();
    }
    /// <summary>
    /// Async void messenger callback, so every exception is caught and shown here, since no caller
    /// could observe it.
    /// </summary>
    public async void Receive(DataWedgeMessage message)
    {
        try
        {

            // While no location is set, the scanned value is treated as a location code, not as a
            // box code.
            if (LocationCode is null)
            {
                var locationID = await RestApi.LocationGetByCode(message.Value);
                // For an unknown location the user is told and hears an error beep; LocationCode
                // stays null, so the next scan is tried as a location again.
                if (locationID is null)
                {
                    await Global.ShowMessage(String.Format(AppRes.ScanStatusError_LNF, message.Value));
                    await Global.ErrorBeep();
                    return;
                }

                LocationCode = message.Value;
                // InfoMessage is computed from LocationCode, so its change has to be raised
                // separately.
                OnPropertyChanged(nameof(InfoMessage));
                return;
            }

            var scannedCode = new ScanBarCode(batchID, "BTS", message.Value, LocationCode);
            ScannedCodes.Insert(0, scannedCode);
            // The global list keeps the code so Restore can rebuild this page's list later;
            // inserting at index 0 keeps newest first.
            Global.ScannedCodes.Insert(0, scannedCode);
            scannedCode.SendForProcessing();
            OnPropertyChanged(nameof(ScannedCodes));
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
            OKCodesCount = await RestApi.OKCodesCountGet("BTS", batchID);
            // OKCodesCount is a plain property, so the change is raised by hand.
            OnPropertyChanged(nameof(OKCodesCount));
        }
        catch (Exception ex)
        {
            await Utils.DisplayError(ex.Message);
        }
    }

    [RelayCommand]
    void Appearing()
    {
        try
        {
            WeakReferenceMessenger.Default.Register<DataWedgeMessage>(this);
            WeakReferenceMessenger.Default.Register<PackageStatusMessage>(this);
            dataWedgeService.EnableProfile();
        }
        catch (Exception) { }
    }

    [RelayCommand]
    void Disappearing()
    {
        try
        {
            // The profile is disabled before unregistering, so no scans are delivered to this view
            // model once it is hidden.
            dataWedgeService.DisableProfile();
            WeakReferenceMessenger.Default.Unregister<DataWedgeMessage>(this);
            WeakReferenceMessenger.Default.Unregister<PackageStatusMessage>(this);
        }
        catch (Exception) { }
    }

    [RelayCommand]
    void Restore()
    {
        ScannedCodes.Clear();
        // The filter uses only the type, not batchID, so codes from batches before a ResetLocation
        // come back too.
        foreach (var code in Global.ScannedCodes.Where(x => x.Type == "BTS"))
        {
            this.ScannedCodes.Add(code);
        }
        OnPropertyChanged(nameof(ScannedCodes));
    }

    public async Task ResetLocation()
    {
        // If the user declines, location, batch and list stay unchanged.
        if (await Utils.DisplayQuestion(String.Format(AppRes.BlueBoxStopLoading, LocationCode)) is false)
        {
            return;
        }

        // A fresh batch ID makes later OK count queries start from the new session.
        batchID = Guid.NewGuid();
        // Clearing LocationCode sends the next scan back into the location phase.
        LocationCode = null!;
        ScannedCodes.Clear();
        OnPropertyChanged(nameof(InfoMessage));
    }

    public string InfoMessage
    {
        get
        {
            // For example, with LocationCode "A1" the result is BlueBoxScanBlueBoxInfoLabel
            // formatted with "A1".
            if (LocationCode is null)
            {
                return AppRes.BlueBoxScanLocationInfoLabel;
            }
            else
            {
                return string.Format(AppRes.BlueBoxScanBlueBoxInfoLabel, LocationCode);
            }
        }
    }

    #region No-bindings properties
    public int OKCodesCount { get; set; }
    #endregion
}

/*
 * Drives a two-step scanning screen: the first scanned value picks a location, checked against the
 * REST API, and every later scan becomes a "BI" barcode tied to that location and the current
 * batch. Scans arrive as DataWedgeMessage through the weak-reference messenger, which is
 * registered, with the scanner profile enabled, only between Appearing and Disappearing.
 * ResetLocation ends the session and starts a new batch.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Lantano.PELREVO.Mobile.Code;
using Lantano.PELREVO.Mobile.Messages;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Resources;
using Lantano.PELREVO.Mobile.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Lantano.PELREVO.Mobile.ViewModels;

public partial class BlueBoxStockingViewModel : BaseViewModel, IRecipient<DataWedgeMessage>
{
    /// <summary>
    /// Null means no location is set yet, so Receive treats the next scan as a location code.
    /// </summary>
    [ObservableProperty] private string? locationCode;

    private readonly IDataWedgeService dataWedgeService;
    /// <summary>
    /// Groups the scans of one location session; ResetLocation replaces it so later scans go into a
    /// new batch.
    /// </summary>
    private Guid batchID;
    public ObservableCollection<ScanBarCode> ScannedCodes { get; set; } = new();

    public BlueBoxStockingViewModel(IDataWedgeService dataWedgeService)
    {
        this.dataWedgeService = dataWedgeService;
        // The profile stays off until Appearing enables it, so no scans reach this view model
        // before its page is shown.
        this.dataWedgeService.DisableProfile();
        batchID = Guid.NewGuid();
    }

    protected override async Task LoadData(bool initializing)
    {
        // Accessibility is checked only on reloads, not on the first load.
        if (!initializing)
            await RestApi.CheckAccessibility();
    }

    public async void Receive(DataWedgeMessage message)
    {
        try
        {
            if (LocationCode == null)
            {
                var location = await RestApi.LocationGetByCode(message.Value);
                // An unknown location leaves LocationCode null, so the next scan is tried as a
                // location again.
                if (!location.HasValue)
                {
                    await Global.ShowMessage(string.Format(AppRes.ScanStatusError_LNF, message.Value), 5);
                    await Global.ErrorBeep();
                    return;
                }
                LocationCode = message.Value;
                // InfoMessage is computed from LocationCode, so its change has to be raised by
                // hand.
                OnPropertyChanged(nameof(InfoMessage));
            }
            else
            {
                var barcode = new ScanBarCode(batchID, "BI", message.Value, LocationCode);
                // Newest first, both here and in the global list that Restore reads back from.
                ScannedCodes.Insert(0, barcode);
                Global.ScannedCodes.Insert(0, barcode);
                barcode.SendForProcessing();
                OnPropertyChanged(nameof(ScannedCodes));
            }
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
            // Registering before enabling the profile means a recipient exists before any scan is
            // sent; Disappearing undoes the steps in reverse order.
            WeakReferenceMessenger.Default.Register<DataWedgeMessage>(this);
            dataWedgeService.EnableProfile();
        }
        catch (Exception) { }
    }

    [RelayCommand]
    void Disappearing()
    {
        try
        {
            dataWedgeService.DisableProfile();
            WeakReferenceMessenger.Default.Unregister<DataWedgeMessage>(this);
        }
        catch (Exception) { }
    }


    [RelayCommand]
    void Restore()
    {
        ScannedCodes.Clear();
        // Rebuilds the page list from the global list, keeping only "BI" entries in their
        // newest-first order.
        foreach (var item in Global.ScannedCodes.Where(x => x.Type == "BI"))
            ScannedCodes.Add(item);
        OnPropertyChanged(nameof(ScannedCodes));
    }

    public string? InfoMessage
    {
        get
        {
            if (LocationCode == null)
                return AppRes.BlueBoxScanLocationInfoLabel;
            else return string.Format(AppRes.BlueBoxScanBlueBoxInfoLabel, LocationCode);
        }
    }

    public async void ResetLocation()
    {
        // Nothing changes if the user declines the question.
        if (!await Utils.DisplayQuestion(string.Format(AppRes.BlueBoxStopLoading, LocationCode)))
            return;
        batchID = Guid.NewGuid();
        LocationCode = null;
        ScannedCodes.Clear();
        OnPropertyChanged(nameof(InfoMessage));
    }
}

/*
 * Records every scanned value as a "BO" barcode in the current batch and sends it for processing,
 * with no location step. Scans arrive as DataWedgeMessage through the weak-reference messenger;
 * Appearing registers for them and enables the scanner profile, and Disappearing reverses both.
 * Each scan goes into the page list and the global list, which Restore reads back from.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Maui.Alerts;
using System.Linq;
using Lantano.PELREVO.Mobile.Code;
using Lantano.PELREVO.Mobile.Messages;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Resources;
using Lantano.PELREVO.Mobile.Services;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Core;

namespace Lantano.PELREVO.Mobile.ViewModels;

public partial class BlueBoxStockoutViewModel : BaseViewModel, IRecipient<DataWedgeMessage>
{
    private IDataWedgeService dataWedgeService;
    private Guid batchID;
    public ObservableCollection<ScanBarCode> ScannedCodes { get; set; } = new();

    public BlueBoxStockoutViewModel(IDataWedgeService dataWedgeService)
    {
        this.dataWedgeService = dataWedgeService;
        // The profile is kept off until the page appears, so scans are not delivered early.
        this.dataWedgeService.DisableProfile();
        // A single batch for this view model's lifetime, since nothing here replaces it.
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
            var barcode = new ScanBarCode(batchID, "BO", message.Value);
            // Inserted at index 0 in both lists, so the newest scan shows first.
            ScannedCodes.Insert(0, barcode);
            Global.ScannedCodes.Insert(0, barcode);
            barcode.SendForProcessing();
            OnPropertyChanged(nameof(ScannedCodes));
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
            // Registering before enabling the profile ensures a recipient exists before scans
            // start.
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
        // Filters the global list to "BO" entries, keeping their newest-first order.
        foreach (var item in Global.ScannedCodes.Where(x => x.Type == "BO"))
            ScannedCodes.Add(item);
        OnPropertyChanged(nameof(ScannedCodes));
    }
}

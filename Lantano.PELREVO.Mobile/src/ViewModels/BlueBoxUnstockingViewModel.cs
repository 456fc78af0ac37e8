/*
 * Collects blue-box barcode scans for one unstocking batch. The user first picks a stockout type
 * from a list loaded over REST. Each DataWedge scan message then becomes a ScanBarCode tagged
 * "BUS" with the batch ID and type ID, goes to the top of both the page list and the global list,
 * and is sent for processing. Each PackageStatusMessage triggers a fresh OK count for this batch
 * from the server. The Appearing command turns on messenger registration and the scanner profile,
 * and Disappearing turns them off, so scans only arrive while the page is shown.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System.Collections.ObjectModel;
using Lantano.PELREVO.Mobile.Code;
using Lantano.PELREVO.Mobile.Messages;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Resources;
using Lantano.PELREVO.Mobile.Services;

namespace Lantano.PELREVO.Mobile.ViewModels;

public partial class BlueBoxUnstockingViewModel : BaseViewModel,
                                                  IRecipient<DataWedgeMessage>,
                                                  IRecipient<PackageStatusMessage>
{
    private IDataWedgeService dataWedgeService;
    /// <summary>
    /// Created once per instance in the constructor; it links every scan made here to the OK count
    /// query.
    /// </summary>
    private Guid batchID;
    
    public int OKCodesCount { get; set; }
    public GuidRecord StockoutType { get; set; }
    public ObservableCollection<ScanBarCode> ScannedCodes { get; set; } = new();
    public ObservableCollection<GuidRecord> StockoutTypeList { get; set; } = new();
    public string InfoMessage
    {
        get
        {
            // Asks for a stockout type until one is set, then shows the scanning hint. The getter
            // has no change notification of its own, so StockoutTypeChanged must be called after
            // the selection changes.
            return StockoutType is null ? AppRes.SelectStockoutTypeInfoLabel : AppRes.BlueBoxesScanInfoLabel;
        }
    }

    public BlueBoxUnstockingViewModel(IDataWedgeService dataWedgeService)
    {
        this.dataWedgeService = dataWedgeService;
        // The scanner stays off until the Appearing command enables the profile.
        this.dataWedgeService.DisableProfile();
        batchID = Guid.NewGuid();
    }

    protected override async Task LoadData(bool initializing)
    {
        // The accessibility check is skipped on the first load and runs on reloads; if it throws,
        // the list is not refreshed.
        if (!initializing)
        {
            await RestApi.CheckAccessibility();
        }
        StockoutTypeList = await RestApi.StockoutTypeGetList();
        OnPropertyChanged(nameof(StockoutTypeList));
    }

    public void StockoutTypeChanged()
    {
        OnPropertyChanged(nameof(InfoMessage));
    }

    public async void Receive(DataWedgeMessage message)
    {
        // Without a type, the scan is rejected with a message and an error beep, and nothing is
        // added to either list.
        if (StockoutType == null)
        {
            await Global.ShowMessage(AppRes.StockoutTypeNotSelected);
            await Global.ErrorBeep();
            return;
        }
        try
        {
            ScanBarCode scan = new ScanBarCode(batchID, "BUS", message.Value, StockoutType.ID.ToString());
            scan.Product = StockoutType.Name;
            // Inserting at index 0 keeps the newest scan first, and the global copy is what
            // Restore rebuilds from.
            ScannedCodes.Insert(0, scan);
            Global.ScannedCodes.Insert(0, scan);
            scan.SendForProcessing();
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
            // The count is fetched for "BUS" and this batch ID; the message content itself is not
            // read.
            OKCodesCount = await RestApi.OKCodesCountGet("BUS", batchID);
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
    
    // Enable DataWedge profile for scannning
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
    // Disable DataWedge profile for scanning
            dataWedgeService.DisableProfile();
            // The profile is disabled before unregistering, and both handlers are removed, so no
            // scan or status message reaches a hidden page.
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
        // The filter is on type only, so "BUS" scans from every batch held in the global list come
        // back, in that list's newest-first order.
        foreach (ScanBarCode sbc in Global.ScannedCodes.Where(x => x.Type == "BUS"))
        {
            ScannedCodes.Add(sbc);
        }
        OnPropertyChanged(nameof(ScannedCodes));
    }
}

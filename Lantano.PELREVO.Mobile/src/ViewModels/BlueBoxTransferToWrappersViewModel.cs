/*
 * Records transfer-to-wrappers scans: every scanned value is taken as is, without any lookup, and
 * becomes a "BTW" ScanBarCode with the batch ID. New codes go to the front of both the page list
 * and Global.ScannedCodes, then are sent for processing. Messages arrive only between Appearing
 * and Disappearing, and each package status message refreshes the OK count for this batch.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Lantano.PELREVO.Mobile.Code;
using Lantano.PELREVO.Mobile.Messages;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Resources;
using Lantano.PELREVO.Mobile.Services;
using System.Collections.ObjectModel;

namespace Lantano.PELREVO.Mobile.ViewModels;

public partial class BlueBoxTransferToWrappersViewModel : BaseViewModel,
    IRecipient<DataWedgeMessage>,
    IRecipient<PackageStatusMessage>
{
    private IDataWedgeService dataWedgeService;
    /// <summary>
    /// Set once in the constructor; nothing in this class replaces it, so all scans of this
    /// instance share one batch.
    /// </summary>
    private Guid batchID;

    public BlueBoxTransferToWrappersViewModel(IDataWedgeService dataWedgeService)
    {
        this.dataWedgeService = dataWedgeService;
        // Scanning stays off until Appearing enables the profile.
        this.dataWedgeService.DisableProfile();
        this.batchID = Guid.NewGuid();
    }

    public ObservableCollection<ScanBarCode> ScannedCodes { get; set; } = new();

    protected override async Task LoadData(bool initializing)
    {
        // The accessibility check runs only on loads after the initializing one.
        if (initializing == true)
        {
            return;
        }
        await RestApi.CheckAccessibility();
    }
    public async void Receive(DataWedgeMessage message)
    {
        try
        {
            var scannedCode = new ScanBarCode(batchID, "BTW", message.Value);
            ScannedCodes.Insert(0, scannedCode);
            // Kept globally as well so Restore can rebuild the page list; newest codes sit first.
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
            // Counts OK codes of type "BTW" in this batch only; the property is plain, so the
            // change is raised manually.
            this.OKCodesCount = await RestApi.OKCodesCountGet("BTW", batchID);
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
            // Registering here means scans reach this view model only while its page is shown.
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
        // Restore filters by type only, so every "BTW" code in the global list is shown, whatever
        // its batch.
        foreach (var code in Global.ScannedCodes.Where(x => x.Type == "BTW"))
        {
            this.ScannedCodes.Add(code);
        }
        OnPropertyChanged(nameof(ScannedCodes));
    }

#region No-bindings properties
    public int OKCodesCount { get; set; }
#endregion
}

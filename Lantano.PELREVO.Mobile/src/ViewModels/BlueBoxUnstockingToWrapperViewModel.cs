/*
 * Drives blue box unstocking to a wrapper as a two-step scan flow. In the "ScanWrapper" step a
 * scanned value is looked up as a machine; once found, the wrapper code is kept and the flow moves
 * to "ScanBlueBoxCode". From then on each scan becomes a "BUW" ScanBarCode with the batch ID, the
 * wrapper code and the machine ID, added to the front of both the page list and
 * Global.ScannedCodes and then sent for processing. Messages are received only between Appearing
 * and Disappearing, and package status messages refresh the OK count for this batch.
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

public partial class BlueBoxUnstockingToWrapperViewModel : BaseViewModel,
    IRecipient<DataWedgeMessage>,
    IRecipient<PackageStatusMessage>
{
    private readonly IDataWedgeService dataWedgeService;
    private Guid batchID;
    /// <summary>
    /// Selects how Receive treats a scan and which text InfoMessage shows; within this class only
    /// ScanWrapperCode changes it, through Step.
    /// </summary>
    private string step = "ScanWrapper";
    /// <summary>
    /// Set only after a successful wrapper lookup and passed as the fourth ScanBarCode argument.
    /// </summary>
    private string wrapperCode;

    [ObservableProperty]
    private Machine? machine;

    public ObservableCollection<ScanBarCode> ScannedCodes { get; set; } = new();

    public BlueBoxUnstockingToWrapperViewModel(IDataWedgeService dataWedgeService)
    {
        this.dataWedgeService = dataWedgeService;
        // Scanning stays off until Appearing enables the profile.
        this.dataWedgeService.DisableProfile();
        this.batchID = Guid.NewGuid();
    }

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
            // A step value other than the two handled ones drops the scan silently.
            if (this.step == "ScanWrapper")
            {
                await ScanWrapperCode(message.Value);
                return;
            }
            if (this.step == "ScanBlueBoxCode")
            {
                ScanBlueBoxCode(message.Value);
                return;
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
            // Counts OK codes of type "BUW" in this batch; the property is plain, so the change is
            // raised by hand.
            this.OKCodesCount = await RestApi.OKCodesCountGet("BUW", batchID);
            OnPropertyChanged(nameof(OKCodesCount));
        }
        catch (Exception ex)
        {
            await Utils.DisplayError(ex.Message);
        }
    }

    private async Task ScanWrapperCode(string rawCode)
    {
        // Machine is overwritten on every lookup, so a failed lookup leaves it null or without an
        // ID.
        Machine = await RestApi.MachineGetByFilterAndBarcode("B", rawCode);
        // A null machine and a machine without an ID are both treated as not found; the step is
        // unchanged, so the next scan retries the wrapper.
        if (Machine?.ID is null)
        {
            await Global.ShowMessage(String.Format(AppRes.WrapperWithCodeNotFound, rawCode));
            await Global.ErrorBeep();
            return;
        }
        else
        {
            this.wrapperCode = rawCode;
            // Assigning through Step raises change notifications for Step and InfoMessage.
            Step = "ScanBlueBoxCode";
        }
    }

    private void ScanBlueBoxCode(string rawCode)
    {
        // Machine is non-null here because the step becomes "ScanBlueBoxCode" only after a lookup
        // returned a machine with an ID, and no later lookup runs in that step.
        var scannedCode = new ScanBarCode(batchID, "BUW", rawCode, this.wrapperCode)
        {
            MachineID = Machine!.ID
        };
        ScannedCodes.Insert(0, scannedCode);
        Global.ScannedCodes.Insert(0, scannedCode);
        scannedCode.SendForProcessing();
        OnPropertyChanged(nameof(ScannedCodes));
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
            // The profile is disabled before unregistering, so scanning stops together with
            // message delivery.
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
        // Restore filters by type only, so "BUW" codes are listed whatever their batch or wrapper.
        foreach (var code in Global.ScannedCodes.Where(x => x.Type == "BUW"))
        {
            this.ScannedCodes.Add(code);
        }
        OnPropertyChanged(nameof(ScannedCodes));
    }

    public string Step
    {
        get => step;
        // InfoMessage is derived from step, so both notifications are raised on every set.
        set
        {
            step = value;
            OnPropertyChanged(nameof(Step));
            OnPropertyChanged(nameof(InfoMessage));
        }
    }

    public string InfoMessage
    {
        get
        {
            if (step == "ScanWrapper")
            {
                return AppRes.BlueBoxScanWrapperCodeLabel;
            }
            else if (step == "ScanBlueBoxCode")
            {
                return AppRes.BlueBoxesScanInfoLabel;
            }
            else
            {
                // Any step value other than the two known ones falls back to this fixed text.
                return "Unknown Code";
            }
        }
    }

#region No-bindings properties
    /// <summary>
    /// Not observable by itself; Receive raises its change manually after each refresh.
    /// </summary>
    public int OKCodesCount { get; set; }

#endregion
}

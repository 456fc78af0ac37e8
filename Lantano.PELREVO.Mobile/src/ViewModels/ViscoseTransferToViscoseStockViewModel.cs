/*
 * Returns a viscose package to stock. A scan while the page is shown only stores the code, and the
 * user enters the remaining weight. SendToProcessing builds a "VTS" ScanBarCode with this
 * instance's batch ID, records it locally and in Global.ScannedCodes, clears the form and sends it
 * while IsProcessing is raised. Package status messages refresh the server's accepted count for
 * this batch.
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
/// A viscose package goes back to the viscose stock: its code is scanned, the weight that is left
/// is typed, and Send hands both to the server as a "VTS" scan.
/// </summary>
public partial class ViscoseTransferToViscoseStockViewModel : BaseViewModel, IRecipient<DataWedgeMessage>, IRecipient<PackageStatusMessage>
{
    private readonly IDataWedgeService dataWedgeService;
    /// <summary>
    /// One per instance; sent with each code and used as the key for the OK count.
    /// </summary>
    private Guid batchID;

    public ObservableCollection<ScanBarCode> ScannedCodes { get; set; } = new();

    public int OKCodesCount { get; set; }

    /// <summary>
    /// Setting it also raises InfoMessage, which switches from the scan prompt to the weight
    /// prompt.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(InfoMessage))]
    public partial string ViscoseCode { get; set; }

    [ObservableProperty]
    public partial double? PackageWeight { get; set; }

    /// <summary>
    /// True while a sent package is being processed.
    /// </summary>
    [ObservableProperty]
    public partial bool IsProcessing { get; set; }

    /// <summary>
    /// A null or empty code asks for a scan; otherwise the prompt asks for the returned weight.
    /// </summary>
    public string InfoMessage => string.IsNullOrEmpty(ViscoseCode) ? AppRes.ViscosePackagesScanInfoLabel : AppRes.InsertReturnedWeight;

    public ViscoseTransferToViscoseStockViewModel(IDataWedgeService dataWedgeService)
    {
        this.dataWedgeService = dataWedgeService;
        this.dataWedgeService.DisableProfile();
        batchID = Guid.NewGuid();
    }

    protected override async Task LoadData(bool initializing)
    {
        // Only reloads check accessibility; nothing else is loaded.
        if (!initializing)
            await RestApi.CheckAccessibility();
    }

    public void Receive(DataWedgeMessage message)
    {
        // No validation: a new scan replaces any unsent code and keeps the typed weight.
        ViscoseCode = message.Value;
    }

    public async void Receive(PackageStatusMessage message)
    {
        try
        {
            OKCodesCount = await RestApi.OKCodesCountGet("VTS", batchID);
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
        foreach (var code in Global.ScannedCodes.Where(x => x.Type == "VTS"))
            ScannedCodes.Add(code);
        OnPropertyChanged(nameof(ScannedCodes));
    }

    [RelayCommand]
    private void Clear()
    {
        ViscoseCode = null;
        PackageWeight = null;
    }

    [RelayCommand]
    private async Task SendToProcessing()
    {
        // Only the code is required; the weight may be sent as null.
        if (string.IsNullOrEmpty(ViscoseCode))
        {
            await Global.ShowMessage(AppRes.CodeMustNotBeEmpty);
            await Global.ErrorBeep();
            return;
        }

        var code = new ScanBarCode(batchID, "VTS", ViscoseCode) { Weight = PackageWeight };
        ScannedCodes.Insert(0, code);
        Global.ScannedCodes.Insert(0, code);
        OnPropertyChanged(nameof(ScannedCodes));
        // Clear runs before the send, so the fields are free again while IsProcessing is true.
        Clear();

        // The finally resets IsProcessing even when the send throws.
        IsProcessing = true;
        try
        {
            await code.SendForProcessing();
        }
        finally
        {
            IsProcessing = false;
        }
    }
}

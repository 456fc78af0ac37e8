/*
 * Drives a page that records viscose packages being taken out of stock under a chosen stockout
 * type. Scans arrive as DataWedgeMessage only while the page is shown: Appearing registers with
 * the messenger and enables the scanner profile, and Disappearing reverses both. Each scan becomes
 * a "VUS" ScanBarCode carrying this page's batch ID. It is added to the local and global lists and
 * passed to SendForProcessing. A PackageStatusMessage triggers a server query for the batch's OK
 * count, and Restore rebuilds the local list from the global one.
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

namespace Lantano.PELREVO.Mobile.ViewModels;
public partial class ViscoseUnstockingViewModel : BaseViewModel, IRecipient<DataWedgeMessage>, IRecipient<PackageStatusMessage>
{
    #region service variables

    IDataWedgeService dataWedgeService;

    #endregion
    #region private varianles

    /// <summary>
    /// Created once per view model and attached to every scan from this page; it is also the key
    /// for the OK-count query.
    /// </summary>
    Guid batchID;

    #endregion
    #region properties
    public ObservableCollection<ScanBarCode> ScannedCodes { get; set; } = new ObservableCollection<ScanBarCode>();
    public int OKCodesCount { get; set; }
    public ObservableCollection<GuidRecord> StockoutTypeList { get; set; } = new ObservableCollection<GuidRecord>();
    public GuidRecord StockoutType { get; set; }
    public string InfoMessage
    {
        get
        {
            // The setter raises no change notification, so StockoutTypeChanged must be called for
            // the view to pick up the new text.
            if (StockoutType == null)
                return AppRes.SelectStockoutTypeInfoLabel;
            else
                return AppRes.ViscosePackagesScanInfoLabel;
        }
    }

    #endregion
    #region lyfecycle methods

    public ViscoseUnstockingViewModel(IDataWedgeService dataWedgeService)
    {
        this.dataWedgeService = dataWedgeService;
        // The profile stays disabled until Appearing enables it.
        this.dataWedgeService.DisableProfile();

        batchID = Guid.NewGuid();
    }

    protected override async Task LoadData(bool initializing)
    {
        // Accessibility is checked only on reloads, not on the first load.
        if (!initializing)
            await RestApi.CheckAccessibility();

        StockoutTypeList = await RestApi.StockoutTypeGetList();

        OnPropertyChanged(nameof(StockoutTypeList));
    }
    #endregion
    #region methods

    public void StockoutTypeChanged()
    {
        OnPropertyChanged(nameof(InfoMessage));
    }

    public async void Receive(DataWedgeMessage message)
    {
        // Without a stockout type the scan is rejected with a message and an error beep, and
        // nothing is recorded.
        if (StockoutType == null)
        {
            await Global.ShowMessage(AppRes.StockoutTypeNotSelected);
            await Global.ErrorBeep();
            return;
        }

        try
        {
            var scanBarCode = new ScanBarCode(batchID, "VUS", message.Value, StockoutType.ID.ToString());
            scanBarCode.Microbatch = StockoutType.Name;
            // Inserting at index 0 keeps the newest scan first in both lists.
            ScannedCodes.Insert(0, scanBarCode);
            Global.ScannedCodes.Insert(0, scanBarCode);
            scanBarCode.SendForProcessing();
            OnPropertyChanged(nameof(ScannedCodes));
        }
        catch (Exception e)
        {
            await Utils.DisplayError(e.Message, null);
        }
    }
    public async void Receive(PackageStatusMessage message)
    {
        try
        {
            // The count is fetched again for the whole batch rather than incremented locally.
            OKCodesCount = await RestApi.OKCodesCountGet("VUS", batchID);
            OnPropertyChanged(nameof(OKCodesCount));
        }
        catch (Exception ex)
        {
            await Utils.DisplayError(ex.Message, null);
        }
    }

    [RelayCommand]
    void Appearing()
    {
        try
        {
            WeakReferenceMessenger.Default.Register<DataWedgeMessage>(this);
            WeakReferenceMessenger.Default.Register<PackageStatusMessage>(this);
            this.dataWedgeService.EnableProfile();
        }
        catch (Exception)
        {

        }
    }

    [RelayCommand]
    void Disappearing()
    {
        try
        {
            this.dataWedgeService.DisableProfile();
            WeakReferenceMessenger.Default.Unregister<DataWedgeMessage>(this);
            WeakReferenceMessenger.Default.Unregister<PackageStatusMessage>(this);
        }
        catch (Exception)
        {

        }
    }
    [RelayCommand]
    void Restore()
    {
        ScannedCodes.Clear();
        // Only "VUS" entries are copied, so codes from other scan types in the global list stay
        // out; their newest-first order is kept.
        foreach (var scanBarCode in Global.ScannedCodes.Where(x => x.Type == "VUS"))
            ScannedCodes.Add(scanBarCode);

        OnPropertyChanged(nameof(ScannedCodes));
    }
    #endregion
}

/*
 * Builds a new batch of packages from barcodes that arrive either from the scanner as
 * DataWedgeMessage or typed into the manual entry. The constructor registers with the messenger
 * and enables the scanner profile, and closing the popup undoes both. Each code becomes a
 * ScanBarCode that is sent for processing, and a one-second timer polls its status on the main
 * thread. A finished scan becomes a ViscosePackage in Parameter.Packages unless its serial number
 * is already there. The popup closes with Parameter as its result, with IsCanceled set when
 * cancelled.
 */
using CommunityToolkit.Mvvm.Messaging;
using Syncfusion.Maui.Buttons;
using Lantano.PELREVO.Mobile.Code;
using Lantano.PELREVO.Mobile.Messages;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Resources;
using Lantano.PELREVO.Mobile.Services;
using System.Threading.Tasks;
using Lantano.PELREVO.Mobile.Models;

namespace Lantano.PELREVO.Mobile.Views;

public partial class PopupAddNewBatchPage : CommunityToolkit.Maui.Views.Popup<AddNewBatchParam>,
                                            CommunityToolkit.Mvvm.Messaging.IRecipient<DataWedgeMessage>
{
    /// <summary>
    /// Resolved in the constructor; it enables the scanner profile on open and disables it in
    /// OnClosed.
    /// </summary>
    IDataWedgeService dataWedgeService;

    /// <summary>
    /// The scan being polled. CheckCode replaces it for each code, and a successful add replaces it
    /// with an empty one.
    /// </summary>
    public ScanBarCode ScanCode { get; set; } = new ScanBarCode();
    public AddNewBatchParam Parameter { get; private set; } = new AddNewBatchParam();
    public string ManualCode { get; set; } = string.Empty;

    /// <summary>
    /// Keeps timer ticks from running CheckScanStatus while an earlier run is still awaiting a
    /// message; the finally block clears it.
    /// </summary>
    private bool isVPCheckScanStatusRunning = false;

    /// <summary>
    /// Stops an "F" duplicate or an "E" status from showing its message on every tick; CheckCode
    /// clears it for each new code.
    /// </summary>
    private bool errorWasShowed = false;

    public PopupAddNewBatchPage()
    {
        dataWedgeService = Resolver.Resolve<IDataWedgeService>();

        try
        {
            // Failures here are swallowed, so the popup still opens without scanner input.
            CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Register<DataWedgeMessage>(this);
            dataWedgeService.EnableProfile();
        }
        catch (Exception) { }

        // The caller must have stored a string under "Table" in Global.PopupDictionary before
        // opening the popup.
        Parameter.Table = (string)Global.PopupDictionary["Table"];
        // One ID per popup, copied into every package so they belong to this batch.
        Parameter.BatchID = Guid.NewGuid();

        OnPropertyChanged(nameof(Parameter));

        BindingContext = this;

        Closed += OnClosed;

        InitializeComponent();

        // The timer is a local; only the Closed handler below keeps a reference to stop and
        // dispose it.
        System.Timers.Timer _checkScanStatusTimer = new System.Timers.Timer(1000);
        _checkScanStatusTimer.Elapsed += OnCheckScanStatusTimedEvent;
        _checkScanStatusTimer.AutoReset = true;
        _checkScanStatusTimer.Enabled = true;
        Closed += (s, a) => { _checkScanStatusTimer.Stop(); _checkScanStatusTimer.Elapsed -= OnCheckScanStatusTimedEvent; _checkScanStatusTimer.Dispose(); };
    }

    void EnterCode_Clicked(object sender, EventArgs e)
    {
        ManualCode = string.Empty;
        ManualCodeEntry.IsEnabled = true;
        IsEnterCodeVisible = true;
        OnPropertyChanged(nameof(ManualCode));
        OnPropertyChanged(nameof(IsEnterCodeVisible));
        ManualCodeEntry.Focus();
    }

    void EnterCodeCancel_Clicked(object sender, EventArgs e)
    {
        ManualCodeEntry.IsEnabled = false;
        System.Threading.Thread.Sleep(10);
        IsEnterCodeVisible = false;
        OnPropertyChanged(nameof(IsEnterCodeVisible));
    }

    async void EnterCodeOK_Clicked(object sender, EventArgs e)
    {
        // An empty code shows a message with an error beep and leaves the entry open.
        if (ManualCode?.Length <= 0)
        {
            await Global.ShowMessage(AppRes.CodeMustNotBeEmpty);
            await Global.ErrorBeep();
            return;
        }
        ManualCodeEntry.IsEnabled = false;
        IsEnterCodeVisible = false;
        OnPropertyChanged(nameof(IsEnterCodeVisible));

        // A typed code takes the same path as a scanned one.
        Receive(new DataWedgeMessage(ManualCode));
    }

    public async void Receive(DataWedgeMessage message) => await CheckCode(message.Value);

    private async Task CheckCode(string? barcode = null)
    {
        try
        {
            errorWasShowed = false;

            // Building a new ScanBarCode discards any scan still being polled.
            ScanCode = new ScanBarCode(Parameter.BatchID, "VIC", barcode);

            ScanCode.SendForProcessing();
            OnPropertyChanged(nameof(ScanCode));
        }
        catch (Exception e)
        {
            await Utils.DisplayError(e.Message);
        }
    }

    private async void Cancel_Clicked(object sender, EventArgs e)
    {
        Parameter.IsCanceled = true;
        await CloseAsync(Parameter);
    }

    private async void OK_Clicked(object sender, EventArgs e)
    {
        // The popup closes only if the user answers the question positively.
        if (!await Utils.DisplayQuestion(AppRes.NewBatchAdded,
                                   AppRes.NewBatch))
            return;

        await CloseAsync(Parameter);
    }

    void OnClosed(object sender, EventArgs args)
    {
        try
        {
            dataWedgeService.DisableProfile();
            CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Unregister<DataWedgeMessage>(this);
        }
        catch (Exception) { }
    }
    /// <summary>
    /// Elapsed runs on a thread-pool thread, so the check is marshalled to the main thread, where
    /// it shows messages and raises property changes.
    /// </summary>
    private void OnCheckScanStatusTimedEvent(Object source, System.Timers.ElapsedEventArgs e)
    {
        Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(async () => await CheckScanStatus());
    }

    private async Task CheckScanStatus()
    {
        if (isVPCheckScanStatusRunning)
            return;

        isVPCheckScanStatusRunning = true;

        try
        {
            // "P" refreshes the status on each tick until it changes; "F" and "E" act once per
            // code.
            if (ScanCode.Status == "P")
                ScanCode.CheckStatus();
            else if (ScanCode.Status == "F" && !errorWasShowed)
            {
                // On a duplicate, ScanCode is kept at "F", and errorWasShowed stops the message
                // from repeating until the next code.
                if (Parameter.Packages.Any(x => x.SerialNo == ScanCode.SerialNo))
                {
                    errorWasShowed = true;
                    await Global.ShowMessage(string.Format(AppRes.SerialNoAlreadyAdded, ScanCode.SerialNo));
                    await Global.ErrorBeep();
                    return;
                }

                var package = new ViscosePackage()
                {
                    ID = Guid.NewGuid(),
                    BatchID = Parameter.BatchID,
                    Table = Parameter.Table,
                    SerialNo = ScanCode.SerialNo,
                    Weight = ScanCode.Weight,
                    Finish = ScanCode.Finish,
                    Humidity = ScanCode.Humidity,
                    Absorption = ScanCode.Absorption
                };

                Parameter.Packages.Add(package);
                await Global.ShowMessage(string.Format(AppRes.PackageAddedToBatch, package.SerialNo));
                await Global.OKBeep();

                OnPropertyChanged(nameof(IsScanned));

                // Replaces the finished scan with an empty one before the next code arrives.
                ScanCode = new ScanBarCode();
            }
            else if (ScanCode.Status == "E" && !errorWasShowed) //Error when Scanning
            {
                errorWasShowed = true;
                await Global.ShowMessage(AppRes.ErrorWhenScanningPackage);
                await Global.ErrorBeep();
            }
        }
        catch (Exception e)
        {
            // Shows the inner exception's message when there is one, otherwise the exception's
            // own.
            await Utils.DisplayError(e.InnerException?.Message ?? e.Message);
        }
        finally
        {
            isVPCheckScanStatusRunning = false;
        }
    }

    private void DeletePackage_Clicked(object sender, EventArgs e)
    {
        // Each delete button carries its package ID in ClassId; Guid.Parse throws if it does not
        // hold a GUID.
        var id = Guid.Parse((sender as ImageButton).ClassId);
        var pack = Parameter.Packages.FirstOrDefault(x => x.ID == id);

        Parameter.Packages.Remove(pack);

        OnPropertyChanged(nameof(IsScanned));
    }

    /// <summary>
    /// Recomputed from the list, so it is raised after every add and delete.
    /// </summary>
    public bool IsScanned { get { return Parameter.Packages.Count > 0; } }

    public bool IsEnterCodeVisible { get; private set; }
}

/*
 * Captures a package barcode, either from the DataWedge scanner through the messenger or typed by
 * hand, and turns the scan result into a package on the returned parameter. Both inputs go through
 * Receive and CheckCode, which build a ScanBarCode for the current batch and send it for
 * processing. A one-second timer polls that object's Status on the main thread: "P" asks again,
 * "F" builds Parameter.Package, and "E" reports an error once. Table and CurrentBatchID must
 * already be in Global.PopupDictionary before construction, and closing disables the profile,
 * unregisters and stops the timer.
 */
using System;
using System.Threading.Tasks;
using System.Timers;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel;
using Lantano.PELREVO.Mobile.Code;
using Lantano.PELREVO.Mobile.Messages;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Resources;
using Lantano.PELREVO.Mobile.Services;

namespace Lantano.PELREVO.Mobile.Views;

public partial class PopupAddNewPackagePage : Popup<AddNewPackageParam>, IRecipient<DataWedgeMessage>
{
    private IDataWedgeService dataWedgeService;
    /// <summary>
    /// Stops a new poll from starting while the previous one is still awaiting, since the timer
    /// keeps firing every second.
    /// </summary>
    private bool isVPCheckScanStatusRunning = false;
    /// <summary>
    /// Keeps an "E" status from showing its message on every tick; CheckCode clears it when a new
    /// code arrives.
    /// </summary>
    private bool errorWasShowed = false;

    public ScanBarCode ScanCode { get; set; } = new ScanBarCode();
    public AddNewPackageParam Parameter { get; private set; } = new AddNewPackageParam();
    public bool IsScanned { get; private set; }
    public bool IsEnterCodeVisible { get; private set; }
    public string ManualCode { get; set; } = string.Empty;

    public PopupAddNewPackagePage()
    {
        dataWedgeService = Resolver.Resolve<IDataWedgeService>();
        // Failures here are swallowed, so the popup still opens and manual entry still works
        // without the scanner.
        try
        {
            WeakReferenceMessenger.Default.Register<DataWedgeMessage>(this);
            dataWedgeService.EnableProfile();
        }
        catch (Exception)
        {
        }

        BindingContext = this;

        Closed += OnClosed;

        // Direct casts throw if the stored values have other types.
        Parameter.Table = (string)Global.PopupDictionary["Table"];
        Parameter.CurrentBatchID = (Guid?)Global.PopupDictionary["CurrentBatchID"];

        OnPropertyChanged("Parameter");

        InitializeComponent();

        System.Timers.Timer timer = new System.Timers.Timer(1000); // 1 sec
        timer.Elapsed += OnCheckScanStatusTimedEvent;
        timer.AutoReset = true;
        timer.Enabled = true;
        // The timer is only reachable from this lambda, so closing is what stops and disposes it.
        Closed += (s, e) => { timer.Stop(); timer.Dispose(); };
    }

    private void EnterCode_Clicked(object sender, EventArgs e)
    {
        ManualCode = string.Empty;
        ManualCodeEntry.IsEnabled = true;
        IsEnterCodeVisible = true;
        OnPropertyChanged("ManualCode");
        OnPropertyChanged("IsEnterCodeVisible");
        ManualCodeEntry.Focus();
    }

    private void EnterCodeCancel_Clicked(object sender, EventArgs e)
    {
        ManualCodeEntry.IsEnabled = false;
        System.Threading.Thread.Sleep(10);
        IsEnterCodeVisible = false;
        OnPropertyChanged("IsEnterCodeVisible");
    }

    private async void EnterCodeOK_Clicked(object sender, EventArgs e)
    {
        // Empty text is refused with a message and an error beep, and nothing is sent.
        if (ManualCode?.Length <= 0)
        {
            await Global.ShowMessage(AppRes.CodeMustNotBeEmpty);
            await Global.ErrorBeep();
            return;
        }

        ManualCodeEntry.IsEnabled = false;
        IsEnterCodeVisible = false;
        OnPropertyChanged("IsEnterCodeVisible");

        // Typed codes take the scanner path, so both sources are handled the same way.
        Receive(new DataWedgeMessage(ManualCode));
    }

    #region [DataWedgeMessage]

    public async void Receive(DataWedgeMessage message)
    {
        await CheckCode(message.Value);
    }

    private async Task CheckCode(string barcode)
    {
        try
        {
            errorWasShowed = false;

            // A missing batch id is sent as Guid.Empty.
            ScanCode = new ScanBarCode(Parameter.CurrentBatchID ?? Guid.Empty, "VIC", barcode);
            ScanCode.SendForProcessing();

            OnPropertyChanged("ScanCode");
        }
        catch (Exception ex)
        {
            await Utils.DisplayError(ex.Message);
        }
    }

    #endregion [DataWedgeMessage]

    private async void Cancel_Clicked(object sender, EventArgs e)
    {
        Parameter.IsCanceled = true;
        await CloseAsync(Parameter);
    }

    private async void OK_Clicked(object sender, EventArgs e)
    {
        // IsCanceled is left untouched here, so callers get Parameter with whatever Package was
        // built.
        IsScanned = false;
        OnPropertyChanged("IsScanned");
        await CloseAsync(Parameter);
    }

    private void OnClosed(object sender, EventArgs e)
    {
        try
        {
            dataWedgeService.DisableProfile();
            WeakReferenceMessenger.Default.Unregister<DataWedgeMessage>(this);
        }
        catch (Exception)
        {
        }
    }

    #region [CheckScanStatus]

    /// <summary>
    /// Elapsed runs off the UI thread, so the check is posted to the main thread, where bindings
    /// and messages can be updated.
    /// </summary>
    private void OnCheckScanStatusTimedEvent(Object source, ElapsedEventArgs e)
    {
        MainThread.BeginInvokeOnMainThread(async () => {
            await this.CheckScanStatus();
        });
    }

    private async Task CheckScanStatus()
    {
        if (this.isVPCheckScanStatusRunning)
            return;

        this.isVPCheckScanStatusRunning = true;

        try
        {
            // "P" asks for a fresh status; "F" and "E" act on the finished result.
            if (ScanCode.Status == "P")
            {
                ScanCode.CheckStatus();
            }
            else if (ScanCode.Status == "F")
            {
                // Each finished scan gets a new ID and replaces any earlier package.
                Parameter.Package = new ViscosePackage
                {
                    ID = Guid.NewGuid(),
                    BatchID = Parameter.CurrentBatchID ?? Guid.Empty,
                    Table = Parameter.Table,
                    SerialNo = ScanCode.SerialNo,
                    Weight = ScanCode.Weight,
                    Finish = ScanCode.Finish,
                    Humidity = ScanCode.Humidity,
                    Absorption = ScanCode.Absorption
                };

                OnPropertyChanged("Parameter");

                await Global.OKBeep();
                IsScanned = true;
                OnPropertyChanged("IsScanned");
                // Discards the finished scan so it is not turned into a package again.
                ScanCode = new ScanBarCode();
            }
            else if (ScanCode.Status == "E")
            {
                if (!errorWasShowed)
                {
                    errorWasShowed = true;
                    IsScanned = false;
                    OnPropertyChanged("IsScanned");
                    await Global.ShowMessage(AppRes.ErrorWhenScanningPackage);
                    await Global.ErrorBeep();
                }

            }

        }
        catch (Exception ex)
        {
            // The inner exception's message is preferred when there is one.
            await Utils.DisplayError(ex.InnerException?.Message ?? ex.Message);
        }
        finally
        {
            // Cleared even after an exception, so later ticks can poll again.
            this.isVPCheckScanStatusRunning = false;
        }
    }

    #endregion [CheckScanStatus]
}

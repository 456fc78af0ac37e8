using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Lantano.PELREVO.Mobile.Code;
using Lantano.PELREVO.Mobile.Messages;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Lantano.PELREVO.Mobile.ViewModels
{
    /// <summary>
    /// View model for the Viscose transfer to the issued material stock feature
    /// </summary>
    public partial class ViscoseTranferToIssuedMaterialStockViewModel : BaseViewModel, IRecipient<DataWedgeMessage>, IRecipient<PackageStatusMessage>
    {
        #region Private fields

        private IDataWedgeService dataWedgeService;

        /// <summary>
        /// current multiscan batch ID
        /// </summary>
        private Guid batchID;
        #endregion// Private fields

        #region Public properties

        /// <summary>
        /// Codes scanned on this page, newest first; also kept in the shared Global list so they
        /// survive leaving the page.
        /// </summary>
        public ObservableCollection<ScanBarCode> ScannedCodes { get; set; } = new();

        /// <summary>
        /// Number of codes in the current batch that the server counts as OK, refreshed on each
        /// package status message.
        /// </summary>
        public int OKCodesCount { get; set; }

        #endregion // Public properties

        #region Constructors

        public ViscoseTranferToIssuedMaterialStockViewModel(IDataWedgeService dataWedgeService)
        {
            this.dataWedgeService = dataWedgeService;
            // Scanning stays off until the page appears; the profile is enabled only in Appearing.
            this.dataWedgeService.DisableProfile();
            // One batch ID per view model instance groups all scans made through it.
            this.batchID = Guid.NewGuid();
        }

        #endregion // Constructors

        #region Public methods

        /// <summary>
        /// Gets the required data
        /// </summary>
        /// <param name="initializing">true if it is called from constructor</param>
        protected override async Task LoadData(bool initializing)
        {
            if (!initializing)
                await RestApi.CheckAccessibility();
        }

        /// <summary>
        /// Called when the scanned barcode data is received
        /// </summary>
        /// <param name="message">contains the barcode data</param>
        public async void Receive(DataWedgeMessage message) // attention: async void is bad but when called by the messaging, it must be void...
        {
            try
            {
                // "VTI" marks transfer scans, and Restore and the OK count filter on the same
                // value.
                ScanBarCode code = new ScanBarCode(this.batchID, "VTI", message.Value);
                // Inserted at index 0 in both lists so the newest scan shows first.
                this.ScannedCodes.Insert(0, code);
                Global.ScannedCodes.Insert(0, code);
                // Processing is not awaited; its result arrives later through
                // PackageStatusMessage.
                code.SendForProcessing();
                base.OnPropertyChanged(nameof(this.ScannedCodes));
            }
            catch (Exception ex)
            {
                // The error is shown to the user because an exception cannot reach the caller of
                // an async void handler.
                await Utils.DisplayError(ex.Message, null);
            }
        }

        public async void Receive(PackageStatusMessage message)
        {
            // The count is fetched again from the server, not incremented, so it also reflects
            // scans that failed.
            try
            {
                this.OKCodesCount = await this.RestApi.OKCodesCountGet("VTI", this.batchID);
                base.OnPropertyChanged(nameof(this.OKCodesCount));
            }
            catch (Exception ex)
            {
                await Utils.DisplayError(ex.Message, null);
            }
        }
        #endregion Public methods

        #region Commands

        /// <summary>
        /// Called when respective page's "appearing" event occurrs
        /// </summary>
        [RelayCommand]
        private void Appearing()
        {
            try
            {
                // Messages are received only while the page is shown; Disappearing unregisters
                // them.
                WeakReferenceMessenger.Default.Register<DataWedgeMessage>(this);
                WeakReferenceMessenger.Default.Register<PackageStatusMessage>(this);
                this.dataWedgeService.EnableProfile();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Called when respective page's "disappearing" event occurrs
        /// </summary>
        [RelayCommand]
        private void Disappearing()
        {
            try
            {
                // The scanner is disabled before unregistering, so no scan arrives without a
                // receiver.
                this.dataWedgeService.DisableProfile();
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
            // Rebuilds the page list from the shared history, keeping only transfer codes in their
            // stored order.
            this.ScannedCodes.Clear();
            foreach (ScanBarCode codeBar in Global.ScannedCodes.Where(x => x.Type == "VTI"))
            {
                this.ScannedCodes.Add(codeBar);
            }
            base.OnPropertyChanged(nameof(this.ScannedCodes));
        }
        #endregion // Commands
    }
}

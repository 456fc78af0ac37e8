/*
 * Drives a three-step scanning workflow: scan a Ruggli code, choose a material from the product's
 * bill of materials, then scan material codes. DataWedge scans arrive as messages and are routed
 * by the current step string. The Ruggli scan looks up the machine, the product planned on it now,
 * and that product's material list, and stops with an error beep when any lookup comes back empty.
 * Each material scan builds a ScanBarCode carrying the shared batch ID, puts it first in
 * Global.ScannedCodes and sends it. Package status messages then beep, and a finished status also
 * closes the page.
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
using System.Threading.Tasks;

namespace Lantano.PELREVO.Mobile.ViewModels
{
    public partial class RuggliMaterialAddViewModel : BaseViewModel,
                                                      IRecipient<DataWedgeMessage>,
                                                      IRecipient<PackageStatusMessage>
    {
        private readonly IDataWedgeService dataWedgeService;
        /// <summary>
        /// Assigning this field directly skips notification; the Step property raises Step and
        /// InfoMessage changes.
        /// </summary>
        private string step = "ScanRuggli"; // ScanRuggli, ChooseMaterial, ScanMaterialCode
        public ObservableCollection<Material> MaterialList { get; set; } = new ObservableCollection<Material>();
        public bool IsMaterialCboEnabled { get; set; } = true;
        /// <summary>
        /// Created once per view model, so every material scan made on this page carries the same
        /// batch ID.
        /// </summary>
        private Guid batchID;
        /// <summary>
        /// Kept from the Ruggli scan and passed into each later ScanBarCode.
        /// </summary>
        private string ruggliCode;
        [ObservableProperty] private Machine machine;
        [ObservableProperty]
        private Product product;
        [ObservableProperty]
        private Material material;
        [ObservableProperty]
        private ScanBarCode scannedCode;
        

        public RuggliMaterialAddViewModel(IDataWedgeService dataWedgeService)
        {
            this.dataWedgeService = dataWedgeService;
            // Scanning stays off until Appearing enables the profile.
            this.dataWedgeService.DisableProfile();
            this.batchID = Guid.NewGuid();
        }

        protected override async Task LoadData(bool initializing)
        {
            if (!initializing)
            {
                // Runs on reloads only, not on the first load.
                await RestApi.CheckAccessibility();
            }
        }

        /// <summary>
        /// Handled as async void, so exceptions are caught here and shown. Scans arriving during
        /// ChooseMaterial match neither branch and are ignored.
        /// </summary>
        public async void Receive(DataWedgeMessage message)
        {
            try
            {
                if (step == "ScanRuggli")
                    await ScanRuggliCode(message.Value);
                else if (step == "ScanMaterialCode")
                    ScanMaterialCode(message.Value);
            }
            catch (Exception ex)
            {
                await Utils.DisplayError(ex.Message);
            }
        }

        public async void Receive(PackageStatusMessage message)
        {
            // Reads the status of the most recent ScannedCode, not the message itself.
            if (this.ScannedCode.Status == "F") // Finished
            {
                    IsMaterialCboEnabled = false;
                    // IsMaterialCboEnabled is a plain auto-property, so the change must be
                    // announced by hand.
                    OnPropertyChanged("IsMaterialCboEnabled");

                    await Global.OKBeep();
                    // Pauses two seconds before closing the page.
                    await Task.Delay(2000);
                    await NavigationService.CloseActivePage();
            }
            else if (this.ScannedCode.Status == "E")
            {
                await Global.ErrorBeep();
            }
        }

        private async Task ScanRuggliCode(string rawCode)
        {
            // Stored before the lookups. If one fails, the step stays ScanRuggli, so the next scan
            // retries.
            ruggliCode = rawCode;

            this.Machine = await RestApi.MachineGetByFilterAndBarcode("AR", rawCode);
            if (this.Machine?.ID == null)
            {
                await Global.ShowMessage(string.Format(AppRes.RuggliWithCodeNotFound, rawCode));
                await Global.ErrorBeep();
                return;
            }

            this.Product = await RestApi.ProductGetFromPlanByMachineAndTime(this.Machine.ID, Global.GetCurrentDateTime());
            if (this.Product?.ID == null)
            {
                await Global.ShowMessage(AppRes.RuggliNoPlanFound);
                await Global.ErrorBeep();
                return;
            }

            // MaterialList
            this.MaterialList = await RestApi.ProductBOMGetList(this.Product.ID);
            // MaterialList is replaced as a whole and is not an observable property, so the
            // binding is refreshed by hand.
            this.OnPropertyChanged("MaterialList");
            if (this.MaterialList.Count == 0)
            {
                await Global.ShowMessage(string.Format(AppRes.ProductBOMEmpty, this.Product.Name));
                await Global.ErrorBeep();
                return;
            }
            // Reached only when the machine, the product and a non-empty material list were all
            // found.
            this.Step = "ChooseMaterial";
        }

        public void MaterialChanged()
        {
            // Clearing the selection returns to ChooseMaterial, so further scans are ignored.
            if (Material?.ID == null)
            {
                this.Step = "ChooseMaterial";
                return;
            }

            // A blank ScanBarCode resets the displayed scan for the newly chosen material.
            this.ScannedCode = new ScanBarCode();
            this.Step = "ScanMaterialCode";
        }


        private void ScanMaterialCode(string rawCode)
        {
            // Each scan creates a new object. Earlier ones stay in Global.ScannedCodes.
            this.ScannedCode = new ScanBarCode(this.batchID, "RA", ruggliCode, rawCode);
            this.ScannedCode.MachineID = this.Machine.ID;
            this.ScannedCode.ProductID = this.Product.ID;
            this.ScannedCode.MaterialID = this.Material.ID;
            this.ScannedCode.MaterialName = this.Material.Name;
            // Inserting at index 0 keeps the newest scan first.
            Global.ScannedCodes.Insert(0, this.ScannedCode);
            this.ScannedCode.SendForProcessing();
            OnPropertyChanged("ScannedCodes");
        }

        [RelayCommand]
        private void Appearing()
        {
            try
            {
                // Messages are handled only between this registration and Disappearing. Any errors
                // are swallowed.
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

        public string Step
        {
            get => step;
            set
            {
                // There is no equality check, so every set raises both notifications.
                step = value;
                OnPropertyChanged("Step");
                OnPropertyChanged("InfoMessage");
            }
        }

        public string InfoMessage
        {
            get
            {
                if (step == "ScanRuggli")
                    return AppRes.RuggliRuggliScanInfoLabel;
                if (step == "ChooseMaterial")
                    return AppRes.RuggliChooseMaterialInfoLabel;
                if (step == "ScanMaterialCode")
                    return String.Format(AppRes.RuggliScanMaterialInfoLabel, Material.Name);
                // Returned for any value not matched above.
                return "Unknown Code";
            }
        }
    }
}

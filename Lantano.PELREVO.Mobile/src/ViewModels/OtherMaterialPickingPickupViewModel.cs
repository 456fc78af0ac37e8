/*
 * Handles scanner-driven pickup of one material onto one machine. The first accepted scan must
 * identify the machine named by the navigation parameter, and every later scan is parsed as a
 * material barcode into Scan. Prepare supplies PickingMachine, and LoadData then loads the
 * material, its default packaging and the existing pickup rows, all of which scans depend on.
 * Scans reach Receive through WeakReferenceMessenger only between Appearing and Disappearing,
 * which also switch the DataWedge profile on and off. Pickup sends Scan to the server, clears it
 * on success and refreshes the picked totals.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Flurl;
using Lantano.PELREVO.Mobile.Code;
using Lantano.PELREVO.Mobile.Messages;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Resources;
using Lantano.PELREVO.Mobile.Services;
using Lantano.PELREVO.Mobile.Views;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Lantano.PELREVO.Mobile.ViewModels
{
    public partial class OtherMaterialPickingPickUpViewModel : BaseViewModel, IRecipient<DataWedgeMessage>
    {
        readonly IDataWedgeService dataWedgeService;

        /// <summary>
        /// A single record reused for every scan on this page: ScanMaterialCode fills it, and
        /// Pickup sends it and clears it.
        /// </summary>
        public MaterialPickingPickup Scan { get; private set; } = new MaterialPickingPickup();

        public MaterialPickingMachine PickingMachine { get; private set; } // Parameter předaný při navigaci

        [ObservableProperty]
        Machine machine; // Potvrzený stroj

        /// <summary>
        /// Set only after a scanned machine matches PickingMachine.MachineID, and never cleared
        /// here. Once set, every later scan goes to ScanMaterialCode; InfoMessage and Receive both
        /// branch on whether it is null.
        /// </summary>
        string machineCode; // Zadaný kód na stroji bez potvrzení

        [ObservableProperty]
        Material material; // Aktuálně potvrzený materiál

        [ObservableProperty]
        MaterialPackaging materialPackaging;

        public ObservableCollection<MaterialPickingPickup> PickingMaterialList { get; set; } // Všechny položky tohoto materiálu

        public string InfoMessage // Informace co se má zadat
        {
            get
            {
                if (machineCode == null)
                    return AppRes.OtherMaterialPickingValidateMachine;
                return AppRes.OtherMaterialScanMaterialInfoLabel;
            }
        }

        public double RemainsToPicked
        {
            get
            {
                // The subtraction yields null if PickingMachine is null, and ?? then gives 0; for
                // example, requested 10 and picked 3.5 give 6.5.
                return PickingMachine?.RequestedQuantity - PickingMachine?.PickedQuantity ?? 0;
            }
        }

        public OtherMaterialPickingPickUpViewModel(IDataWedgeService dataWedgeService)
        {
            this.dataWedgeService = dataWedgeService;
            // Scanning stays off from construction until Appearing enables the profile.
            this.dataWedgeService.DisableProfile();
        }

        public override void Prepare(Guid id, Dictionary<string, object> otherParams)
        {
            // Must run before LoadData, which reads MaterialID, PickingID and MachineID from it.
            PickingMachine = (MaterialPickingMachine)otherParams["MaterialPickingMachine"];
            OnPropertyChanged(nameof(PickingMachine));
        }

        protected override async Task LoadData(bool initializing)
        {
            if (!initializing)
                await RestApi.CheckAccessibility();

            // Hlavička
            Material = await RestApi.MaterialGet(PickingMachine.MaterialID);
            // Material is loaded first because this call and the next one use Material.ID.
            // Property notifications are raised only after all three loads finish.
            MaterialPackaging = await RestApi.MaterialPackagingGetDefaultByMaterial(Material.ID);
            PickingMaterialList = await RestApi.OtherMaterialPickingPickupGetList(PickingMachine.PickingID, Material.ID, PickingMachine.MachineID);
            OnPropertyChanged(nameof(Material));
            OnPropertyChanged(nameof(MaterialPackaging));
            OnPropertyChanged(nameof(PickingMaterialList));
            OnPropertyChanged(nameof(RemainsToPicked));
        }

        public async void Receive(DataWedgeMessage message)
        {
            // Dispatches on machineCode alone: while it is null, every scan is treated as a
            // machine code.
            if (machineCode == null)
                await ScanMachineCode(message.Value);
            else
                await ScanMaterialCode(message.Value);
        }

        async Task ScanMachineCode(string rawCode)
        {
            // Machine takes the lookup result even when it is rejected below, so it can hold a
            // different machine or null.
            Machine = await RestApi.MachineGetByFilterAndBarcode("ABMR", rawCode);
            // A lookup that finds nothing gives a null ID, which never equals the expected
            // MachineID, so it is rejected like a wrong machine. In that case machineCode stays
            // null and the next scan is again tried as a machine.
            if (Machine?.ID != PickingMachine.MachineID)
            {
                await Global.ShowMessage(AppRes.OtherMaterialPickingBadMachine);
                await Global.ErrorBeep();
                return;
            }
            machineCode = rawCode;
            OnPropertyChanged(nameof(InfoMessage));
        }

        async Task ScanMaterialCode(string rawCode)
        {
            // Kontrola formatu Materiálového kódu
            var regex = new Regex(Material.ValidationPhrase);
            // The pattern comes from Material.ValidationPhrase, so LoadData must have loaded
            // Material. IsMatch accepts a match anywhere in the code unless the pattern itself is
            // anchored.
            if (!regex.IsMatch(rawCode))
            {
                await Global.ShowMessage(string.Format(AppRes.ScanStatusError_MBV, rawCode));
                await Global.ErrorBeep();
                return;
            }

            Scan.Barcode = null;
            Scan.ID = Guid.Empty;
            // The IDs and confirmed machine code are copied in on every scan, which refills what
            // Pickup cleared after the previous success.
            Scan.PickingID = PickingMachine.PickingID;
            Scan.MaterialID = Material.ID;
            Scan.MachineID = PickingMachine.MachineID;
            Scan.Machine = machineCode;
            Scan.Barcode = rawCode;

            // Artikl ma nastaveny kod obalu
            if (MaterialPackaging != null)
            {
                #region Obal

                // Naplní množství z EAN
                if (MaterialPackaging?.QuantityStartPos != null && MaterialPackaging?.QuantityLength != null && Scan.Barcode.Length > MaterialPackaging.QuantityStartPos - 1)
                {
                    // Positions are 1-based. The length check only requires the start position to
                    // lie inside the barcode; padding to start plus length keeps Substring in
                    // range when the field runs past the end. Dots and commas are dropped before
                    // parsing. Example: barcode 0012345 with start 3 and length 5 gives 12345. The
                    // batch, serial and note fields below follow the same scheme, but only the
                    // note is trimmed of trailing padding.
                    string quantity = Scan.Barcode.PadRight((int)(MaterialPackaging.QuantityStartPos + MaterialPackaging.QuantityLength)).Substring((int)(MaterialPackaging.QuantityStartPos - 1), (int)MaterialPackaging.QuantityLength).Replace(".", "").Replace(",", "");
                    // A field that does not parse as an integer leaves Quantity null rather than
                    // rejecting the scan.
                    if (int.TryParse(quantity, out int number))
                    {
                        Scan.Quantity = number;
                        // Decimal places scale the parsed integer: 12345 with 2 places becomes
                        // 12345 × 10^-2 = 123.45, rounded to 2 places. A null or 0 setting keeps
                        // the integer as is.
                        if (MaterialPackaging?.QuantityDecPlace != null && MaterialPackaging?.QuantityDecPlace != 0)
                            Scan.Quantity = Math.Round((double)Scan.Quantity * Math.Pow(10, -(int)MaterialPackaging.QuantityDecPlace), (int)MaterialPackaging.QuantityDecPlace);
                    }
                    else
                        Scan.Quantity = null;
                }
                else
                    Scan.Quantity = null;

                // Naplní šarži z EAN
                if (MaterialPackaging?.BatchNoStartPos != null && MaterialPackaging?.BatchNoLength != null && Scan.Barcode.Length > MaterialPackaging.BatchNoStartPos - 1)
                    Scan.Batch = Scan.Barcode.PadRight((int)(MaterialPackaging.BatchNoStartPos + MaterialPackaging.BatchNoLength)).Substring((int)(MaterialPackaging.BatchNoStartPos - 1), (int)MaterialPackaging.BatchNoLength);
                else
                    Scan.Batch = null;

                // Naplní kód serie z EAN
                if (MaterialPackaging?.SerNoStartPos != null && MaterialPackaging?.SerNoLength != null && Scan.Barcode.Length > MaterialPackaging.SerNoStartPos - 1)
                    Scan.SerialNo = Scan.Barcode.PadRight((int)(MaterialPackaging.SerNoStartPos + MaterialPackaging.SerNoLength)).Substring((int)(MaterialPackaging.SerNoStartPos - 1), (int)MaterialPackaging.SerNoLength);
                else
                    Scan.SerialNo = null;

                // Naplní poznámku z EAN
                if (MaterialPackaging?.NoteStartPos != null && MaterialPackaging?.NoteLength != null && Scan.Barcode.Length > MaterialPackaging.NoteStartPos - 1)
                    Scan.Note = Scan.Barcode.PadRight((int)(MaterialPackaging.NoteStartPos + MaterialPackaging.NoteLength)).Substring((int)(MaterialPackaging.NoteStartPos - 1), (int)MaterialPackaging.NoteLength).TrimEnd();
                else
                    Scan.Note = null;

                #endregion
            }
            // Artikl nema nastaveny kod obalu
            else
            {
                // Without packaging no fields can be extracted, so the barcode and all extracted
                // values are cleared; the IDs and machine set above stay.
                Scan.ID = Guid.Empty;
                Scan.Barcode = null;
                Scan.Quantity = null;
                Scan.Batch = null;
                Scan.SerialNo = null;
                Scan.Note = null;
                await Global.ShowMessage(string.Format(AppRes.MaterialHasNoPackaging, rawCode));
                await Global.ErrorBeep();
            }
        }

        [RelayCommand]
        void Appearing()
        {
            try
            {
                // Registration happens before the profile is enabled, and Disappearing undoes both
                // in reverse order. Any exception here is discarded by the empty catch.
                WeakReferenceMessenger.Default.Register(this);
                dataWedgeService.EnableProfile();
            }
            catch (Exception ex)
            {

            }
        }

        [RelayCommand]
        void Disappearing()
        {
            try
            {
                dataWedgeService.DisableProfile();
                WeakReferenceMessenger.Default.Unregister<DataWedgeMessage>(this);
            }
            catch (Exception ex)
            {

            }
        }

        async Task RefreshQuantity()
        {
            Caller.RefreshPending = true;
            // Reloads the pickup rows from the server so the totals include the record just added.
            PickingMaterialList = await RestApi.OtherMaterialPickingPickupGetList(PickingMachine.PickingID, Material.ID, PickingMachine.MachineID);
            OnPropertyChanged(nameof(PickingMaterialList));
            // Sum over nullable quantities skips null rows; for example, rows of 2, null and 1.5
            // give 3.5, and RemainsToPicked is re-raised to match.
            PickingMachine.PickedQuantity = PickingMaterialList.Sum(x => x.Quantity) ?? 0;
            OnPropertyChanged(nameof(PickingMachine));
            OnPropertyChanged(nameof(RemainsToPicked));
        }

        public async Task Pickup()
        {
            var status = await RestApi.OtherMaterialPickingAddToPickup(Scan);
            // Any status other than "F" is shown as a message, and Scan stays filled as it was.
            if (status.Status != "F")
            {
                await Global.ShowMessage(status.StatusText);
                await Global.ErrorBeep();
                return;
            }

            // Vyměna bez opuštění obrazovky
            Scan.ID = Guid.Empty;
            // ScanMaterialCode refills these fields on the next material scan. machineCode is not
            // cleared, so the machine does not need to be scanned again.
            Scan.PickingID = Guid.Empty;
            Scan.MaterialID = Guid.Empty;
            Scan.MachineID = Guid.Empty;
            Scan.Machine = null;
            Scan.Barcode = null;
            Scan.Quantity = null;
            Scan.Batch = null;
            Scan.SerialNo = null;
            Scan.Note = null;
            await RefreshQuantity();
        }
    }
}

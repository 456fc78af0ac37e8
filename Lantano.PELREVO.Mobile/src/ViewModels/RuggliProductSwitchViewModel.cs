using System.Collections.ObjectModel;
using Lantano.PELREVO.Mobile.Code;
using Lantano.PELREVO.Mobile.Messages;
using Lantano.PELREVO.Mobile.Models;
using Lantano.PELREVO.Mobile.Resources;
using Lantano.PELREVO.Mobile.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;

namespace Lantano.PELREVO.Mobile.ViewModels
{
    public partial class RuggliProductSwitchViewModel : BaseViewModel, IRecipient<DataWedgeMessage>
    {
        private readonly IDataWedgeService dataWedgeService;

        private Guid batchID;
        private string? ruggliCode;

        #region [ Props ]

        /// <summary>
        /// InfoMessage is computed from step, so it has to be re-raised whenever Step changes.
        /// </summary>
        public string Step { get => step; set { step = value; OnPropertyChanged(); OnPropertyChanged(nameof(InfoMessage)); } }

        private string step = "ScanRuggli";
        public string InfoMessage
        {
            get
            {
                if (step == "ScanRuggli")
                {
                    return AppRes.RuggliRuggliScanInfoLabel;
                }
                else if (step == "ScanMaterialCode")
                {
                    return string.Format (AppRes.RuggliScanMaterialInfoLabel, CurrentCode?.MaterialName);
                }
                return "Unknown Code";
            }
        }

        [ObservableProperty]
        public partial Machine Machine { get; set; }

        [ObservableProperty]
        public partial Product Product { get; set; }

        // Δεν γίνεται συλλογή των υλικών ενδιαμέσα γιατί μπορεί να ξαναγυριστείς στο προηγούμενο materialId
        public ObservableCollection<Material> MaterialList { get; set; } = [];

        [ObservableProperty]
        public partial Material Material { get; set; }

        // Εδώ έχουμε docID σαν Ruggli, materialID, ProductId, Barcode ως Lot, stockqty:0, Status όταν γίνει η εντολή Submit στο enum:BarCodeHeader
        // Όταν σκαναριστεί σετάρεται το stockqty με το qty της πινακίδας, όταν Submited και Commited τότε και κλείνει η πινακίδα. Αρχικά 501 και να πάει σε 701
        public ObservableCollection<ScanBarCode> ScannedCodes { get; set; } = [];

        [ObservableProperty]
        public partial ScanBarCode CurrentCode { get; set; }

        #endregion

        public RuggliProductSwitchViewModel(IDataWedgeService dataWedgeService)
        {
            this.dataWedgeService = dataWedgeService;

            dataWedgeService.DisableProfile(); // Πρέπει πριν κάνουμε await

            // One batch ID per screen instance groups the machine scan and all its material
            // labels.
            batchID = Guid.NewGuid();
        }

        protected override async Task LoadData(bool initializing)
        {
            if (!initializing)
            {
                // Έλεγχος για προβλήματα στον server και δικτύωσης
                await RestApi.CheckAccessibility();
            }
        }

        /// <summary>
        /// This is async void, so any exception that escapes is not observed by a caller.
        /// Everything therefore stays inside the try. A scan arriving in any other step is ignored.
        /// </summary>
        public async void Receive(DataWedgeMessage message)
        {
            try
            {
                if (step == "ScanRuggli")
                {
                    await ScanRuggliCode(message.Value);
                    return;
                }
                else if (step == "ScanMaterialCode")
                {
                    ScanMaterialCode(message.Value);
                    return;
                }
            }
            catch (Exception ex)
            {
                // Σε περίπτωση σφάλματος θα τερματίσουμε τον έλεγχο
                await Utils.DisplayError(ex.Message);
            }
        }

        private async Task ScanRuggliCode(string rawCode)
        {
            // This is kept before the lookups because every ScanBarCode built later reuses it as
            // the first code.
            ruggliCode = rawCode;

            Machine = await RestApi.MachineGetByFilterAndBarcode("AR", rawCode);
            if (Machine?.ID == null)
            {
                await Global.ShowMessage(string.Format(AppRes.RuggliWithCodeNotFound, rawCode), 5);

                await Global.ErrorBeep(); // Beep για 5 second
                return;
            }

            // Πάμε με Machines δεσμευμένες. Δεν δουλεύουν ρούγλες που δεν παίζει το CoreStock
            Product = await RestApi.ProductGetFromPlanByMachineAndTime(Machine.ID, Global.GetCurrentDateTime());
            // If there is no product, no materials are listed and the step stays on ScanRuggli, so
            // the next scan is again treated as a machine code.
            if (Product?.ID == null) // Δεν υπάρχουν DUMMY εντολές
            {
                await Global.ShowMessage(AppRes.RuggliNoPlanFound, 5);

                await Global.ErrorBeep(); // Beep για 5 second
                return;
            }

            MaterialList = await RestApi.ProductBOMGetList(Product.ID);
            if (MaterialList.Count == 0)
            {
                await Global.ShowMessage(string.Format(AppRes.ProductBOMEmpty, Product.Name), 5);

                await Global.ErrorBeep(); // Beep για 5 second
                return;
            }

            var normalBackColor = Utils.FindResource<Color>("LightSecondColor");
            var selectedBackColor = Utils.FindResource<Color>("LightEdit2BorderColor");

            // Ο στόχος είναι να σκανάρει την Ruggli μόνο μια φορά. Έπειτα σκανάρει υλικά.
            foreach (var item in MaterialList)
            {
                // This creates one pending entry per BOM material. All entries share the batch and
                // machine code, and RawCode2 stays empty until that material's label is scanned.
                var code = new ScanBarCode(batchID, "RS", ruggliCode!)
                {
                    MachineID = Machine.ID,
                    ProductID = Product.ID,
                    MaterialID = item.ID,
                    MaterialName = item.Name,
                    BackColor = normalBackColor
                };
                ScannedCodes.Add(code);
            }

            // The list cannot be empty here, because an empty BOM returned earlier. The first
            // material is selected by default.
            CurrentCode = ScannedCodes[0];
            CurrentCode.BackColor = selectedBackColor;
            // Step is set after CurrentCode on purpose. Setting Step raises InfoMessage, which
            // formats the name of the material now selected.
            Step = "ScanMaterialCode";
        }

        private void ScanMaterialCode(string rawCode)
        {
            // A label already exists for this material, so the sent record is not overwritten. A
            // new ScanBarCode takes its row at the same index, and the earlier record stays in
            // Global.ScannedCodes as it was.
            if (CurrentCode.RawCode2 != null)
            {
                // Μπαίνει νέο στην πρώτη θέση ο ίδιος στην δευτερευούσα. Επειδή δεν έχει πάει στον server έχουμε LIFO order
                int index = ScannedCodes.IndexOf(CurrentCode);

                CurrentCode = new ScanBarCode(batchID, "RS", ruggliCode!, rawCode)
                {
                    MachineID = Machine.ID,
                    ProductID = Product.ID,
                    MaterialID = CurrentCode.MaterialID,
                    MaterialName = CurrentCode.MaterialName,
                    BackColor = Utils.FindResource<Color>("LightEdit2BorderColor")
                };
                ScannedCodes[index] = CurrentCode;
            }
            else
            {
                CurrentCode.RawCode2 = rawCode;
            }
            
            // Inserting at position 0 keeps the global list newest first, so a replaced label
            // appears above the one it supersedes.
            Global.ScannedCodes.Insert(0, CurrentCode);
            CurrentCode.SendForProcessing(); // Αποστέλλει την πινακίδα για επεξεργασία στον server. Αν υπάρχει σφάλμα τη ρίχνει στο Global

            // The collection reference never changes, so this explicit notification is the only
            // thing that makes bindings on ScannedCodes re-evaluate.
            OnPropertyChanged(nameof(ScannedCodes)); // Ελέγχει το DataTrigger και βλέπει αν έχει λείψει λάθος να σβήσει το warning box
        }

        [RelayCommand]
        private void ChooseMaterial(Guid scanID)
        {
            var normalBackColor = Utils.FindResource<Color>("LightSecondColor");
            var selectedBackColor = Utils.FindResource<Color>("LightEdit2BorderColor");

            // Every row is reset first, so only the chosen material is highlighted.
            foreach (var item in ScannedCodes)
            {
                if (item.BackColor != normalBackColor)
                {
                    item.BackColor = normalBackColor;
                }
            }

            CurrentCode = ScannedCodes.FirstOrDefault (x => x.ScanID == scanID);
            CurrentCode.BackColor = selectedBackColor;
            // Step is set last, as in ScanRuggliCode, so that InfoMessage shows the newly chosen
            // material's name.
            Step = "ScanMaterialCode";
        }

        [RelayCommand]
        private void Appearing()
        {
            try
            {
                // The page registers before enabling the scanner profile, so that no scan is
                // broadcast before this view model can receive it.
                WeakReferenceMessenger.Default.Register<DataWedgeMessage>(this);
                dataWedgeService.EnableProfile();
            }
            catch (System.Exception) { }
        }

        [RelayCommand]
        private void Disappearing()
        {
            try
            {
                // This is the reverse of Appearing: scanning stops first, then the message
                // subscription is removed.
                dataWedgeService.DisableProfile();
                WeakReferenceMessenger.Default.Unregister<DataWedgeMessage>(this);
            }
            catch (System.Exception) { }
        }

    }
}

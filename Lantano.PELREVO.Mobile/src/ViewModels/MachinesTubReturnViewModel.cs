/*
 * Runs a scan-then-weigh screen for returning tubs, with Step tracking which stage is active. A
 * scanner message arrives through Receive, ScanTubCode checks the code format, looks the tub up
 * over RestApi and moves Step to "FillQuantity" only for a found tub with status "P". WeightFilled
 * then checks the entered weight against that tub, records an "MRT" ScanBarCode in both the local
 * and global lists, sends it and resets to "ScanTub". Appearing and Disappearing start and stop
 * scanner delivery in pairs, and Restore rebuilds the list from the global one.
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
using System.Linq;
using System.Threading.Tasks;

namespace Lantano.PELREVO.Mobile.ViewModels
{
    public partial class MachinesTubReturnViewModel : BaseViewModel, IRecipient<DataWedgeMessage>
    {
        readonly IDataWedgeService dataWedgeService;
        /// <summary>
        /// Created once per view model instance, so every return recorded on this screen shares the
        /// same batch id.
        /// </summary>
        Guid batchID;
        public ObservableCollection<ScanBarCode> ScannedCodes { get; set; } = [];

        public MachinesTubReturnViewModel(IDataWedgeService dataWedgeService)
        {
            this.dataWedgeService = dataWedgeService;
            // Scanning stays off until Appearing enables the profile again.
            this.dataWedgeService.DisableProfile();
            batchID = Guid.NewGuid();

        }
        protected override async Task LoadData(bool initializing)
        {
            // The accessibility check is skipped on the initializing load and runs only on later
            // reloads.
            if (!initializing)
                await RestApi.CheckAccessibility();
        }
        /// <summary>
        /// Receive is async void, so this catch is what keeps a failed scan from escaping as an
        /// unobserved exception; errors other than AppException from ScanTubCode end up here.
        /// </summary>
        public async void Receive(DataWedgeMessage message)
        {
            try
            {

                await ScanTubCode(message.Value);

            }
            catch (Exception e)
            {
                await Utils.DisplayError(e.Message);
            }
        }
        async Task ScanTubCode(string rawCode)
        {
            try
            {
                TubCode = rawCode;
                // Because everything after the first character must be digits, the A, B or C can
                // only be the first character; e.g. "A123456789012345" passes.
                if (TubCode.Length == 16 && TubCode.IndexOfAny(['A', 'B', 'C']) != -1 && TubCode[1..].All(char.IsDigit))
                {
                    // Keeps the first ten characters and the last three, dropping positions 10 to
                    // 12; "A123456789012345" gives "A123456789345".
                    var serialNo = TubCode[..10] + TubCode.Substring(13, 3);
                    Tub = await RestApi.TubGetBySerialNo(serialNo);
                    if (Tub?.ID == null)
                    {
                        await Global.ShowMessage(string.Format(AppRes.ScanStatusError_TNF, serialNo));
                        await Global.ErrorBeep();
                        // Clearing Tub while Step is left unchanged keeps the screen on the scan
                        // stage.
                        Tub = null;
                    }
                    else if (Tub.Status != "P")
                    {
                        await Global.ShowMessage(AppRes.TubReturnBadStatus);
                        await Global.ErrorBeep();
                        Tub = null;
                    }
                    else
                        Step = "FillQuantity";
                }
                else
                {
                    await Global.ShowMessage(AppRes.ScanStatusError_IBF);
                    await Global.ErrorBeep();
                }
            }
            catch (AppException)
            {
                // An AppException only gives a beep here, with no message.
                await Global.ErrorBeep();
            }
        }
        [RelayCommand]
        async Task WeightFilled()
        {
            IsBusy = true;
            try
            {
                // Weight must be positive and no more than the tub's stored weight; a missing
                // Weight is refused too.
                if (!(Weight > 0) || Weight > Tub.Weight)
                {
                    await Global.ShowMessage(string.Format(AppRes.TubReturnBadWeight, Tub.Weight));
                    await Global.ErrorBeep();
                }
                else
                {
                    var scanBarcode = new ScanBarCode(batchID, "MRT", TubCode)
                    {
                        MaterialID = Tub.ID,
                        Weight = Weight
                    };
                    // Inserting at index 0 in both lists keeps the newest return at the top.
                    ScannedCodes.Insert(0, scanBarcode);
                    Global.ScannedCodes.Insert(0, scanBarcode);
                    scanBarcode.SendForProcessing();
                    Tub = null;
                    Step = "ScanTub";
                }
            }
            finally
            {
                IsBusy = false;
            }
        }
        [RelayCommand]
        void Appearing()
        {
            try
            {
                // Registering here and unregistering in Disappearing makes this instance receive
                // scanner messages only while its page is shown; failures in either step are
                // swallowed.
                WeakReferenceMessenger.Default.Register<DataWedgeMessage>(this);
                dataWedgeService.EnableProfile();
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
                dataWedgeService.DisableProfile();
                WeakReferenceMessenger.Default.Unregister<DataWedgeMessage>(this);
            }
            catch (Exception)
            {
            }
        }
        [RelayCommand]
        void Restore()
        {
            ScannedCodes.Clear();
            // Only entries of type "MRT" are copied, in the order the global list holds them.
            foreach (var s in Global.ScannedCodes.Where(x => x.Type == "MRT"))
            {
                ScannedCodes.Add(s);
            }
            OnPropertyChanged(nameof(ScannedCodes));
        }
        string step = "ScanTub";
        public string Step
        {
            get
            {
                return step;
            }
            set
            {
                step = value;
                OnPropertyChanged(nameof(Step));
                // InfoMessage is computed from step and has no setter, so it has to be raised here
                // for the label to refresh.
                OnPropertyChanged(nameof(InfoMessage));
            }
        }


        public string InfoMessage
        {
            get
            {
                switch (step)
                {
                    case "ScanTub":
                        return AppRes.ScanTubInfolabel;

                    case "FillQuantity":
                        return AppRes.TubFillReturnWeightInfoLabel;
                    default:
                        // Reached only if Step is set to something other than the two stage names.
                        return "Unknown Code";
                }
            }
        }

        [ObservableProperty]
        string tubCode;
        [ObservableProperty]
        double? weight;
        [ObservableProperty]
        Tub tub;
    }
}

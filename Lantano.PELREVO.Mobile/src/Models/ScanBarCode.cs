using System.Text.Json.Serialization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Lantano.PELREVO.Mobile.Messages;
using Lantano.PELREVO.Mobile.Resources;
using Lantano.PELREVO.Mobile.Services;

namespace Lantano.PELREVO.Mobile.Models
{
    /// <summary>
    /// One scan of a screen, of a type such as "BRS" (blue box Ruggli stocking), in a batch. The
    /// server processes it: Status "P" while pending, "F" when done, "E" on an error.
    /// </summary>
    public partial class ScanBarCode : BaseModel
    {
        public ScanBarCode()
        {
        }

        public ScanBarCode(Guid batchID, string type, string rawCode)
        {
            ScanID = Guid.NewGuid();
            BatchID = batchID;
            Type = type;
            RawCode = rawCode;
        }

        public ScanBarCode(Guid batchID, string type, string rawCode, string rawCode2) : this(batchID, type, rawCode)
        {
            RawCode2 = rawCode2;
        }

        public Guid ScanID { get; set; }
        public Guid BatchID { get; set; }
        public string Type { get; set; }
        public string RawCode { get; set; }

        [ObservableProperty]
        public partial string RawCode2 { get; set; }

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(StatusColor))]
        public partial string Status { get; set; }

        [ObservableProperty]
        public partial string StatusText { get; set; }

        [JsonIgnore]
        public Color StatusColor => Status switch { "F" => Colors.Green, "E" => Colors.Red, _ => Colors.Orange };

        [ObservableProperty]
        [JsonIgnore]
        public partial Color BackColor { get; set; }

        [ObservableProperty]
        public partial Guid? MachineID { get; set; }

        [ObservableProperty]
        public partial Guid? ProductID { get; set; }

        [ObservableProperty]
        public partial Guid? MaterialID { get; set; }

        [ObservableProperty]
        public partial string Material { get; set; }

        [ObservableProperty]
        public partial string MaterialName { get; set; }

        [ObservableProperty]
        public partial string Product { get; set; }

        [ObservableProperty]
        public partial string Microbatch { get; set; }

        [ObservableProperty]
        public partial string SerialNo { get; set; }

        [ObservableProperty]
        public partial double? Weight { get; set; }

        [ObservableProperty]
        public partial double? Finish { get; set; }

        [ObservableProperty]
        public partial double? Humidity { get; set; }

        [ObservableProperty]
        public partial double? Absorption { get; set; }

        [ObservableProperty]
        public partial double? Volume { get; set; }

        [ObservableProperty]
        public partial string Note { get; set; }

        [ObservableProperty]
        public partial string LocationFrom { get; set; }

        [ObservableProperty]
        public partial string LocationTo { get; set; }

        private static IKCCLRestApiClient RestApi => Resolver.Resolve<IKCCLRestApiClient>();

        /// <summary>
        /// Hands the scan to the server and follows it until it is done or refused; callers do
        /// not wait for it, so a failure becomes status "E" with its message.
        /// </summary>
        public async Task SendForProcessing()
        {
            try
            {
                await RestApi.ProcessScanCode(this);
                Status = "P";
                while (Status == "P")
                {
                    await CheckStatus();
                    if (Status == "P")
                        await Task.Delay(1000);
                }
            }
            catch (Exception ex)
            {
                StatusText = ex.InnerException?.Message ?? ex.Message;
                Status = "E";
                WeakReferenceMessenger.Default.Send(new PackageStatusMessage(this));
            }
        }

        /// <summary>
        /// Reads the scan's state from the server. An error code in the status text (such as
        /// "LNF") becomes its ScanStatusError_ text; a final status is announced by
        /// PackageStatusMessage.
        /// </summary>
        public async Task CheckStatus()
        {
            var result = await RestApi.CheckScanStatus(this);
            SerialNo = result.SerialNo ?? SerialNo;
            Weight = result.Weight ?? Weight;
            Finish = result.Finish ?? Finish;
            Humidity = result.Humidity ?? Humidity;
            Absorption = result.Absorption ?? Absorption;
            Volume = result.Volume ?? Volume;
            StatusText = result.Status == "E" && AppRes.ResourceManager.GetString("ScanStatusError_" + result.StatusText) is string error
                ? string.Format(error, RawCode)
                : result.StatusText;
            Status = result.Status;
            if (Status != "P")
                WeakReferenceMessenger.Default.Send(new PackageStatusMessage(this));
        }
    }
}

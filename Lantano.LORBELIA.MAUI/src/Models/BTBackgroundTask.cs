/*
 * Background tasks as they are queued, shown and saved. The base class keeps the shared progress
 * state and raises the change notifications that the task list binds to. Each subclass copies the
 * model it sends when it is built and ties both the copy and its DMS to the task's ID. The
 * JsonDerivedType attributes let a list typed as BTBackgroundTask be written and read back with
 * each item's subclass kept.
 */
using System.Text.Json.Serialization;

namespace Lantano.LORBELIA.MAUI.Models
{
    /// <summary>
    /// A queued transfer that runs in the background. Each task holds a copy of the data it sends,
    /// taken when it was queued, so later edits on the page do not change what is sent.
    /// </summary>
    [JsonDerivedType(typeof(BTBackgroundTask), "Task")]
    [JsonDerivedType(typeof(BTDMSSave), "DMSSave")]
    [JsonDerivedType(typeof(BTDMSLoad), "DMSLoad")]
    [JsonDerivedType(typeof(BTTruckLoadCheck), "TruckLoadCheck")]
    [JsonDerivedType(typeof(BTVehicleInspection), "VehicleInspection")]
    [JsonDerivedType(typeof(BTRipAndPanel), "RipAndPanel")]
    public class BTBackgroundTask : BaseModel
    {
        private BackgroundTaskStatus status;
        private string statusMsg;
        private int stepNo;
        private double progressValue;

        /// <summary>
        /// Each class has a parameterless constructor so that the JSON reader can build it.
        /// </summary>
        public BTBackgroundTask() { }

        protected BTBackgroundTask(Guid id, string name, BackgroudTaskType type, DMSFiles dms)
        {
            ID = id;
            Name = name;
            Type = type;
            StartDate = DateTime.Now;
            // The DMS is copied, and it is the copy, not the caller's object, that gets
            // BackgroundTaskID here.
            DMS = dms == null ? null : new DMSFiles(dms) { BackgroundTaskID = id };
            // Only files still to be sent are counted. For example, a DMS with three files, one of
            // them AlreadySaved, gives 2, and no DMS gives 0.
            FilesCount = DMS?.Files.Count(x => !x.AlreadySaved) ?? 0;
        }

        public Guid ID { get; set; }
        public string Name { get; set; }
        public BackgroudTaskType Type { get; set; }
        public DateTime StartDate { get; set; }
        public DMSFiles DMS { get; set; }
        public int FilesCount { get; set; }

        public BackgroundTaskStatus Status
        {
            get => status;
            set
            {
                status = value;
                OnPropertyChanged(nameof(Status));
                // StatusName, StatusColor and BorderColor are computed from Status, so they are
                // announced here too; without this, bound views would keep their old values.
                OnPropertyChanged(nameof(StatusName));
                OnPropertyChanged(nameof(StatusColor));
                OnPropertyChanged(nameof(BorderColor));
            }
        }

        public string StatusMsg
        {
            get => statusMsg;
            set { statusMsg = value; OnPropertyChanged(nameof(StatusMsg)); }
        }

        public int StepNo
        {
            get => stepNo;
            set { stepNo = value; OnPropertyChanged(nameof(StepNo)); }
        }

        /// <summary>0 to 1, as a ProgressBar shows it.</summary>
        public double ProgressValue
        {
            get => progressValue;
            set { progressValue = value; OnPropertyChanged(nameof(ProgressValue)); }
        }

        /// <summary>
        /// Computed members are not written to JSON. After reading, they are worked out again from
        /// Type and Status.
        /// </summary>
        [JsonIgnore]
        public string StepAction => Type == BackgroudTaskType.Upload ? "Uploaded" : "Downloaded";

        [JsonIgnore]
        public string StatusName => Status.ToString();

        [JsonIgnore]
        public Color StatusColor => Status switch
        {
            BackgroundTaskStatus.Error => Colors.Red,
            BackgroundTaskStatus.Paused => Colors.Orange,
            BackgroundTaskStatus.Finished => Colors.Green,
            _ => Colors.Blue
        };

        [JsonIgnore]
        public Color BorderColor => StatusColor;
    }

    public class BTDMSSave : BTBackgroundTask
    {
        public BTDMSSave() { }

        /// <summary>
        /// The name falls back to "Saving documents" when the DMS has no BackgroundCaption.
        /// </summary>
        public BTDMSSave(Guid id, DMSFiles dms) : base(id, dms.BackgroundCaption ?? "Saving documents", BackgroudTaskType.Upload, dms)
        {
            // The caller's DMS gets the ID as well, not only the copy that the base constructor
            // made.
            dms.BackgroundTaskID = id;
        }
    }

    public class BTDMSLoad : BTBackgroundTask
    {
        public BTDMSLoad() { }

        public BTDMSLoad(Guid id, DMSFile file, bool useLocalBackup) : base(id, "Downloading " + file.FileName, BackgroudTaskType.Download, null)
        {
            File = file;
            UseLocalBackup = useLocalBackup;
            // The base constructor sets FilesCount to 0 because no DMS is passed, and a download
            // is one file.
            FilesCount = 1;
            file.BackgroundTaskID = id;
        }

        /// <summary>
        /// File is not written to JSON. FileID is written but has no setter, so it is not read
        /// back, and after a JSON round trip File is null.
        /// </summary>
        [JsonIgnore]
        public DMSFile File { get; set; }
        public Guid FileID => File?.ID ?? Guid.Empty;
        public bool UseLocalBackup { get; set; }
    }

    public class BTTruckLoadCheck : BTBackgroundTask
    {
        public BTTruckLoadCheck() { }

        public BTTruckLoadCheck(Guid id, LGTruckLoadCheck truckLoadCheck, DMSFiles dms) : base(id, "Truck load check " + truckLoadCheck.ShipmentNo, BackgroudTaskType.Upload, dms)
        {
            TruckLoadCheck = new LGTruckLoadCheck(truckLoadCheck) { BackgroundTaskID = id };
        }

        public LGTruckLoadCheck TruckLoadCheck { get; set; }
    }

    public class BTVehicleInspection : BTBackgroundTask
    {
        public BTVehicleInspection() { }

        public BTVehicleInspection(Guid id, LGVehicleInspection vehicleInspection, DMSFiles dms) : base(id, "Vehicle inspection", BackgroudTaskType.Upload, dms)
        {
            VehicleInspection = new LGVehicleInspection(vehicleInspection) { BackgroundTaskID = id };
        }

        public LGVehicleInspection VehicleInspection { get; set; }
    }

    public class BTRipAndPanel : BTBackgroundTask
    {
        public BTRipAndPanel() { }

        public BTRipAndPanel(Guid id, TMRipAndPanel ripAndPanel, DMSFiles dms) : base(id, "Rip and panel", BackgroudTaskType.Upload, dms)
        {
            RipAndPanel = new TMRipAndPanel(ripAndPanel) { BackgroundTaskID = id };
        }

        public TMRipAndPanel RipAndPanel { get; set; }
    }

    /// <summary>The server's state of a task that it processes after the upload.</summary>
    public class BTTaskStatusResponse : BaseModel
    {
        /// <summary>
        /// FollowUploaded sends these with each task's current status and reads them back with the
        /// server's status. Only Finished and Error are applied.
        /// </summary>
        public Guid ID { get; set; }
        public BackgroundTaskStatus Status { get; set; }
        public string StatusMsg { get; set; }
    }
}

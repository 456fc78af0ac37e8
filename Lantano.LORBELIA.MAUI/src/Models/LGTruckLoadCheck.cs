/*
 * Truck load check record for a gatehouse, with a copy constructor and two display flags derived
 * from the upload and finish state.
 */
using System;
using System.Text.Json;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class LGTruckLoadCheck : BaseModel
    {
        public LGTruckLoadCheck() { }
        
        /// <summary>
        /// Copies every stored property except IsUploading, so the copy starts with IsUploading
        /// false.
        /// </summary>
        public LGTruckLoadCheck(LGTruckLoadCheck copyFrom)
        {
            GatehouseID = copyFrom.GatehouseID;
            TruckLoadCheckID = copyFrom.TruckLoadCheckID;
            TruckLoadInfoID = copyFrom.TruckLoadInfoID;
            FactoryPosition = copyFrom.FactoryPosition;
            ShipmentNo = copyFrom.ShipmentNo;
            TruckID = copyFrom.TruckID;
            TruckLP = copyFrom.TruckLP;
            SemitrailerLP = copyFrom.SemitrailerLP;
            Arrival = copyFrom.Arrival;
            Carrier = copyFrom.Carrier;
            Driver = copyFrom.Driver;
            CheckDetail = copyFrom.CheckDetail;
            IsFinished = copyFrom.IsFinished;
            GPSTrackerID = copyFrom.GPSTrackerID;
            BackgroundTaskID = copyFrom.BackgroundTaskID;
        }

        public Guid GatehouseID { get; set; }
        public Guid? TruckLoadCheckID { get; set; }
        public Guid? TruckLoadInfoID { get; set; }
        public string FactoryPosition { get; set; }
        public string ShipmentNo { get; set; }
        public string TruckID { get; set; }
        public string TruckLP { get; set; }
        public string SemitrailerLP { get; set; }
        public DateTime? Arrival { get; set; }
        public string Carrier { get; set; }
        public string Driver { get; set; }
        public string CheckDetail { get; set; }
        public bool IsFinished { get; set; }
        public string GPSTrackerID { get; set; }

        public bool IsUploading { get; set; }
        /// <summary>
        /// The two flags never hold together: while IsUploading both are false; otherwise a
        /// finished check sets IsFinishedVisible, and an unfinished one sets IsCheckRequired only
        /// when TruckLoadInfoID has a value. Example: not uploading, not finished and
        /// TruckLoadInfoID null gives neither flag.
        /// </summary>
        public bool IsFinishedVisible => !IsUploading && IsFinished;
        public bool IsCheckRequired => !IsUploading && !IsFinished && TruckLoadInfoID.HasValue;
        public Guid? BackgroundTaskID { get; set; }
    }
}

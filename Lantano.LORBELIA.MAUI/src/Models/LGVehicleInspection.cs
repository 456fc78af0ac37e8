/*
 * Vehicle inspection record for a gatehouse, with a copy constructor and a frame color chosen by
 * InspectionRequired.
 */
using System;
using System.Text.Json;
using Microsoft.Maui.Graphics;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class LGVehicleInspection : BaseModel
    {
        public LGVehicleInspection() { }

        /// <summary>
        /// Copies all ten stored properties one by one; Result is assigned as it is, with no
        /// cloning done here.
        /// </summary>
        public LGVehicleInspection(LGVehicleInspection copyFrom)
        {
            GatehouseID = copyFrom.GatehouseID;
            LicencePlate = copyFrom.LicencePlate;
            Arrival = copyFrom.Arrival;
            Carrier = copyFrom.Carrier;
            Driver = copyFrom.Driver;
            Spedition = copyFrom.Spedition;
            InspectionRequired = copyFrom.InspectionRequired;
            Result = copyFrom.Result;
            Description = copyFrom.Description;
            BackgroundTaskID = copyFrom.BackgroundTaskID;
        }

        public Guid GatehouseID { get; set; }
        public string LicencePlate { get; set; }
        public DateTime? Arrival { get; set; }
        public string Carrier { get; set; }
        public string Driver { get; set; }
        public string Spedition { get; set; }
        public bool InspectionRequired { get; set; }
        public StringRecord Result { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Looks up one of two named Color resources through Utils.FindResource on each read: the
        /// highlight key when InspectionRequired is true and the plain key otherwise.
        /// </summary>
        public Color FrameColor => InspectionRequired ? Utils.FindResource<Color>("LightSecondColorHighlight") : Utils.FindResource<Color>("LightSecondColor");
        public Guid? BackgroundTaskID { get; set; }
    }
}

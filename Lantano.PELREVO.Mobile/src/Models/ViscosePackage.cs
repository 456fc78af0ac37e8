namespace Lantano.PELREVO.Mobile.Models
{
    /// <summary>
    /// A viscose package on a processing table ("1" or "2"), in a batch.
    /// </summary>
    public class ViscosePackage : BaseModel
    {
        public Guid ID { get; set; }
        public Guid? BatchID { get; set; }
        public string Table { get; set; }
        public string SerialNo { get; set; }
        public double? Weight { get; set; }
        public double? Finish { get; set; }
        public double? Humidity { get; set; }
        public double? Absorption { get; set; }
        public string Note { get; set; }
        public DateTime? LoadingTime { get; set; }
    }
}

namespace Lantano.PELREVO.Mobile.Models
{
    /// <summary>
    /// A tub of material; only a tub in status "P" can be returned, with at most its Weight.
    /// </summary>
    public class Tub : BaseModel
    {
        public Guid ID { get; set; }
        public string Status { get; set; }
        public double? Weight { get; set; }
    }
}

namespace Lantano.PELREVO.Mobile.Models
{
    /// <summary>
    /// A material; a scanned material code belongs to it when it matches ValidationPhrase.
    /// </summary>
    public class Material : BaseModel
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
        public string ValidationPhrase { get; set; }
    }
}

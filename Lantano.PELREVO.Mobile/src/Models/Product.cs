/*
 * Holds one product as a Guid ID paired with its name.
 */
namespace Lantano.PELREVO.Mobile.Models
{
    public class Product : BaseModel
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
    }
}

/*
 * A machine known by its Guid ID and its Name.
 */
namespace Lantano.PELREVO.Mobile.Models
{
    public class Machine : BaseModel
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
    }
}

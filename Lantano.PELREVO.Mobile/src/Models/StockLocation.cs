/*
 * Holds a stock location by name only; unlike Product, it has no ID.
 */
namespace Lantano.PELREVO.Mobile.Models
{
    public class StockLocation : BaseModel
    {
        public string Name { get; set; }
    }
}

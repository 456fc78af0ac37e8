/*
 * Two integer list sizes; unlike the other models here, it does not derive from BaseModel.
 */
namespace Lantano.LORBELIA.MAUI.Models
{
    public class ListSettings
    {
        public int RowCount { get; set; }
        public int PageCount { get; set; }
    }
}

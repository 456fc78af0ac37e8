/*
 * Carries two flags, busy and server version differs, both false by default.
 */
namespace Lantano.LORBELIA.MAUI.Models
{
    public class DBAccessibility:BaseModel
    {
        public bool IsBusy { get; set; } = false;      
        public bool IsServerDiffVer { get; set; } = false;
    }
}

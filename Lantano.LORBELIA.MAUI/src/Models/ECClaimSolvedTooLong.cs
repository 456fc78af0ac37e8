/*
 * Carries a boolean Result with optional actual and maximum day counts.
 */
namespace Lantano.LORBELIA.MAUI.Models;

public class ECClaimSolvedTooLong : BaseModel
{
    public bool Result { get; set; }
    public int? ActDays { get; set; }
    public int? MaxDays { get; set; }
}

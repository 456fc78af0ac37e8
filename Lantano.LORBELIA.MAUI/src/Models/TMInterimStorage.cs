/*
 * Holds the entries for an interim-storage record: factory, operator, shift, material, tank type,
 * batch and description.
 */
namespace Lantano.LORBELIA.MAUI.Models;

public class TMInterimStorage : BaseModel
{
    public Guid Factory { get; set; }
    public GuidRecord Operator { get; set; }
    public GuidRecord Shift { get; set; }
    public GuidRecord Material { get; set; }
    public GuidRecord TankType { get; set; }
    public string BatchNo { get; set; }
    public string Description { get; set; }
}

/*
 * Holds one process-control entry: factory, time, operator, production order, glue supplier, and
 * top and bottom temperatures.
 */
using System;

namespace Lantano.LORBELIA.MAUI.Models;

public class TMMWProcessControl : BaseModel
{
    /// <summary>
    /// The test time defaults to the moment the object is created. Its setter notifies the
    /// bindings.
    /// </summary>
    DateTime? whenTested = DateTime.Now;
    public Guid Factory { get; set; }
    public DateTime? WhenTested
    {
        get => whenTested;
        set
        {
            whenTested = value;
            OnPropertyChanged("WhenTested");
        }
    }
    public GuidRecord Operator { get; set; }
    public GuidRecord ProdOrder { get; set; }
    public string GlueSupplier { get; set; }
    /// <summary>
    /// The temperatures are nullable, so an unentered reading stays null instead of 0.
    /// </summary>
    public double? TopTempBeforeGlue { get; set; }
    public double? TopTempAfterStirring { get; set; }
    public double? TopTempBeforeLaminator { get; set; }
    public string TopLaminatorPlatesTemp { get; set; }
    public double? BotTempBeforeGlue { get; set; }
    public double? BotTempAfterStirring { get; set; }
    public double? BotTempBeforeLaminator { get; set; }
    public string BotLaminatorPlatesTemp { get; set; }
}

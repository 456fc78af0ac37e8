/*
 * Holds a mixhead-exchange entry. Changing the factory or the mixhead raises notifications for
 * IsFactorySet and Switch.
 */
using System;

namespace Lantano.LORBELIA.MAUI.Models;

public class TMMixheadExchange : BaseModel
{
    Guid factory;
    GuidRecord mixhead;

    public Guid Factory
    {
        get => factory;
        set
        {
            factory = value;
            OnPropertyChanged("Factory");
            OnPropertyChanged("IsFactorySet");
        }
    }
    public GuidRecord Operator { get; set; }
    public GuidRecord Mixhead
    {
        get => mixhead;
        set
        {
            mixhead = value;
            OnPropertyChanged("Mixhead");
            OnPropertyChanged("Switch");
        }
    }
    public GuidRecord Material { get; set; }
    public GuidRecord TankOff { get; set; }
    public GuidRecord TankOn { get; set; }
    public bool Slurry { get; set; }

    public bool IsFactorySet
    {
        get => Factory != Guid.Empty;
    }

    /// <summary>
    /// This is true only when the chosen mixhead's Sort equals 1. A null mixhead gives false.
    /// </summary>
    public bool Switch
    {
        get => Mixhead?.Sort == 1;
    }
}

namespace Lantano.LORBELIA.MAUI.Models;

public class TMLamellaWidthCheck : BaseModel
{
    Guid factory;
    /// <summary>
    /// The setter also notifies IsFactorySet, so bindings that depend on a selected factory update.
    /// </summary>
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
    public GuidRecord WoolMaterialVariant { get; set; }
    public bool IsFactorySet
    {
        get => Factory != Guid.Empty;
    }
}

/*
 * Holds a protective-foil consumption entry. Setting Factory also notifies IsFactorySet, which is
 * true for any non-empty Guid.
 */
namespace Lantano.LORBELIA.MAUI.Models;

public class TMProtectiveFoilConsumption : BaseModel
{
    Guid factory;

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
    public GuidRecord ProdOrder { get; set; }
    public StringRecord ExtInt { get; set; }
    public GuidRecord Foil { get; set; }
    public string BatchNo { get; set; }
    public string Description { get; set; }

    public bool IsFactorySet
    {
        get => Factory != Guid.Empty;
    }
}

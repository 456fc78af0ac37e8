using CommunityToolkit.Mvvm.ComponentModel;

namespace Lantano.PELREVO.Mobile.Models
{
    /// <summary>
    /// A picking document: material to take from StartLocation to the machines at EndLocation.
    /// </summary>
    public class MaterialPicking : BaseModel
    {
        public Guid ID { get; set; }
        public string DocNo { get; set; }
        public DateTime? EndDate { get; set; }
        public string StartLocation { get; set; }
        public string EndLocation { get; set; }
        public double RequestedQuantity { get; set; }
        public double PreparedQuantity { get; set; }
        public double PickedQuantity { get; set; }
    }

    /// <summary>
    /// One material of a picking.
    /// </summary>
    public class MaterialPickingMaterial : BaseModel
    {
        public Guid PickingID { get; set; }
        public Guid MaterialID { get; set; }
        public string Material { get; set; }
        public double RequestedQuantity { get; set; }
        public double PreparedQuantity { get; set; }
        public double PickedQuantity { get; set; }
    }

    /// <summary>
    /// One machine that a material of a picking goes to.
    /// </summary>
    public class MaterialPickingMachine : BaseModel
    {
        public Guid PickingID { get; set; }
        public Guid MaterialID { get; set; }
        public Guid MachineID { get; set; }
        public string Machine { get; set; }
        public double RequestedQuantity { get; set; }
        public double PreparedQuantity { get; set; }
        public double PickedQuantity { get; set; }
    }

    /// <summary>
    /// A package of a material made ready for a picking; the screen fills it from a scanned code.
    /// </summary>
    public partial class MaterialPickingPrepared : BaseModel
    {
        [ObservableProperty]
        public partial Guid ID { get; set; }

        [ObservableProperty]
        public partial Guid PickingID { get; set; }

        [ObservableProperty]
        public partial Guid MaterialID { get; set; }

        [ObservableProperty]
        public partial string Barcode { get; set; }

        [ObservableProperty]
        public partial double? Quantity { get; set; }

        [ObservableProperty]
        public partial string Batch { get; set; }

        [ObservableProperty]
        public partial string SerialNo { get; set; }

        [ObservableProperty]
        public partial string Note { get; set; }
    }

    /// <summary>
    /// A package of a material handed over at a machine.
    /// </summary>
    public partial class MaterialPickingPickup : MaterialPickingPrepared
    {
        [ObservableProperty]
        public partial Guid MachineID { get; set; }

        [ObservableProperty]
        public partial string Machine { get; set; }
    }
}

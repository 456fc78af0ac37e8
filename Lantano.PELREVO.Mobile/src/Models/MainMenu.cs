using CommunityToolkit.Mvvm.ComponentModel;
using Lantano.PELREVO.Mobile.Code;

namespace Lantano.PELREVO.Mobile.Models
{
    /// <summary>
    /// The menu for the user's rights. A right is named after its menu entry ("ViscoseReceipt");
    /// a group shows when the user has a right in it, the foreman group for a foreman.
    /// </summary>
    public partial class MainMenu : BaseModel
    {
        private readonly List<string> rights;

        public MainMenu(List<string> rights)
        {
            this.rights = rights;
        }

        /// <summary>
        /// Whether the user has the right to the menu entry of that name.
        /// </summary>
        public bool this[string right] => rights.Contains(right);

        public bool IsForemanMenuVisible => Settings.UserIsForeman;
        public bool IsViscoseMenuVisible => rights.Any(x => x.StartsWith("Viscose"));
        public bool IsMachinesMenuVisible => rights.Any(x => x.StartsWith("Machines"));
        public bool IsBlueBoxMenuVisible => rights.Any(x => x.StartsWith("BlueBox"));
        public bool IsOtherMaterialMenuVisible => rights.Any(x => x.StartsWith("OtherMaterial"));

        [ObservableProperty]
        public partial bool IsForemanMenuExpanded { get; set; }

        [ObservableProperty]
        public partial bool IsViscoseMenuExpanded { get; set; }

        [ObservableProperty]
        public partial bool IsMachinesMenuExpanded { get; set; }

        [ObservableProperty]
        public partial bool IsBlueBoxMenuExpanded { get; set; }

        [ObservableProperty]
        public partial bool IsOtherMaterialMenuExpanded { get; set; }
    }
}

/*
 * Static helpers that read menu state out of a nullable MenuViewModel for the menu page, returning
 * tuples that pair a value with a flag saying whether the underlying menu or rights object was
 * present. Every lookup goes through GetMenu, so a null view model or null Menu collapses to false
 * or null values with the flag false instead of throwing. Submenu accessors pair a Has... flag
 * with "menu exists"; name accessors pair a Rights string with "rights exist". The setters write
 * IsGatehouseMenuExpanded and do nothing when no menu is loaded.
 */
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class MenuPage : BasePage<MenuViewModel>
{
    /// <summary>
    /// Single null-propagating entry point; a null vm yields null, which the callers turn into
    /// false or null defaults.
    /// </summary>
    private static MainMenu? GetMenu(MenuViewModel? vm) => vm?.Menu;

    /// <summary>
    /// Name is null when either Menu or Rights is null; isVisible is true only when Rights is
    /// non-null, so a present Rights with a null TMFirst gives (null, true).
    /// </summary>
    private static (string Name, bool isVisible) GetTMFIrstName(MenuViewModel? vm) =>
        (GetMenu(vm)?.Rights?.TMFirst, GetMenu(vm)?.Rights is not null);

    private static MobileUserRights? GetRights(MenuViewModel? vm) => vm?.Menu?.Rights;

    /// <summary>
    /// A missing menu gives (false, false); a loaded menu without the submenu gives (false, true).
    /// </summary>
    private static (bool isVisible, bool isEnabled) GetIsProductionVisible(MenuViewModel? vm) =>
        (GetMenu(vm)?.HasProductionControlsSubmenu ?? false, GetMenu(vm) is not null);

    private static (string Name, bool isVisible) GetTMSecondName(MenuViewModel? vm) =>
        (GetMenu(vm)?.Rights?.TMFirst, GetMenu(vm)?.Rights is not null);

    private static (bool isVisible, bool isEnabled) GetIsFinalQualityChecklistVisible(MenuViewModel? vm) =>
        (GetMenu(vm)?.HasFinalQualityChecklistSubmenu ?? false, GetMenu(vm) is not null);

    private static (string Name, bool isVisible) GetWarehouseName(MenuViewModel? vm) =>
        (GetMenu(vm)?.Rights?.TMFirst, GetMenu(vm)?.Rights is not null);

    private static (bool isVisible, bool isEnabled) GetIsAdditionalControlsVisible(MenuViewModel? vm) =>
        (GetMenu(vm)?.HasAdditionalControlsSubmenu ?? false, GetMenu(vm) is not null);

    private static (string Name, bool isVisible) GetDevQualityName(MenuViewModel? vm) =>
        (GetMenu(vm)?.Rights?.TMFirst, GetMenu(vm)?.Rights is not null);

    private static (bool isVisible, bool isEnabled) GetIsMWProcessControlVisible(MenuViewModel? vm) =>
        (GetMenu(vm)?.HasMWProcessControlSubmenu ?? false, GetMenu(vm) is not null);

    private static (string Name, bool isVisible) GetWinMgrName(MenuViewModel? vm) =>
        (GetMenu(vm)?.Rights?.TMFirst, GetMenu(vm)?.Rights is not null);

    private static (bool isVisible, bool isEnabled) GetIsGatehouseVisible(MenuViewModel? vm) =>
        (GetMenu(vm)?.HasGatehouseMenu ?? false, GetMenu(vm) is not null);

    /// <summary>
    /// These three getters read the same IsGatehouseMenuExpanded flag, so each reflects a write
    /// made through any of the three setters.
    /// </summary>
    private static (bool Value, bool isEnabled) GetGatehouseMenuExpanded(MenuViewModel? vm) =>
        (GetMenu(vm)?.IsGatehouseMenuExpanded ?? false, GetMenu(vm) is not null);

    /// <summary>
    /// The write is dropped silently when vm or its Menu is null; the value is not kept anywhere
    /// else.
    /// </summary>
    private static void SetGatehouseMenuExpanded(MenuViewModel? vm, bool value)
    {
        var menu = GetMenu(vm);
        if (menu is not null)
            menu.IsGatehouseMenuExpanded = value;
    }

    private static (bool Value, bool isEnabled) GetIsGatehouseMenuExpanded(MenuViewModel? vm) =>
        (GetMenu(vm)?.IsGatehouseMenuExpanded ?? false, GetMenu(vm) is not null);

    private static void SetGatehouseMenuMenuExpanded(MenuViewModel? vm, bool value)
    {
        var menu = GetMenu(vm);
        if (menu is not null)
            menu.IsGatehouseMenuExpanded = value;
    }

    private static (bool Value, bool isEnabled) GetGatehouseMenuIsExpanded(MenuViewModel? vm) =>
        (GetMenu(vm)?.IsGatehouseMenuExpanded ?? false, GetMenu(vm) is not null);

    private static void SetGatehouseMenuMenuIsExpanded(MenuViewModel? vm, bool value)
    {
        var menu = GetMenu(vm);
        if (menu is not null)
            menu.IsGatehouseMenuExpanded = value;
    }

    private static (bool isVisible, bool isEnabled) GetIsGatehouseVehicleInspectionVisible(MenuViewModel? vm) =>
        (GetMenu(vm)?.HasGatehouseVehicleInspectionSubmenu ?? false, GetMenu(vm) is not null);

    private static (bool isVisible, bool isEnabled) GetIsTruckLoadCheckVisible(MenuViewModel? vm) =>
        (GetMenu(vm)?.HasTruckLoadCheckSubmenu ?? false, GetMenu(vm) is not null);

    /// <summary>
    /// Reads GHFirst from Rights, with the same null rules as GetTMFIrstName.
    /// </summary>
    private static (string Name, bool isVisible) GetGatehouseName(MenuViewModel? vm) =>
        (GetMenu(vm)?.Rights?.GHFirst, GetMenu(vm)?.Rights is not null);

    /// <summary>
    /// A missing menu gives (false, false), and isEnabled separates that case from a loaded menu
    /// whose HasNoForms is false.
    /// </summary>
    private static (bool isVisible, bool isEnabled) GetHasNoFormsVisible(MenuViewModel? vm) =>
        (GetMenu(vm)?.HasNoForms ?? false, GetMenu(vm) is not null);
}

/*
 * Builds the main menu from rights fetched for the logged-in user, and opens a form directly when
 * the user has exactly one. LoadData first checks accessibility and whether the user is locked,
 * then refreshes the PDF print permission, logs the app version, makes sure the notification token
 * is registered, and then loads the rights. If any awaited step throws, LoadData stops before the
 * menu is filled. The ExpandColapse methods each toggle one section and raise Menu, because the
 * view binds to the whole object.
 */
namespace Lantano.LORBELIA.MAUI.ViewModels;

public class MenuViewModel : BaseViewModel
{
    public MainMenu Menu { get; set; } = new MainMenu();
    public double LineWidth { get; private set; }

    protected override async Task LoadData(bool initializing)
    {
        await LORBELIARestApi.CheckAccessibility();
        await Global.CheckIfUserIsLocked();

        // Stored in Settings so that other pages can read the print permission.
        Settings.ShowPrint = await LORBELIARestApi.CanGeneratePDF();

        // Any exception from version logging is swallowed, so it cannot stop the menu from
        // loading.
        try
        {
            LORBELIARestApi.LogApplicationVersion();
        }
        catch
        {
        }

        // A token is added only when the server reports that it has none.
        if (!await LORBELIARestApi.NotificationTokenExistsInDB())
        {
            await LORBELIARestApi.NotificationAddToken();
        }

        MobileUserRights rights = await LORBELIARestApi.MobileUserRightsGet(Settings.UserID);

        // Rights are assigned before the Has… flags are read. Each section starts expanded when
        // its matching flag is true.
        Menu.Rights = rights;
        Menu.IsClaimMenuExpanded = Menu.HasClaimMenu;
        Menu.IsContactMenuExpanded = Menu.HasContactMenu;
        Menu.IsDocumentMenuExpanded = Menu.HasDocumentMenu;
        Menu.IsGatehouseMenuExpanded = Menu.HasGatehouseMenu;
        Menu.IsProjectMenuExpanded = Menu.HasProjectMenu;
        Menu.IsTechnicalModuleMenuExpanded = Menu.HasTechnicalModuleMenu;

        // Menu's own properties were changed directly, so one notification for Menu refreshes the
        // bindings.
        OnPropertyChanged("Menu");

        // With zero or several forms the menu stays open. If FormsCount is 1 but none of the
        // listed flags is true, the menu also stays.
        if (rights.FormsCount == 1)
        {
            // Order decides the target: the first true flag wins. For example, a user whose only
            // right is price approval lands on PAPriceApproveListPage, which replaces the menu.
            // RipAndPanel gets a new empty TMRipAndPanel, and the three quality rights open the
            // same list page with different Module values.
            if (rights.HasRightClaimApprove) await NavigationService.CloseActiveAndShowPageEx<ECApproveListPage>();
            else if (rights.HasRightClaimSearch) await NavigationService.CloseActiveAndShowPageEx<ECClaimSearchPage>();
            else if (rights.HasRightProjectSearch) await NavigationService.CloseActiveAndShowPageEx<ProjectSearchPage>();
            else if (rights.HasRightContactSearch) await NavigationService.CloseActiveAndShowPageEx<ContactSearchPage>();
            else if (rights.HasRightPriceApprove) await NavigationService.CloseActiveAndShowPageEx<PAPriceApproveListPage>();
            else if (rights.HasRightInterimStorage) await NavigationService.CloseActiveAndShowPageEx<TMInterimStoragePage>();
            else if (rights.HasRightMixhedExchange) await NavigationService.CloseActiveAndShowPageEx<TMMixheadExchangePage>();
            else if (rights.HasRightWoolConsumption) await NavigationService.CloseActiveAndShowPageEx<TMWoolConsumptionPage>();
            else if (rights.HasRightLamellaWidthCheck) await NavigationService.CloseActiveAndShowPageEx<TMLamellaWidthCheckPage>();
            else if (rights.HasRightRipAndPanel) await NavigationService.CloseActiveAndShowPageEx<TMRipAndPanelPage>(Guid.NewGuid(), new() { { "TMRipAndPanel", new TMRipAndPanel() } });
            else if (rights.HasRightGatehouseVehicleInspection) await NavigationService.CloseActiveAndShowPageEx<LGVehicleInspectionListPage>();
            else if (rights.HasRightTruckLoadCheck) await NavigationService.CloseActiveAndShowPageEx<LGTruckLoadCheckListPage>();
            else if (rights.HasRightProtectiveFoilConsumption) await NavigationService.CloseActiveAndShowPageEx<TMProtectiveFoilConsumptionPage>();
            else if (rights.HasRightDocumentApproval) await NavigationService.CloseActiveAndShowPageEx<DAAuthorizingRequestListPage>();
            else if (rights.HasRightProductionControls) await NavigationService.CloseActiveAndShowPageEx<TMQualityCheckListPage>(Guid.NewGuid(), new() { { "Module", TMModules.ProductionControl } });
            else if (rights.HasRightFinalQualityChecklist) await NavigationService.CloseActiveAndShowPageEx<TMQualityCheckListPage>(Guid.NewGuid(), new() { { "Module", TMModules.FinalQualityChecklist } });
            else if (rights.HasRightAdditionalControls) await NavigationService.CloseActiveAndShowPageEx<TMQualityCheckListPage>(Guid.NewGuid(), new() { { "Module", TMModules.AdditionalControls } });
            else if (rights.HasRightMWProcessControl) await NavigationService.CloseActiveAndShowPageEx<TMMWProcessControlPage>();
        }
    }

    /// <summary>
    /// Each ExpandColapse method flips one flag and raises Menu.
    /// </summary>
    public void ExpandColapseClaimMenu()
    {
        Menu.IsClaimMenuExpanded = !Menu.IsClaimMenuExpanded;
        OnPropertyChanged("Menu");
    }

    public void ExpandColapseProjectMenu()
    {
        Menu.IsProjectMenuExpanded = !Menu.IsProjectMenuExpanded;
        OnPropertyChanged("Menu");
    }

    public void ExpandColapseContactMenu()
    {
        Menu.IsContactMenuExpanded = !Menu.IsContactMenuExpanded;
        OnPropertyChanged("Menu");
    }

    public void ExpandColapseDocumentMenu()
    {
        Menu.IsDocumentMenuExpanded = !Menu.IsDocumentMenuExpanded;
        OnPropertyChanged("Menu");
    }

    public void ExpandColapseTechnicalModuleMenu()
    {
        Menu.IsTechnicalModuleMenuExpanded = !Menu.IsTechnicalModuleMenuExpanded;
        OnPropertyChanged("Menu");
    }

    public void ExpandColapseGatehouseModuleMenu()
    {
        Menu.IsGatehouseMenuExpanded = !Menu.IsGatehouseMenuExpanded;
        OnPropertyChanged("Menu");
    }
}

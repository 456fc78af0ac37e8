/*
 * Code-behind for a menu page that reacts to taps in two ways. Section header taps call a
 * view-model method that expands or collapses that section. Item taps open a page through
 * NavigationService.ShowPageEx, passing the page type and true. The mass logout item instead
 * awaits the view model's ForcedLogout. Each awaiting handler disables the tapped Grid for the
 * whole await and re-enables it in a finally block, so a second tap cannot start the same action
 * while the first is still running.
 */
using Lantano.PELREVO.Mobile.ViewModels;

namespace Lantano.PELREVO.Mobile.Views;

public partial class MenuPage : BasePage<MenuViewModel>
{
    /// <summary>
    /// The view model goes to the base class, which is where BindingContext gets the MenuViewModel
    /// members used below; InitializeComponent then builds the page's markup elements.
    /// </summary>
    public MenuPage(MenuViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }

    /// <summary>
    /// Header taps only change view-model state and return at once, so they are synchronous and
    /// need no disabling.
    /// </summary>
    private void ForemanMenu_Tapped(object sender, EventArgs e)
    {
        BindingContext.ExpandColapseForemanMenu();
    }
    /// <summary>
    /// The handler is async void because event handlers must return void; the await still lets the
    /// UI thread run while the page opens.
    /// </summary>
    private async void InvalidVerificationsLogMenu_Tapped(object sender, EventArgs e)
    {
        // The sender is cast to Grid because every item handler disables the element that raised
        // the tap.
        var item = sender as Grid;

        // Disabling the grid before awaiting stops repeated taps from opening the same page twice.
        item.IsEnabled = false;

        try
        {
            await NavigationService.ShowPageEx<InvalidVerificationsLogPage>(true);
        }
        finally
        {
            // Re-enabling in finally keeps the item usable even when ShowPageEx throws, so a
            // failed navigation does not lock the menu entry.
            item.IsEnabled = true;
        }
    }
    /// <summary>
    /// Unlike the other items, this one runs an action in the view model instead of opening a page,
    /// but it uses the same guard.
    /// </summary>
    private async void MassUserLogoutMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;

        item.IsEnabled = false;

        try
        {
            // The grid stays disabled until ForcedLogout completes, so a second logout cannot
            // start while one is running.
            await BindingContext.ForcedLogout();
        }
        finally
        {
            item.IsEnabled = true;
        }
    }
    /// <summary>
    /// The view model holds the expanded state of the Viscose section, so the page only forwards
    /// the tap.
    /// </summary>
    private void ViscoseMenu_Tapped(object sender, EventArgs e)
    {
        BindingContext.ExpandColapsViscoseMenu();
    }
    private async void ViscoseReceiptMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;

        item.IsEnabled = false;

        try
        {
            // The generic argument alone picks the target page; every item passes the same true
            // flag.
            await NavigationService.ShowPageEx<ViscoseReceiptPage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }
    private async void ViscoseTranferToIssuedMaterialStockMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;

        item.IsEnabled = false;

        try
        {
            // The handler name and page name share the misspelling ViscoseTranfer, so renaming one
            // means renaming the other as well.
            await NavigationService.ShowPageEx<ViscoseTranferToIssuedMaterialStockPage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }
    private async void ViscoseTransferToViscoseStockMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;

        item.IsEnabled = false;

        try
        {
            await NavigationService.ShowPageEx<ViscoseTransferToViscoseStockPage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }
    private async void ViscoseUnstockingMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;

        item.IsEnabled = false;

        try
        {
            // Same disable, navigate and re-enable sequence, here opening the unstocking page.
            await NavigationService.ShowPageEx<ViscoseUnstockingPage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }
    private async void ViscoseInsertionToCardingMachineMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;

        item.IsEnabled = false;

        try
        {
            await NavigationService.ShowPageEx<ViscoseInsertionToCardingMachinePage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }
    private async void ViscoseErrorLogMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;

        item.IsEnabled = false;

        try
        {
            // The error log page is opened with the same guard, so repeated taps during navigation
            // are ignored.
            await NavigationService.ShowPageEx<ViscoseErrorLogPage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }
    /// <summary>
    /// Toggles the Machines section the same way the other headers toggle theirs.
    /// </summary>
    private void MachinesMenu_Tapped(object sender, EventArgs e)
    {
        BindingContext.ExpandColapseMachinesMenu();
    }
    private async void MachinesMaterialAdditionMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;

        item.IsEnabled = false;

        try
        {
            // Opens the material addition page; the grid is re-enabled once the await finishes or
            // fails.
            await NavigationService.ShowPageEx<MachinesMaterialAdditionPage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }
    private async void MachinesTubReturnMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;

        item.IsEnabled = false;

        try
        {
            await NavigationService.ShowPageEx<MachinesTubReturnPage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }
    /// <summary>
    /// Toggles the BlueBox section through the view model.
    /// </summary>
    private void BlueBoxMenu_Tapped(object sender, EventArgs e)
    {
        BindingContext.ExpandColapseBlueBoxMenu();
    }
    private async void BlueBoxRuggliStockingMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;

        item.IsEnabled = false;

        try
        {
            await NavigationService.ShowPageEx<BlueBoxRuggliStockingPage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }
    private async void BlueBoxTransferToStockMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;

        item.IsEnabled = false;

        try
        {
            // Each BlueBox item repeats the same guarded navigation and differs only in the page
            // type it opens.
            await NavigationService.ShowPageEx<BlueBoxTransferToStockPage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }
    private async void BlueBoxTransferToWrappersMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;

        item.IsEnabled = false;

        try
        {
            await NavigationService.ShowPageEx<BlueBoxTransferToWrappersPage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }
    private async void BlueBoxUnstockingToWrapperMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;

        item.IsEnabled = false;

        try
        {
            await NavigationService.ShowPageEx<BlueBoxUnstockingToWrapperPage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }
    private async void BlueBoxRefundFromWrapperMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;

        item.IsEnabled = false;

        try
        {
            // Opens the refund page, disabling the tapped grid for the duration of the navigation.
            await NavigationService.ShowPageEx<BlueBoxRefundFromWrapperPage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }
    private async void BlueBoxUnstockingMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;

        item.IsEnabled = false;

        try
        {
            await NavigationService.ShowPageEx<BlueBoxUnstockingPage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }
    private async void BlueBoxErrorLogMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;

        item.IsEnabled = false;

        try
        {
            await NavigationService.ShowPageEx<BlueBoxErrorLogPage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }
    /// <summary>
    /// Toggles the OtherMaterial section through the view model.
    /// </summary>
    private void OtherMaterialMenu_Tapped(object sender, EventArgs e)
    {
        BindingContext.ExpandColapseOtherMaterialMenu();
    }
    private async void OtherMaterialReceiptMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;

        item.IsEnabled = false;

        try
        {
            await NavigationService.ShowPageEx<OtherMaterialReceiptPage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }
    private async void OtherMaterialBlockageOnMachineMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;

        item.IsEnabled = false;

        try
        {
            // Opens the blockage page with the same disable and re-enable sequence.
            await NavigationService.ShowPageEx<OtherMaterialBlockageOnMachinePage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }
    private async void OtherMaterialTransferMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;

        item.IsEnabled = false;

        try
        {
            await NavigationService.ShowPageEx<OtherMaterialTransferPage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }
    private async void OtherMaterialPickingMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;

        item.IsEnabled = false;

        try
        {
            // The page type here is OtherMaterialPickingListPage, although the handler is named
            // OtherMaterialPickingMenu.
            await NavigationService.ShowPageEx<OtherMaterialPickingListPage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }
    private async void OtherMaterialDispensingMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;

        item.IsEnabled = false;

        try
        {
            // Last menu item; the grid is re-enabled in finally as in every other handler.
            await NavigationService.ShowPageEx<OtherMaterialDispensingPage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }
}

/*
 * Code-behind for a menu page built from tappable Grid rows. Section header taps hand off to the
 * view model to expand or collapse a group, so the page keeps no menu state of its own. Item taps
 * all follow one pattern: disable the tapped Grid, await NavigationService.ShowPageEx for a target
 * page, then re-enable the Grid in a finally block. A few items also pass a freshly generated Guid
 * and a dictionary of named parameters along with the target page.
 */
using System;
using System.Collections.Generic;

using Microsoft.Maui.Controls;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Services;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class MenuPage : BasePage<MenuViewModel>
{
    /// <summary>
    /// The view model is passed in and handed to the base page; InitializeComponent then builds the
    /// controls declared in XAML, which wire their taps to the handlers below.
    /// </summary>
    public MenuPage(MenuViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }

    /// <summary>
    /// Each header handler forwards straight to the matching toggle method on the binding context
    /// and does nothing else.
    /// </summary>
    private void ClaimMenu_Tapped(object sender, EventArgs e)
    {
        BindingContext.ExpandColapseClaimMenu();
    }

    private void ProjectMenu_Tapped(object sender, EventArgs e)
    {
        BindingContext.ExpandColapseProjectMenu();
    }

    private void ContactMenu_Tapped(object sender, EventArgs e)
    {
        BindingContext.ExpandColapseContactMenu();
    }

    private void DocumentMenu_Tapped(object sender, EventArgs e)
    {
        BindingContext.ExpandColapseDocumentMenu();
    }

    private void TechnicalModuleMenu_Tapped(object sender, EventArgs e)
    {
        BindingContext.ExpandColapseTechnicalModuleMenu();
    }

	/// <summary>
	/// The gatehouse header calls the GatehouseModule variant of the toggle, unlike the other
	/// headers, whose handler and method names match.
	/// </summary>
	private void GatehouseMenu_Tapped(object sender, EventArgs e)
	{
		BindingContext.ExpandColapseGatehouseModuleMenu();
	}

	/// <summary>
	/// The sender is cast to Grid and disabled for the whole await, so extra taps on the same row
	/// cannot start a second navigation while the first is still running.
	/// </summary>
	private async void ClaimApproveMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;
        item!.IsEnabled = false;
        try
        {
            await NavigationService.ShowPageEx<ECApproveListPage>(true);
        }
        finally
        {
            // Re-enabling sits in finally so the row becomes tappable again even when ShowPageEx
            // throws; the exception itself still leaves this async void handler.
            item.IsEnabled = true;
        }
    }

    /// <summary>
    /// Same disable, navigate, re-enable pattern as the approve item, targeting the claim search
    /// page.
    /// </summary>
    private async void ClaimSearchMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;
        item!.IsEnabled = false;
        try
        {
            await NavigationService.ShowPageEx<ECClaimSearchPage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }

    private async void ProjectSearchMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;
        item!.IsEnabled = false;
        try
        {
            await NavigationService.ShowPageEx<ProjectSearchPage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }

    private async void ContactSearchMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;
        item!.IsEnabled = false;
        try
        {
            await NavigationService.ShowPageEx<ContactSearchPage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }

    private async void QuotationSearchMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;
        item!.IsEnabled = false;
        try
        {
            await NavigationService.ShowPageEx<QuotationSearchPage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }

     /// <summary>
     /// Document approval opens the authorizing request list page using the same guarded pattern.
     /// </summary>
     private async void DocumentApproval_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;
        item!.IsEnabled = false;
        try
        {
            await NavigationService.ShowPageEx<DAAuthorizingRequestListPage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }

    /// <summary>
    /// Price approval follows the identical pattern with its own list page.
    /// </summary>
    private async void PriceApproveMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;
        item!.IsEnabled = false;
        try
        {
            await NavigationService.ShowPageEx<PAPriceApproveListPage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }

    /// <summary>
    /// The technical module items from here on each open one TM page with the plain overload.
    /// </summary>
    private async void InterimStorageMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;
        item!.IsEnabled = false;
        try
        {
            await NavigationService.ShowPageEx<TMInterimStoragePage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }

    private async void MixhedExchangeMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;
        item!.IsEnabled = false;
        try
        {
            await NavigationService.ShowPageEx<TMMixheadExchangePage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }

    private async void WoolConsumptionMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;
        item!.IsEnabled = false;
        try
        {
            await NavigationService.ShowPageEx<TMWoolConsumptionPage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }

    private async void LamellaWidthCheck_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;
        item!.IsEnabled = false;
        try
        {
            await NavigationService.ShowPageEx<TMLamellaWidthCheckPage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }


    /// <summary>
    /// Rip and panel uses the overload that also takes a Guid and a parameter dictionary. A new
    /// Guid is made on every tap, so no two navigations share one.
    /// </summary>
    private async void RipAndPanel_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;
        item!.IsEnabled = false;
        try
        {
            // The dictionary key comes from nameof, giving the string "TMRipAndPanel"; renaming
            // that type changes the key. The value is a newly constructed TMRipAndPanel instance.
            await NavigationService.ShowPageEx<TMRipAndPanelPage>(Guid.NewGuid(), new Dictionary<string, object>{ {nameof(TMRipAndPanel), new TMRipAndPanel() } }, true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }

    /// <summary>
    /// Gatehouse items open their list pages with the same guarded navigation.
    /// </summary>
    private async void GatehouseVehicleInspectionMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;
        item!.IsEnabled = false;
        try
        {
            await NavigationService.ShowPageEx<LGVehicleInspectionListPage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }

    private async void TruckLoadCheckMenu_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;
        item!.IsEnabled = false;
        try
        {
            await NavigationService.ShowPageEx<LGTruckLoadCheckListPage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }

    /// <summary>
    /// Protective foil consumption opens its TM page through the plain overload.
    /// </summary>
    private async void ProtectiveFoilConsumption_Tapped(object sender, EventArgs e)
    {
        var item = sender as Grid;
        item!.IsEnabled = false;
        try
        {
            await NavigationService.ShowPageEx<TMProtectiveFoilConsumptionPage>(true);
        }
        finally
        {
            item.IsEnabled = true;
        }
    }

	/// <summary>
	/// Production controls, final quality checklist and additional controls all open
	/// TMQualityCheckListPage. They differ only in the TMModules value stored under the "Module"
	/// key, and each tap generates its own new Guid.
	/// </summary>
	private async void ProductionControls_Tapped(object sender, EventArgs e)
	{
		var item = sender as Grid;
		item!.IsEnabled = false;
		try
		{
			await NavigationService.ShowPageEx<TMQualityCheckListPage>(Guid.NewGuid(), new Dictionary<string, object> { { "Module", TMModules.ProductionControl } }, true);
		}
		finally
		{
			item.IsEnabled = true;
		}
	}

	private async void FinalQualityChecklist_Tapped(object sender, EventArgs e)
	{
		var item = sender as Grid;
		item!.IsEnabled = false;
		try
		{
			// Same page as production controls, selected by the FinalQualityChecklist module value.
			await NavigationService.ShowPageEx<TMQualityCheckListPage>(Guid.NewGuid(), new Dictionary<string, object> { { "Module", TMModules.FinalQualityChecklist } }, true);
		}
		finally
		{
			item.IsEnabled = true;
		}
	}

	private async void AdditionalControls_Tapped(object sender, EventArgs e)
	{
		var item = sender as Grid;
		item!.IsEnabled = false;
		try
		{
			// Same page as production controls, selected by the AdditionalControls module value.
			await NavigationService.ShowPageEx<TMQualityCheckListPage>(Guid.NewGuid(), new Dictionary<string, object> { { "Module", TMModules.AdditionalControls } }, true);
		}
		finally
		{
			item.IsEnabled = true;
		}
	}

	/// <summary>
	/// The MW process control item goes back to the plain overload with no parameters, like most
	/// items on the page.
	/// </summary>
	private async void MWProcessControl_Tapped(object sender, EventArgs e)
	{
		var item = sender as Grid;
		item!.IsEnabled = false;
		try
		{
			await NavigationService.ShowPageEx<TMMWProcessControlPage>(true);
		}
		finally
		{
			item.IsEnabled = true;
		}
	}
}

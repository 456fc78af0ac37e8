/*
 * Supplies compiled bindings from MenuViewModel to the project, approval and technical-module
 * entries of the menu page, reading menu flags through vm.Menu and rights or counts through
 * vm.Menu.Rights. Each property is an expression-bodied static getter, so every read builds a new
 * binding object. The null-conditional chain makes a missing Menu or Rights give null instead of
 * throwing.
 */
using Microsoft.Maui.Controls;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class MenuPage : BasePage<MenuViewModel>
{
	/// <summary>
	/// Binding.Create takes its path from the lambda, so renaming a property it reads fails at
	/// compile time rather than leaving a silently broken binding.
	/// </summary>
	static BindingBase PriceApproveSubmenuBinding =>
		Binding.Create(static (MenuViewModel vm) => vm.Menu?.HasPriceApproveSubmenu);

	/// <summary>
	/// If Rights is null this yields null rather than zero.
	/// </summary>
	static BindingBase PriceApproveCountBinding =>
		Binding.Create(static (MenuViewModel vm) => vm.Menu?.Rights?.PriceApproveCount);

	static BindingBase QuotationSearchSubmenuBinding =>
		Binding.Create(static (MenuViewModel vm) => vm.Menu?.HasQuotationSearchSubmenu);

	/// <summary>
	/// Reads the same DocFirst right as DocumentApprovalRightsBinding, so both items change
	/// together.
	/// </summary>
	static BindingBase QuotationSearchRightsBinding =>
		Binding.Create(static (MenuViewModel vm) => vm.Menu?.Rights?.DocFirst);

	static BindingBase DocumentApprovalSubmenuBinding =>
		Binding.Create(static (MenuViewModel vm) => vm.Menu?.HaDocumentApprovalSubmenu);

	static BindingBase DocumentApprovalRightsBinding =>
		Binding.Create(static (MenuViewModel vm) => vm.Menu?.Rights?.DocFirst);

	static BindingBase DocumentApproveCountBinding =>
		Binding.Create(static (MenuViewModel vm) => vm.Menu?.Rights?.DocumentApproveCount);

	static BindingBase ProjectMenuBinding =>
		Binding.Create(static (MenuViewModel vm) => vm.Menu?.HasProjectMenu);

	/// <summary>
	/// This and the next two bindings read the same IsProjectMenuExpanded flag, so all three
	/// targets follow one toggle.
	/// </summary>
	static BindingBase ProjectMenuExpandedBinding =>
		Binding.Create(static (MenuViewModel vm) => vm.Menu?.IsProjectMenuExpanded);

	static BindingBase ProjectMenuExpandedSecondBinding =>
		Binding.Create(static (MenuViewModel vm) => vm.Menu?.IsProjectMenuExpanded);

	static BindingBase ProjectMenuExpandedThirdBinding =>
		Binding.Create(static (MenuViewModel vm) => vm.Menu?.IsProjectMenuExpanded);

	static BindingBase ProjectSearchSubmenuBinding =>
		Binding.Create(static (MenuViewModel vm) => vm.Menu?.HasProjectSearchSubmenu);

	static BindingBase TechnicalModuleMenuBinding =>
		Binding.Create(static (MenuViewModel vm) => vm.Menu?.HasTechnicalModuleMenu);

	/// <summary>
	/// Like the project ones, the three technical-module expanded bindings share one flag.
	/// </summary>
	static BindingBase TechnicalModuleMenuExpandedBinding =>
		Binding.Create(static (MenuViewModel vm) => vm.Menu?.IsTechnicalModuleMenuExpanded);

	static BindingBase TechnicalModuleMenuExpandedSecondBinding =>
		Binding.Create(static (MenuViewModel vm) => vm.Menu?.IsTechnicalModuleMenuExpanded);

	static BindingBase TechnicalModuleMenuExpandedThirdBinding =>
		Binding.Create(static (MenuViewModel vm) => vm.Menu?.IsTechnicalModuleMenuExpanded);

	static BindingBase InterimStorageSubmenuBinding =>
		Binding.Create(static (MenuViewModel vm) => vm.Menu?.HasInterimStorageSubmenu);

	static BindingBase MixedExchangeSubmenuBinding =>
		Binding.Create(static (MenuViewModel vm) => vm.Menu?.HasMixhedExchangeSubmenu);

	/// <summary>
	/// TMFirst also drives the lamella, rip-and-panel and protective-foil rights bindings, so those
	/// four items share one right.
	/// </summary>
	static BindingBase WoolConsumptionRightsBinding =>
		Binding.Create(static (MenuViewModel vm) => vm.Menu?.Rights?.TMFirst);

	static BindingBase WoolConsumptionSubmenuBinding =>
		Binding.Create(static (MenuViewModel vm) => vm.Menu?.HasWoolConsumptionSubmenu);

	static BindingBase LamellaWidthCheckRightsBinding =>
		Binding.Create(static (MenuViewModel vm) => vm.Menu?.Rights?.TMFirst);

	static BindingBase LamellaWidthCheckSubmenuBinding =>
		Binding.Create(static (MenuViewModel vm) => vm.Menu?.HasLamellaWidthCheckSubmenu);

	static BindingBase RipAndPanelRightsBinding =>
		Binding.Create(static (MenuViewModel vm) => vm.Menu?.Rights?.TMFirst);

	static BindingBase RipAndPanelSubmenuBinding =>
		Binding.Create(static (MenuViewModel vm) => vm.Menu?.HasRipAndPanelSubmenu);

	static BindingBase ProtectiveFoilConsumptionRightsBinding =>
		Binding.Create(static (MenuViewModel vm) => vm.Menu?.Rights?.TMFirst);

	/// <summary>
	/// Last of the submenu flags; like the others it reads only Menu, not Rights.
	/// </summary>
	static BindingBase ProtectiveFoilConsumptionSubmenuBinding =>
		Binding.Create(static (MenuViewModel vm) => vm.Menu?.HasProtectiveFoilConsumptionSubmenu);
}

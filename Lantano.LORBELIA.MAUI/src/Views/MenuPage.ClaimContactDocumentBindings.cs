/*
 * Supplies typed bindings from the menu page's controls to MenuViewModel, with one static factory
 * per property, grouped into general, claim, contact and document entries. Each factory calls
 * BindingBase.Create with a lambda path, so every call returns a fresh binding rather than a
 * shared instance. Paths through Menu and Rights use null-conditional access, so while either is
 * null the binding yields null instead of throwing.
 */
using Microsoft.Maui.Controls;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class MenuPage : BasePage<MenuViewModel>
{
    /// <summary>
    /// TwoWay means a change made by the target control is written back to BackTaskIcon, not only
    /// read from it.
    /// </summary>
    private static BindingBase BackTaskIconBinding() =>
        BindingBase.Create(static (MenuViewModel vm) => vm.BackTaskIcon, BindingMode.TwoWay);

    private static BindingBase RefreshCommandBinding() =>
        BindingBase.Create(static (MenuViewModel vm) => vm.RefreshCommand);

    private static BindingBase IsBusyBinding() =>
        BindingBase.Create(static (MenuViewModel vm) => vm.IsBusy, BindingMode.TwoWay);

    /// <summary>
    /// Bindings created without a mode argument use the target property's default mode.
    /// </summary>
    private static BindingBase HasNoFormsBinding() =>
        BindingBase.Create(static (MenuViewModel vm) => vm.Menu?.HasNoForms);

    private static BindingBase HasClaimMenuBinding() =>
        BindingBase.Create(static (MenuViewModel vm) => vm.Menu?.HasClaimMenu);

    /// <summary>
    /// The expanded flags are TwoWay, so toggling a section in the view updates the menu state on
    /// the view model.
    /// </summary>
    private static BindingBase IsClaimMenuExpandedBinding() =>
        BindingBase.Create(static (MenuViewModel vm) => vm.Menu?.IsClaimMenuExpanded, BindingMode.TwoWay);

    /// <summary>
    /// The write-back lands on Rights.ClaimApproveCount, two levels below the view model.
    /// </summary>
    private static BindingBase ClaimApproveCountBinding() =>
        BindingBase.Create(static (MenuViewModel vm) => vm.Menu?.Rights?.ClaimApproveCount, BindingMode.TwoWay);

    private static BindingBase HasClaimApproveSubmenuBinding() =>
        BindingBase.Create(static (MenuViewModel vm) => vm.Menu?.HasClaimApproveSubmenu);

    private static BindingBase HasClaimSearchSubmenuBinding() =>
        BindingBase.Create(static (MenuViewModel vm) => vm.Menu?.HasClaimSearchSubmenu);

    private static BindingBase ClaimFirstBinding() =>
        BindingBase.Create(static (MenuViewModel vm) => vm.Menu?.Rights?.ClaimFirst);

    private static BindingBase HasContactMenuBinding() =>
        BindingBase.Create(static (MenuViewModel vm) => vm.Menu?.HasContactMenu);

    private static BindingBase IsContactMenuExpandedBinding() =>
        BindingBase.Create(static (MenuViewModel vm) => vm.Menu?.IsContactMenuExpanded, BindingMode.TwoWay);

    private static BindingBase HasContactSearchSubmenuBinding() =>
        BindingBase.Create(static (MenuViewModel vm) => vm.Menu?.HasContactSearchSubmenu);

    private static BindingBase HasDocumentMenuBinding() =>
        BindingBase.Create(static (MenuViewModel vm) => vm.Menu?.HasDocumentMenu);

    private static BindingBase IsDocumentMenuExpandedBinding() =>
        BindingBase.Create(static (MenuViewModel vm) => vm.Menu?.IsDocumentMenuExpanded, BindingMode.TwoWay);

    /// <summary>
    /// Unlike ClaimApproveCount, this count has no TwoWay argument, so it follows the target
    /// property's default mode.
    /// </summary>
    private static BindingBase AllDocumentApproveCountBinding() =>
        BindingBase.Create(static (MenuViewModel vm) => vm.Menu?.Rights?.AllDocumentApproveCount);
}

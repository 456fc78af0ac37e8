/*
 * Menu visibility state: a MobileUserRights instance plus one expanded flag per menu group, from
 * which every Has property is computed on read. A top-level menu appears when its group has at
 * least one granted right, whatever its expansion; a submenu appears only when its own right is
 * granted and its group is expanded. All expanded flags start true, so submenus show until a flag
 * is cleared.
 */
using System.Text.Json;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class MainMenu : BaseModel
    {
        /// <summary>
        /// Starts as a fresh instance so the computed properties can read it without a null check;
        /// assigning null would make them throw on read.
        /// </summary>
        public MobileUserRights Rights { get; set; } = new();
        public bool IsClaimMenuExpanded { get; set; } = true;
        public bool IsProjectMenuExpanded { get; set; } = true;
        public bool IsContactMenuExpanded { get; set; } = true;
        public bool IsDocumentMenuExpanded { get; set; } = true;
        public bool IsTechnicalModuleMenuExpanded { get; set; } = true;
        public bool IsGatehouseMenuExpanded { get; set; } = true;

        /// <summary>
        /// True when the user holds none of the nineteen counted rights, e.g. all flags false gives
        /// FormsCount 0.
        /// </summary>
        public bool HasNoForms => Rights.FormsCount == 0;
        public bool HasClaimMenu => Rights.ClaimCount > 0;
        /// <summary>
        /// Example: HasRightClaimApprove true but IsClaimMenuExpanded false hides this submenu
        /// while HasClaimMenu stays true.
        /// </summary>
        public bool HasClaimApproveSubmenu => Rights.HasRightClaimApprove && IsClaimMenuExpanded;
        public bool HasClaimSearchSubmenu => Rights.HasRightClaimSearch && IsClaimMenuExpanded;
        public bool HasProjectMenu => Rights.ProjectCount > 0;
        public bool HasProjectSearchSubmenu => Rights.HasRightProjectSearch && IsProjectMenuExpanded;
        public bool HasContactMenu => Rights.ContactCount > 0;
        public bool HasContactSearchSubmenu => Rights.HasRightContactSearch && IsContactMenuExpanded;
        public bool HasDocumentMenu => Rights.DocCount > 0;
        public bool HasPriceApproveSubmenu => Rights.HasRightPriceApprove && IsDocumentMenuExpanded;
        public bool HasQuotationSearchSubmenu => Rights.HasRightQuotationSearch && IsDocumentMenuExpanded;
        public bool HaDocumentApprovalSubmenu => Rights.HasRightDocumentApproval && IsDocumentMenuExpanded;
        public bool HasTechnicalModuleMenu => Rights.TMCount > 0;
        public bool HasInterimStorageSubmenu => Rights.HasRightInterimStorage && IsTechnicalModuleMenuExpanded;
        public bool HasMixhedExchangeSubmenu => Rights.HasRightMixhedExchange && IsTechnicalModuleMenuExpanded;
        public bool HasWoolConsumptionSubmenu => Rights.HasRightWoolConsumption && IsTechnicalModuleMenuExpanded;
        public bool HasLamellaWidthCheckSubmenu => Rights.HasRightLamellaWidthCheck && IsTechnicalModuleMenuExpanded;
        public bool HasRipAndPanelSubmenu => Rights.HasRightRipAndPanel && IsTechnicalModuleMenuExpanded;
        public bool HasProtectiveFoilConsumptionSubmenu => Rights.HasRightProtectiveFoilConsumption && IsTechnicalModuleMenuExpanded;
        public bool HasProductionControlsSubmenu => Rights.HasRightProductionControls && IsTechnicalModuleMenuExpanded;
        public bool HasFinalQualityChecklistSubmenu => Rights.HasRightFinalQualityChecklist && IsTechnicalModuleMenuExpanded;
		public bool HasAdditionalControlsSubmenu => Rights.HasRightAdditionalControls && IsTechnicalModuleMenuExpanded;
		public bool HasMWProcessControlSubmenu => Rights.HasRightMWProcessControl && IsTechnicalModuleMenuExpanded;
        public bool HasGatehouseMenu => Rights.GHCount > 0;
        public bool HasGatehouseVehicleInspectionSubmenu => Rights.HasRightGatehouseVehicleInspection && IsGatehouseMenuExpanded;
        public bool HasTruckLoadCheckSubmenu => Rights.HasRightTruckLoadCheck && IsGatehouseMenuExpanded;
    }
}

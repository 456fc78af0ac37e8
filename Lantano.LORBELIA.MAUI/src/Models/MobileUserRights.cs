/*
 * Permission flags for each mobile form, summarised per group for claims, projects, contacts,
 * documents, technical modules and gatehouse. Each Count property adds up its group's flags
 * through Convert.ToInt32, which maps true to 1 and false to 0. Each First property returns, as a
 * string, the position of the first granted flag in its group's fixed order, or "N" when none is
 * granted. FormsCount totals all groups, and AllDocumentApproveCount sums pending counts only for
 * rights the user holds.
 */
using System;
using System.Text.Json;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class MobileUserRights : BaseModel
    {
        public bool HasRightClaimApprove { get; set; }
        public bool HasRightClaimSearch { get; set; }
        public bool HasRightProjectSearch { get; set; }
        public bool HasRightContactSearch { get; set; }
        public bool HasRightPriceApprove { get; set; }
        public bool HasRightQuotationSearch { get; set; }
        public bool HasRightInterimStorage { get; set; }
        public bool HasRightMixhedExchange { get; set; }
        public bool HasRightWoolConsumption { get; set; }
        public bool HasRightLamellaWidthCheck { get; set; }
        public bool HasRightRipAndPanel { get; set; }
        public bool HasRightGatehouseVehicleInspection { get; set; }
        public bool HasRightTruckLoadCheck { get; set; }
        public bool HasRightProtectiveFoilConsumption { get; set; }
        public bool HasRightDocumentApproval { get; set; }
		public bool HasRightProductionControls { get; set; }
		public bool HasRightFinalQualityChecklist { get; set; }
        public bool HasRightAdditionalControls { get; set; }
        public bool HasRightMWProcessControl { get; set; }

        /// <summary>
        /// PriceApproveCount and DocumentApproveCount feed AllDocumentApproveCount only when the
        /// matching right is set.
        /// </summary>
        public int ClaimApproveCount { get; set; }
        public int PriceApproveCount { get; set; }
        public int DocumentApproveCount { get; set; }

        public int ClaimCount => Convert.ToInt32(HasRightClaimApprove) + Convert.ToInt32(HasRightClaimSearch);
        /// <summary>
        /// Order matters: with both claim rights set, ClaimApprove wins and the result is "0".
        /// </summary>
        public string ClaimFirst
        {
            get
            {
                if (HasRightClaimApprove) return "0";
                if (HasRightClaimSearch) return "1";
                return "N";
            }
        }

        public int ProjectCount => Convert.ToInt32(HasRightProjectSearch);
        
        public int ContactCount => Convert.ToInt32(HasRightContactSearch);

        public int DocCount => Convert.ToInt32(HasRightPriceApprove) +
               Convert.ToInt32(HasRightQuotationSearch) + Convert.ToInt32(HasRightDocumentApproval);
        /// <summary>
        /// Example: only HasRightQuotationSearch and HasRightDocumentApproval set gives "1", and
        /// DocCount is 2.
        /// </summary>
        public string DocFirst
        {
            get
            {
                if (HasRightPriceApprove) return "0";
                if (HasRightQuotationSearch) return "1";
                if (HasRightDocumentApproval) return "2";
                return "N";
            }
        }

        /// <summary>
        /// Counts ten technical-module flags, so the result ranges from 0 to 10.
        /// </summary>
        public int TMCount => Convert.ToInt32(HasRightInterimStorage) +
               Convert.ToInt32(HasRightMixhedExchange) + Convert.ToInt32(HasRightWoolConsumption) +
               Convert.ToInt32(HasRightLamellaWidthCheck) + Convert.ToInt32(HasRightRipAndPanel) + Convert.ToInt32(HasRightProtectiveFoilConsumption) +
               Convert.ToInt32(HasRightProductionControls) +
               Convert.ToInt32(HasRightFinalQualityChecklist) + Convert.ToInt32(HasRightAdditionalControls) + Convert.ToInt32(HasRightMWProcessControl);

        /// <summary>
        /// Checked in the same order as TMCount, and the first true flag decides; only
        /// HasRightMWProcessControl set gives "9".
        /// </summary>
        public string TMFirst
        {
            get
            {
                if (HasRightInterimStorage) return "0";
                if (HasRightMixhedExchange) return "1";
                if (HasRightWoolConsumption) return "2";
                if (HasRightLamellaWidthCheck) return "3";
                if (HasRightRipAndPanel) return "4";
                if (HasRightProtectiveFoilConsumption) return "5";
                if (HasRightProductionControls) return "6";
                if (HasRightFinalQualityChecklist) return "7";
                if (HasRightAdditionalControls) return "8";
                if (HasRightMWProcessControl) return "9";
                return "N";
            }
        }

        public int GHCount => Convert.ToInt32(HasRightGatehouseVehicleInspection) + Convert.ToInt32(HasRightTruckLoadCheck);
        public string GHFirst
        {
            get
            {
                if (HasRightGatehouseVehicleInspection) return "0";
                if (HasRightTruckLoadCheck) return "1";
                return "N";
            }
        }

        /// <summary>
        /// Sum of all six groups, from 0 to 19, one per HasRight flag.
        /// </summary>
        public int FormsCount => ClaimCount + ProjectCount + ContactCount + DocCount + TMCount + GHCount;
        /// <summary>
        /// Example: PriceApproveCount 3, DocumentApproveCount 5 and only HasRightDocumentApproval
        /// set gives 5.
        /// </summary>
        public int AllDocumentApproveCount =>
            (HasRightPriceApprove ? PriceApproveCount : 0) +
            (HasRightDocumentApproval ? DocumentApproveCount : 0);
    }
}

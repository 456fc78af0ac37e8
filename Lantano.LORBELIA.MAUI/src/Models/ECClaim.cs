/*
 * Holds one claim record as plain settable properties, with eight double cost fields and one
 * computed flag over them. The ID and text fields carry no logic, and nullable dates such as
 * ReceivedOn and SolvedOn stay null when unset.
 */
using System;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class ECClaim : BaseModel
    {
        public Guid ID { get; set; }
        public string ClaimNo { get; set; }
        public DateTime? ReceivedOn { get; set; }
        public string Customer { get; set; }
        public string Project { get; set; }
        public Guid? StatusID { get; set; }
        public string Status { get; set; }
        public string Subject { get; set; }
        public string CustomerReason { get; set; }
        public string Supplier { get; set; }
        public string ExtInt { get; set; }
        public string ResponsibleForClaim { get; set; }
        public double NewProductionCost { get; set; }
        public double IssuedCNInvoice { get; set; }
        public double InvoiceReceived { get; set; }
        public double EstimatedCost { get; set; }
        public double SupplierCost { get; set; }
        public double TransportCost { get; set; }
        public double EstSpecProvision { get; set; }
        public double ActSpecProvision { get; set; }
        public DateTime? SolvedOn { get; set; }
        public string SolvedLateReason { get; set; }

        /// <summary>
        /// True as soon as any of the eight cost doubles differs from zero, and false only when
        /// every one of them equals zero. Example: all costs 0 except TransportCost = 12.5 gives
        /// true.
        /// </summary>
        public bool AnyCostsExist
        {
            get
            {
                if (NewProductionCost.Equals(0) &&
                    IssuedCNInvoice.Equals(0) &&
                    InvoiceReceived.Equals(0) &&
                    EstimatedCost.Equals(0) &&
                    SupplierCost.Equals(0) &&
                    TransportCost.Equals(0) &&
                    EstSpecProvision.Equals(0) &&
                    ActSpecProvision.Equals(0))
                    return false;
                else
                    return true;
            }
        }
    }
}

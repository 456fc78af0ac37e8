/*
 * Holds one authorization request as a plain bindable model: document, branch, customer, dates,
 * amount and the current authorizing status. Its only logic is AuthStatusState, which turns the
 * raw status code into display data.
 */
using System;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class DAAuthorizingRequest : BaseModel
    {
        public Guid AuthorizingID { get; set; }
        public Guid RequestID { get; set; }
        public Guid CreditNoteID { get; set; }
        public Guid PersonID { get; set; }
        public String DocumentNo { get; set; }
        public String Branch { get; set; }
        public Guid BranchID { get; set; }
        public String Customer { get; set; }
        public Guid CustomerID { get; set; }
        public String DocumentCategory { get; set; }
        public String DocumentType { get; set; }
        public String OrderReason { get; set; }
        public String OrderType { get; set; }
        public String SalesOrderNo { get; set; }
        public String ProdOrderNo { get; set; }
        public String Reference { get; set; }
        public String Text { get; set; }
        /// <summary>
        /// All four dates are nullable, so a request may carry none of them.
        /// </summary>
        public DateTime? IssueDate { get; set; }
        public DateTime? PostingDate { get; set; }
        public DateTime? TaxDate { get; set; }
        public DateTime? DueDate { get; set; }
        public int RequestNo { get; set; }
        public int RequestVersion { get; set; }
        public String RequestStatus { get; set; }
        public String RequestStatusText { get; set; }
        public double RequestAmount { get; set; }
        public String RequestCurrency { get; set; }
        public String RequestDescription { get; set; }
        public String AuthorizingStatus { get; set; }
        public String AuthorizingReason { get; set; }

        public DAAuthStatus AuthStatusState
        {
            // A new DAAuthStatus is built on each read, so it always reflects the current
            // AuthorizingStatus, and anything set on the returned object is lost. A null or
            // unknown code reads as pending.
            get { return new DAAuthStatus(AuthorizingStatus); }
        }
    }


}

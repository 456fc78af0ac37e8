/*
 * Holds the data for approving a claim request: the full ECApprove record and the shorter
 * ECApproveShort used in summaries. The full record turns its status code into display data. The
 * short one turns its stored color string into a MAUI color.
 */
using System;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class ECApprove : BaseModel
    {
        public Guid RequestID { get; set; }
        public String ClaimNo { get; set; }
        public DateTime? ReceivedOn { get; set; }
        public String Customer { get; set; }
        public String Project { get; set; }
        public String Status { get; set; }
        public String Subject { get; set; }
        public String CustomerReason { get; set; }
        public String RequestType { get; set; }
        public Double RequestedAmount { get; set; }
        public String RequestedAmountCurrency { get; set; }
        public String RequestDesc { get; set; }

        public String AuthStatus { get; set; }
        public String AuthDesc { get; set; }
        public String AuthReApproveReason { get; set; }

        public Guid PersonID { get; set; }

        public String Supplier { get; set; }
        public String ExtInt { get; set; }
        public String ResponsibleForClaim { get; set; }

        public ECAuthStatus AuthStatusState
        {
            // Built fresh from AuthStatus on each read. A null or unrecognised code shows as
            // pending.
            get { return new ECAuthStatus(AuthStatus); }
        }
    }

    public class ECApproveShort : BaseModel
    {
        public Guid RequestID { get; set; }
        public String ClaimNo { get; set; }
        public String RequestType { get;set; }
        public String RequestTypeColor { get; set; }
        public String RequestDesc { get; set; }
        public Double RequestedAmount { get; set; }
        public String RequestedAmountCurrency { get; set; }

        public Microsoft.Maui.Graphics.Color ColorForRequestType
        {
            get
            {
                // RequestTypeColor must hold a hex color string, such as "#FF0000", or "#80FF0000"
                // with alpha first. The result is parsed again on every read.
                return Microsoft.Maui.Graphics.Color.FromArgb(RequestTypeColor);
            }
        }
    }
}

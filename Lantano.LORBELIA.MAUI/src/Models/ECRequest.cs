/*
 * Editable request entry with optional amounts, where IsNew drives the page title and StatusCode
 * gates one action flag.
 */
using System;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class ECRequest : BaseModel
    {
        private bool isNew = false; // record called up from DB;

        public Guid ID { get; set; }
        public string RequestType { get; set; }
        public string RequestTypeID { get; set; }
        public double? RequestedAmount { get; set; }
        public double? ExpectedAmount { get; set; }
        public string OriginalInvoice { get; set; }
        public string Description { get; set; }
        public string StatusCode { get; set; }
        public string StatusName { get; set; }

        public bool IsNew
        {
            get { return isNew; }
            set
            {
                // PageName is notified too, since that title is derived from IsNew.
                isNew = value;
                OnPropertyChanged(nameof(IsNew));
                OnPropertyChanged(nameof(PageName));
            }
        }

        /// <summary>
        /// True only for the exact, case-sensitive StatusCode "N"; null or any other code gives
        /// false.
        /// </summary>
        public bool CanGenerateAuhPerson => StatusCode == "N";

        public string PageName => IsNew ? "New Request" : "Edit Request";
    }
}

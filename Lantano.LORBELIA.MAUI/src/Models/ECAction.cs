/*
 * Holds one corrective action with its type, dates, root cause and responsible person. TargetDate
 * and IsNew raise change notifications, and IsNew also refreshes PageName, the title that switches
 * between new and edit.
 */
using System;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class ECAction:BaseModel
    {
        private bool isNew;
        private DateTime? targedDate;

        public Guid ID { get; set; }
        public Guid? ActionTypeID { get; set; }
        public String ActionType { get; set; }
        public String ActionDesc { get; set; }
        public DateTime? TargetDate
        {
            get { return targedDate; }
            set { targedDate = value; OnPropertyChanged("TargetDate"); }
        }
        public DateTime? ClosedDate { get; set; }
        public DateTime? VerificationDate { get; set; }
        public String VerificationComment { get; set; }
        public String RCType { get; set; }
        public Guid? RootCauseID { get; set; }
        public String RootCause { get; set; }
        public Guid? ResponsibleID { get; set; }
        public String Responsible { get; set; }

        public String RootCauseFull
        {
            // A blank RCType drops the prefix. RCType "X" with RootCause "Y" gives "X: Y", while a
            // null or empty RCType gives just "Y".
            get { return (String.IsNullOrEmpty(RCType) ? "" : RCType+": ") + RootCause; }
        }

        public Boolean IsNew
        {
            get { return isNew; }
            // PageName has no setter, so its change must be raised here for bound titles to update
            // when IsNew flips.
            set { isNew = value; OnPropertyChanged("IsNew");OnPropertyChanged("PageName"); }
        }

        public String PageName
        {
            get
            {
                if (IsNew)
                    return "New Action";
                else
                    return "Edit Action";
            }
        }

    }


}

/*
 * Editable communication entry whose DateAndTime and IsNew setters raise change notices, while ID
 * and Description are plain properties.
 */
using System;
using System.Text.Json;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class ECCommunication : BaseModel
    {
        private bool isNew = false; // record called up from DB;
        private DateTime? dateAndTime = null;

        public Guid ID { get; set; }

        public DateTime? DateAndTime
        {
            get { return dateAndTime; }
            set
            {
                dateAndTime = value;
                OnPropertyChanged(nameof(DateAndTime));
            }
        }

        public string Description { get; set; }

        public bool IsNew
        {
            get { return isNew; }
            set
            {
                // PageName is notified as well, because it is computed from IsNew and has no
                // setter to raise its own notice.
                isNew = value;
                OnPropertyChanged(nameof(IsNew));
                OnPropertyChanged(nameof(PageName));
            }
        }

        public string PageName => IsNew ? "New Communication" : "Edit Communication";
    }
}

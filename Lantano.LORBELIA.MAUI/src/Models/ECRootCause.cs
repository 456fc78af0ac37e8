/*
 * Editable root cause entry whose IsNew setter raises notices for itself and for the PageName
 * title derived from it.
 */
using System;
using System.Text.Json;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class ECRootCause : BaseModel
    {
        private bool isNew = false; // record called up from DB;

        public Guid ID { get; set; }
        public string Type { get; set; }
        public Guid? TypeID { get; set; }
        public string RootCause { get; set; }

        public bool IsNew
        {
            get { return isNew; }
            set
            {
                isNew = value;
                OnPropertyChanged(nameof(IsNew));
                OnPropertyChanged(nameof(PageName));
            }
        }

        /// <summary>
        /// A false IsNew, the default, shows the edit title; true shows the new-record title.
        /// </summary>
        public string PageName => IsNew ? "New Root Cause" : "Edit Root Cause";
    }
}

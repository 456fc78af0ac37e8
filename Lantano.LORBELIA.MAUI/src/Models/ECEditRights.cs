/*
 * Per-section edit permission flags with one summary property over them.
 */
using System.Text.Json;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class ECEditRights : BaseModel
    {
        public bool CanEditClaims { get; set; }
        public bool CanEditActions { get; set; }
        public bool CanEditRootCause { get; set; }
        public bool CanEditRequest { get; set; }
        public bool CanEditCommunication { get; set; }
        public bool CanEditDocuments { get; set; }

        /// <summary>
        /// True when at least one of the five flags read here is set; all five false gives false.
        /// </summary>
        public bool HasAnyRight
        {
            get { return (CanEditActions || CanEditRootCause || CanEditRequest || CanEditCommunication || CanEditDocuments); }
        }
    }
}

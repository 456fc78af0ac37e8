/*
 * Plain data holder for a project record: identifiers and names, location and organisational
 * fields, people by role as display strings, and several planning fields. It has no computed
 * members. The only non-string values are the Guid ID, the integer Chance and the nullable
 * FollowUpDate, which stays null when no date is set, and EstOIMonth and EstSalesMonth are
 * strings, not dates.
 */
using System;
using System.Text.Json;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class Project : BaseModel
    {
        public Guid ID { get; set; }
        public string ProjectSAPCode { get; set; }
        public string ProjectName { get; set; }
        public string InternalDesc { get; set; }
        public string Realisation { get; set; }
        public string Country { get; set; }
        public string Branch { get; set; }
        public string Division { get; set; }
        public string Territory { get; set; }
        public string Salesman { get; set; }
        public string Specifier { get; set; }
        public string Technician { get; set; }
        public string CS { get; set; }
        public string Status { get; set; }
        public int Chance { get; set; }
        public string EstOIMonth { get; set; }
        public string EstSalesMonth { get; set; }
        public DateTime? FollowUpDate { get; set; }
        public string Reasons { get; set; }
        public string BuildingUse { get; set; }
        public string DevelopNature { get; set; }
    }
}

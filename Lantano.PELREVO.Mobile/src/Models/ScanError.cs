namespace Lantano.PELREVO.Mobile.Models
{
    /// <summary>
    /// A scan that the server refused, for the error logs.
    /// </summary>
    public class ScanError : BaseModel
    {
        public DateTime WhenScanned { get; set; }
        public string TypeText { get; set; }
        public string Operator { get; set; }
        public string RawCode { get; set; }
        public string RawCode2 { get; set; }
        public bool ShowLocation { get; set; }
        public string StatusText { get; set; }
    }

    /// <summary>
    /// A failed verification of the material added to a machine, with its scans.
    /// </summary>
    public class MachinesError : BaseModel
    {
        public string TypeText { get; set; }
        public DateTime MinTime { get; set; }
        public DateTime MaxTime { get; set; }
        public string Product { get; set; }
        public string Machine { get; set; }
        public string Operator { get; set; }
        public List<MachinesErrorDetail> Details { get; set; }
    }

    public class MachinesErrorDetail : BaseModel
    {
        public DateTime WhenScanned { get; set; }
        public string Material { get; set; }
        public string RawCode { get; set; }
        public string StatusText { get; set; }
    }
}

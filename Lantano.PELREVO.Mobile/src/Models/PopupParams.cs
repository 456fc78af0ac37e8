/*
 * Plain holders with settable properties and no logic; the nullable types let a value stay unset,
 * as with ActionTime or ReturnedWeight.
 */
using System.Collections.ObjectModel;

namespace Lantano.PELREVO.Mobile.Models
{
    /// <summary>
    /// The results of the popups; IsCanceled tells a cancel from an OK.
    /// </summary>
    public class EnterCodeParam
    {
        public string Code { get; set; }
        public bool IsCanceled { get; set; }
    }

    public class CutterParam
    {
        public DateTime? ActionTime { get; set; }
        public bool IsCanceled { get; set; }
    }

    public class AddNewBatchParam
    {
        public string Table { get; set; }
        public Guid BatchID { get; set; }
        /// <summary>
        /// Starts as an empty collection, so packages can be added without creating it first.
        /// </summary>
        public ObservableCollection<ViscosePackage> Packages { get; set; } = new();
        public bool IsCanceled { get; set; }
    }

    public class AddNewPackageParam
    {
        public string Table { get; set; }
        /// <summary>
        /// Unlike BatchID in AddNewBatchParam, this may be null.
        /// </summary>
        public Guid? CurrentBatchID { get; set; }
        public ViscosePackage Package { get; set; }
        public bool IsCanceled { get; set; }
    }

    public class EditPackageParam
    {
        public ViscosePackage Package { get; set; }
        public double? ReturnedWeight { get; set; }
        public bool IsCanceled { get; set; }
    }
}

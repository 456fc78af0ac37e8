using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using Lantano.PELREVO.Mobile.Code;
using Lantano.PELREVO.Mobile.Resources;

namespace Lantano.PELREVO.Mobile.Models
{
    /// <summary>
    /// The two viscose processing tables ("1" and "2"): their cutters, current batches and
    /// packages, and which one the screen shows.
    /// </summary>
    public partial class ViscoseProcessingTables : BaseModel
    {
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(Table1BorderStyle), nameof(Table2BorderStyle))]
        public partial string ActiveTable { get; set; }

        /// <summary>
        /// The time of the last change on the tables; a cutter start or stop may not be earlier.
        /// </summary>
        public DateTime LastChange { get; set; }

        public ObservableCollection<ViscosePackage> Packages { get; set; } = new();

        public Guid? T1CurrentBatch { get; set; }
        public Guid? T2CurrentBatch { get; set; }
        public bool T1IsCutterOn { get; set; }
        public bool T2IsCutterOn { get; set; }
        public DateTime? T1CutterLastChange { get; set; }
        public DateTime? T2CutterLastChange { get; set; }

        public int T1PackageCount => Packages.Count(x => x.Table == "1");
        public int T2PackageCount => Packages.Count(x => x.Table == "2");

        public string Cutter1StatusImage => T1IsCutterOn ? "cutter_on.png" : "cutter_off.png";
        public string Cutter2StatusImage => T2IsCutterOn ? "cutter_on.png" : "cutter_off.png";

        public string Cutter1Text => T1IsCutterOn ? AppRes.CutterOn : AppRes.CutterOff;
        public string Cutter2Text => T2IsCutterOn ? AppRes.CutterOn : AppRes.CutterOff;

        /// <summary>
        /// The active table is framed with the edit border.
        /// </summary>
        public Style Table1BorderStyle => Utils.FindResource<Style>(ActiveTable == "1" ? "EditBorderStyle" : "FrameBorderStyle");
        public Style Table2BorderStyle => Utils.FindResource<Style>(ActiveTable == "2" ? "EditBorderStyle" : "FrameBorderStyle");
    }
}

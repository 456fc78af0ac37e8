/*
 * Declares module numbers and background task enums. TMModules values are set explicitly from 1 to
 * 15 so they match stored integers, and the quality-check parameters compare against them after
 * casting to int.
 */
using System.Threading.Channels;
using Lantano.LORBELIA.MAUI.Services;

namespace Lantano.LORBELIA.MAUI.Models
{
    public enum TMModules
    {
        /// <summary>
        /// Explicit numbers keep each module's integer fixed even if members move, and zero is not
        /// a module.
        /// </summary>
        ProductionControl = 1,
        MWProcessControl = 2,
        InterimStorageofChemicals = 3,
        WoolConsumption = 4,
        Chemistry = 5,
        FinalQualityChecklist = 6,
        RIPandPanelAssemblyCheckTest = 7,
        CUPTest = 8,
        MeasuringofReactivity = 9,
        ThermFlamDimControl = 10,
        LamellaWidthCheck = 11,
        RawMaterialLabMeasurement = 12,
        SamplePanelLabMeasurement = 13,
        ProtectiveFoilConsumption = 14,
        AdditionalControls = 15
    }

    public enum BackgroudTaskType
    {
        Upload,
        Download
    }

    public enum BackgroundTaskStatus
    {
        Waiting,
        Paused,
        Running,
        Uploaded,
        Finished,
        Error
    }
}

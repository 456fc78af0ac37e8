using Lantano.PELREVO.Mobile.Code;

namespace Lantano.PELREVO.Mobile.Services
{
    /// <summary>
    /// The app's DataWedge profile. Scans are delivered (as DataWedgeMessage) only while the profile
    /// is enabled, which the device side reads from IsProfileEnabled.
    /// </summary>
    public class DataWedgeService : IDataWedgeService
    {
        private const string ProfileFileName = "dwprofile_pelrevo.db";

        public static bool IsProfileEnabled { get; private set; }

        public void EnableProfile() => IsProfileEnabled = true;

        public void DisableProfile() => IsProfileEnabled = false;

        /// <summary>
        /// Writes the profile shipped with the app into DataWedge's import folder, which imports it.
        /// </summary>
        public void CopyFile()
        {
            Directory.CreateDirectory(Settings.DataWedgeImportFolder);
            using var profile = typeof(DataWedgeService).Assembly.GetManifestResourceStream(ProfileFileName);
            using var file = File.Create(Path.Combine(Settings.DataWedgeImportFolder, ProfileFileName));
            profile.CopyTo(file);
        }
    }
}

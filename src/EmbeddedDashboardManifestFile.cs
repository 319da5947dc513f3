/*
 * Carries one settable boolean, DirectoryLoaded, with no logic of its own.
 */
namespace NationalInstruments.Skyline.DashboardBuilder
{
    public class EmbeddedDashboardManifestFile
    {
        public bool DirectoryLoaded { get; set; }
    }
}

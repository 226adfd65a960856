/*
 * Runs one embedded SQL script as the 4.10.11 update step for the module named by Module, and
 * reports success whenever the script call returns without throwing.
 */
using valreza.AF.Core.Services;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 10, 11, 0, 0, false, false)]
    [VersionDescription("Objekterkennung optimiert / Usability und Bugfixes in Geschäftsregeln")]
    public class UpdateV_4_10_11 : VersionUpdaterBase
    {
        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(UpdateV_4_10_11));


        public override string Module => "CaptureThis.Core";


        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            // Passes false for both flag arguments that the other script calls in these updates
            // leave out.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_11, false, false);

            return new StandardVersionUpdateResult { Success = true };
        }
    }
}

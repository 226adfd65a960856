/*
 * Runs the 4.3.6 SQL script and reports success; the description repeats that of UpdateV_4_3_3,
 * but only the script is executed.
 */
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 3, 6, 0, 0)]
    [VersionDescription("Trained auf Document Tabelle setzen")]
    public class UpdateV_4_3_6 : VersionUpdaterBase
    {
        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(UpdateV_4_3_6));

        public override IVersionUpdateResult ExecuteUpdate(valreza.AF.Core.Services.IServiceFactory serviceFactory)
        {
            // A throwing script leaves the method with no result built.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_3_6);

            return new StandardVersionUpdateResult
            {
                Success = true
            };
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}

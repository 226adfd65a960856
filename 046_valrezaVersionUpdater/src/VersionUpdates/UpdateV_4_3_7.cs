/*
 * Runs one SQL script whose description concerns loading client and sender into the CustomSettings
 * by default, and reports success when it returns.
 */
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 3, 7, 0, 0)]
    [VersionDescription("Mandant und Absender per Standard in die CustomSettings laden")]
    public class UpdateV_4_3_7 : VersionUpdaterBase
    {
        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(UpdateV_4_3_7));

        public override IVersionUpdateResult ExecuteUpdate(valreza.AF.Core.Services.IServiceFactory serviceFactory)
        {
            // An exception from the script ends the method before success is reported.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_3_7);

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

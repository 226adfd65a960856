/*
 * Runs one SQL script whose description concerns indices for LogEntries, and reports success once
 * it returns; the factory goes unused.
 */
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 3, 8, 0, 0)]
    [VersionDescription("Indices für LogEntries")]
    public class UpdateV_4_3_8 : VersionUpdaterBase
    {
        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(UpdateV_4_3_8));

        public override IVersionUpdateResult ExecuteUpdate(valreza.AF.Core.Services.IServiceFactory serviceFactory)
        {
            // A throwing script leaves the method without any result.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_3_8);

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

/*
 * Core module update to 4.6.6; it runs only the bundled SQL script resource and reports success.
 */
using valreza.AF.Common.Logging;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(major: 4, minor: 6, build: 6, revision: 0), VersionDescription("Update auf 4.6.6")]
    public class UpdateV_4_6_6 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_6_6));

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

        public override IVersionUpdateResult ExecuteUpdate(AF.Core.Services.IServiceFactory serviceFactory)
        {
            // Only the resource script runs, with runInTransaction set to false, and the result
            // returned is always a success.
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_6_6, throwIfScriptFileNotFound: false, runInTransaction: false);

            return new StandardVersionUpdateResult() { Success = true };
        }
    }
}

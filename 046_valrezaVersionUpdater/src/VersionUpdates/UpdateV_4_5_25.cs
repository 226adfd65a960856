/*
 * Brings the database to version 4.5.25 by running the single embedded script named after that
 * version.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 5, 25)]
    [VersionDescription("Duplikatsprüfung über den Adminbereich konfigurieren können")]
    public class UpdateV_4_5_25 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_5_25));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_25);

            // No path sets Success to false; a failing script can only surface as an exception.
            return new StandardVersionUpdateResult { Success = true };
        }
        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}

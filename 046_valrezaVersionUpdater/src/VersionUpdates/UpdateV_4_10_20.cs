/*
 * Runs the SQL script resource for the MoveDocumentsToRecognition stored procedure as the version
 * 4.10.20 step and reports success. The 4.10.19 and 4.11.0 updates run the same resource with the
 * same arguments.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 10, 20)]
    [VersionDescription("Update SP_MoveDocumentsToRecognition")]
    public class UpdateV_4_10_20 : VersionUpdaterBase
    {
        static readonly ILog _log = LogManager.GetLogger(typeof (UpdateV_4_10_20));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_11_00_SP_MoveDocumentsToRecognition, false,
                true);
            return new StandardVersionUpdateResult {Success = true};
        }

        public override string Module => "CaptureThis.Core";
    }
}

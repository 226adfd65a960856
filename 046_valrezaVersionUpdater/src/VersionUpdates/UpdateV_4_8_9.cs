/*
 * Applies the 4.8.9 update for the CaptureThis.Core module. It runs the embedded SQL script, then
 * gets or creates the boolean field StartApprovalWorkflow with its German display name, and
 * reports success.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 8, 9)]
    [VersionDescription("Genehmigungsworkflow erweitert")]
    public class UpdateV_4_8_9 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_8_9));

        public override string Module => "CaptureThis.Core";

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_8_9, false, false);

            // Runs after the script, and returns an existing field instead of creating a second
            // one.
            CreateFieldHelper.GetOrCreateBooleanField("StartApprovalWorkflow", "Genehmigungsworkflow starten", serviceFactory);

            return new StandardVersionUpdateResult { Success = true };
        }
    }
}

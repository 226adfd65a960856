/*
 * Applies the 4.10.12 changes by running six embedded SQL script resources one after another: the
 * main UpdateV_4_10_12 script first, then five more. There is no C# data logic here. An exception
 * from any script ends the step before the later scripts run and before the success result is
 * built.
 */
using valreza.AF.Core.Services;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 10, 12, 0, 0, false, false)]
    [VersionDescription("Anpassungen für Absendergruppen und Fingerprints")]
    public class UpdateV_4_10_12 : VersionUpdaterBase
    {
        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(UpdateV_4_10_12));


        public override string Module => "CaptureThis.Core";


        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_12);

            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_12_FNC_IsTrained);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_12_SP_MoveTrainingToSupplier);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_12_SP_MoveTrainingForFileToSupplier);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_12_SP_MoveRulesFromGroupMembersToSendergroup);
            // UpdateV_4_10_13 runs this same resource again, after its internal field name
            // cleanup.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_12_SP_CreateSenderGroupForExternalNumber);

            return new StandardVersionUpdateResult { Success = true };
        }
    }
}

/*
 * Runs one embedded SQL script, which the version description names as renaming document issue VD
 * to AE. Script exceptions are not suppressed, no progress is shown, and the service factory is
 * not used.
 */
using valreza.AF.Core.Services;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;

namespace valreza.VersionUpdater.VersionUpdates._5._0._0
{
    [Version(5, 00, 00, 1, 0)]
    [VersionDescription("Dokument Hinweise VD umbenennen zu AE")]
    public class UpdateV_5_0_0_RenameDocumentIssue_VD_to_AE : VersionUpdaterBase
    {
        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_5_0_0_RenameDocumentIssue_VD_to_AE, ignoreScriptExceptions: false, showProgress: false);

            return new StandardVersionUpdateResult { Success = true };
        }
    }
}

/*
 * Runs the bundled 4.8.8 script and then gets or creates a boolean field with the internal name
 * StartApprovalWorkflow through CreateFieldHelper, reporting success afterwards. Neither step is
 * wrapped in try/catch, so an exception from the script or the helper propagates to the caller and
 * no result is returned.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 8, 8, 0, 0)]
    [VersionDescription("Standardfelder erweitert")]
    public class UpdateV_4_8_8 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_8_8));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_8_8);
            
            var profileService = serviceFactory.Get<IProfileService>();
            var defaultProfile = profileService.GetDefaultProfile();

            CreateFieldHelper.GetOrCreateBooleanField("StartApprovalWorkflow", "Genehmigungsworkflow starten", serviceFactory);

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

/*
 * Applies the 4.12 training-interface schema changes. It runs a column-dropping script with
 * handleExceptionsAsWarning set, then the main DocumentAndRuleField script, and reports success.
 */
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using System.Diagnostics;

namespace valreza.VersionUpdater.VersionUpdates._4._12._00
{
    [Version(4, 12, 0, 0, 2)]
    [VersionDescription("Neue Oberflächen für das Training")]
    public class UpdateV_4_12_00_20893_DocumentAndRuleField : VersionUpdaterBase
    {
        #region Properties
        public override string Module => "CaptureThis.Core";
        #endregion

        #region Members
        private IServiceFactory _serviceFactory;
        private IProfileService _profileService;
        private Profile _profile;
        #endregion

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            _serviceFactory = serviceFactory;
            _profileService = _serviceFactory.Get<IProfileService>();
            _profile = _profileService.GetDefaultProfile();

            // The drop script runs before the main script, and it is the only one of the two
            // passing handleExceptionsAsWarning.
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_12_00_20893_DropColumnsInformationAndKnowledge, handleExceptionsAsWarning: true);
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_12_00_20893_DocumentAndRuleField);

            // Statistics are refreshed only when a debugger is attached, so ordinary runs skip
            // this call.
            if (Debugger.IsAttached)
            {
                var statisticService = _serviceFactory.Get<IStatisticService>();
                statisticService.RefreshAllStatisticResults(300);
            }
            return new StandardVersionUpdateResult { Success = true };
        }
    }
}

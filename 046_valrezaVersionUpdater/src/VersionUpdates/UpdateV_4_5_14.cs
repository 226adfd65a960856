/*
 * Brings the database to version 4.5.14 in a fixed sequence. First it runs the versioned script,
 * then the in-code UserRightsMigration, then the UserRightsMigration script resource. Success is
 * returned only if none of these steps throws.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using System;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 5, 14)]
    [VersionDescription("Change Permissions")]
    public class UpdateV_4_5_14: VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_5_14));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_14);
            var profileService = serviceFactory.Get<IProfileService>();
            var profiles = profileService.GetDefaultProfile();
            // The in-code migration runs between the two scripts. Moving it would change what
            // state each step sees.
            var use = new UserRightsMigration();
            use.Run();
            SqlScriptRunner.RunScriptFile(Resources.UserRightsMigration);
            return new StandardVersionUpdateResult { Success = true };
        }
        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}

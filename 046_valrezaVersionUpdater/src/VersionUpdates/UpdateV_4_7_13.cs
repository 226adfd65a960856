/*
 * Version 4.7.13 update for module CaptureThis.Core. It runs its embedded SQL script, then loads
 * the active profiles. It hands those profiles and the profile service to KreditorDebitorMigrator
 * to set creditor and debitor prefixes.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using System;
using System.Collections.Generic;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 7, 13, 0, 0)]
    [VersionDescription("Überarbeitung Adminbereich")]
    public class UpdateV_4_7_13 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_7_13));

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_7_13, ignoreAlreadyExists: false);

            IProfileService profileService = serviceFactory.Get<IProfileService>();
            // Only profiles returned as active are in this list, so the prefix step below sees no
            // others; the script has already run by this point.
            List<Profile> profiles = profileService.GetAllActiveProfiles();

            KreditorDebitorMigrator.SetCreditorDebitorPrefix(profileService, profiles);

            return new StandardVersionUpdateResult() { Success = true };
        }
    }
}

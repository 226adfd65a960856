/*
 * Replaces the single legacy EXPORT_WRITE_DOCUMENT profile setting with seven per-format
 * file-export switches. ExecuteUpdate loads the default profile, runs an embedded SQL script, then
 * passes the profile loaded before the script to the replacement method. That method saves the
 * profile only when the legacy key is present.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;

namespace valreza.VersionUpdater.VersionUpdates._5._00._02
{
    [Version(5, 00, 02, 0)]
    [VersionDescription("Austausch alter ProfileEinstellungen zum Export der Dokument-Dateien")]
    public class UpdateV_5_00_02 : VersionUpdaterBase
    {

        private Learning.Core.IServices.IProfileService _profileService;

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            _profileService = serviceFactory.Get<Learning.Core.IServices.IProfileService>();

            // Profil
            var profile = _profileService.GetDefaultProfile();


            // The profile object was fetched before this script ran, so the settings changed below
            // are applied to that earlier load.
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_5_00_03, ignoreScriptExceptions: false, showProgress: true);
            ReplaceProfileSetting_ExportWriteDocumnet_WithNewSettings(profile);

            return new StandardVersionUpdateResult { Success = true };
        }

        /// <summary>
        /// Copies the legacy boolean into each of the seven file-export settings, then removes the
        /// old key and saves. Example: EXPORT_WRITE_DOCUMENT false switches the PDF, TIFF, XML,
        /// ZUGFeRD PDF and XML, and XRechnung PDF and XML exports all off.
        /// </summary>
        private void ReplaceProfileSetting_ExportWriteDocumnet_WithNewSettings(Profile profile)
        {
            // Without the legacy key nothing is written or saved, so profiles that were already
            // migrated stay as they are.
            if (!profile.CustomSettings.ContainsKey("EXPORT_WRITE_DOCUMENT"))
            {
                return;
            }

            var result = profile.GetCustomSettingValue("EXPORT_WRITE_DOCUMENT", true);

            profile.SetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportPdf, result);
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportTiff, result);
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportXml, result);
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportZugferdPdf, result);
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportZugferdXml, result);
            // Written as a literal key instead of a ProfileCustomSettingConstants member, like the
            // matching _FileNameSuffix key in UpdateV_5_0_0.
            profile.SetCustomSettingValue("Export_FileExport_ExportXrechnungPdf", result);
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportXrechnungXml, result);

            // Removing the legacy key after copying makes a second run return at the ContainsKey
            // check.
            profile.CustomSettings.Remove("EXPORT_WRITE_DOCUMENT");

            _profileService.Update(profile);
        }
    }
}

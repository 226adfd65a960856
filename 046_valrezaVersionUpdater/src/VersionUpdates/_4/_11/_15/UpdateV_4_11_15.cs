/*
 * Adjusts active profiles in two passes. Profiles whose IsPostDistributorProduct check is true get
 * booking-table recognition switched off. Every active profile gets "_FelddatenV" added to the CSV
 * export's not-to-export name parts, unless an entry already matches it case-insensitively. Each
 * pass loads the active profiles on its own and saves each changed profile with Update, and
 * inactive profiles are not touched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;

namespace valreza.VersionUpdater.VersionUpdates._4._11._15
{
    [Version(4, 11, 15, 0, 0, false)]
    [VersionDescription("Optimierung der Erzeugung der Buchungstabelle")]
    public class UpdateV_4_11_15 : VersionUpdaterBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(UpdateV_4_11_15));

        public override string Module => "CaptureThis.Core";

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            DeactivateBookingTableRecognitionForPostDistributor(serviceFactory);
            DisableFielddataOnCsvExport(serviceFactory);
            return new StandardVersionUpdateResult { Success = true };
        }

        private void DisableFielddataOnCsvExport(IServiceFactory serviceFactory)
        {
            IProfileService profileService = serviceFactory.Get<IProfileService>();
            IList<Profile> profiles = profileService.GetAllActiveProfiles();
            foreach (Profile profile in profiles)
            {
                var fieldDataV = profile.GetCustomSettingValues(ProfileCustomSettingConstants.CSV_ExportSettingNameParts_Not_To_Export, string.Empty).ToList();
                // List.Remove drops only the first empty string, so ["", "A"] becomes ["A"], while
                // ["", "", "A"] keeps one empty entry.
                fieldDataV.Remove(string.Empty);
                // Each value is lowercased before comparing, so "_FELDDATENV" and "_FelddatenV"
                // both count as present. Such a profile is neither changed nor saved, which also
                // leaves profiles untouched on a rerun.
                bool hasSetting = fieldDataV.Any((value) => value.ToLower().Equals("_felddatenv"));
                if (hasSetting)
                {
                    // Already in settings
                    continue;
                }

                // The stored spelling is "_FelddatenV"; for example, ["X"] becomes ["X",
                // "_FelddatenV"] and is written back as an array.
                fieldDataV.Add("_FelddatenV");
                profile.SetCustomSettingValues(ProfileCustomSettingConstants.CSV_ExportSettingNameParts_Not_To_Export, fieldDataV.ToArray());
                profileService.Update(profile);
            }
        }

        private void DeactivateBookingTableRecognitionForPostDistributor(IServiceFactory serviceFactory)
        {
            IProfileService profileService = serviceFactory.Get<IProfileService>();
            IList<Profile> profiles = profileService.GetAllActiveProfiles();
            foreach (Profile profile in profiles)
            {
                if (profile.IsPostDistributorProduct())
                {
                    // The flag is set and saved for every matching profile, even when it is
                    // already false.
                    profile.SetCustomSettingValue(ProfileCustomSettingConstants.Recognition_EnableBookingTable, false);
                    profileService.Update(profile);
                }
            }
        }

    }
}

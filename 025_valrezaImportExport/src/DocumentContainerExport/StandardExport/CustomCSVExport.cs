/*
 * Runs a CSV export whose configuration files come from the profile's
 * CUSTOM_CSV_EXPORT_CONFIG_FILES custom setting, unless ConfigFiles was assigned beforehand.
 * GetConfigFiles reads the setting once, caches the result in ConfigFiles and returns the cache on
 * later calls. An empty setting cancels the export.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.Data;
using valreza.ImportExport.Export;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using System;
using System.Collections.Generic;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    [Programmability("CSV", "Konfigurierter CSV Export -> CUSTOMSETTING.CUSTOM_CSV_EXPORT_CONFIG_FILES", 999999)]
    public class CustomCSVExport : StandardCSVExportBase, IPreExportFileProcessing
    {
        public string[] ConfigFiles { get; set; }
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            // A preset non-empty ConfigFiles wins, so the profile is neither needed nor checked in
            // that case; a null profile only fails when the setting has to be read.
            if (ConfigFiles != null && ConfigFiles.Length > 0)
            {
                return ConfigFiles;
            }

            if (profile == null) throw new ArgumentNullException(nameof(profile));
            // The value read here is kept in ConfigFiles, so a later call returns it even if a
            // different profile is passed.
            ConfigFiles = profile.GetCustomSettingValues(ProfileCustomSettingConstants.CUSTOM_CSV_EXPORT_CONFIG_FILES);
            // Zero configured files aborts with OperationCanceledException rather than exporting
            // nothing.
            if (ConfigFiles.Length == 0) throw new OperationCanceledException("Keine Konfigurationsdateien angegeben!");
            return ConfigFiles;
        }
    }
}

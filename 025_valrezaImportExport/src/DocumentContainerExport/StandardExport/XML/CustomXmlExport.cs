/*
 * Lets each profile name its own XML configuration files. GetConfigFiles reads them from a profile
 * custom setting, rejects a null profile, and throws rather than returning an empty collection.
 */
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Profiles;
using System;
using System.Collections.Generic;
using valreza.Learning.Core.IServices.Programmability;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport.XML
{
    [Programmability("Konfigurierter XML Export -> CUSTOMSETTING.CUSTOM_XML_EXPORT_CONFIG_FILES", 999999)]
    public class CustomXmlExport : StandardXmlExportBase, IPreExportFileProcessing
    {
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            if (profile == null)
            {
                throw new ArgumentNullException("profile");
            }

            // The second argument is an empty array; if that comes back, the length check below
            // stops here.
            string[] configFiles = profile.GetCustomSettingValues(
                ProfileCustomSettingConstants.CUSTOM_XML_EXPORT_CONFIG_FILES, new string[] { });

            if (configFiles.Length == 0)
            {
                // Throws OperationCanceledException instead of returning zero configuration files.
                throw new OperationCanceledException("Keine Konfigurationsdateien angegeben!");
            }

            // The array is returned as an ICollection<string>. Arrays are fixed-size, so calling
            // Add or Remove on the result throws NotSupportedException.
            return configFiles;
        }
    }
}

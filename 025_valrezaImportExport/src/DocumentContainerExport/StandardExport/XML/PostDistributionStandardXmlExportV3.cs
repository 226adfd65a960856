/*
 * Points the XML export base at a single fixed Postverteiler V3 CSV configuration file, and the
 * profile argument is never read.
 */
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Domain.Entities.Profiles;
using System.Collections.Generic;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport.XML
{
    [Programmability("Standard XML Export für Postverteiler (V3)", 999999)]
    public class PostDistributionStandardXmlExportV3 : StandardXmlExportBase
    {
        /// <summary>
        /// PostDistributionXMLExportLatestVersion inherits this override, so editing this list
        /// changes both registered exports.
        /// </summary>
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string>
                {
                    @"ExportConfigurationFiles\StandardExport_PostverteilerV3.csv"
                };
        }
    }
}

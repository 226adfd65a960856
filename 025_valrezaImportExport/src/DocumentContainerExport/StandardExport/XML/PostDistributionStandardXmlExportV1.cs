/*
 * Points the XML export base at a single fixed Postverteiler V1 CSV configuration file, and the
 * profile argument is never read.
 */
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common.Assemblies;
using System.Collections.Generic;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport.XML
{
    [Programmability("Standard XML Export für Postverteiler (V1)", 999999)]
    public class PostDistributionStandardXmlExportV1 : StandardXmlExportBase
    {
        /// <summary>
        /// Builds a new one-item list on each call. The verbatim string keeps the backslash path
        /// separator literal.
        /// </summary>
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string>
                {
                    @"ExportConfigurationFiles\StandardExport_PostverteilerV1.csv"
                };
        }
    }
}

/*
 * Registers the V27 XML export and hands the XML export base four fixed CSV configuration files,
 * each carrying the V27 suffix. The profile argument is never read.
 */
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common.Assemblies;
using System.Collections.Generic;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport.XML
{
    /// <summary>
    /// Unlike the V2x labels before it, this label ends with an "In Entwicklung" suffix.
    /// </summary>
    [Programmability("Standard XML Export für Buchhalter (V27) - In Entwicklung", 999999)]
    public class StandardXmlExportV27 : StandardXmlExportBase
    {
        /// <summary>
        /// A new list is built on each call, so caller changes do not carry over.
        /// </summary>
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string>
                {
                    @"ExportConfigurationFiles\StandardExport_BuchungsdatenV27.csv",
                    @"ExportConfigurationFiles\StandardExport_PositionsdatenV27.csv",
                    @"ExportConfigurationFiles\StandardExport_LieferscheindatenV27.csv",
                    @"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV27.csv"
                };
        }
    }
}

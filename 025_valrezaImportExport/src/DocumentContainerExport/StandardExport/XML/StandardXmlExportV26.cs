/*
 * Registers the V26 XML export and hands the XML export base four fixed CSV configuration files,
 * each carrying the V26 suffix. The profile argument is never read.
 */
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common.Assemblies;
using System.Collections.Generic;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport.XML
{
    [Programmability("Standard XML Export für Buchhalter (V26)", 999999)]
    public class StandardXmlExportV26 : StandardXmlExportBase
    {
        /// <summary>
        /// A new list is built on each call, so caller changes do not carry over, and List keeps
        /// the four paths in the order written.
        /// </summary>
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string>
                {
                    @"ExportConfigurationFiles\StandardExport_BuchungsdatenV26.csv",
                    @"ExportConfigurationFiles\StandardExport_PositionsdatenV26.csv",
                    @"ExportConfigurationFiles\StandardExport_LieferscheindatenV26.csv",
                    @"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV26.csv"
                };
        }
    }
}

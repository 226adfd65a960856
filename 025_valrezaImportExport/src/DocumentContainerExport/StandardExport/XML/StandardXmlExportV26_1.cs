/*
 * Registers the V26.1 XML export and hands the XML export base four fixed CSV configuration files
 * with the V26_1 suffix. The profile argument is never read.
 */
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common.Assemblies;
using System.Collections.Generic;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport.XML
{
    /// <summary>
    /// The label writes the version as V26.1, while the class and file names use V26_1.
    /// </summary>
    [Programmability("Standard XML Export für Buchhalter (V26.1)", 999999)]
    public class StandardXmlExportV26_1 : StandardXmlExportBase
    {
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string>
                {
                    @"ExportConfigurationFiles\StandardExport_BuchungsdatenV26_1.csv",
                    @"ExportConfigurationFiles\StandardExport_PositionsdatenV26_1.csv",
                    @"ExportConfigurationFiles\StandardExport_LieferscheindatenV26_1.csv",
                    @"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV26_1.csv"
                };
        }
    }
}

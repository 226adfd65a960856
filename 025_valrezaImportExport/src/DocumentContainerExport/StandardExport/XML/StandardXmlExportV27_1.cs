/*
 * Registers the V27.1 XML export and hands the XML export base four fixed CSV configuration files
 * with the V27_1 suffix. The profile argument is never read.
 */
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common.Assemblies;
using System.Collections.Generic;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport.XML
{
    /// <summary>
    /// The label writes V27.1 and carries the same "In Entwicklung" suffix as V27, while the class
    /// and file names use V27_1.
    /// </summary>
    [Programmability("Standard XML Export für Buchhalter (V27.1) - In Entwicklung", 999999)]
    public class StandardXmlExportV27_1 : StandardXmlExportBase
    {
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string>
                {
                    @"ExportConfigurationFiles\StandardExport_BuchungsdatenV27_1.csv",
                    @"ExportConfigurationFiles\StandardExport_PositionsdatenV27_1.csv",
                    @"ExportConfigurationFiles\StandardExport_LieferscheindatenV27_1.csv",
                    @"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV27_1.csv"
                };
        }
    }
}

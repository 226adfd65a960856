/*
 * Registers the V24 XML export and hands the XML export base four fixed CSV configuration files,
 * each carrying the V24 suffix. The profile argument is never read.
 */
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common.Assemblies;
using System.Collections.Generic;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport.XML
{
    [Programmability("Standard XML Export für Buchhalter (V24)", 999999)]
    public class StandardXmlExportV24 : StandardXmlExportBase
    {
        /// <summary>
        /// A new list is built on each call, so caller changes do not carry over, and List keeps
        /// the four paths in the order written.
        /// </summary>
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string>
                {
                    @"ExportConfigurationFiles\StandardExport_BuchungsdatenV24.csv",
                    @"ExportConfigurationFiles\StandardExport_PositionsdatenV24.csv",
                    @"ExportConfigurationFiles\StandardExport_LieferscheindatenV24.csv",
                    @"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV24.csv"
                };
        }
    }
}

/*
 * Provides the V13 variant of the standard XML export. The base class builds all fields and tables
 * from these four CSV configuration files, processed in the listed order.
 */
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.AF.Common;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport.XML
{
    [valreza.CaptureThis.Common.Assemblies.Programmability("Standard XML Export für Buchhalter (V13)", 999999)]
    public class StandardXmlExportV13 : StandardXmlExportBase
    {
        /// <summary>
        /// The order matters: when two files define a field with the same Name, the base keeps the
        /// value from the earlier file, so Buchungsdaten takes precedence.
        /// </summary>
        protected override ICollection<string> GetConfigFiles(Profile profile)
            => new List<string>
            {
                @"ExportConfigurationFiles\StandardExport_BuchungsdatenV13.csv",
                @"ExportConfigurationFiles\StandardExport_PositionsdatenV13.csv",
                @"ExportConfigurationFiles\StandardExport_LieferscheindatenV13.csv",
                @"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV13.csv", //20230309 TF-PJ101192 Neue Konfigurationsdatei
            };
    }
}

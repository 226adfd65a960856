/*
 * Provides the V12 variant of the standard XML export. The base class builds all fields and tables
 * from these four CSV configuration files, processed in the listed order.
 */
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.AF.Common;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport.XML
{
    [valreza.CaptureThis.Common.Assemblies.Programmability("Standard XML Export für Buchhalter (V12)", 999999)]
    public class StandardXmlExportV12 : StandardXmlExportBase
    {
        /// <summary>
        /// The order matters: when two files define a field with the same Name, the base keeps the
        /// value from the earlier file, so Buchungsdaten takes precedence.
        /// </summary>
        protected override ICollection<string> GetConfigFiles(Profile profile)
            => new List<string>
            {
                @"ExportConfigurationFiles\StandardExport_BuchungsdatenV12.csv",
                @"ExportConfigurationFiles\StandardExport_PositionsdatenV12.csv",
                @"ExportConfigurationFiles\StandardExport_LieferscheindatenV12.csv",
                @"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV12.csv", //20230309 TF-PJ101192 Neue Konfigurationsdatei
            };
    }
}

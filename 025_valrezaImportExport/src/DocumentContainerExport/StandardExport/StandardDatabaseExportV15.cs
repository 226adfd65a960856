/*
 * Configures the V15 database export: rows target table StandardExport_V15, with column
 * definitions from four files returned in fixed order: Buchungsdaten, Positionsdaten,
 * Lieferscheindaten, Auftragsbestaetigungsdaten.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    [ProgrammabilityAttribute("Standard Database Export für Buchhalter (V15)", 999999)]
    public class StandardDatabaseExportV15 : StandardDatabaseExportBase
    {
        protected override string TableName => "StandardExport_V15";

        /// <summary>
        /// The profile is not read, so every profile gets the same four files.
        /// </summary>
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string>
            {
                @"ExportConfigurationFiles\StandardExport_BuchungsdatenV15.csv",
                @"ExportConfigurationFiles\StandardExport_PositionsdatenV15.csv",
                @"ExportConfigurationFiles\StandardExport_LieferscheindatenV15.csv",
                @"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV15.csv"
            };
        }
    }
}

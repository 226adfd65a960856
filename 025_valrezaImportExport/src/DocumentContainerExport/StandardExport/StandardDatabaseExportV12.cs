/*
 * Configures the V12 database export: rows target table StandardExport_V12, with column
 * definitions from four files returned in fixed order: Buchungsdaten, Positionsdaten,
 * Lieferscheindaten, Auftragsbestaetigungsdaten.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    [ProgrammabilityAttribute("Standard Database Export für Buchhalter (V12)", 999999)]
    public class StandardDatabaseExportV12 : StandardDatabaseExportBase
    {
        protected override string TableName => "StandardExport_V12";

        /// <summary>
        /// The profile is not read, so every profile gets the same four files.
        /// </summary>
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string>
            {
                @"ExportConfigurationFiles\StandardExport_BuchungsdatenV12.csv",
                @"ExportConfigurationFiles\StandardExport_PositionsdatenV12.csv",
                @"ExportConfigurationFiles\StandardExport_LieferscheindatenV12.csv",
                @"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV12.csv"
            };
        }
    }
}

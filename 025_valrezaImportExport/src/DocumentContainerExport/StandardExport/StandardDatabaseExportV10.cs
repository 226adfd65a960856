/*
 * Configures the V10 database export: rows target table StandardExport_V10, and the column
 * definitions come from three files, Buchungsdaten, Positionsdaten and Auftragsbestaetigungsdaten,
 * returned in that fixed order.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    [ProgrammabilityAttribute("Standard Database Export für Buchhalter (V10)", 999999)]
    public class StandardDatabaseExportV10 : StandardDatabaseExportBase
    {
        /// <summary>
        /// Changing this name points the export at a different table.
        /// </summary>
        protected override string TableName => "StandardExport_V10";

        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string>
            {
                @"ExportConfigurationFiles\StandardExport_BuchungsdatenV10.csv",
                @"ExportConfigurationFiles\StandardExport_PositionsdatenV10.csv",
                @"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV10.csv"
            };
        }
    }
}

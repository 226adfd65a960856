/*
 * Configures the V9 database export: rows target table StandardExport_V9, with column definitions
 * from three files, Buchungsdaten, Positionsdaten and Auftragsbestaetigungsdaten, the same for
 * every profile.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    [ProgrammabilityAttribute("Standard Database Export für Buchhalter (V9)", 999999)]
    public class StandardDatabaseExportV9 : StandardDatabaseExportBase
    {
        protected override string TableName => "StandardExport_V9";

        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string>
            {
                @"ExportConfigurationFiles\StandardExport_BuchungsdatenV9.csv",
                @"ExportConfigurationFiles\StandardExport_PositionsdatenV9.csv",
                @"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV9.csv"
            };
        }
    }
}

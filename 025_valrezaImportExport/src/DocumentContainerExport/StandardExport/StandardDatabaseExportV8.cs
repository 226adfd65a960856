/*
 * Configures the V8 database export: rows target table StandardExport_V8, with column definitions
 * from two files, Buchungsdaten then Positionsdaten, the same for every profile.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    [ProgrammabilityAttribute("Standard Database Export für Buchhalter (V8)", 999999)]
    public class StandardDatabaseExportV8 : StandardDatabaseExportBase
    {
        protected override string TableName => "StandardExport_V8";

        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string>
            {
                @"ExportConfigurationFiles\StandardExport_BuchungsdatenV8.csv",
                @"ExportConfigurationFiles\StandardExport_PositionsdatenV8.csv"
            };
        }
    }
}

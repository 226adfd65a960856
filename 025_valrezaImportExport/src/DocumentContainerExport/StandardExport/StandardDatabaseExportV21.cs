/*
 * Configures the V21 database export into table StandardExport_V21. Buchungsdaten, Positionsdaten,
 * Lieferscheindaten and Auftragsbestaetigungsdaten are always listed, in that order.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    [ProgrammabilityAttribute("Standard Database Export für Buchhalter (V21)", 999999)]
    public class StandardDatabaseExportV21 : StandardDatabaseExportBase
    {
        protected override string TableName => "StandardExport_V21";

        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            var result = new List<string>();
            // The bool type is inferred from the false default; if the setting is true, Kopfdaten
            // is placed first, giving five files.
            var useKopfierungsdaten = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ExportHeaderData, false);
            if (useKopfierungsdaten)
            {
                result.Add(@"ExportConfigurationFiles\StandardExport_KopfdatenV21.csv");
            }
            result.Add(@"ExportConfigurationFiles\StandardExport_BuchungsdatenV21.csv");
            result.Add(@"ExportConfigurationFiles\StandardExport_PositionsdatenV21.csv");
            result.Add(@"ExportConfigurationFiles\StandardExport_LieferscheindatenV21.csv");
            result.Add(@"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV21.csv");
            return result;
        }
    }
}

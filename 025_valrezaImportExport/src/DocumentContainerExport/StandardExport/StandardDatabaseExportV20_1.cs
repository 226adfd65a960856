/*
 * Configures the V20.1 database export into table StandardExport_V20_1. Buchungsdaten,
 * Positionsdaten and Lieferscheindaten are always listed; this version has no
 * Auftragsbestaetigungsdaten file.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    [ProgrammabilityAttribute("Standard Database Export für Buchhalter - Rechnungen/Gutschriften/Lieferscheine/Auftragsbestätigung/Bestellungen (V20.1)", 999999)]
    public class StandardDatabaseExportV20_1 : StandardDatabaseExportBase
    {
        protected override string TableName => "StandardExport_V20_1";

        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            var result = new List<string>();

            // When ExportHeaderData is set (default false), Kopfdaten comes first, so the list
            // holds four files instead of three.
            var useKopfierungsdaten = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.ExportHeaderData, false);
            if (useKopfierungsdaten)
            {
                result.Add(@"ExportConfigurationFiles\StandardExport_KopfdatenV20_1.csv");
            }

            result.Add(@"ExportConfigurationFiles\StandardExport_BuchungsdatenV20_1.csv");
            result.Add(@"ExportConfigurationFiles\StandardExport_PositionsdatenV20_1.csv");
            result.Add(@"ExportConfigurationFiles\StandardExport_LieferscheindatenV20_1.csv");

            return result;
        }
    }
}

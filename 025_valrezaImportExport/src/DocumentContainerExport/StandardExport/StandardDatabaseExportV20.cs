/*
 * Configures the V20 database export into table StandardExport_V20. The list of configuration
 * files depends on the profile: Buchungsdaten, Positionsdaten, Lieferscheindaten and
 * Auftragsbestaetigungsdaten are always included.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    [ProgrammabilityAttribute("Standard Database Export für Buchhalter - Rechnungen/Gutschriften/Lieferscheine/Auftragsbestätigung/Bestellungen (V20)", 999999)]
    public class StandardDatabaseExportV20 : StandardDatabaseExportBase
    {
        protected override string TableName => "StandardExport_V20";

        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            var result = new List<string>();

            // The ExportHeaderData setting defaults to false; when it is true the Kopfdaten file
            // is put first, giving five files instead of four.
            var useKopfierungsdaten = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.ExportHeaderData, false);
            if (useKopfierungsdaten)
            {
                result.Add(@"ExportConfigurationFiles\StandardExport_KopfdatenV20.csv");
            }

            result.Add(@"ExportConfigurationFiles\StandardExport_BuchungsdatenV20.csv");
            result.Add(@"ExportConfigurationFiles\StandardExport_PositionsdatenV20.csv");
            result.Add(@"ExportConfigurationFiles\StandardExport_LieferscheindatenV20.csv");
            result.Add(@"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV20.csv");

            return result;
        }
    }
}

using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using System.Collections.Generic;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    /// <summary>
    /// Export for buchhalter features: 
    ///     Kopfdaten {Identifikationsteil, Kopfdaten (AP INVOIC)}
    ///     Buchungsdaten {Buchungszeilen ohne Position (AP INVOIC)}
    ///     Positionsdaten {Buchungszeilen mit Position (AP INVOIC)}
    ///     DokumentenZuordnung aus UserId und Archivpfad + DateiName
    /// </summary>
    [Programmability("QUANETRO Database Export für Buchhalter (V14) - Standardaktivität+Aktivitätsebene ", 999999)]
    public class QuanetroDatabaseExportV14 : StandardDatabaseExportBase, IPreExportFileProcessing
    {
        protected override string TableName
        {
            get { return "QuanetroExport_V14"; }
        }

        /// <summary>
        /// V14 has no Kopfdaten or Auftragsbestaetigungsdaten configuration, unlike the V23 and
        /// later exports. The paths are relative to the configuration base folder.
        /// </summary>
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string> { @"ExportConfigurationFiles\QuanetroExport_BuchungsdatenV14.csv",
                                      @"ExportConfigurationFiles\QuanetroExport_PositionsdatenV14.csv",
                                      @"ExportConfigurationFiles\QuanetroExport_LieferscheindatenV14.csv"};
        }
    }
}

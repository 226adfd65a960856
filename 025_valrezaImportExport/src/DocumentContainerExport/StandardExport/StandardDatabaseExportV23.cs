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
    [Programmability("Standard Database Export für Buchhalter (V23)", 999999)]
    public class StandardDatabaseExportV23 : StandardDatabaseExportBase, IPreExportFileProcessing
    {
        protected override string TableName
        {
            get { return "StandardExport_V23"; }
        }

        /// <summary>
        /// Five configuration files, one each for Kopf, Buchungs, Positions, Lieferschein and
        /// Auftragsbestaetigung data. The profile is not used to choose them.
        /// </summary>
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string> { @"ExportConfigurationFiles\StandardExport_KopfdatenV23.csv",
                                      @"ExportConfigurationFiles\StandardExport_BuchungsdatenV23.csv",
                                      @"ExportConfigurationFiles\StandardExport_PositionsdatenV23.csv",
                                      @"ExportConfigurationFiles\StandardExport_LieferscheindatenV23.csv",
                                      @"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV23.csv"};
        }
    }
}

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
    [Programmability("Standard Database Export für Buchhalter (V23.1)", 999999)]
    public class StandardDatabaseExportV23_1 : StandardDatabaseExportBase, IPreExportFileProcessing
    {
        protected override string TableName
        {
            get { return "StandardExport_V23_1"; }
        }

        /// <summary>
        /// Same five configuration files as V23, but with the V23_1 suffix. The profile is not used
        /// to choose them.
        /// </summary>
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string> { @"ExportConfigurationFiles\StandardExport_KopfdatenV23_1.csv",
                                      @"ExportConfigurationFiles\StandardExport_BuchungsdatenV23_1.csv",
                                      @"ExportConfigurationFiles\StandardExport_PositionsdatenV23_1.csv",
                                      @"ExportConfigurationFiles\StandardExport_LieferscheindatenV23_1.csv",
                                      @"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV23_1.csv"};
        }
    }
}

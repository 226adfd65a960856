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
    [Programmability("Standard Database Export für Buchhalter (V24)", 999999)]
    public class StandardDatabaseExportV24 : StandardDatabaseExportBase, IPreExportFileProcessing
    {
        protected override string TableName
        {
            get { return "StandardExport_V24"; }
        }

        /// <summary>
        /// Five configuration files with the V24 suffix, in the same order as the V23 exports. The
        /// profile is not used to choose them.
        /// </summary>
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string> { @"ExportConfigurationFiles\StandardExport_KopfdatenV24.csv",
                                      @"ExportConfigurationFiles\StandardExport_BuchungsdatenV24.csv",
                                      @"ExportConfigurationFiles\StandardExport_PositionsdatenV24.csv",
                                      @"ExportConfigurationFiles\StandardExport_LieferscheindatenV24.csv",
                                      @"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV24.csv"};
        }
    }
}

using System.Collections.Generic;

using valreza.CaptureThis.Common.Assemblies;

using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{

    /// <summary>
    /// Implements the basic functionality for the standard database exports.
    /// </summary>
    /// <seealso cref="valreza.ImportExport.DocumentContainerExport.StandardExport.StandardDatabaseExportBase" />
    [Programmability("Standard Database Export für Buchhalter (V26)", 999999)]
    public class StandardDatabaseExportV26 : StandardDatabaseExportBase, IPreExportFileProcessing
    {
        #region Properties

        /// <summary>
        /// Gets the name of the table.
        /// Will be used in the extraction of the configuration files names.
        /// If nothing specified, will use "Export" as default.
        /// </summary>
        /// <value>
        /// The name of the table.
        /// </value>
        protected override string TableName => "StandardExport_V26";

        /// <summary>
        /// Gets the configuration file names 
        /// </summary>
        /// <param name="profile">
        /// <para>The current profile </para>
        /// </param>
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            // Five configuration files make up the V26 database layout, all carrying the V26
            // suffix. The paths are relative to the ExportConfigurationFiles folder, so that
            // folder must hold every one of them. If one is renamed here, the matching CSV file
            // must be renamed too; otherwise this version points at a file that does not exist.
            return new List<string>()
                       {
                           @"ExportConfigurationFiles\StandardExport_KopfdatenV26.csv",
                           @"ExportConfigurationFiles\StandardExport_BuchungsdatenV26.csv",
                           @"ExportConfigurationFiles\StandardExport_PositionsdatenV26.csv",
                           @"ExportConfigurationFiles\StandardExport_LieferscheindatenV26.csv",
                           @"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV26.csv",
                       };
        }
        #endregion
    }
}

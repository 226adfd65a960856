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
    [Programmability("Standard Database Export für Buchhalter (V26.1)", 999999)]
    public class StandardDatabaseExportV26_1 : StandardDatabaseExportBase, IPreExportFileProcessing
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
        protected override string TableName => "StandardExport_V26_1";

        /// <summary>
        /// Gets the configuration file names 
        /// </summary>
        /// <param name="profile">
        /// <para>The current profile </para>
        /// </param>
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            // Five configuration files make up the V26.1 database layout. Both the file suffix and
            // the table name write the version as V26_1, with an underscore in place of the dot.
            // The paths are relative to the ExportConfigurationFiles folder, so renaming one here
            // also means renaming the matching CSV file.
            return new List<string>()
                       {
                           @"ExportConfigurationFiles\StandardExport_KopfdatenV26_1.csv",
                           @"ExportConfigurationFiles\StandardExport_BuchungsdatenV26_1.csv",
                           @"ExportConfigurationFiles\StandardExport_PositionsdatenV26_1.csv",
                           @"ExportConfigurationFiles\StandardExport_LieferscheindatenV26_1.csv",
                           @"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV26_1.csv",
                       };
        }
        #endregion
    }
}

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
    [Programmability("Standard Database Export für Buchhalter (V27.1) - In Entwicklung", 999999)]
    public class StandardDatabaseExportV27_1 : StandardDatabaseExportBase, IPreExportFileProcessing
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
        protected override string TableName => "StandardExport_V27_1";

        /// <summary>
        /// Gets the configuration file names 
        /// </summary>
        /// <param name="profile">
        /// <para>The current profile </para>
        /// </param>
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            // Five configuration files make up the V27.1 database layout, all using the V27_1
            // suffix, which matches the table name. The paths are relative to the
            // ExportConfigurationFiles folder, so renaming one here also means renaming the
            // matching CSV file. The display name marks this version as "In Entwicklung", so the
            // layout may still change.
            return new List<string>()
                       {
                           @"ExportConfigurationFiles\StandardExport_KopfdatenV27_1.csv",
                           @"ExportConfigurationFiles\StandardExport_BuchungsdatenV27_1.csv",
                           @"ExportConfigurationFiles\StandardExport_PositionsdatenV27_1.csv",
                           @"ExportConfigurationFiles\StandardExport_LieferscheindatenV27_1.csv",
                           @"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV27_1.csv",
                       };
        }
        #endregion
    }
}

using System.Collections.Generic;

using valreza.CaptureThis.Common.Assemblies;

using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{

    /// <summary>
    /// Implements the basic functionality for the standard csv export as part of Issue 43306: Implementierung des standardisierten csv Export von Capture This
    /// </summary>
    /// <seealso cref="valreza.ImportExport.DocumentContainerExport.StandardExport.StandardCSVExportBase" />
    [Programmability("Standard CSV Export für Buchhalter (V17)", 999999)]
    public class StandardCSVExportV17 : StandardCSVExportBase, IPreExportFileProcessing
    {
        #region Properties
        /// <summary>
        /// Gets the configuration file names 
        /// </summary>
        /// <param name="profile">
        /// <para>The current profile </para>
        /// </param>
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            // V17 uses four files, all with the V17 suffix. The paths are relative to the
            // ExportConfigurationFiles folder, so that folder must hold every one of them. If one
            // is renamed here, the matching CSV file must be renamed too; otherwise this version
            // points at a file that does not exist.
            return new List<string>()
                       {
                           @"ExportConfigurationFiles\StandardExport_BuchungsdatenV17.csv",
                           @"ExportConfigurationFiles\StandardExport_PositionsdatenV17.csv",
                           @"ExportConfigurationFiles\StandardExport_LieferscheindatenV17.csv",
                           @"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV17.csv",
                       };
        }
        #endregion
    }
}

using System.Collections.Generic;

using valreza.CaptureThis.Common.Assemblies;

using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{

    /// <summary>
    /// Implements the basic functionality for the standard csv export as part of Issue 41673: Implementierung des standardisierten csv Export von Capture This
    /// </summary>
    /// <seealso cref="valreza.ImportExport.DocumentContainerExport.StandardExport.StandardCSVExportBase" />
    [Programmability("Standard CSV Export für Buchhalter (V14)", 999999)]
    public class StandardCSVExportV14 : StandardCSVExportBase, IPreExportFileProcessing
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
            // V14 uses four files, all with the V14 suffix. The paths are relative to the
            // ExportConfigurationFiles folder, so that folder must hold every one of them. If one
            // is renamed here, the matching CSV file must be renamed too; otherwise this version
            // points at a file that does not exist.
            return new List<string>()
                       {
                           @"ExportConfigurationFiles\StandardExport_BuchungsdatenV14.csv",
                           @"ExportConfigurationFiles\StandardExport_PositionsdatenV14.csv",
                           @"ExportConfigurationFiles\StandardExport_LieferscheindatenV14.csv",
                           @"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV14.csv",
                       };
        }
        #endregion
    }
}

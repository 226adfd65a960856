using System.Collections.Generic;

using valreza.CaptureThis.Common.Assemblies;

using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{

    /// <summary>
    /// Implements the basic functionality for the standard csv export as part of Issue 40092: Implementierung des standardisierten csv Export von Capture This
    /// </summary>
    /// <seealso cref="valreza.ImportExport.DocumentContainerExport.StandardExport.StandardCSVExportBase" />
    [Programmability("Standard CSV Export für Buchhalter (V11)", 999999)]
    public class StandardCSVExportV11 : StandardCSVExportBase, IPreExportFileProcessing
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
            // Compared with V10, V11 adds Auftragsbestaetigungsdaten but still has no
            // Lieferscheindaten file. The paths are relative to the ExportConfigurationFiles
            // folder, so that folder must hold every one of them. If one is renamed here, the
            // matching CSV file must be renamed too.
            return new List<string>()
                       {
                           @"ExportConfigurationFiles\StandardExport_BuchungsdatenV11.csv",
                           @"ExportConfigurationFiles\StandardExport_PositionsdatenV11.csv",
                           @"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV11.csv",
                       };
        }
        #endregion
    }
}

using System.Collections.Generic;

using valreza.CaptureThis.Common.Assemblies;

using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{

    /// <summary>
    /// Implements the basic functionality for the standard csv export as part of Issue 41151: Implementierung des standardisierten csv Export von Capture This
    /// </summary>
    /// <seealso cref="valreza.ImportExport.DocumentContainerExport.StandardExport.StandardCSVExportBase" />
    [Programmability("Standard CSV Export für Buchhalter (V9)", 999999)]
    public class StandardCSVExportV9 : StandardCSVExportBase, IPreExportFileProcessing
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
            // V9 uses only the Buchungsdaten and Positionsdaten files, with the V9 suffix. The
            // paths are relative to the ExportConfigurationFiles folder, so that folder must hold
            // both. If either is renamed here, the matching CSV file must be renamed too.
            return new List<string>()
                       {
                           @"ExportConfigurationFiles\StandardExport_BuchungsdatenV9.csv",
                           @"ExportConfigurationFiles\StandardExport_PositionsdatenV9.csv",
                       };
        }
        #endregion
    }
}

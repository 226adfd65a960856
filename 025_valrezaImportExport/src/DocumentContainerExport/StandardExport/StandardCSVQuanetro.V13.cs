using System.Collections.Generic;

using valreza.CaptureThis.Common.Assemblies;

using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{

    /// <summary>
    /// Implements the basic functionality for the standard csv export specifically for Quanetro as part of Issue 41673: Implementierung des standardisierten csv Export von Capture This
    /// </summary>
    /// <seealso cref="valreza.ImportExport.DocumentContainerExport.StandardExport.StandardCSVExportBase" />
    [Programmability("QUANETRO CSV Export für Buchhalter (V13)", 999999)]
    public class QuanetroCSVExportV13 : StandardCSVExportBase, IPreExportFileProcessing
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
            // The Quanetro V13 layout uses three files: Buchungsdaten, Positionsdaten and
            // Lieferscheindaten. Unlike the standard CSV V13, it has no Auftragsbestaetigungsdaten
            // file. These are Quanetro-specific files, not the StandardExport ones. The paths are
            // relative to the ExportConfigurationFiles folder, so renaming one here also means
            // renaming the matching CSV file.
            return new List<string>()
                       {
                           @"ExportConfigurationFiles\QuanetroExport_BuchungsdatenV13.csv",
                           @"ExportConfigurationFiles\QuanetroExport_PositionsdatenV13.csv",
                           @"ExportConfigurationFiles\QuanetroExport_LieferscheindatenV13.csv",
                       };
        }
        #endregion
    }
}

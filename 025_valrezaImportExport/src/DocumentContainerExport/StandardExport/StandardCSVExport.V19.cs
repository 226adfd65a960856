using System.Collections.Generic;

using valreza.CaptureThis.Common.Assemblies;

using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{

    /// <summary>
    /// Implements the basic functionality for the standard csv export as part of Issue 45506: Implementierung des standardisierten csv Export von Capture This
    /// </summary>
    /// <seealso cref="valreza.ImportExport.DocumentContainerExport.StandardExport.StandardCSVExportBase" />
    [Programmability("Standard CSV Export für Buchhalter (V19)", 999999)]
    public class StandardCSVExportV19 : StandardCSVExportBase, IPreExportFileProcessing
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
            // V19 uses four files, all with the V19 suffix. Header data is never included in this
            // version. The paths are relative to the ExportConfigurationFiles folder, so renaming
            // one here also means renaming the matching CSV file.
            return new List<string>()
                       {
                           @"ExportConfigurationFiles\StandardExport_BuchungsdatenV19.csv",
                           @"ExportConfigurationFiles\StandardExport_PositionsdatenV19.csv",
                           @"ExportConfigurationFiles\StandardExport_LieferscheindatenV19.csv",
                           @"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV19.csv",
                       };
        }
        #endregion
    }
}

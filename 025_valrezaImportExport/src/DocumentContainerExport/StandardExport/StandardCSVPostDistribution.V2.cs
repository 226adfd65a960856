using System.Collections.Generic;

using valreza.CaptureThis.Common.Assemblies;

using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{

    /// <summary>
    /// Implements the basic functionality for the standard csv export specifically for Post distribution as part of Issue 45299: Implementierung der standardisierten csv Export Konfiguration von Capture This für Post Verteiler.
    /// </summary>
    /// <seealso cref="valreza.ImportExport.DocumentContainerExport.StandardExport.StandardCSVExportBase" />
    [Programmability("Standard CSV Export für Postverteiler (V2)", 999999)]
    public class PostDistributionStandardCSVExportV2 : StandardCSVExportBase, IPreExportFileProcessing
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
            // Post distribution V2 uses a single configuration file. If the file is renamed here,
            // the matching CSV file must be renamed too.
            // PostDistributionStandardCSVExportLatestVersion derives from V3, not from this class,
            // so changes here do not reach the "latest" export. A new version should get its own
            // class and file rather than editing this one.
            return new List<string>()
                       {
                           @"ExportConfigurationFiles\StandardExport_PostverteilerV2.csv",
                       };
        }
        #endregion
    }
}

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
    [Programmability("Standard CSV Export für Postverteiler (V3)", 999999)]
    public class PostDistributionStandardCSVExportV3 : StandardCSVExportBase, IPreExportFileProcessing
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
            // Post distribution V3 uses a single configuration file.
            // PostDistributionStandardCSVExportLatestVersion inherits this method unchanged, so
            // any edit here also changes the "latest" export. When a V4 is added, point the latest
            // class at it rather than editing this list.
            return new List<string>()
                       {
                           @"ExportConfigurationFiles\StandardExport_PostverteilerV3.csv",
                       };
        }
        #endregion
    }
}

using System.Collections.Generic;

using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;

using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{

    /// <summary>
    /// Implements the basic functionality for the standard csv export as part of Issue 48168: Implementierung der standardisierten csv Export Konfiguration von Capture This - V22
    /// </summary>
    /// <seealso cref="valreza.ImportExport.DocumentContainerExport.StandardExport.StandardCSVExportBase" />
    [Programmability("Standard CSV Export für Buchhalter (V22)", 999999)]
    public class StandardCSVExportV22 : StandardCSVExportBase, IPreExportFileProcessing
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
            // The list order follows the order of the Add calls below. The result is four files by
            // default, or five with Kopfdaten first.
            var result = new List<string>();

            // Allows to configure which type of CSV export should be exported
            var exportHeaderData = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ExportHeaderData, false);
            // Kopfdaten is included only when the profile setting ExportHeaderData is true; it
            // defaults to false when unset. The other four files are always included, in the order
            // shown.
            if (exportHeaderData)
            {
                result.Add(@"ExportConfigurationFiles\StandardExport_KopfdatenV22.csv");
            }

            result.Add(@"ExportConfigurationFiles\StandardExport_BuchungsdatenV22.csv");
            result.Add(@"ExportConfigurationFiles\StandardExport_PositionsdatenV22.csv");            
            result.Add(@"ExportConfigurationFiles\StandardExport_LieferscheindatenV22.csv");                        
            result.Add(@"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV22.csv");                        
            return result;
        }
        #endregion
    }
}

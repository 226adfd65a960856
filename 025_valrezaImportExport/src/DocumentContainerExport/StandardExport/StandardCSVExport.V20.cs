using System.Collections.Generic;

using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;

using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{

    /// <summary>
    /// Implements the basic functionality for the standard csv export as part of Issue 44620: Implementierung des standardisierten csv Export von Capture This
    /// </summary>
    /// <seealso cref="valreza.ImportExport.DocumentContainerExport.StandardExport.StandardCSVExportBase" />
    [Programmability("Standard CSV Export für Buchhalter (V20)", 999999)]
    public class StandardCSVExportV20 : StandardCSVExportBase, IPreExportFileProcessing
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
            // Kopfdaten is controlled by the profile setting ExportHeaderData, which defaults to
            // false when unset.
            if (exportHeaderData)
            {
                result.Add(@"ExportConfigurationFiles\StandardExport_KopfdatenV20.csv");
            } 

            result.Add(@"ExportConfigurationFiles\StandardExport_BuchungsdatenV20.csv");
            result.Add(@"ExportConfigurationFiles\StandardExport_PositionsdatenV20.csv");            
            result.Add(@"ExportConfigurationFiles\StandardExport_LieferscheindatenV20.csv");            
            result.Add(@"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV20.csv");                        
            return result;
        }
        #endregion
    }
}

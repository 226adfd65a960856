using System.Collections.Generic;

using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;

using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{

    /// <summary>
    /// Implements the basic functionality for the standard csv export as part of Issue 43676: Implementierung des standardisierten csv Export von Capture This
    /// </summary>
    /// <seealso cref="valreza.ImportExport.DocumentContainerExport.StandardExport.StandardCSVExportBase" />
    [Programmability("Standard CSV Export für Buchhalter (V21)", 999999)]
    public class StandardCSVExportV21 : StandardCSVExportBase, IPreExportFileProcessing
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
            // The list order follows the order of the Add calls below, and Kopfdaten always comes
            // first when it is included.
            var result = new List<string>();

            // Allows to configure which type of CSV export should be exported
            var exportHeaderData = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ExportHeaderData, false);
            // Kopfdaten is added only when the profile setting ExportHeaderData is true; when the
            // setting is missing, it defaults to false. With the default, four files are exported.
            // With the setting enabled, five are exported.
            if (exportHeaderData)
            {
                result.Add(@"ExportConfigurationFiles\StandardExport_KopfdatenV21.csv");
            }

            result.Add(@"ExportConfigurationFiles\StandardExport_BuchungsdatenV21.csv");
            result.Add(@"ExportConfigurationFiles\StandardExport_PositionsdatenV21.csv");
            result.Add(@"ExportConfigurationFiles\StandardExport_LieferscheindatenV21.csv");
            result.Add(@"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV21.csv");
            return result;
        }
        #endregion
    }
}

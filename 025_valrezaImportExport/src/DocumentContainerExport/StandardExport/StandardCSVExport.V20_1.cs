using System.Collections.Generic;

using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;

using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{

    /// <summary>
    /// Implements the basic functionality for the standard csv export as part of Issue 46165: Implementierung des standardisierten csv Export von Capture This
    /// </summary>
    /// <seealso cref="valreza.ImportExport.DocumentContainerExport.StandardExport.StandardCSVExportBase" />
    [Programmability("Standard CSV Export für Buchhalter (V20.1)", 999999)]
    public class StandardCSVExportV20_1 : StandardCSVExportBase, IPreExportFileProcessing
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
            // Unlike V20, V20.1 has no Auftragsbestaetigungsdaten file. The result is three files,
            // or four when header data is enabled.
            var result = new List<string>();

            // Allows to configure which type of CSV export should be exported
            var exportHeaderData = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ExportHeaderData, false);
            // Kopfdaten is included only when the profile setting ExportHeaderData is true, and it
            // defaults to false. When it is included, it comes first in the list.
            if (exportHeaderData)
            {
                result.Add(@"ExportConfigurationFiles\StandardExport_KopfdatenV20_1.csv");
            }

            result.Add(@"ExportConfigurationFiles\StandardExport_BuchungsdatenV20_1.csv");
            result.Add(@"ExportConfigurationFiles\StandardExport_PositionsdatenV20_1.csv");
            result.Add(@"ExportConfigurationFiles\StandardExport_LieferscheindatenV20_1.csv");
            return result;
        }

        #endregion
    }
}

using System.Collections.Generic;

using valreza.CaptureThis.Common.Assemblies;

using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{

    /// <summary>
    /// Implements the basic functionality for the standard csv avis export specifically for Avis as part of Issue 47926: Implementierung der standardisierten csv Export Konfiguration von Capture This für Avis.
    /// </summary>
    /// <seealso cref="valreza.ImportExport.DocumentContainerExport.StandardExport.StandardCSVExportBase" />
    [Programmability("Standard CSV Export für Zahlungsavisen (V20)", 999999)]
    public class StandardCSVAvisExportV20 : StandardCSVExportBase, IPreExportFileProcessing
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
            // The payment advice layout has only Kopfdaten and Buchungsdaten files. Unlike the
            // accountant CSV versions, it has no Positionsdaten file. Kopfdaten is always included
            // here; no profile setting controls it.
            var result = new List<string>();
            result.Add(@"ExportConfigurationFiles\StandardZahlungsavis_KopfdatenV20.csv");
            result.Add(@"ExportConfigurationFiles\StandardZahlungsavis_BuchungsdatenV20.csv");
            return result;
        }

        /// <summary>
        /// Defines which Doctypes are applied for this CSV Export.
        /// </summary>
        /// <returns></returns>
        protected override string[] ExportLimitedToDoctypes()
        {
            // Only documents of these two doctypes are covered by this export. The strings must
            // match the doctype names exactly. Adding an advice type means extending this array.
            return new[] { "Zahlungsavis", "Lastschriftavis" };
        }
        #endregion
    }
}

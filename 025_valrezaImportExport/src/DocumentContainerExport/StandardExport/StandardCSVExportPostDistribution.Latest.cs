using valreza.CaptureThis.Common.Assemblies;

using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    /// <summary>
    /// Implements the basic functionality for the standard csv export specifically for Post distribution as part of Issue 45299: Implementierung der standardisierten csv Export Konfiguration von Capture This für Post Verteiler.
    /// </summary>
    /// <seealso cref="valreza.ImportExport.DocumentContainerExport.StandardExport.StandardCSVExportBase" />
    [Programmability("Standard CSV Export für Postverteiler (Neuste/Letzte Version)", 999999)]
    public class PostDistributionStandardCSVExportLatestVersion : PostDistributionStandardCSVExportV3
    {
    }
}

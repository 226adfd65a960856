/*
 * Registers a second entry that behaves as Postverteiler V3, since it inherits that class and
 * overrides nothing.
 */
using valreza.CaptureThis.Common.Assemblies;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport.XML
{
    [Programmability("Standard XML Export für Postverteiler (Neuste/Letzte Version)", 999999)]
    public class PostDistributionXMLExportLatestVersion : PostDistributionStandardXmlExportV3
    {
    }
}

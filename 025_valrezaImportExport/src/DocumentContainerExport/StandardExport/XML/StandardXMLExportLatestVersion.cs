using System;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.AF.Common;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport.XML
{
    /// <summary>
    /// Dieser Export bezieht immer auf die Standard-XML V2.7.1
    /// </summary>
    [valreza.CaptureThis.Common.Assemblies.Programmability("Standard XML Export für Buchhalter (Neuste/Letzte Version) - Achtung nur für Tests", 999999)]
    public class StandardXMLExportLatestVersion : StandardXmlExportV27_1
    {
    }
}

/*
 * Registers a test-only CSV export that behaves exactly like StandardCSVExportV27_1, adding
 * nothing of its own.
 */
using valreza.CaptureThis.Common.Assemblies;
using System;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    [Programmability("Standard CSV Export für Buchhalter (Neuste/Letzte Version) - Achtung nur für Tests", 999999)]
    public class StandardCSVExportLatestVersion : StandardCSVExportV27_1
    {
    }
}

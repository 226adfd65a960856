/*
 * Adds no members: it behaves exactly as StandardDatabaseExportV27_1, listed under its own label
 * marked for tests.
 */
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    [ProgrammabilityAttribute("Standard Database Export für Buchhalter (Neuste/Letzte Version) - Achtung nur für Tests", 999999)]
    public class StandardDatabaseExportLatestVersion : StandardDatabaseExportV27_1
    {
    }
}

/*
 * Supplies the standard CSV import base with a fixed pair of configuration files. The base reads
 * the CSV once for each entry, in list order.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Assemblies;

namespace valreza.ImportExport.DocumentContainerExport.StandartImport
{
    [Programmability("Standard CSV Import für Buchhalter (V4)", 999999)]
    public class StandardImportV4 : StandardImportBase
    {
        protected override ICollection<string> GetConfigFiles()
        {
            return new List<string>()
            {
                "ExportConfigurationFiles\\StandardExport_BuchungsdatenV4.csv",
                "ExportConfigurationFiles\\StandardExport_PositionsdatenV4.csv",
            };
        }
    }
}

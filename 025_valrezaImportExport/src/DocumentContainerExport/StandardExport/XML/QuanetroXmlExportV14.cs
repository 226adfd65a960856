using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Domain.Entities.Profiles;
using System.Collections.Generic;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport.XML
{
    /// <summary>
    /// Version 14 of the QUANETRO export; V13 stays registered alongside it, so profiles can keep
    /// using the older mapping.
    /// </summary>
    [Programmability("QUANETRO XML Export für Buchhalter (V14)", 999999)]
    public class QuanetroXmlExportV14 : StandardXmlExportBase
    {
        /// <summary>
        /// Three mapping files: booking, position and delivery note data. The profile argument is
        /// not used.
        /// </summary>
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string>
                {
                    @"ExportConfigurationFiles\QuanetroExport_BuchungsdatenV14.csv",
                    @"ExportConfigurationFiles\QuanetroExport_PositionsdatenV14.csv",
                    @"ExportConfigurationFiles\QuanetroExport_LieferscheindatenV14.csv"
                };
        }
    }
}

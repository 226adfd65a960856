using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common.Assemblies;
using System.Collections.Generic;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport.XML
{
    /// <summary>
    /// Older QUANETRO version, still registered next to V14 so profiles that use it keep working.
    /// </summary>
    [Programmability("QUANETRO XML Export für Buchhalter (V13)", 999999)]
    public class QuanetroXmlExportV13 : StandardXmlExportBase
    {
        /// <summary>
        /// Three mapping files with the V13 suffix: booking, position and delivery note data. The
        /// profile is not used.
        /// </summary>
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string>
                {
                    @"ExportConfigurationFiles\QuanetroExport_BuchungsdatenV13.csv",
                    @"ExportConfigurationFiles\QuanetroExport_PositionsdatenV13.csv",
                    @"ExportConfigurationFiles\QuanetroExport_LieferscheindatenV13.csv"
                };
        }
    }
}

/*
 * Configures the V7 standard database export for accountants, which carries a Programmability
 * attribute with a display name and 999999. It names the target table StandardExport_V7 and
 * supplies the V7 Buchungsdaten and Positionsdaten configuration files, while
 * StandardDatabaseExportBase provides everything else.
 */
using valreza.CaptureThis.Common.Assemblies;
using System.Collections.Generic;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    [Programmability("Standard Database Export für Buchhalter (V7)", 999999)]
    public class StandardDatabaseExportV7 : StandardDatabaseExportBase, IPreExportFileProcessing
    {
        protected override string TableName
        {
            get
            {
                return "StandardExport_V7";
            }
        }

        /// <summary>
        /// The profile argument is not used. The same two relative paths come back in this order
        /// for every profile.
        /// </summary>
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string>()
            {
                @"ExportConfigurationFiles\StandardExport_BuchungsdatenV7.csv",
                @"ExportConfigurationFiles\StandardExport_PositionsdatenV7.csv",
            };
        }

        
    }
}

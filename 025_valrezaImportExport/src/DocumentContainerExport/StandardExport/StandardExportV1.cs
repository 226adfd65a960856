/*
 * Configures the V1 standard CSV export for accountants on top of StandardCSVExportBase, and
 * carries a Programmability attribute with a display name and 999999. It supplies the unversioned
 * Buchungsdaten and Positionsdaten configuration files.
 */
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using valreza.Data;
using valreza.Workflow.Core.Document;
using valreza.AF.Core;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    [Programmability( "Standard CSV Export für Buchhalter (V1)", 999999)]
    public class StandardExportV1 : StandardCSVExportBase, IPreExportFileProcessing
    {
        /// <summary>
        /// The profile argument is ignored. Both relative paths are returned in this fixed order
        /// for every profile.
        /// </summary>
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string>()
            {
                @"ExportConfigurationFiles\StandardExport_Buchungsdaten.csv",
                @"ExportConfigurationFiles\StandardExport_Positionsdaten.csv",
            };
        }
    }
}

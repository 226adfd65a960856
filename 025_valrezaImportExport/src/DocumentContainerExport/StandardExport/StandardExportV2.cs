/*
 * Supplies the CSV export base with a fixed pair of V2 CSV configuration files through the
 * overridden GetConfigFiles, and the profile argument is never read.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using Iesi.Collections.Generic;
using Ninject;
using System.Collections.Generic;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    [Programmability("Standard CSV Export für Buchhalter (V2)", 999999)]
    public class StandardExportV2 : StandardCSVExportBase, IPreExportFileProcessing
    {
        /// <summary>
        /// Every profile gets the same two paths, and a new List is built on each call, so a caller
        /// that changes the returned list does not affect later calls.
        /// </summary>
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string>
                {
                    @"ExportConfigurationFiles\StandardExport_BuchungsdatenV2.csv",
                    @"ExportConfigurationFiles\StandardExport_PositionsdatenV2.csv"
                };
        }
    }
}

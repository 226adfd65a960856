/*
 * Database export targeting table StandardExport_V4 with fixed configuration: GetConfigFiles
 * ignores the profile and returns a new list on each call with two relative paths, the V4
 * booking-data and position-data configuration files, in that order.
 */
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using System.Collections.Generic;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    [Programmability("Standard Database Export für Buchhalter (V4)", 999999)]
    public class StandardDatabaseExportV4 : StandardDatabaseExportBase, IPreExportFileProcessing
    {
        protected override string TableName => "StandardExport_V4";

        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string>() { @"ExportConfigurationFiles\StandardExport_BuchungsdatenV4.csv", @"ExportConfigurationFiles\StandardExport_PositionsdatenV4.csv" };
        }
    }
}

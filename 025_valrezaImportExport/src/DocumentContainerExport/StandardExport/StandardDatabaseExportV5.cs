/*
 * Database export targeting table StandardExport_V5 with fixed configuration: GetConfigFiles
 * ignores the profile and returns a new list on each call with two relative paths, the V5
 * booking-data and position-data configuration files, in that order.
 */
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using System.Collections.Generic;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    [Programmability("Standard Database Export für Buchhalter (V5)", 999999)]
    public class StandardDatabaseExportV5 : StandardDatabaseExportBase, IPreExportFileProcessing
    {
        protected override string TableName => "StandardExport_V5";

        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string>() { @"ExportConfigurationFiles\StandardExport_BuchungsdatenV5.csv", @"ExportConfigurationFiles\StandardExport_PositionsdatenV5.csv" };
        }
    }
}

/*
 * Registers a V4 variant of the standard CSV export. It differs from the V3 class only in naming
 * the two V4 configuration files below ExportConfigurationFiles, while StandardCSVExportBase does
 * all the export work.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
	[Programmability("Standard CSV Export für Buchhalter (V4)", 999999)]
	public class StandardExportV4 : StandardCSVExportBase, IPreExportFileProcessing
	{
		protected override ICollection<string> GetConfigFiles(Profile profile)
		{
			return new List<string> { @"ExportConfigurationFiles\StandardExport_BuchungsdatenV4.csv", @"ExportConfigurationFiles\StandardExport_PositionsdatenV4.csv" };
		}
	}
}

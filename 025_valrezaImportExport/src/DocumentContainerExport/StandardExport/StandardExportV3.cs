/*
 * Registers a V3 variant of the standard CSV export. StandardCSVExportBase does all the export
 * work, and this class only names its two V3 configuration files, given as paths relative to an
 * ExportConfigurationFiles folder.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
	[Programmability("Standard CSV Export für Buchhalter (V3)", 999999)]
	public class StandardExportV3 : StandardCSVExportBase, IPreExportFileProcessing
	{
		protected override ICollection<string> GetConfigFiles(Profile profile)
		{
			return new List<string> { @"ExportConfigurationFiles\StandardExport_BuchungsdatenV3.csv", @"ExportConfigurationFiles\StandardExport_PositionsdatenV3.csv" };
		}
	}
}

/*
 * Supplies StandardCSVExportBase with the two V8 configuration files, Buchungsdaten then
 * Positionsdaten, in a fixed order that ignores the profile argument.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
	[ProgrammabilityAttribute("Standard CSV Export für Buchhalter (V8)", 999999)]
	public class StandardCSVExportV8 : StandardCSVExportBase
	{
		protected override ICollection<string> GetConfigFiles(Profile profile)
		{
			return new List<string>
			{
				@"ExportConfigurationFiles\StandardExport_BuchungsdatenV8.csv",
                @"ExportConfigurationFiles\StandardExport_PositionsdatenV8.csv"
            };
		}
	}
}

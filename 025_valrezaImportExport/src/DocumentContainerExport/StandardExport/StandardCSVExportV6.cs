/*
 * Supplies StandardCSVExportBase with the two V6 configuration files, Buchungsdaten then
 * Positionsdaten, in a fixed order that does not depend on the profile.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
	[ProgrammabilityAttribute("Standard CSV Export für Buchhalter (V6)", 999999)]
	public class StandardCSVExportV6 : StandardCSVExportBase
	{
		protected override ICollection<string> GetConfigFiles(Profile profile)
		{
			return new List<string>
			{
				@"ExportConfigurationFiles\StandardExport_BuchungsdatenV6.csv",
				@"ExportConfigurationFiles\StandardExport_PositionsdatenV6.csv"
			};
		}
	}
}

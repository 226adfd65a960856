/*
 * Configures StandardXmlExportBase for the V20 Zahlungsavis export. It always supplies two
 * configuration files, Kopfdaten then Buchungsdaten, whatever the profile.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Assemblies;
using valreza.ImportExport.DocumentContainerExport.StandardExport.XML;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
	[ProgrammabilityAttribute("Standard XML Export für Buchhalter - Zahlungsavisen (V20)", 999999)]
	public class StandardXmlAvisExportV20 : StandardXmlExportBase
	{
		protected override ICollection<string> GetConfigFiles(Profile profile)
		{
			var result = new List<string>();

			result.Add(@"ExportConfigurationFiles\StandardZahlungsavis_KopfdatenV20.csv");
			result.Add(@"ExportConfigurationFiles\StandardZahlungsavis_BuchungsdatenV20.csv");

			return result;
		}

		/// <summary>
		/// Returns the document types Zahlungsavis and Lastschriftavis to the base class through
		/// its ExportLimitedToDoctypes override.
		/// </summary>
		protected override string[] ExportLimitedToDoctypes()
		{
			var result = new[]
			{
				"Zahlungsavis",
				"Lastschriftavis"
			};
			return result;
		}
	}
}

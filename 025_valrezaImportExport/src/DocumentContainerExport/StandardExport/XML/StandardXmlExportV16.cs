/*
 * Declares the versioned standard XML exports, each a StandardXmlExportBase subclass that differs
 * only in the configuration CSV files it lists. GetConfigFiles builds a new list on every call and
 * does not read the profile. The base class decides how those files are used. All paths are
 * relative, use backslashes, and end in their version suffix.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Assemblies;
namespace valreza.ImportExport.DocumentContainerExport.StandardExport.XML
{
	/// <summary>
	/// Every Programmability attribute in this file pairs a descriptive text with the same number,
	/// 999999.
	/// </summary>
	[Programmability("Standard XML Export für Buchhalter (V16)", 999999)]
	public class StandardXmlExportV16 : StandardXmlExportBase
	{
		/// <summary>
		/// A List keeps the listed order. Booking data comes first in every version, then position
		/// data and delivery note data.
		/// </summary>
		protected override ICollection<string> GetConfigFiles(Learning.Domain.Entities.Profiles.Profile profile) => new List<string> {
			@"ExportConfigurationFiles\StandardExport_BuchungsdatenV16.csv",
			@"ExportConfigurationFiles\StandardExport_PositionsdatenV16.csv",
			@"ExportConfigurationFiles\StandardExport_LieferscheindatenV16.csv",
			@"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV16.csv"
		};
	}

	/// <summary>
	/// V15 is the only version with five files: a payment advice file sits between the delivery
	/// note and order confirmation files.
	/// </summary>
	[Programmability("Standard XML Export für Buchhalter (V15)", 999999)]
	public class StandardXmlExportV15 : StandardXmlExportBase
	{
		protected override ICollection<string> GetConfigFiles(Learning.Domain.Entities.Profiles.Profile profile) => new List<string> {
			@"ExportConfigurationFiles\StandardExport_BuchungsdatenV15.csv",
			@"ExportConfigurationFiles\StandardExport_PositionsdatenV15.csv",
			@"ExportConfigurationFiles\StandardExport_LieferscheindatenV15.csv",
			@"ExportConfigurationFiles\StandardExport_ZahlungsavisV15.csv",
			@"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV15.csv"
		};
	}

	/// <summary>
	/// V14 lists the same four kinds of file as V16, each named with V14.
	/// </summary>
	[Programmability("Standard XML Export für Buchhalter (V14)", 999999)]
	public class StandardXmlExportV14 : StandardXmlExportBase
	{
		protected override ICollection<string> GetConfigFiles(Learning.Domain.Entities.Profiles.Profile profile) => new List<string> {
			@"ExportConfigurationFiles\StandardExport_BuchungsdatenV14.csv",
			@"ExportConfigurationFiles\StandardExport_PositionsdatenV14.csv",
			@"ExportConfigurationFiles\StandardExport_LieferscheindatenV14.csv",
			@"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV14.csv"
		};
	}

	/// <summary>
	/// V18 is declared before V17. Declaration order in this file has no effect.
	/// </summary>
	[Programmability("Standard XML Export für Buchhalter (V18)", 999999)]
	public class StandardXmlExportV18 : StandardXmlExportBase
	{
		protected override ICollection<string> GetConfigFiles(Learning.Domain.Entities.Profiles.Profile profile) => new List<string> {
			@"ExportConfigurationFiles\StandardExport_BuchungsdatenV18.csv",
			@"ExportConfigurationFiles\StandardExport_PositionsdatenV18.csv",
			@"ExportConfigurationFiles\StandardExport_LieferscheindatenV18.csv",
			@"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV18.csv"
		};
	}

	/// <summary>
	/// V17 keeps the four-file layout, with V17 names.
	/// </summary>
	[Programmability("Standard XML Export für Buchhalter (V17)", 999999)]
	public class StandardXmlExportV17 : StandardXmlExportBase
	{
		protected override ICollection<string> GetConfigFiles(Learning.Domain.Entities.Profiles.Profile profile) => new List<string> {
			@"ExportConfigurationFiles\StandardExport_BuchungsdatenV17.csv",
			@"ExportConfigurationFiles\StandardExport_PositionsdatenV17.csv",
			@"ExportConfigurationFiles\StandardExport_LieferscheindatenV17.csv",
			@"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV17.csv"
		};
	}

	/// <summary>
	/// V20 is the full four-file set. V20_1 below shares the prefix but not the list.
	/// </summary>
	[Programmability("Standard XML Export für Buchhalter (V20)", 999999)]
	public class StandardXmlExportV20 : StandardXmlExportBase
	{
		protected override ICollection<string> GetConfigFiles(Learning.Domain.Entities.Profiles.Profile profile) => new List<string> {
			@"ExportConfigurationFiles\StandardExport_BuchungsdatenV20.csv",
			@"ExportConfigurationFiles\StandardExport_PositionsdatenV20.csv",
			@"ExportConfigurationFiles\StandardExport_LieferscheindatenV20.csv",
			@"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV20.csv"
		};
	}

	/// <summary>
	/// V19, like V17 and V18, carries four files with its own suffix.
	/// </summary>
	[Programmability("Standard XML Export für Buchhalter (V19)", 999999)]
	public class StandardXmlExportV19 : StandardXmlExportBase
	{
		protected override ICollection<string> GetConfigFiles(Learning.Domain.Entities.Profiles.Profile profile) => new List<string> {
			@"ExportConfigurationFiles\StandardExport_BuchungsdatenV19.csv",
			@"ExportConfigurationFiles\StandardExport_PositionsdatenV19.csv",
			@"ExportConfigurationFiles\StandardExport_LieferscheindatenV19.csv",
			@"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV19.csv"
		};
	}

	/// <summary>
	/// V21 uses the four-file layout with V21 suffixes.
	/// </summary>
	[Programmability("Standard XML Export für Buchhalter (V21)", 999999)]
	public class StandardXmlExportV21 : StandardXmlExportBase
	{
		protected override ICollection<string> GetConfigFiles(Learning.Domain.Entities.Profiles.Profile profile) => new List<string> {
			@"ExportConfigurationFiles\StandardExport_BuchungsdatenV21.csv",
			@"ExportConfigurationFiles\StandardExport_PositionsdatenV21.csv",
			@"ExportConfigurationFiles\StandardExport_LieferscheindatenV21.csv",
			@"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV21.csv"
		};
	}

	/// <summary>
	/// V22 follows the same pattern. A further version would be another subclass with its own
	/// attribute and file list.
	/// </summary>
	[Programmability("Standard XML Export für Buchhalter (V22)", 999999)]
	public class StandardXmlExportV22 : StandardXmlExportBase
	{
		protected override ICollection<string> GetConfigFiles(Learning.Domain.Entities.Profiles.Profile profile) => new List<string> {
			@"ExportConfigurationFiles\StandardExport_BuchungsdatenV22.csv",
			@"ExportConfigurationFiles\StandardExport_PositionsdatenV22.csv",
			@"ExportConfigurationFiles\StandardExport_LieferscheindatenV22.csv",
			@"ExportConfigurationFiles\StandardExport_AuftragsbestaetigungsdatenV22.csv"
		};
	}

	/// <summary>
	/// The attribute text says V20.1, while the class and file names use V20_1. Only three files
	/// are listed, with no order confirmation data.
	/// </summary>
	[Programmability("Standard XML Export für Buchhalter (V20.1)", 999999)]
	public class StandardXmlExportV20_1 : StandardXmlExportBase
	{
		protected override ICollection<string> GetConfigFiles(Learning.Domain.Entities.Profiles.Profile profile) => new List<string> {
			@"ExportConfigurationFiles\StandardExport_BuchungsdatenV20_1.csv",
			@"ExportConfigurationFiles\StandardExport_PositionsdatenV20_1.csv",
			@"ExportConfigurationFiles\StandardExport_LieferscheindatenV20_1.csv"
		};
	}
}

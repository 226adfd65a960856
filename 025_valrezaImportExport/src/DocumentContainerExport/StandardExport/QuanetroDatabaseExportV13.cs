using System.Collections.Generic;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
	/// <summary>
	///  Dieser ist für die Quanetro-Export gedacht hat ist aber inzwischen quasi ein Standardexport geworden von dem Abgeleitet würde
	/// Export kann unabhängig von Learning genutzt werden. Um einzelne Dokument/Fileinformationen in die DB zu exportieren
	/// </summary>

	/// <summary>
	/// Export kann unabhängig von Learning genutzt werden. Um einzelne Dokument/Fileinformationen in die DB zu exportieren
	/// </summary>
	[ProgrammabilityAttribute( "QUANETRO Database Export für Buchhalter (V13)", 999999 )]
	public class QuanetroDatabaseExportV13 : StandardDatabaseExportBase, IPreExportFileProcessing
	{
		/// <summary>
		/// Rows go to this table, and the values are built from the three V13 config files below.
		/// </summary>
		protected override string TableName => "QuanetroExport_V13";

		protected override ICollection<string> GetConfigFiles(Profile profile)
		{
			return new List<string>
			{
				@"ExportConfigurationFiles\QuanetroExport_BuchungsdatenV13.csv",
				@"ExportConfigurationFiles\QuanetroExport_PositionsdatenV13.csv",
				@"ExportConfigurationFiles\QuanetroExport_LieferscheindatenV13.csv",
			};
		}
	}

	/// <summary>
	/// Dieser ist für den Postverteilerexport(Wir leven auf den Prod Systemen noch Alte Exporte)
	/// 
	/// Im Gegensatz zum QuanetroExport wird die Zeile für den DB-Export jedoch nicht über das Property DB-Export des Exportprofils aktiviert, sondern
	/// über den Formattype in der CSV-Config (Studio/AddOn/ExportConfigurationFiles für DocumentContainer).
	/// Diese lässt sich im DB-Exporter beliebig pro Projekt integrieren
	
	/// Export kann unabhängig von Learning genutzt werden. Um einzelne Dokument/Fileinformationen in die DB zu exportieren
	/// </summary>
	[ProgrammabilityAttribute("Standard Database Export für Postverteiler (Neuste/Letzte Version)", 999999)]
	public class PostDistributionStandardDatabaseExportLatestVersion : PostDistributionStandardDatabaseExportV3
	{

	}

	/// <summary>
	/// Dieser ist für den Postverteilerexport(Wir leven auf den Prod Systemen noch Alte Exporte)
	/// 
	/// Im Gegensatz zum QuanetroExport wird die Zeile für den DB-Export jedoch nicht über das Property DB-Export des Exportprofils aktiviert, sondern
	/// über den Formattype in der CSV-Config (Studio/AddOn/ExportConfigurationFiles für DocumentContainer).
	/// Diese lässt sich im DB-Exporter beliebig pro Projekt integrieren
	
	/// Export kann unabhängig von Learning genutzt werden. Um einzelne Dokument/Fileinformationen in die DB zu exportieren
	/// </summary>
	[ProgrammabilityAttribute("Standard Database Export für Postverteiler (V2)", 999999)]
	public class PostDistributionStandardDatabaseExportV2 : StandardDatabaseExportBase, IPreExportFileProcessing
	{
		/// <summary>
		/// Each post distribution version writes to its own table and uses its own config file, so
		/// existing installations keep their layout.
		/// </summary>
		protected override string TableName
		{
			get { return "StandardExport_V2"; }
		}

		protected override ICollection<string> GetConfigFiles(valreza.Learning.Domain.Entities.Profiles.Profile profile)
		{
			return new List<string>
			{
				@"ExportConfigurationFiles\StandardExport_PostverteilerV2.csv",
			};
		}
	}

	/// <summary>
	/// Dieser ist für den Postverteilerexport(Wir leven auf den Prod Systemen noch Alte Exporte)
	/// 
	/// Im Gegensatz zum QuanetroExport wird die Zeile für den DB-Export jedoch nicht über das Property DB-Export des Exportprofils aktiviert, sondern
	/// über den Formattype in der CSV-Config (Studio/AddOn/ExportConfigurationFiles für DocumentContainer).
	/// Diese lässt sich im DB-Exporter beliebig pro Projekt integrieren
	
	/// Export kann unabhängig von Learning genutzt werden. Um einzelne Dokument/Fileinformationen in die DB zu exportieren
	/// </summary>
	[ProgrammabilityAttribute( "Standard Database Export für Postverteiler (V1)", 999999 )]
	public class PostDistributionStandardDatabaseExportV1 : StandardDatabaseExportBase, IPreExportFileProcessing
	{
		protected override string TableName
		{
			get { return "StandardExport_V1"; }
		}

		protected override ICollection<string> GetConfigFiles(valreza.Learning.Domain.Entities.Profiles.Profile profile)
		{
			return new List<string>
			{
				@"ExportConfigurationFiles\StandardExport_PostverteilerV1.csv",
			};
		}
	}

	/// <summary>
	/// Dieser ist für den Postverteilerexport(Wir leven auf den Prod Systemen noch Alte Exporte)
	/// 
	/// Im Gegensatz zum QuanetroExport wird die Zeile für den DB-Export jedoch nicht über das Property DB-Export des Exportprofils aktiviert, sondern
	/// über den Formattype in der CSV-Config (Studio/AddOn/ExportConfigurationFiles für DocumentContainer).
	/// Diese lässt sich im DB-Exporter beliebig pro Projekt integrieren
	
	/// Export kann unabhängig von Learning genutzt werden. Um einzelne Dokument/Fileinformationen in die DB zu exportieren
	/// </summary>
	[ProgrammabilityAttribute( "Standard Database Export für Postverteiler (V3)", 999999 )]
	public class PostDistributionStandardDatabaseExportV3 : StandardDatabaseExportBase, IPreExportFileProcessing
	{
		protected override string TableName
		{
			get { return "StandardExport_V3"; }
		}

		protected override ICollection<string> GetConfigFiles(valreza.Learning.Domain.Entities.Profiles.Profile profile)
		{
			return new List<string>
			{
				@"ExportConfigurationFiles\StandardExport_PostverteilerV3.csv",
			};
		}
	}
}

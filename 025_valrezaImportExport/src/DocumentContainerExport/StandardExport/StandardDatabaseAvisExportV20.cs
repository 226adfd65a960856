/*
 * Configures a StandardDatabaseExportBase export that writes to table StandardAvisExportV20 from
 * two configuration CSV files and limits it to the doctypes Zahlungsavis and Lastschriftavis.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
	/// <summary>
	/// Export kann unabhängig von Learning genutzt werden. Um einzelne Dokument/Fileinformationen in die DB zu exportieren
	/// </summary>
	[ProgrammabilityAttribute( "Standard Database Export für Buchhalter - Zahlungsavisen (V20)", 999999 )]
	public class StandardDatabaseAvisExportV20 : StandardDatabaseExportBase, IPreExportFileProcessing
	{
		protected override string TableName
		{
			get { return "StandardAvisExportV20"; }
		}

		protected override ICollection<string> GetConfigFiles(Profile profile)
		{
			// Files are returned in this order, the Kopfdaten file first and then the
			// Buchungsdaten file.
			List<string> files = new List<string>();
			files.Add(@"ExportConfigurationFiles\StandardZahlungsavis_KopfdatenV20.csv");
			files.Add(@"ExportConfigurationFiles\StandardZahlungsavis_BuchungsdatenV20.csv");
			return files;
		}

		protected override string[] ExportLimitedToDoctypes()
		{
			// Doctypes are given by name, not by id.
			string[] docTypesToHandle = new string[] { "Zahlungsavis", "Lastschriftavis" };
			return docTypesToHandle;
		}
	}
}

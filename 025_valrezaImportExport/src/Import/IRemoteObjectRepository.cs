/*
 * Declares how import code reads source tables, either as rows with optional client and
 * change-date filters or as distinct keys per client, configured by source name affixes,
 * missing-source handling and difference sync.
 */
namespace valreza.ImportExport.Import
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Text;

	public interface IRemoteObjectRepository
	{
		DataTable GetData(string sourceName, string clientExternalNumber, DateTime dateTimeFromLastRun, bool isGlobal);
		
		/// <summary>
		/// Also passes out the latest change date found in the source.
		/// </summary>
		DataTable GetData(string sourceName, string clientExternalNumber, DateTime dateTimeFromLastRun, bool isGlobal, ref DateTime? lastChangeOnValueInDataSource);

		string SourcePrefix { get; set; }

		string SourcePostfix { get; set; }

		bool IgnoreNonExistingSources { get; set; }

		string MappingFileExtension { get; set; }
		
		Encoding Encoding { get; set; }
		
		bool EnableDifferenceSync { get; set; }

		List<string> GetKeysForClient(string sourceName, string clientExternalNumber, bool isGlobal, bool allKeyColumnsMustBePresent,
			params string[] keyColumnNames);
	}
}

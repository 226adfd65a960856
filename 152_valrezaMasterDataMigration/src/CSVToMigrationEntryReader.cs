/*
 * Reads a CSV file into a DataTable with the shared converter and turns each row into a
 * MigrationEntry holding a client number, an old value and a new value, all collected in one
 * MigrationContainer. Rows whose old and new values are equal are logged as warnings and left out.
 */
using System.Data;
using valreza.AF.Common.CSV;
using valreza.AF.Common.Logging;
using valreza.ImportExport.Import;

namespace valreza.MasterDataMigration
{

	public class CSVToMigrationEntryReader
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(CSVToMigrationEntryReader));

		#region Methods
		public MigrationContainer LoadEntriesFromCSVFile(string fileName)
		{
			var migrationContainer = new MigrationContainer();
			var csvToDataTableConverter = new CSVtoDataTableConverter();
			var dataTable = csvToDataTableConverter.ReadFromFile(fileName, CSVConfig.DEFAULT, null);
			foreach (DataRow row in dataTable.Rows)
			{
				var migrationEntry = new MigrationEntry();
				// The client number may sit under any of these header names, so files with either
				// English or German column titles load the same way.
				migrationEntry.ExternalClientNumber = row.GetValueFromRow<string>(false, "Mandant", "ClientNumber", "ExternalClientNumber", "Firma Organisationseinheit 3");
				migrationEntry.OldValue = row.GetValueFromRow<string>(true, "OldValue", "AlterWert");
				migrationEntry.NewValue = row.GetValueFromRow<string>(true, "NewValue", "NeuerWert");
				// This is ordinal string equality, so values differing only in case or surrounding
				// spaces count as a real mapping and are kept.
				if (migrationEntry.OldValue == migrationEntry.NewValue)
				{
					_log.Warn("Skip equal Mapping: " + migrationEntry.Displaytext);
					continue;
				}

				migrationContainer.Data.Add(migrationEntry);
			}

			return migrationContainer;
		}
		#endregion
	}

}

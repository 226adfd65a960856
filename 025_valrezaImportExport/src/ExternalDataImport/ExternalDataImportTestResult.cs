/*
 * Holds the outcome of a dry run for one source: its row count, the number of non-empty values per
 * column, and its joined organizational unit lists.
 */
using System;
using System.Collections.Generic;

namespace valreza.ImportExport.ExternalDataImport
{
	public class ExternalDataImportTestResult
	{
		public string CompanyOrganizationalUnits2 { get; set; } = "";

		public string CompanyOrganizationalUnits3 { get; set; } = "";

		public int RowsCount { get; set; }

		/// <summary>
		/// The keys are column names and the values are the counts of non-empty cells.
		/// </summary>
		public IDictionary<string, int> TestDetails { get; } = new Dictionary<string, int>();
		public override string ToString()
		{
			return String.Format("{0} Zeile(n)", RowsCount);
		}
	}
}

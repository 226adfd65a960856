/*
 * Describes one unit of work: a table, one of its varbinary columns, and the primary-key columns
 * used to read and address its rows.
 */
using System.Collections.Generic;


namespace valreza.SerializationUpdater
{
	internal class TableSerializationEntry
	{
		#region Local Variables
		private string _tablename;
		private string _dataColumn;
		private List<string> _pKeyColumns;
		#endregion

		internal string Tablename => _tablename;
		internal string DataColumn => _dataColumn;
		/// <summary>
		/// Every entry built for the same table shares one list instance.
		/// </summary>
		internal List<string> PKeyColumns => _pKeyColumns;
		
		internal TableSerializationEntry(string tableName, string dataColumn, List<string> pKeyColumns)
		{
			_tablename = tableName;
			_dataColumn = dataColumn;
			_pKeyColumns = pKeyColumns;
		}
	}
}

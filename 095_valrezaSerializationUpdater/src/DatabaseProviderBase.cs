/*
 * Shared base for database providers: subclasses walk _tableEntries in order, and
 * _currentEntryIndex marks the next entry that GetNextTableBatch will consider.
 */
using System.Collections.Generic;
using System.Data;

namespace valreza.SerializationUpdater
{
	internal abstract class DatabaseProviderBase : IDatabaseProvider
	{
		#region Local Variables

		protected List<TableSerializationEntry> _tableEntries;
		protected int _currentEntryIndex;

		#endregion

		public abstract void Initialize(IDbConnection databaseConnection);
		public abstract IDataReader GetNextTableBatch(IDbConnection databaseConnection, out TableSerializationEntry tableData);
		public abstract void UpdateSerializationData(DataSerializationEntry serializationData, IDbConnection databaseConnection);
	}
}

/*
 * Every operation throws NotSupportedException, so an Oracle connection gets past the factory but
 * the run stops at the first Initialize call, before any rows are read. The updater's catch then
 * logs and rethrows, and its finally still closes the connection.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using valreza.AF.Common.Logging;

namespace valreza.SerializationUpdater
{
	internal class OracleDatabaseProvider : DatabaseProviderBase
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(OracleDatabaseProvider));

		public override void Initialize(IDbConnection databaseConnection)
		{
			throw new NotSupportedException("DBMS not supported");
		}

		public override IDataReader GetNextTableBatch(IDbConnection databaseConnection, out TableSerializationEntry tableData)
		{
			throw new NotSupportedException("DBMS not supported");
		}

		public override void UpdateSerializationData(DataSerializationEntry serializationData, IDbConnection databaseConnection)
		{
			throw new NotSupportedException("DBMS not supported");
		}
	}
}

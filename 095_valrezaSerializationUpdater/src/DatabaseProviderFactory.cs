/*
 * Chooses the provider from the concrete connection type: SQL Server and Oracle client connections
 * get their provider, and any other connection is logged and rejected with NotSupportedException.
 */
using System;
using System.Data;
using valreza.AF.Common.Logging;

namespace valreza.SerializationUpdater
{
	internal class DatabaseProviderFactory
	{
		public static readonly ILog _log = LogManager.GetLogger(typeof(DatabaseProviderFactory));

		internal static IDatabaseProvider CreateProvider(IDbConnection connection)
		{
			if (connection is System.Data.SqlClient.SqlConnection) return new SqlServerDatabaseProvider();
			else if (connection is System.Data.OracleClient.OracleConnection) return new OracleDatabaseProvider();
			else
			{
				_log.Warn("DBMS not supported");
				throw new NotSupportedException("DBMS not supported");
			}
		}
		/// <summary>
		/// The private constructor leaves the class usable only through its static members.
		/// </summary>
		private DatabaseProviderFactory() { }
	}
}

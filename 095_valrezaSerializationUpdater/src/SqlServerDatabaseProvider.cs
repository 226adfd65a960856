/*
 * SQL Server provider. Initialize lists every base table from information_schema, pairs each
 * varbinary column with the table's primary-key columns and skips tables that have no primary key.
 * GetNextTableBatch walks these entries in order, skips any whose sampled non-null value shows no
 * assembly-qualified type names, and returns a reader over the data and key columns of the next
 * one. UpdateSerializationData writes one blob back with an UPDATE keyed on the primary-key
 * values. Identifiers are bracket-quoted, and values always go through parameters.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using valreza.AF.Common.Logging;
using System.IO;

namespace valreza.SerializationUpdater
{
	internal class SqlServerDatabaseProvider : DatabaseProviderBase
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(SqlServerDatabaseProvider));

		public override void Initialize(IDbConnection databaseConnection)
		{
			_currentEntryIndex = 0;
			// Clearing the list and resetting the index lets Initialize rebuild the list from the
			// current schema on the same instance.
			_tableEntries.Clear();
			var sqlConnection = GetSqlConnection(databaseConnection);
			BuildInitialTableEntries(sqlConnection);
		}

		public override IDataReader GetNextTableBatch(IDbConnection databaseConnection, out TableSerializationEntry tableData)
		{
			tableData = null;
			// The index only moves forward, so once it passes the last entry every later call
			// returns null.
			if (_currentEntryIndex < 0 || _currentEntryIndex >= _tableEntries.Count)
				return null;
			if (_tableEntries.Count <= 0)
				return null;

			var sqlConnection = databaseConnection as SqlConnection;
			// Entries are probed until one holds recognisable data, and each entry skipped here is
			// never returned.
			while (!ContainsSerializedData(sqlConnection))
			{
				_currentEntryIndex++;
				if (_currentEntryIndex >= _tableEntries.Count) return null;
			}

			var reader = GetBinaryEntriesForTable(sqlConnection);
			// The index is advanced only after the reader is built, because
			// GetBinaryEntriesForTable reads the entry at the current index.
			tableData = _tableEntries[_currentEntryIndex];
			_currentEntryIndex++;
			return reader;
		}

		public override void UpdateSerializationData(DataSerializationEntry serializationData, IDbConnection databaseConnection)
		{
			if (serializationData == null) throw new ArgumentNullException("serializationData");

			UpdateBinaryData(serializationData, databaseConnection as SqlConnection);
		}

		#region Class Helpers

		private static string QuoteIdentifier(string identifier)
		{
			if (identifier == null) return identifier;
			// The name goes in square brackets with any closing bracket doubled, so a]b becomes
			// [a]]b] and cannot end the quoted identifier early.
			return "[" + identifier.Replace("]", "]]") + "]";
		}

		private bool ContainsSerializedData(SqlConnection connection)
		{
			try
			{
				var currentEntry = _tableEntries[_currentEntryIndex];
				// Only one non-null value, whichever row the server returns first, is sampled. If
				// that value lacks type names, the whole column is skipped even when other rows
				// have them.
				var query = $@"SELECT TOP(1) {QuoteIdentifier(currentEntry.DataColumn)} FROM {QuoteIdentifier(currentEntry.Tablename)} WHERE {QuoteIdentifier(currentEntry.DataColumn)} IS NOT NULL;";

				using (SqlCommand command = new SqlCommand(query, connection))
				{
					// When no row matches, ExecuteScalar returns null, which HasTypeInformation
					// treats as no data.
					var data = (byte[])command.ExecuteScalar();
					if (HasTypeInformation(data))
						return true;
				}
				return false;
			}
			catch (Exception e)
			{
				_log.Error(e.Message, e);
				throw;
			}
		}

		private bool HasTypeInformation(byte[] data)
		{
			if (data == null) return false;
			using (MemoryStream stream = new MemoryStream(data))
			{
				stream.Position = 0;
				using (StreamReader reader = new StreamReader(stream))
				{
					// The bytes are decoded as text only so they can be searched; ASCII type and
					// assembly names stored in the stream survive the default UTF-8 decoding.
					var input = reader.ReadToEnd();
					// Both markers must appear: a strong-named assembly reference and the
					// namespace-prefix literal.
					if (input.Contains("PublicKeyToken") && input.Contains("valreza."))
						return true;
				}
			}
			return false;
		}

		private void UpdateBinaryData(DataSerializationEntry data, SqlConnection connection)
		{
			try
			{
				var query = $@"UPDATE {QuoteIdentifier(data.ParentTable)} SET {QuoteIdentifier(data.DataColumn)}=@data WHERE ";
				int whereCounter = 1;
				// With keys Id and Ver this gives [Id]=@pkey1 AND [Ver]=@pkey2. The loop below
				// numbers the values in the same order, because a Dictionary enumerates Keys and
				// Values in matching order.
				foreach (var key in data.PKeyValues.Keys)
				{
					if (whereCounter > 1)
						query += "AND ";
					query += $"{QuoteIdentifier(key)}=@pkey{whereCounter}";
					++whereCounter;
				}
				query += ";";

				using (SqlCommand command = new SqlCommand(query, connection))
				{
					command.Parameters.AddWithValue("@data", data.Data);
					whereCounter = 1;
					foreach (var value in data.PKeyValues.Values)
					{
						command.Parameters.AddWithValue("@pkey" + whereCounter, value);
						whereCounter++;
					}
					command.ExecuteNonQuery();
				}
			}
			catch (Exception e)
			{
				_log.Error(e.Message, e);
				throw;
			}
		}

		/// <summary>
		/// Selects the data column and then every key column over the whole table with no WHERE, so
		/// rows with NULL data come back too and the caller filters them out.
		/// </summary>
		private SqlDataReader GetBinaryEntriesForTable(SqlConnection connection)
		{
			try
			{
				TableSerializationEntry currentEntry = _tableEntries[_currentEntryIndex];

				string query = $"SELECT {QuoteIdentifier(currentEntry.DataColumn)}";
				foreach (var pKeyColumn in currentEntry.PKeyColumns)
				{
					query += $", {QuoteIdentifier(pKeyColumn)}";
				}
				query += $" FROM {QuoteIdentifier(currentEntry.Tablename)};";

				using (SqlCommand command = new SqlCommand(query, connection))
				{
					SqlDataReader reader = command.ExecuteReader();
					return reader;
				}
			}
			catch (Exception e)
			{
				_log.Error(e.Message, e);
				throw;
			}
		}

		private SqlConnection GetSqlConnection(IDbConnection connection)
		{
			try
			{
				var conn = connection as SqlConnection;
				if (conn == null)
					throw new ArgumentException("No Sql Connection found");
				if (conn.State != ConnectionState.Open)
					throw new InvalidOperationException("Database connection is not open");
				return conn;
			}
			catch (Exception e)
			{
				_log.Error(e.Message, e);
				throw;
			}
		}

		private List<string> GetTableNames(SqlConnection connection)
		{
			try
			{
				List<string> tableNames = new List<string>();

				// Only base tables are listed, so views are never probed or updated, and the
				// ascending name order sets the processing order.
				var command = $"SELECT table_name FROM information_schema.tables WHERE table_type=@tabletype ORDER BY table_name ASC;";

				using (SqlCommand cmd = new SqlCommand(command, connection))
				{
					cmd.Parameters.AddWithValue("@tabletype", "base table");
					using (SqlDataReader reader = cmd.ExecuteReader())
					{
						while (reader.Read())
						{
							var tableName = reader["table_name"].ToString();
							tableNames.Add(tableName);
						}
					}
				}
				return tableNames;
			}
			catch (Exception e)
			{
				_log.Error(e.Message, e);
				throw;
			}
		}

		private List<string> GetBinaryColumnsForTable(SqlConnection connection, string tablename)
		{
			try
			{
				List<string> columnNames = new List<string>();

				var commandText = "SELECT column_name FROM information_schema.columns WHERE table_name=@tablename AND data_type=@datatype ORDER BY column_name ASC;";
				using (SqlCommand command = new SqlCommand(commandText, connection))
				{
					command.Parameters.AddWithValue("@tablename", tablename);
					// Only columns whose data type is exactly varbinary qualify.
					command.Parameters.AddWithValue("@datatype", "varbinary");
					using (SqlDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							var columnName = reader["column_name"].ToString();
							columnNames.Add(columnName);
						}
					}
				}
				return columnNames;
			}
			catch (Exception e)
			{
				_log.Error(e.Message);
				throw;
			}
		}

		private List<string> GetPrimaryKeyColumnsForTable(SqlConnection connection, string tablename)
		{
			try
			{
				List<string> primaryKeys = new List<string>();

				// A composite key yields one row per column, and all of these columns later form
				// the WHERE clause of each update.
				var commandText = "SELECT ku.column_name FROM information_schema.table_constraints tc " +
					"INNER JOIN information_schema.key_column_usage ku ON tc.constraint_name=ku.constraint_name " +
					"WHERE tc.constraint_type=@consttype AND tc.table_name=@tablename;";

				using (SqlCommand command = new SqlCommand(commandText, connection))
				{
					command.Parameters.AddWithValue("@consttype", "primary key");
					command.Parameters.AddWithValue("@tablename", tablename);
					using (SqlDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							var columnName = reader["column_name"].ToString();
							primaryKeys.Add(columnName);
						}
					}
				}
				return primaryKeys;
			}
			catch (Exception e)
			{
				_log.Error(e.Message, e);
				throw;
			}
		}

		private void BuildInitialTableEntries(SqlConnection connection)
		{
			var tableNames = this.GetTableNames(connection);

			foreach (var tableName in tableNames)
			{
				var binaryColumnNames = this.GetBinaryColumnsForTable(connection, tableName);
				var primaryKeyColumns = this.GetPrimaryKeyColumnsForTable(connection, tableName);
				// Without a key no row could be addressed by the UPDATE, so every binary column of
				// such a table is left alone.
				if (primaryKeyColumns.Count == 0)
				{
					_log.Warn($"Table {tableName} has no primary key and is skipped.");
					continue;
				}

				foreach (var binaryColumnName in binaryColumnNames)
				{
					var entry = new TableSerializationEntry(tableName, binaryColumnName, primaryKeyColumns);
					_tableEntries.Add(entry);
				}
			}
		}

		#endregion

		#region Constructors
		public SqlServerDatabaseProvider()
		{
			_tableEntries = new List<TableSerializationEntry>();
			_currentEntryIndex = 0;
		}
		#endregion
	}
}

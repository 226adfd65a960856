/*
 * Public entry point that drives the whole run. Initialize checks the inputs, stores the mappings
 * and opens the connection. UpdateSerialization then takes one table/column batch at a time from
 * the provider and passes every non-null blob through SerializationUpdateService. It closes the
 * batch reader before writing each blob back by its primary-key values, so the update commands
 * never run on the connection while its reader is still open. The connection is closed at the end,
 * whether the run succeeds or fails.
 */
using System;
using System.Collections.Generic;
using System.Data;
using valreza.AF.Common.Logging;

namespace valreza.SerializationUpdater
{
	public class SerializationUpdater
	{
		#region Local Variables

		IDbConnection _connection;
		Dictionary<string, string> _assemblyTypeMapping;
        Dictionary<string, Type> _assemblyTypeMappingTypes;
		bool _initialized;

		private static readonly ILog _log = LogManager.GetLogger(typeof(SerializationUpdater));
		#endregion

		public void Initialize(IDbConnection databaseConnection, Dictionary<string, string> assemblyTypeMappingString, Dictionary<string, Type> assemblyTypeMappingTypes)
		{
			if (databaseConnection == null)
			{
				var e = new ArgumentNullException("databaseConnection");
				_log.Error("Database connection is null", e);
				throw e;
			}
			if (assemblyTypeMappingString == null)
			{
				var e = new ArgumentNullException("assemblyTypeMappingString");
				_log.Error("Assembly and type mapping is null", e);
				throw e;
			}
			// An empty mapping is only warned about, and bindings then rely on plain Type.GetType
			// lookups and the Type dictionary.
			if (assemblyTypeMappingString.Count <= 0)
			{
				_log.Warn("Input contains no mapped assemblies and types");
			}

			_assemblyTypeMapping = assemblyTypeMappingString;
            // The Type mapping is not null-checked here; the binder tests it for null before use.
            _assemblyTypeMappingTypes = assemblyTypeMappingTypes;

			_connection = databaseConnection;
			OpenConnection();

			// This is set only after the connection opened, so UpdateSerialization refuses to run
			// after a failed Initialize.
			_initialized = true;
		}

		public void UpdateSerialization()
		{
			if (!_initialized)
				throw new InvalidOperationException("Updater has not been initialized correctly");

			try
			{
				IDatabaseProvider providerBase = DatabaseProviderFactory.CreateProvider(_connection);
				providerBase.Initialize(_connection);
				var updateService = new SerializationUpdateService(_assemblyTypeMapping, _assemblyTypeMappingTypes);

				IDataReader reader = null;
				TableSerializationEntry tableData = null;

				// The loop ends when the provider returns null, meaning no further table entry
				// holds recognisable serialized data.
				while ((reader = providerBase.GetNextTableBatch(_connection, out tableData)) != null)
				{
					var pendingEntries = new List<DataSerializationEntry>();
					while (reader.Read())
					{
                        _log.InfoFormat("Update: {0} Column: {1}", tableData.Tablename, tableData.DataColumn);

						var columnObject = reader[tableData.DataColumn];
						// SQL NULL cells come back as DBNull.Value and are skipped, so those rows
						// are never written.
						if (columnObject == null || columnObject == DBNull.Value) continue;

						var streamArray = (byte[])reader[tableData.DataColumn];
						var pKeyStrings = new Dictionary<string, string>();
						// Key values are kept as strings, and the provider later binds them as
						// string parameters in the WHERE clause.
						foreach (var pKey in tableData.PKeyColumns)
						{
							var pKeyValue = reader[pKey].ToString();
							pKeyStrings.Add(pKey, pKeyValue);
						}

						var updateEntry = this.BuildDataEntry(tableData.Tablename, tableData.DataColumn, pKeyStrings, streamArray);
						updateEntry = updateService.UpdateSerilizationData(updateEntry);
						pendingEntries.Add(updateEntry);
					}
					if (!reader.IsClosed) reader.Close();
					foreach (var pendingEntry in pendingEntries)
						providerBase.UpdateSerializationData(pendingEntry, _connection);
				}
			}
			catch (Exception e)
			{
				_log.Error(e.Message, e);
				throw;
			}
			finally
			{
				// Because the connection is closed here, a second UpdateSerialization call makes
				// the SQL Server provider's Initialize throw, since it requires an open
				// connection.
				CloseConnection();
			}
		}

		#region Class Helpers

		private DataSerializationEntry BuildDataEntry(string tablename, string dataColumn, Dictionary<string, string> pKeyValues, byte[] data)
		{
			var entry = new DataSerializationEntry(data, pKeyValues, dataColumn, tablename);
			return entry;
		}

		private void OpenConnection()
		{
			try
			{
				if (_connection.State != ConnectionState.Open)
					_connection.Open();
			}
			catch (Exception e)
			{
				_log.Error(e.Message, e);
				throw;
			}
		}

		private void CloseConnection()
		{
			try
			{
				_connection.Close();
			}
			catch (Exception e)
			{
				_log.Error(e.Message, e);
				throw;
			}
		}

		#endregion
    }
}

/*
 * Copies table contents from one database connection to another and reads table and column names
 * from the catalog of each supported database kind. Copying to SQL Server streams a source reader
 * into SqlBulkCopy. Copying to Oracle or VistaDB reads each source row and runs one parameterized
 * INSERT per row, built from the column list that GetAllTableColumns returns for the source. Both
 * row-by-row paths let copied Id values be written as they are. The Oracle path disables the
 * target table's trigger and then advances the Id sequence past the copied maximum; the VistaDB
 * path removes the Id identity and then recreates it seeded above that maximum.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Data.IRepositories;
using Ninject;
using valreza.CaptureThis.Common;
using System.Data.OracleClient;
using valreza.Learning.Domain;

namespace valreza.Recognition.Learning
{
	public static partial class LearningDBAdapter
	{
		/// <summary>
		/// Builds the list in two passes so that tables with no referential ('R') constraint come
		/// before tables that have one; the NOT IN makes the two passes disjoint, so no name
		/// appears twice.
		/// </summary>
		private static List<string> GetAllOracleTables(IDbConnection connection)
		{
			List<string> tablenames = new List<string>();
			using(IDbCommand command = Statics.GetCommand("SELECT DISTINCT table_name FROM user_tables WHERE table_name NOT IN (SELECT DISTINCT t.table_name FROM user_tables t, all_constraints c WHERE t.table_name = c.table_name AND c.constraint_type='R')", connection))
			{
				WriteToLog(command.CommandText);
				using(IDataReader reader = command.ExecuteReaderWithRetry())
				{
					while(reader.Read())
					{
						tablenames.Add(reader["table_name"].ToString());
					}
				}
			}

			// Second pass: only tables that own at least one referential constraint, appended
			// after the first group.
			using(IDbCommand command = Statics.GetCommand("SELECT DISTINCT t.table_name FROM user_tables t, all_constraints c WHERE t.table_name = c.table_name AND c.constraint_type='R'", connection))
			{
				WriteToLog(command.CommandText);
				using(IDataReader reader = command.ExecuteReaderWithRetry())
				{
					while(reader.Read())
					{
						tablenames.Add(reader["table_name"].ToString());
					}
				}
			}
			return tablenames;
		}

		private static List<string> GetAllVistaDBTables(IDbConnection connection)
		{
			return null;
		}
		/// <summary>
		/// Passes the source reader straight to SqlBulkCopy, so rows stream to the target without
		/// building a per-row INSERT.
		/// </summary>
		private static void CopyTableToSQLServer(string sourceTableName, string targetTableName, IDbConnection sourceConnection, IDbConnection targetConnection)
		{
			string Query = Database.AdjustSqlCommandForOracle("SELECT * FROM " + sourceTableName + ";", sourceConnection);
			WriteToLog(Query);
			using(IDbCommand command = Statics.GetCommand(Query, sourceConnection))
			{
				using(IDataReader reader = command.ExecuteReaderWithRetry())
				{
					// KeepIdentity makes the target keep the source's identity values instead of
					// generating new ones.
					using(SqlBulkCopy bulkCopy = new SqlBulkCopy(targetConnection as SqlConnection, SqlBulkCopyOptions.KeepIdentity, null))
					{
						bulkCopy.DestinationTableName = targetTableName;
						bulkCopy.WriteToServer(reader);
					}
				}
			}
		}

		/// <summary>
		/// The trigger is disabled before the copy and re-enabled in the finally block, so a
		/// failure while inserting or reseeding still turns it back on.
		/// </summary>
		public static void CopyTableToOracle(string sourceTableName, string targetTableName, IDbConnection sourceConnection, IDbConnection targetConnection, DBConnection targetConnectionData)
		{
			string TriggerName = null;
			// ExecuteScalar returns only the first row, so if the table has several triggers only
			// one of them is disabled and re-enabled.
			using(IDbCommand triggergetter = Statics.GetCommand("SELECT trigger_name FROM USER_TRIGGERS WHERE table_name=:tablename", targetConnection))
			{
				WriteToLog(triggergetter.CommandText);
				DbParameter idparameter = Statics.GetParameter(targetConnection);
				idparameter.ParameterName = ":tablename";
				idparameter.Value = targetTableName.ToUpper();
				triggergetter.Parameters.Add(idparameter);
				object id = triggergetter.ExecuteScalarWithRetry();
				if(id != null && id != DBNull.Value)
				{
					TriggerName = id.ToString();
					using(IDbCommand triggerdropper = Statics.GetCommand("ALTER TRIGGER " + TriggerName + " DISABLE", targetConnection))
					{
						WriteToLog(triggerdropper.CommandText);
						triggerdropper.ExecuteNonQueryWithRetry();
					}
				}
			}
			// The try starts after the trigger is disabled, so TriggerName is already set when the
			// finally block reads it.
			try
			{
			string Query = Database.AdjustSqlCommandForOracle("SELECT * FROM " + sourceTableName + ";", sourceConnection);
            // Columns come from the source catalog, so every one of them must also exist in the
            // target table under the same name.
            List<string> columnnames = GetAllTableColumns(sourceTableName, sourceConnection);
            using (IDbCommand SourceCommand = Statics.GetCommand(Query, sourceConnection))
			{
                using (IDataReader Reader = SourceCommand.ExecuteReaderWithRetry())
                {
					while(Reader.Read())
					{
						#region Run the insert statement

						//fill key/value dictionary
						Dictionary<string, object> ColumnValueDictionary = new Dictionary<string, object>();
						// Both lists are rebuilt for every row; a column "First Name" becomes
						// "\"First Name\"" in the column list and ":FirstName" in the value list.
						string ColumnNamesSelect = "";
						string ColumnNamesInsert = "";
                        foreach (string column in columnnames)
						{
							ColumnValueDictionary.Add(column, Reader[column]);
							// Only names containing a space are quoted; any other name is left
							// unquoted and keeps the same form in the INSERT.
							if (column.Contains(" "))
							{
								ColumnNamesSelect += "\"" + column + "\"" + ",";
							}
							else
							{
								ColumnNamesSelect += column + ",";
							}
							ColumnNamesInsert += ":" + column + ",";
						}
						ColumnNamesSelect = ColumnNamesSelect.TrimEnd(new char[] { ',' });
						ColumnNamesInsert = ColumnNamesInsert.TrimEnd(new char[] { ',' });
                        // Strips the spaces from every bind name so that each one matches the
                        // parameter names built below.
                        ColumnNamesInsert = ColumnNamesInsert.Replace(" ", "");
						string QueryAfter = "INSERT INTO" + " " + targetTableName + " " + "(" + ColumnNamesSelect + ") VALUES (" + ColumnNamesInsert + ")";

                        using (IDbCommand TargetCommand = Statics.GetCommand(QueryAfter, targetConnection))
						{
							DbParameter ColumnParameter = null;
							
							foreach(KeyValuePair<string, object> kvp in ColumnValueDictionary)
							{
								ColumnParameter = Statics.GetParameter(targetConnection);
                                // Spaces are removed the same way as in ColumnNamesInsert; two
                                // columns that differ only by spaces would get the same bind name.
                                ColumnParameter.ParameterName = ":" + kvp.Key.Replace(" ", "");
                                // A null value is sent as DBNull so that the parameter is bound as
                                // SQL NULL.
                                ColumnParameter.Value = (kvp.Value != null ? kvp.Value : Convert.DBNull);
                                TargetCommand.Parameters.Add(ColumnParameter);
							}
							TargetCommand.ExecuteNonQueryWithRetry();
						}

						#endregion Run the insert statement
					}
				}
			}

			// Reseeding runs only if a trigger was found and the source has a column named exactly
			// "Id" (case-sensitive).
			if(!string.IsNullOrEmpty(TriggerName) && columnnames.Contains("Id"))
			{
				#region Reseed
				using(IDbCommand reseedMaxGetter = Statics.GetCommand("SELECT MAX(Id) FROM " + targetTableName, targetConnection))
				{
					object id = reseedMaxGetter.ExecuteScalarWithRetry();
					if(id != null && id != DBNull.Value)
					{
						// The sequence name comes from the target table name: "cado_items" leads
						// to SEQ_ITEMS_ID.
						string replacetable = targetTableName.Replace("cado_", "").ToUpper();

						// The increment is set to MAX(Id), but never below 1, so one nextval call
						// moves the sequence past every copied Id; a sequence whose last value is
						// 5 jumps to 255 when MAX(Id) is 250.
						int sequencesAdvance = Convert.ToInt32(id) > 1 ? Convert.ToInt32(id) : 1;
						using(IDbCommand reseedAlterer = Statics.GetCommand("ALTER SEQUENCE SEQ_" + replacetable + "_ID increment by " + sequencesAdvance.ToString(), targetConnection))
						{
							reseedAlterer.ExecuteNonQueryWithRetry();
						}

						// Drawing nextval is what applies the large increment; its result is not
						// used.
						using(IDbCommand nextget = Statics.GetCommand("SELECT SEQ_" + replacetable + "_ID.nextval FROM dual", targetConnection))
						{
							nextget.ExecuteScalarWithRetry();
						}

						// Sets the increment back to 1 so that later inserts get consecutive
						// values again.
						using(IDbCommand reseedAlterer = Statics.GetCommand("ALTER SEQUENCE SEQ_" + replacetable + "_ID increment by 1", targetConnection))
						{
							reseedAlterer.ExecuteNonQueryWithRetry();
						}
					}
				}
				#endregion Reseed
			}
			}
			finally
			{
			if(!string.IsNullOrEmpty(TriggerName))
			{
				using(IDbCommand triggeradder = Statics.GetCommand("ALTER TRIGGER " + TriggerName + " ENABLE", targetConnection))
				{
					triggeradder.ExecuteNonQueryWithRetry();
				}
			}
			}
		}

		/// <summary>
		/// The Id column's identity is removed before the rows are inserted and restored
		/// afterwards, so the copied Id values are written unchanged.
		/// </summary>
		private static void CoptyTableToVistaDB(string sourceTableName, string targetTableName, IDbConnection sourceConnection, IDbConnection targetConnection)
		{
            // The INSERT text is built once for all rows from this column list; columns are named
            // with no quoting, and their parameters take "@" plus the column name.
            List<string> columnnames = GetAllTableColumns(sourceTableName, sourceConnection);
			
			//fill key/value dictionary
			Dictionary<string, object> ColumnValueDictionary = new Dictionary<string, object>();
			string ColumnNames = "";
			string ColumnValues = "";
            using (IDbCommand SourceCommand = Statics.GetCommand("SELECT * FROM " + sourceTableName + ";", sourceConnection))
			{
                using (IDataReader Reader = SourceCommand.ExecuteReaderWithRetry())
                {
					foreach(string column in columnnames)
					{
                        // Redefines Id as a plain INT NOT NULL with no IDENTITY, so that explicit
                        // Id values can be inserted; this only happens for a column named exactly
                        // "Id".
                        if (column.Equals("Id", StringComparison.Ordinal))
						{
							using(IDbCommand identityalter = Statics.GetCommand("ALTER TABLE " + targetTableName + " ALTER COLUMN Id INT NOT NULL;", targetConnection))
							{
								identityalter.ExecuteNonQueryWithRetry();
							}
						}
						ColumnNames += column + ",";
						ColumnValues += "@" + column + ",";
					}
					ColumnNames = ColumnNames.TrimEnd(new char[] { ',' });
					ColumnValues = ColumnValues.TrimEnd(new char[] { ',' });

					while(Reader.Read())
					{
					// Cleared for each row so that the dictionary holds only the current row's
					// values when the parameters are built.
					ColumnValueDictionary.Clear();
					foreach(string column in columnnames)
						ColumnValueDictionary.Add(column, Reader[column]);

					using(IDbCommand TargetCommand = Statics.GetCommand("INSERT INTO " + targetTableName + " (" + ColumnNames + ") VALUES (" + ColumnValues + ");", targetConnection))
					{
						DbParameter ColumnParameter = null;
						foreach(KeyValuePair<string, object> kvp in ColumnValueDictionary)
						{
							ColumnParameter = Statics.GetParameter(targetConnection);
							ColumnParameter.ParameterName = "@" + kvp.Key;
							ColumnParameter.Value = (kvp.Value != null ? kvp.Value : Convert.DBNull);
							TargetCommand.Parameters.Add(ColumnParameter);
						}
						TargetCommand.ExecuteNonQueryWithRetry();
					}
					}
				}
			}

			if(columnnames.Contains("Id"))
			{
				
				// This step runs only when the source has a column named exactly "Id". If the
				// target table is empty, MAX returns NULL and the identity is seeded at 1.
				using (IDbCommand identityresetter = Statics.GetCommand("SELECT MAX(Id) FROM " + targetTableName + ";", targetConnection))
				{
					object result = identityresetter.ExecuteScalarWithRetry();
					{
						int value = (result != null && result != DBNull.Value) ? Convert.ToInt32(result) + 1 : 1;
						// Identity is restored, seeded one past the highest copied Id. With MAX(Id) =
						// 250 the column becomes IDENTITY(251,1).
						using(IDbCommand identityalter = Statics.GetCommand("ALTER TABLE " + targetTableName + " ALTER COLUMN Id INT NOT NULL IDENTITY(" + value.ToString() + ",1);", targetConnection))
						{
							identityalter.ExecuteNonQueryWithRetry();
						}
					}
				}
			}
		}
		/// <summary>
		/// The connection's type decides which catalog query runs. If none of the three checks
		/// matches, the result is null; if more than one matches, the last match wins.
		/// </summary>
		private static List<string> GetAllTableColumns(string tablename, IDbConnection connection)
		{
			List<string> columnnames = null;

			if(connection is SqlConnection) 
					columnnames = GetAllTableColumnsSQLServer(tablename, connection);
			if(connection is OracleConnection)
					columnnames = GetAllTableColumnsOracle(tablename, connection);
			if(VistaDBDatabase.IsVistaDbConnection(connection))
					columnnames = GetAllTableColumnsVistaDB(tablename, connection);

			return columnnames;
		}

		/// <summary>
		/// Reads names from information_schema.columns, matching the table name exactly as it is
		/// passed.
		/// </summary>
		private static List<string> GetAllTableColumnsSQLServer(string tablename, IDbConnection connection)
		{
			List<string> columnnames = new List<string>();
			using(IDbCommand command = Statics.GetCommand("SELECT column_name FROM information_schema.columns WHERE table_name=@tablename;", connection))
			{
				WriteToLog(command.CommandText);
				DbParameter tableparameter = Statics.GetParameter(connection);
				tableparameter.ParameterName = "@tablename";
				tableparameter.Value = tablename;
				command.Parameters.Add(tableparameter);
				using(IDataReader reader = command.ExecuteReaderWithRetry())
				{
					while(reader.Read())
					{
						columnnames.Add(reader["column_name"].ToString());
					}
				}
			}
			return columnnames;
		}

		/// <summary>
		/// Uses two lookups: first the objectId of the row with typeid=1 and the given name, then
		/// the names of the typeid=3 rows whose foreignReference equals that id.
		/// </summary>
		private static List<string> GetAllTableColumnsVistaDB(string tablename, IDbConnection connection)
		{
			List<string> columnnames = new List<string>();
			using(IDbCommand command = Statics.GetCommand("SELECT objectId FROM [database schema] WHERE typeid=1 AND name=@tablename;", connection))
			{
				WriteToLog(command.CommandText);
				DbParameter tableparameter = Statics.GetParameter(connection);
				tableparameter.ParameterName = "@tablename";
				tableparameter.Value = tablename;
				command.Parameters.Add(tableparameter);
				// If no matching row is found, the column query is skipped and an empty list is
				// returned.
				object tableid = command.ExecuteScalarWithRetry();
				if(tableid != null && tableid != DBNull.Value)
				{
					using(IDbCommand columncommand = Statics.GetCommand("SELECT name FROM [database schema] WHERE typeid=3 AND foreignReference=@ref;", connection))
					{
						WriteToLog(columncommand.CommandText);
						tableparameter = Statics.GetParameter(connection);
						tableparameter.ParameterName = "@ref";
						tableparameter.Value = tableid;
						columncommand.Parameters.Add(tableparameter);
						using(IDataReader reader = columncommand.ExecuteReaderWithRetry())
						{
							while(reader.Read())
							{
								// Trailing spaces are trimmed from each stored name before it is
								// added.
								columnnames.Add(reader["name"].ToString().TrimEnd(' '));
							}
						}
					}
				}
			}
			return columnnames;
		}

		/// <summary>
		/// Reads ALL_TAB_COLUMNS by table_name; the name is compared exactly as passed, with no
		/// change of case.
		/// </summary>
		private static List<string> GetAllTableColumnsOracle(string tablename, IDbConnection connection)
		{
			List<string> columnnames = new List<string>();
			using(IDbCommand command = Statics.GetCommand("SELECT column_name FROM ALL_TAB_COLUMNS where table_name=:tablename", connection))
			{
				WriteToLog(command.CommandText);
				DbParameter tableparameter = Statics.GetParameter(connection);
				tableparameter.ParameterName = ":tablename";
				tableparameter.Value = tablename;
				command.Parameters.Add(tableparameter);
				using(IDataReader reader = command.ExecuteReaderWithRetry())
				{
					while(reader.Read())
					{
						columnnames.Add(reader["column_name"].ToString());
					}
				}
			}
			return columnnames;
		}

		private static void WriteToLog(string commandtext)
		{
		}
	}
}

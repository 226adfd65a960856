/*
 * Reads rows and key lists from database tables or views for an import, resolving each source name
 * through prefix, postfix and an umlaut-replaced fallback before querying. GetData and
 * GetKeysForClient both call CheckForExistingSourceAndUpdateNameIfRequired, which uses
 * TableExists, then look up a client column and build a WHERE clause with AddClientFilter and
 * AddToWhereClause. GetData can add a date filter on a change-date column and afterwards report
 * that column's maximum through a ref parameter. Connections are opened on demand, and
 * missing-object SQL errors are either swallowed or rethrown depending on
 * IgnoreNonExistingSources, with the existing views logged once per process.
 */
namespace valreza.ImportExport.Import
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.SqlClient;
	using System.Diagnostics;
	using System.Linq;
	using System.Text;
	using valreza.AF.Common.Extensions;
	using valreza.AF.Common.Logging;
	using valreza.AF.Common.Tools;
	using valreza.AF.Data.Repositories;
	using valreza.AF.Data.UnitOfWork;
	using valreza.Data;

	/// <summary>
	/// Works on the DBConnection supplied by RepositoryBase and builds its SQL as text; settings
	/// and the list of already-logged messages are kept per instance.
	/// </summary>
	public class RemoteObjectRepository : RepositoryBase, IRemoteObjectRepository
	{
		public RemoteObjectRepository(IUnitOfWork unitOfWork)
			: base(unitOfWork)
		{
		}

		public bool IgnoreNonExistingSources
		{
			get => _ignoreNonExistingSources;
			set => _ignoreNonExistingSources = value;
		}

		/// <summary>
		/// Null or whitespace is stored back as an empty string, so callers can concatenate it
		/// without null checks.
		/// </summary>
		public string SourcePrefix
		{
			get
			{
				if (string.IsNullOrWhiteSpace(_tablePrefix))
					_tablePrefix = "";

				return _tablePrefix;
			}

			set => _tablePrefix = value;
		}

		public string SourcePostfix
		{
			get
			{
				if (string.IsNullOrWhiteSpace(_tablePostfix))
					_tablePostfix = "";

				return _tablePostfix;
			}

			set => _tablePostfix = value;
		}

		public string MappingFileExtension { get; set; }

		public Encoding Encoding
		{
			get => _encoding;
			set => _encoding = value;
		}

		public bool EnableDifferenceSync
		{
			get => _enableDifferenceSync;
			set => _enableDifferenceSync = value;
		}

		/// <summary>
		/// Minutes subtracted from the last-run time before the date filter applies; GetData uses
		/// the absolute value, so the sign does not matter.
		/// </summary>
		public int OffsetForDifferenceSyncInMinutes
		{
			get => _offsetForDifferenceSyncInMinutes;
			set => _offsetForDifferenceSyncInMinutes = value;
		}

		/// <summary>
		/// Overload that discards the maximum change date reported by the other overload.
		/// </summary>
		public DataTable GetData(string context, string clientExternalNumber, DateTime dateTimeFromLastRun, bool isGlobal)
		{
			DateTime? lastChangeOnValueInDataSource = DateTime.MinValue;
			return GetData(context, clientExternalNumber, dateTimeFromLastRun, isGlobal, ref lastChangeOnValueInDataSource);
		}

		/// <summary>
		/// Returns null when the source is missing and IgnoreNonExistingSources is set, otherwise a
		/// DataTable named after context with all matching rows. The client filter is skipped when
		/// isGlobal is true or the client column or number is empty. The date filter needs
		/// EnableDifferenceSync and a last-run year of 2020 or later. lastChangeOnValueInDataSource
		/// is only overwritten when a change-date column was found.
		/// </summary>
		public DataTable GetData(string context, string clientExternalNumber, DateTime dateTimeFromLastRun, bool isGlobal, ref DateTime? lastChangeOnValueInDataSource)
		{
			if (string.IsNullOrWhiteSpace(context)) throw new ArgumentNullException(nameof(context));
			OpenConnectionIfRequired();
			var sqlCommand = "";
			var sourceName = context;
			try
			{
				// Rewrites sourceName to the name actually found, with prefix and postfix added or
				// umlauts replaced; false only when the source is missing and missing sources are
				// ignored.
				if (!CheckForExistingSourceAndUpdateNameIfRequired(ref sourceName))
					return null;

				string clientColumnName = GetCompanyOrganiztionalUnit3ColumnName(sourceName);
				string updatedColumnName = string.Empty;
				string createdColumnName = string.Empty;
				var whereClause = "";

				if (!isGlobal && !string.IsNullOrEmpty(clientColumnName) && !string.IsNullOrEmpty(clientExternalNumber))
				{
					whereClause = AddClientFilter(whereClause, clientExternalNumber, clientColumnName);
				}

				// A default or early dateTimeFromLastRun, such as DateTime.MinValue, leaves the
				// date filter off so the whole source is loaded.
				if (EnableDifferenceSync && dateTimeFromLastRun.Year >= 2020)
				{
					updatedColumnName = GetUpdatedColumnName(sourceName);
					createdColumnName = GetCreatedColumnName(sourceName);

					// Each found column adds a condition of the form greater than its parameter or
					// NULL, so rows without a date are always read; the parts are ORed and then
					// ANDed with the client filter as one parenthesised group.
					if (!string.IsNullOrEmpty(updatedColumnName) || !string.IsNullOrEmpty(createdColumnName))
					{
						var dateClause = "";

						if (!string.IsNullOrEmpty(createdColumnName))
						{
							_log.Info("Use " + createdColumnName + " for " + sourceName);
							dateClause = dateClause + createdColumnName + " > @createddatex OR " + createdColumnName + "IS NULL";
						}

						if (!string.IsNullOrEmpty(updatedColumnName))
						{
							_log.Info("Use " + updatedColumnName + " for " + sourceName);
							if (!string.IsNullOrEmpty(dateClause))
							{
								dateClause += " or ";
							}

							dateClause = dateClause + " " + updatedColumnName + " > @updateddatex OR " + updatedColumnName + " IS NULL";
						}
						_log.Info(string.Format("Use {0} als Date Filter for {1}", dateTimeFromLastRun, context));

						whereClause = AddToWhereClause(dateClause, whereClause);
					}
				}

				// NOLOCK reads without waiting for shared locks; the source name is the one
				// resolved above.
				sqlCommand = $"SELECT * FROM {sourceName} WITH (NOLOCK)";
				if (!string.IsNullOrEmpty(whereClause))
				{
					sqlCommand += " WHERE " + whereClause;
				}

				sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, this.DBConnection.Connection);

				if (_log.IsDebugEnabled)
				{
					_log.DebugFormat(sqlCommand);
				}

				using (IDbCommand cmd = sqlCommand.GetCommand(this.DBConnection))
				{
					cmd.CommandTimeout = this.CommandTimeoutInSeconds;
					// Parameters are added only for the columns that appear in the WHERE clause,
					// keeping the command and its parameter list in step.
					if (!string.IsNullOrEmpty(updatedColumnName) || !string.IsNullOrEmpty(createdColumnName))
					{
						// Example: last run 10:00 with an offset of 15 or -15 gives 09:45,
						// widening the window so changes near the last run are read again.
						if (OffsetForDifferenceSyncInMinutes != 0)
						{
							var d = dateTimeFromLastRun.AddMinutes((double)Math.Abs(OffsetForDifferenceSyncInMinutes) * -1);
							dateTimeFromLastRun = d;
						}

						// Clamps the parameter value to 1970-01-01 so an offset applied to an
						// early date cannot go below it.
						var minDate = new DateTime(1970, 1, 1);
						if (dateTimeFromLastRun < minDate)
						{
							dateTimeFromLastRun = minDate;
						}

						if (!string.IsNullOrEmpty(updatedColumnName))
						{
							var param1 = Database.GetDbParameter("updateddatex", dateTimeFromLastRun, this.DBConnection.Connection);
							cmd.Parameters.Add(param1);
						}

						if (!string.IsNullOrEmpty(createdColumnName))
						{
							var param1 = Database.GetDbParameter("createddatex", dateTimeFromLastRun, this.DBConnection.Connection);
							cmd.Parameters.Add(param1);
						}
					}

					using (var reader = cmd.ExecuteReaderWithRetry())
					{
						var sw = new Stopwatch();
						sw.Start();

						var dataTable = new DataTable(context);
						// OverwriteChanges together with FillErrorHandler lets the load continue
						// past rows that fail to convert, logging them instead.
						dataTable.Load(reader, LoadOption.OverwriteChanges, FillErrorHandler);
						sw.Stop();
						_log.InfoFormatOrConsole(string.Format("Loaded {0:N} rows for {1} in {2:N1} Seconds", dataTable.Rows.Count, sourceName, sw.Elapsed.TotalSeconds));
						if (_log.IsInfoEnabled)
						{
							_log.InfoFormat("Loaded Columns: '{0}'", string.Join(",", dataTable.Columns.Cast<DataColumn>().Select(x => x.ColumnName)));

							if (dataTable.Rows.Count == 0)
							{
								_log.InfoFormatOrConsole("No Data oder Datachanges available for " + sourceName);
							}
						}

						// Column names are normalised for the import: '[First_Name]' becomes
						// 'First Name'. GetTableByCommand only trims the brackets.
						foreach (DataColumn column in dataTable.Columns)
						{
							var columnname = column.ColumnName.Trim('[', ']').Replace("_", " ");
							column.ColumnName = columnname;
						}

						// A second query reads the maximum change date and passes it out through
						// the ref parameter; it applies the client filter whenever column and
						// number are set, independent of isGlobal, and never the date filter.
						if (!string.IsNullOrWhiteSpace(updatedColumnName))
						{
							GetMaxLastChangeOn(out lastChangeOnValueInDataSource, sourceName, clientColumnName, clientExternalNumber, updatedColumnName);
						}

						return dataTable;
					}
				}
			}
			catch (SqlException sqlex)
			{
				// With missing sources ignored, this error code yields null after the message and
				// command are logged.
				if (sqlex.ErrorCode == 0x80131904 && IgnoreNonExistingSources)
				{
					_log.ErrorFormat("SQL: " + sqlex.Message + " for " + sqlCommand);
					return null;
				}

				var msg = sqlex.Message;
				// Missing-object messages are recognised in English or German and must mention the
				// source name; each distinct message is warned once per instance and the existing
				// views are listed. Without IgnoreNonExistingSources control falls through to the
				// error log and rethrow.
				if (msg.Contains(SqlExtensions.RemoveSqlSpecialChars(sourceName)) && (msg.Contains("Invalid object name") || msg.Contains("Ungültiger Objektname")))
				{
					if (!_loggedMessages.Contains(sqlex.Message))
					{
						_loggedMessages.Add(sqlex.Message);
						_log.WarnFormat("SQL: " + sqlex.Message);
					}

					ShowExistingViews();
					if (IgnoreNonExistingSources)
					{
						return null;
					}
				}

				_log.ErrorFormat("SQL: {0} ERR: {1}", sqlCommand, sqlex.Message);
				throw;
			}
			catch (Exception ex)
			{
				_log.Error(ex);
				throw;
			}
		}

		/// <summary>
		/// Runs MAX over the change-date column with the same client filter as GetData. The result
		/// is null when no rows match or the value is not a DateTime, because of the 'as DateTime?'
		/// cast, and also when the query throws, since errors are only logged here.
		/// </summary>
		private void GetMaxLastChangeOn(out DateTime? maxDateOfData, string sourceName, string clientColumnName, string clientExternalNumber, string updatedColumnName)
		{
			OpenConnectionIfRequired();

			string sqlCommand = "SELECT MAX(" + updatedColumnName + ") FROM " + sourceName + " WITH (NOLOCK)";
			try
			{
				string whereClause = "";
				if (!string.IsNullOrEmpty(clientColumnName) && !string.IsNullOrEmpty(clientExternalNumber))
				{
					whereClause = AddClientFilter(whereClause, clientExternalNumber, clientColumnName);
					if (!string.IsNullOrEmpty(whereClause))
					{
						sqlCommand += " WHERE " + whereClause;
					}
				}

				sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, this.DBConnection.Connection);

				if (_log.IsDebugEnabled)
				{
					_log.DebugFormat(sqlCommand);
				}

				using (IDbCommand cmd = sqlCommand.GetCommand(this.DBConnection))
				{
					maxDateOfData = cmd.ExecuteScalar() as DateTime?;
				}
			}
			catch (Exception ex)
			{
				_log.Error("Error at " + sqlCommand + " - " + ex.Message);
				maxDateOfData = null;
			}
		}

		/// <summary>
		/// Runs a given command with the configured timeout, used for the view listing; the table
		/// is named after the command text and column names keep their underscores.
		/// </summary>
		private DataTable GetTableByCommand(string commandText)
		{
			commandText = Database.AdjustSqlCommandForOracle(commandText, this.DBConnection.Connection);
			_log.InfoFormat(commandText);
			using (IDbCommand cmd = commandText.GetCommand(this.DBConnection))
			{
				cmd.CommandTimeout = this.CommandTimeoutInSeconds;
				using (var reader = cmd.ExecuteReaderWithRetry())
				{
					var sw = new Stopwatch();
					sw.Start();

					var dataTable = new DataTable(commandText);
					dataTable.Load(reader, LoadOption.OverwriteChanges, FillErrorHandler);
					sw.Stop();
					_log.InfoFormatOrConsole("Loaded {0} rows for {1} in {2} Seconds", dataTable.Rows.Count, commandText, sw.Elapsed.TotalSeconds);
					if (_log.IsInfoEnabled)
					{
						_log.InfoFormat("Loaded Columns: '{0}'", string.Join(",", dataTable.Columns.Cast<DataColumn>().Select(x => x.ColumnName)));
					}

					foreach (DataColumn column in dataTable.Columns)
					{
						column.ColumnName = column.ColumnName.Trim('[', ']');
					}

					return dataTable;
				}
			}
		}

		/// <summary>
		/// Zero or negative values fall back to 500 seconds and the fallback is stored. Only
		/// GetData and GetTableByCommand read this; the other queries set 500 directly.
		/// </summary>
		public int CommandTimeoutInSeconds
		{
			get
			{
				if (_commandTimeoutInSeconds <= 0)
				{
					_commandTimeoutInSeconds = 500;
				}

				return _commandTimeoutInSeconds;
			}

			set => _commandTimeoutInSeconds = value;
		}

		/// <summary>
		/// Matches rows of this client or rows without a client. Example for '00123': '00123',
		/// '123', NULL, '' and values whose leading zeros stripped equal '123'. int.TryParse
		/// chooses the branch, so digit strings beyond int range use the exact comparison.
		/// Non-numeric values are compared exactly after doubling single quotes. The result is
		/// appended through AddToWhereClause as one parenthesised group.
		/// </summary>
		private static string AddClientFilter(string currentWhereClause, string clientExternalNumber, string clientColumnName)
		{
			if (string.IsNullOrWhiteSpace(clientColumnName)) return currentWhereClause;

			var clientIsNumeric = int.TryParse(clientExternalNumber, out int numericClient);
			string clientFilter;

			if (clientIsNumeric)
			{
				var clientExternalNumberWithoutZero = clientExternalNumber.TrimStart('0');

				// PATINDEX finds the first non-zero character; the appended '.' makes an all-zero
				// value such as '000' point past its end, giving an empty substring.
				clientFilter =
					clientColumnName + " = '" + clientExternalNumber + "'" +
					" OR " +
					clientColumnName + " = '" + clientExternalNumberWithoutZero + "'" +
					" OR " + clientColumnName + " IS NULL" +
					" OR " + clientColumnName + " = ''" +
					" OR SUBSTRING(CAST(" + clientColumnName + " AS NVARCHAR(MAX)), PATINDEX('%[^0]%', CAST(" + clientColumnName + " AS NVARCHAR(MAX)) +'.'), LEN(" + clientColumnName + ")) = '" + clientExternalNumberWithoutZero + "'";
			}
			else
			{
				// Nicht numerische externe Nummern
				var escapedClientExternalNumber = (clientExternalNumber ?? string.Empty).Replace("'", "''");
				clientFilter =
					clientColumnName + " = '" + escapedClientExternalNumber + "'" +
					" OR " + clientColumnName + " IS NULL" +
					" OR " + clientColumnName + " = ''";
			}

			var newWhereClause = AddToWhereClause(clientFilter, currentWhereClause);
			return newWhereClause;
		}

		/// <summary>
		/// Logs the names of all views and base tables in the current database as a warning, at
		/// most once per process because the flag is static. The flag is set only after a
		/// successful listing, so a failed attempt is retried on the next missing source; errors
		/// here are logged and never propagated.
		/// </summary>
		private void ShowExistingViews()
		{
			// Die Views sollen nur einmal angezeigt werden
			if (_existingViewsShown) return;

			try
			{
				string sqlCommand = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_TYPE = 'VIEW' OR TABLE_TYPE = 'BASE TABLE' ORDER BY TABLE_NAME";
				DataTable views = GetTableByCommand(sqlCommand);
				string tableAsString = DataTablePrinter.Print(views).Replace(Environment.NewLine + Environment.NewLine, Environment.NewLine).Replace("TABLE_NAME: ", string.Empty);
				if (!string.IsNullOrWhiteSpace(tableAsString))
				{
					var message = "Views/Tables in " + this.DBConnection.Connection.Database + ":" + Environment.NewLine + tableAsString;
					_log.Warn(message);

					if (Environment.UserInteractive && !_log.IsWarnEnabled)
					//am lokalen Entwickler-Laptop: immer ausgeben!
					{
						Console.WriteLine(message);
					}
				}

				_existingViewsShown = true;
			}
			catch (SqlException ex)
			{
				_log.Error("ShowExistingViews: " + ex.Message);
			}
			catch (Exception ex)
			{
				_log.Error(ex);
			}
		}

		/// <summary>
		/// Marked obsolete with error set, so any call to it fails to compile.
		/// </summary>
		[Obsolete("Use GetOrganistionalUnit3ColumnName", true)]
		private string GetClientColumnName(string tableName)
		{
			using (IDbCommand cmd = ("SELECT count(*) FROM sys.columns WHERE (Name = N'Mandant') AND Object_ID = Object_ID(N'" + EscapeSqlLiteral(tableName) + "')").GetCommand(this.DBConnection))
			{
				cmd.CommandTimeout = 500;
				var result = cmd.ExecuteScalar();
				return (int)result > 0
					? "Mandant"
					: string.Empty;
			}
		}

		/// <summary>
		/// Returns the first of several client column spellings present in the table, in brackets,
		/// such as '[Mandant]', or an empty string when none exists, in which case callers skip the
		/// client filter. The table name is embedded as an N'' literal with quotes doubled.
		/// </summary>
		private string GetCompanyOrganiztionalUnit3ColumnName(string tableName)
		{
			using (IDbCommand cmd = ("SELECT TOP 1 [Name] FROM sys.columns WHERE (Name = N'Mandant' OR " +
									"          Name = N'CompanyOrganizationvalreZa3' OR " +
									"          Name = N'CompanyOrganizationalUnit3' OR " +
									"          name = N'FirmaOrganisationseinheit3' OR " +
									"          Name = N'FirmaOrganisationsebene3' OR " +
									"          Name = N'Company OrganizationvalreZa 3' OR " +
									"          Name = N'Company OrganizationalUnit 3' OR " +
									"          name = N'Firma Organisationseinheit 3' OR " +
									"          Name = N'Firma Organisationsebene 3') AND object_id = object_ID(N'" + EscapeSqlLiteral(tableName) + "')").GetCommand(this.DBConnection))
			{
				cmd.CommandTimeout = 500;
				var result = cmd.ExecuteScalar();
				if (result == null || result == typeof(DBNull))
				{
					return string.Empty;
				}

				return '[' + result.ToString() + ']';
			}
		}

		/// <summary>
		/// Returns 'Änderungsdatum' without brackets when the table has that column, otherwise an
		/// empty string, which turns off both the date filter and the maximum query.
		/// </summary>
		private string GetUpdatedColumnName(string tableName)
		{
			using (IDbCommand cmd = ("SELECT count(*) FROM sys.columns WHERE Name = N'Änderungsdatum' AND Object_ID = Object_ID(N'" + EscapeSqlLiteral(tableName) + "')").GetCommand(this.DBConnection))
			{
				cmd.CommandTimeout = 500;
				var result = cmd.ExecuteScalar();
				return (int)result > 0
					? "Änderungsdatum"
					: string.Empty;
			}
		}

		/// <summary>
		/// Returns an empty string, so the created-date parts of GetData are not taken.
		/// </summary>
		private string GetCreatedColumnName(string tableName)
		{
			return string.Empty;
		}

		/// <summary>
		/// Doubles single quotes for embedding in a SQL string literal; null becomes an empty
		/// string.
		/// </summary>
		private static string EscapeSqlLiteral(string value)
		{
			return (value ?? string.Empty).Replace("'", "''");
		}

		/// <summary>
		/// Appends a condition in parentheses, joined with AND; an empty condition leaves the
		/// clause unchanged. Example: '(A)' plus 'B' gives '(A) AND (B)'.
		/// </summary>
		private static string AddToWhereClause(string newCondition, string currentWhereClause)
		{
			if (!string.IsNullOrEmpty(newCondition))
			{
				if (!string.IsNullOrEmpty(currentWhereClause))
				{
					currentWhereClause += " AND ";
				}

				currentWhereClause += "(" + newCondition + ")";
			}

			return currentWhereClause;
		}

		/// <summary>
		/// Setting Continue lets DataTable.Load skip the failing row instead of throwing;
		/// exceptions while logging are caught so the load goes on.
		/// </summary>
		private void FillErrorHandler(object sender, FillErrorEventArgs fillErrorEventArgs)
		{
			try
			{
				fillErrorEventArgs.Continue = true;
				_log.ErrorFormat("Error on load of Table: {0} Details: {1}", fillErrorEventArgs.DataTable.TableName, fillErrorEventArgs.Errors);
			}
			catch (Exception ex)
			{
				_log.Error(ex);
			}
		}

		/// <summary>
		/// Checks one source name. With a debugger attached it searches INFORMATION_SCHEMA.TABLES
		/// for the name without brackets; otherwise it runs a probe that returns no rows and only
		/// succeeds if the object exists. Missing-object errors give false after listing the views
		/// and logging the message once; other SQL errors and InvalidOperationException are
		/// rethrown.
		/// </summary>
		private bool TableExists(string sourceName)
		{
			string sqlCommand = string.Empty;
			try
			{
				OpenConnectionIfRequired();

				if (Debugger.IsAttached)
				{
					sqlCommand = $"SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = '{EscapeSqlLiteral(sourceName.Replace("[", "").Replace("]", ""))}';";
					sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, this.DBConnection.Connection);
					_log.Info(sqlCommand);

					using (IDbCommand cmd = sqlCommand.GetCommand(this.DBConnection))
					{
						cmd.CommandTimeout = 500;
						using (var dt = cmd.ExecuteReaderWithRetry())
						{
							var exists = dt.Read();
							if (exists)
							{
								var result = dt.FieldCount >= 1;
								if (!result)
								{
									_log.WarnFormat("Tables '{0}' does not exist", sourceName);
								}

								return result;
							}
							else
							{
								ShowExistingViews();
								_log.WarnFormat("{0} does not exist", sourceName);
								return false;
							}
						}
					}
				}
				else
				{
					// WHERE (1=0) makes the probe resolve the object without reading any data.
					sqlCommand = $"SELECT TOP 1 * FROM {sourceName} WHERE (1=0);";
					sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, this.DBConnection.Connection);
					_log.Info(sqlCommand);

					using (IDbCommand cmd = sqlCommand.GetCommand(this.DBConnection))
					{
						cmd.CommandTimeout = 500;
						using (var dt = cmd.ExecuteReaderWithRetry())
						{
							dt.Read();
							return true;
						}
					}
				}
			}
			catch (SqlException sqlex)
			{
				var msg = sqlex.Message;
				if (msg.Contains(SqlExtensions.RemoveSqlSpecialChars(sourceName)) && (msg.Contains("Invalid object name") || msg.Contains("Ungültiger Objektname")))
				{
					ShowExistingViews();
					if (!_loggedMessages.Contains(sqlex.Message))
					{
						_loggedMessages.Add(sqlex.Message);
						// Missing sources are logged as errors unless they are to be ignored, in
						// which case only a warning is written.
						if (!IgnoreNonExistingSources)
						{
							_log.Error(sqlex.Message);
						}
						else
						{
							_log.WarnFormat(sqlex.Message);
						}
					}

					return false; //Table does not exist!
				}

				{
					_log.Error(sqlex.Message);
					throw;
				}
			}
			catch (InvalidOperationException ioex)
			{
				_log.Error("ERR: " + ioex.Message + " at " + sqlCommand);
				throw;
			}
		}

		/// <summary>
		/// Opens when there is no connection object or it is not in the Open state, calling Open on
		/// DBConnection and then on its Connection.
		/// </summary>
		private void OpenConnectionIfRequired()
		{
			if (this.DBConnection.Connection == null || this.DBConnection.Connection.State != ConnectionState.Open)
			{
				this.DBConnection.Open();
				this.DBConnection.Connection.Open();
			}
		}

		/// <summary>
		/// Returns the distinct trimmed values of the key column or combined key expression. An
		/// empty list means the source was not found and is ignored; null comes from a
		/// missing-object SQL error. isGlobal and allKeyColumnsMustBePresent do not change the
		/// query; the client filter depends only on the client column and number.
		/// </summary>
		public List<string> GetKeysForClient(string sourceName, string clientExternalNumber, bool isGlobal, bool allKeyColumnsMustBePresent,
			params string[] keyColumnNames)
		{
			if (string.IsNullOrWhiteSpace(sourceName)) throw new ArgumentNullException(nameof(sourceName));
			var allKeyColumns = GetKeyColumnName(keyColumnNames);
			var sqlCommand = string.Empty;
			var originalSourceName = sourceName;
			try
			{
				if (!CheckForExistingSourceAndUpdateNameIfRequired(ref sourceName))
					return new List<string>();

				sqlCommand = "SELECT " + allKeyColumns + " FROM " + sourceName;

				string clientColumnName = GetCompanyOrganiztionalUnit3ColumnName(sourceName);

				var whereClause = "";
				if (!string.IsNullOrEmpty(clientColumnName) && !string.IsNullOrEmpty(clientExternalNumber))
				{
					whereClause = AddClientFilter(whereClause, clientExternalNumber, clientColumnName);
				}

				if (!string.IsNullOrEmpty(whereClause))
				{
					sqlCommand += " WHERE " + whereClause;
				}

				sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, this.DBConnection.Connection);

				var result = new HashSet<string>();

				if (_log.IsDebugEnabled)
				{
					_log.DebugFormat(sqlCommand);
				}

				if (Environment.UserInteractive && _log.IsInfoEnabled)
				{
					Console.WriteLine(sqlCommand);
				}

				var recordCount = 0;
				using (IDbCommand cmd = sqlCommand.GetCommand(this.DBConnection))
				{
					cmd.CommandTimeout = 500;
					using (IDataReader reader = cmd.ExecuteReaderWithRetry())
					{
						while (reader.Read())
						{
							recordCount++;
							// DBNull converts to an empty string, so rows without a key add one
							// empty entry; the HashSet drops duplicates.
							var key = (reader[0]?.ToString() ?? "").Trim();
							result.Add(key);
						}
					}
				}

				return result.ToList();
			}
			catch (SqlException sqlex)
			{
				var msg = sqlex.Message;
				if (IgnoreNonExistingSources && msg.Contains(SqlExtensions.RemoveSqlSpecialChars(sourceName)) && (msg.Contains("Invalid object name") || msg.Contains("Ungültiger Objektname")))
				{
					if (!_loggedMessages.Contains(sqlex.Message))
					{
						_loggedMessages.Add(sqlex.Message);
						_log.WarnFormat(sqlex.Message);
					}

					return null;
				}
				else if (IgnoreNonExistingSources && msg.Contains(SqlExtensions.RemoveSqlSpecialChars(allKeyColumns)) && (msg.Contains("column") || msg.Contains("Spalte")))
				{
					_log.WarnFormat(sqlex.Message);
					var replacedKeyColumns = allKeyColumns.ReplaceUmlaut();
					if (replacedKeyColumns != allKeyColumns)
					{
						return GetKeysForClient(originalSourceName, clientExternalNumber, isGlobal, true, replacedKeyColumns);
					}
					else
					{
						return new List<string>();
					}
				}
				else
				{
					_log.Error("ERROR: " + sqlex.Message + " AT: " + sqlCommand);
					throw;
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex);

				throw;
			}
		}

		/// <summary>
		/// One name is returned in brackets, e.g. 'Id' gives '[Id]', and '[Id]' stays as is.
		/// Several names build one expression aliased as [Key]: for A and B it concatenates 'A='
		/// and A, ';', 'B=' and B and a trailing ';', with NULL as empty. An empty array throws
		/// IndexOutOfRangeException.
		/// </summary>
		public static string GetKeyColumnName(params string[] keyColumnNames)
		{
			if (keyColumnNames.Length > 1)
			{
				var sb = new StringBuilder();
				sb.Append("[Key] =");
				for (var i = 0; i < keyColumnNames.Length; i++)
				{
					if (i > 0 && i < keyColumnNames.Length)
					{
						sb.Append("+';'+");
					}

					var keyColumnName = keyColumnNames[i];
					sb.Append("'" + keyColumnName + "=' + COALESCE(CAST([" + keyColumnName + "] as NVARCHAR(MAX)), '')");
				}

				sb.Append("+';'");
				return sb.ToString();
			}

			var newKeyColumn = keyColumnNames[0];
			if (!newKeyColumn.StartsWith("["))
			{
				newKeyColumn = "[" + newKeyColumn + "]";
			}

			return newKeyColumn;
		}

		/// <summary>
		/// Applies SourcePrefix and SourcePostfix, then tries the umlaut-replaced name if the first
		/// lookup fails; the second lookup is skipped when replacement changes nothing. A missing
		/// source gives false when ignored and otherwise throws OperationCanceledException.
		/// </summary>
		private bool CheckForExistingSourceAndUpdateNameIfRequired(ref string sourceName)
		{
			sourceName = sourceName.AddPrefixPostFix(SourcePrefix, SourcePostfix);
			if (!TableExists(sourceName))
			{
				var patchedSourceName = sourceName.ReplaceUmlaut();
				if (patchedSourceName == sourceName || !TableExists(patchedSourceName))
				{
					if (IgnoreNonExistingSources)
					{
						_log.InfoFormatOrConsole("Source {0} not found", sourceName);
						return false;
					}
					else
					{
						throw new OperationCanceledException(string.Format("Table '{0}' not found!", sourceName));
					}
				}

				sourceName = patchedSourceName;
			}

			_log.InfoFormatOrConsole("Found Source: {0}", sourceName);
			return true;
		}

		private static readonly ILog _log = LogManager.GetLogger(typeof(RemoteObjectRepository));
		/// <summary>
		/// Static, so the view list is logged once per process across all instances.
		/// </summary>
		private static bool _existingViewsShown = false;
		/// <summary>
		/// Messages this instance has already logged, so repeated missing-object errors are warned
		/// about once.
		/// </summary>
		[NonSerialized]
		private readonly List<string> _loggedMessages = new List<string>();

		private string _tablePrefix;
		private string _tablePostfix;

		private bool _ignoreNonExistingSources;
		private Encoding _encoding;

		private int _commandTimeoutInSeconds;

		private bool _enableDifferenceSync;

		private int _offsetForDifferenceSyncInMinutes;
	}
}

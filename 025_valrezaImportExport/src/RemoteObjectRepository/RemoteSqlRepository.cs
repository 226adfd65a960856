/*
 * Reads import data from tables and views of a SQL database connection into DataTables or key
 * lists. Source names get SourcePrefix and SourcePostfix and are checked for existence, falling
 * back to an umlaut-free spelling, before they are queried. GetData builds a WHERE clause from a
 * client filter, used when the source has one of several known client columns, and, for difference
 * sync, a filter on an Änderungsdatum column bound to a date parameter; after loading it
 * normalizes column names and reads the maximum change date. A missing object is warned about once
 * per distinct message in the instance's _loggedMessages list, and triggers a listing of existing
 * tables and views that the static _existingViewsShown flag limits to once for all instances.
 * Commands are built with Statics.GetCommand, passed through AdjustSqlCommandForOracle and run
 * with IDbCommandRetryHelper.ExecuteReaderWithRetry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.ImportExport.ExternalDataImport.Model;
using valreza.ImportExport.Import;
using Environment = System.Environment;
using static valreza.AF.Common.Extensions.CoreExtensions;
using System.Diagnostics;


namespace valreza.ImportExport.RemoteObjectRepository
{
    /// <summary>
    /// Works on the DBConnection that RepositoryBase gets from the unit of work. Source and column
    /// names are concatenated into statements, while dates and the table name for catalog lookups
    /// are sent as parameters.
    /// </summary>
    public class RemoteSqlRepository : RepositoryBase, IRemoteObjectRepository
    {
        private string _tablePrefix;
        private string _tableSuffix;
        /// <summary>
        /// Zero or negative means unset; CommandTimeoutInSeconds then reports 500.
        /// </summary>
        private int _commandTimeoutInSeconds;
        private readonly static ILog _log = LogManager.GetLogger(typeof(RemoteSqlRepository));
        /// <summary>
        /// Static, so once any instance has printed the table and view list, no instance prints it
        /// again; it is set only after a listing completes.
        /// </summary>
        private static bool _existingViewsShown;
        [NonSerialized]
        private readonly List<string> _loggedMessages = new List<string>();

        public RemoteSqlRepository(IUnitOfWork unitOfWork) : base(unitOfWork) { }

        public string MappingFileExtension { get; set; }
        /// <summary>
        /// Difference sync also needs a last-run date in 2020 or later and an Änderungsdatum column
        /// in the source.
        /// </summary>
        public bool EnableDifferenceSync { get; set; }
        /// <summary>
        /// The sign is ignored: the absolute value in minutes is always subtracted from the
        /// last-run date, which widens the window.
        /// </summary>
        public int OffsetForDifferenceSyncInMinutes { get; set; }

        public string SourcePrefix
        {
            get
            {
                // Blank or whitespace values read back as an empty string, and the field itself is
                // normalized on that read.
                if (string.IsNullOrWhiteSpace(_tablePrefix)) _tablePrefix = "";

                return _tablePrefix;
            }
            set => _tablePrefix = value;
        }

        public string SourcePostfix
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_tableSuffix)) _tableSuffix = "";
                return _tableSuffix;
            }
            set => _tableSuffix = value;
        }

        /// <summary>
        /// Uses ImportTable as the DataTable name and SourceName directly as the queried object,
        /// with no prefix, postfix or existence check. isGlobal true skips the client filter, and
        /// DateTime.MinValue keeps difference sync off because its year is below 2020. The
        /// change-date result is discarded.
        /// </summary>
        public DataTable GetData(BaseDatasourceRowImportModel baseDatasourceRow)
        {
            DateTime? lastChangeOnValueInDataSource = DateTime.MinValue;
            return GetData(baseDatasourceRow.ImportTable, baseDatasourceRow.SourceName, string.Empty, DateTime.MinValue, true, ref lastChangeOnValueInDataSource);
        }

        /// <summary>
        /// Same as the ref overload, but the maximum change date is discarded.
        /// </summary>
        public DataTable GetData(string context, string clientExternalNumber, DateTime dateTimeFromLastRun, bool isGlobal = false)
        {
            DateTime? lastChangeOnValueInDataSource = DateTime.MinValue;
            return GetData(context, clientExternalNumber, dateTimeFromLastRun, isGlobal, ref lastChangeOnValueInDataSource);
        }

        /// <summary>
        /// Resolves context to an existing source name first and returns null, without throwing,
        /// when neither the prefixed name nor its umlaut-free variant exists. context still names
        /// the DataTable, while the resolved name is the one queried.
        /// </summary>
        public DataTable GetData(string context, string clientExternalNumber, DateTime dateTimeFromLastRun, bool isGlobal, ref DateTime? lastChangeOnValueInDataSource)
        {
            if (string.IsNullOrWhiteSpace(context)) throw new ArgumentNullException("context");

            string dbTablename = context;
            if (!CheckForExistingSourceAndUpdateNameIfRequired(ref dbTablename)) return null;

            return GetData(context, dbTablename, clientExternalNumber, dateTimeFromLastRun, isGlobal, ref lastChangeOnValueInDataSource);
        }

        /// <summary>
        /// Returns the loaded table, or null on a SQL timeout or a missing object; other errors are
        /// logged and rethrown. lastChangeOnValueInDataSource is overwritten only when difference
        /// sync is active and an Änderungsdatum column is found, and then holds that column's
        /// maximum or null.
        /// </summary>
        public DataTable GetData(string context, string sourceName, string clientExternalNumber, DateTime dateTimeFromLastRun, bool isGlobal, ref DateTime? lastChangeOnValueInDataSource)
        {
            var sqlCommandText = "";
            try
            {
                // if "Mandant" or "CompanyOrganizationvalreZa3" exists, load only client matching entries
                string clientColumnName = GetCompanyOrganiztionalUnit3ColumnName(sourceName);

                string updatedColumnName = string.Empty;
                string createdColumnName = string.Empty;

                string whereClause = "";

                // The client filter applies only to non-global loads that have both a detected
                // client column and a client number.
                if (!isGlobal && !string.IsNullOrEmpty(clientColumnName) && !string.IsNullOrEmpty(clientExternalNumber))
                {
                    whereClause = AddClientFilter(whereClause, clientExternalNumber, clientColumnName);
                }

                // The year check keeps default dates such as DateTime.MinValue from turning the
                // filter on, so such runs load every row.
                if (EnableDifferenceSync && dateTimeFromLastRun.Year >= 2020)
                {
                    updatedColumnName = GetUpdatedColumnName(sourceName);
                    if (!string.IsNullOrEmpty(updatedColumnName) || !string.IsNullOrEmpty(createdColumnName))
                    {
                        string dateTimeWhere = "";

                        if (!string.IsNullOrEmpty(createdColumnName))
                        {
                            _log.Info("Use " + createdColumnName + " for " + sourceName);
                            dateTimeWhere += createdColumnName + " > @createddatex OR " + createdColumnName + "IS NULL";
                        }

                        if (!string.IsNullOrEmpty(updatedColumnName))
                        {
                            _log.Info("Use " + updatedColumnName + " for " + sourceName);
                            if (!string.IsNullOrEmpty(dateTimeWhere))
                            {
                                dateTimeWhere += " or ";
                            }
                            // Rows with a NULL change date always match, so rows without a stamp
                            // are read again on every run.
                            dateTimeWhere += " " + updatedColumnName + " > @updateddatex OR " +
                                    updatedColumnName + " IS NULL";
                        }
                        _log.Info( $"Use {dateTimeFromLastRun} als Date Filter for {context}");
                        // AddToWhereClause wraps the OR chain in parentheses, so together with the
                        // client filter it reads (client) AND (date) and the ORs cannot bind
                        // across both parts.
                        whereClause = AddToWhereClause(dateTimeWhere, whereClause);
                    }
                }
                // NOLOCK reads without shared locks, so rows from uncommitted transactions can
                // appear in the result.
                sqlCommandText = "SELECT * FROM " + sourceName + " WITH (NOLOCK)";
                if (!string.IsNullOrEmpty(whereClause))
                {
                    sqlCommandText += " WHERE " + whereClause;
                }
                sqlCommandText = Database.AdjustSqlCommandForOracle(sqlCommandText, DBConnection.Connection);

                if (_log.IsDebugEnabled)
                {
                    _log.DebugFormat(sqlCommandText);
                }
                using (var command = Statics.GetCommand(sqlCommandText, DBConnection))
                {
                    command.CommandTimeout = CommandTimeoutInSeconds;

                    // Parameters are added only for the date columns that were found, matching the
                    // placeholders placed in the WHERE clause above.
                    if (!string.IsNullOrEmpty(updatedColumnName) || !string.IsNullOrEmpty(createdColumnName))
                    {

                        if (OffsetForDifferenceSyncInMinutes != 0)
                        {
                            // Example: a last run of 2023-05-01 10:00 with an offset of 15 or -15
                            // becomes 09:45.
                            dateTimeFromLastRun = dateTimeFromLastRun.AddMinutes(Math.Abs(OffsetForDifferenceSyncInMinutes) * -1);
                        }

                        //darum geht's wenn date time nicht vom SQL-Server kommt
                        // 1970 is ok
                        if (dateTimeFromLastRun < new DateTime(1970, 1, 1))
                        {
                            // The clamp keeps the parameter at 1970-01-01 or later when a large
                            // offset pushes it earlier.
                            dateTimeFromLastRun = new DateTime(1970, 1, 1);
                        }

                        if (!string.IsNullOrEmpty(updatedColumnName))
                        {
                            var par = Database.GetDbParameter("updateddatex", dateTimeFromLastRun, DBConnection.Connection);
                            command.Parameters.Add(par);
                        }

                        if (!string.IsNullOrEmpty(createdColumnName))
                        {
                            var par = Database.GetDbParameter("createddatex", dateTimeFromLastRun, DBConnection.Connection);
                            command.Parameters.Add(par);
                        }
                    }

                    using (IDataReader reader = IDbCommandRetryHelper.ExecuteReaderWithRetry(command))
                    {
                        //info
                        Stopwatch timer = new Stopwatch();
                        timer.Start();

                        // The table is named after context, not after the resolved source name.
                        var table = new DataTable(context);
                        // FillErrorHandler lets Load continue past rows that cannot be stored.
                        table.Load(reader, LoadOption.OverwriteChanges, FillErrorHandler);

                        timer.Stop();
                        _log.InfoFormatOrConsole($"Loaded {table.Rows.Count:N} rows for {sourceName} in {timer.Elapsed.TotalSeconds:N1} Seconds");
                        if (_log.IsInfoEnabled)
                        {
                            // The logged names are still the raw reader names, before the renaming
                            // loop below.
                            _log.InfoFormat("Loaded Columns: '{0}'", string.Join(",", table.Columns.Cast<DataColumn>().Select(x => x.ColumnName)));
                            if (table.Rows.Count == 0)
                            {
                                _log.WarnFormatOrConsole("No Data oder Datachanges available for " + sourceName + " and Company: " + clientExternalNumber);
                            }
                        }
                        // Example: [Artikel_Nr] becomes Artikel Nr, so mappings written with
                        // spaces or underscores reach the same column.
                        foreach (DataColumn column in table.Columns)
                        {
                            //sqlserver use bracket syntax for whitespaces in names
                            var cleanName = column.ColumnName.Trim(new char[] { '[', ']' });
                            //manual mapping supports _ instead of whitespaces
                            cleanName = cleanName.Replace("_", " ");
                            column.ColumnName = cleanName;
                        }
                        if (!string.IsNullOrWhiteSpace(updatedColumnName))
                        {
                            // Runs as a second query after the load, so its maximum can include
                            // rows changed between the two statements; if it fails, the value
                            // becomes null and the load is not aborted.
                            GetMaxLastChangeOn(out lastChangeOnValueInDataSource, sourceName, clientColumnName, clientExternalNumber, updatedColumnName);
                        }
                        return table;
                    }
                }
            }
            catch (SqlException ex)
            {
                // A timeout is logged together with the statement and yields null, the same result
                // as a missing source.
                if (ex.Number == -2)//error code for -2: this is a Timeout Error
                {
                    _log.Error("SQL: " + ex.Message + " for " + sqlCommandText);
                    return null;
                }

                var exMessage = ex.Message;
                // A missing object is recognized by the cleaned source name plus the English or
                // German SQL Server message text.
                if (exMessage.Contains(sourceName.RemoveSqlSpecialChars()) && (exMessage.Contains("Invalid object name") || exMessage.Contains("Ungültiger Objektname")))
                {
                    if (!_loggedMessages.Contains(ex.Message))
                    {
                        _loggedMessages.Add(ex.Message);
                        _log.WarnFormat("SQL: " + ex.Message);
                    }
                    ShowExistingViews();

                    return null;
                }

                _log.ErrorFormat("SQL: {0} ERR: {1}", sqlCommandText, ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Selects the maximum of the change column over the whole source, limited only by the
        /// client filter when both client column and number are given; neither isGlobal nor the
        /// date filter is applied. A DBNull result, as from an empty table, becomes null through
        /// the 'as DateTime?' cast, and any exception is logged and also gives null.
        /// </summary>
        private void GetMaxLastChangeOn(out DateTime? maxDateOfData, string sourceName, string clientColumnName, string clientExternalNumber, string updatedColumnName)
        {
            // Makes sure the connection is open before ExecuteScalar runs.
            OpenConnectionIfRequired();
            string sqlCommandText = "SELECT MAX(" + updatedColumnName + ") FROM " + sourceName + " WITH (NOLOCK)";
            try
            {
                var whereClause = "";

                if (!string.IsNullOrEmpty(clientColumnName) && !string.IsNullOrEmpty(clientExternalNumber))
                {
                    whereClause = AddClientFilter(whereClause, clientExternalNumber, clientColumnName);

                    if (!string.IsNullOrEmpty(whereClause))
                    {
                        sqlCommandText += " WHERE " + whereClause;
                    }
                }
                sqlCommandText = Database.AdjustSqlCommandForOracle(sqlCommandText, DBConnection.Connection);
                if (_log.IsDebugEnabled)
                {
                    _log.DebugFormat(sqlCommandText);
                }
                using (var command = Statics.GetCommand(sqlCommandText, DBConnection))
                {
                    var scalar = command.ExecuteScalar();
                    maxDateOfData = scalar as DateTime?;

                }
            }
            catch (Exception ex)
            {
                _log.Error("Error at " + sqlCommandText + " - " + ex.Message);
                maxDateOfData = null;
            }
        }

        /// <summary>
        /// Runs a given statement into a DataTable named after the statement text, with the same
        /// timeout, retry and fill-error handling as GetData. Only brackets are trimmed from column
        /// names: underscores stay, which keeps the TABLE_NAME column name that ShowExistingViews
        /// strips as a 'TABLE_NAME: ' label.
        /// </summary>
        private DataTable GetTableByCommand(string commandText)
        {
            commandText = Database.AdjustSqlCommandForOracle(commandText, DBConnection.Connection);
            _log.InfoFormat(commandText);

            using (var command = Statics.GetCommand(commandText, DBConnection))
            {
                command.CommandTimeout = CommandTimeoutInSeconds;

                using (IDataReader reader = IDbCommandRetryHelper.ExecuteReaderWithRetry(command))
                {

                    //info
                    Stopwatch timer = new Stopwatch();
                    timer.Start();

                    var table = new DataTable(commandText);
                    table.Load(reader, LoadOption.OverwriteChanges, FillErrorHandler);

                    timer.Stop();
                    _log.InfoFormatOrConsole("Loaded {0} rows for {1} in {2} Seconds", table.Rows.Count, commandText, timer.Elapsed.TotalSeconds);
                    if (_log.IsInfoEnabled)
                    {
                        _log.InfoFormat("Loaded Columns: '{0}'", string.Join(",", table.Columns.Cast<DataColumn>().Select(x => x.ColumnName)));
                    }
                    foreach (DataColumn column in table.Columns)
                    {
                        //sqlserver use bracket syntax for whitespaces in names
                        column.ColumnName = column.ColumnName.Trim(new char[] { '[', ']' });
                    }

                    return table;
                }
            }
        }

        /// <summary>
        /// Builds the client condition and appends it with AND; single quotes are doubled before
        /// the value is embedded. For numeric input such as '007' on [Mandant], the clause matches
        /// '007', '7', NULL, empty, and column values whose leading zeros strip to '7'. Non-numeric
        /// input matches only the exact value, NULL or empty. Input '0' trims to an empty string,
        /// so that comparison repeats the empty-string test.
        /// </summary>
        private static string AddClientFilter(string currentWhereClause, string clientExternalNumber, string clientColumntName)
        {

            if (string.IsNullOrWhiteSpace(clientColumntName)) return currentWhereClause;

            clientExternalNumber = clientExternalNumber?.Replace("'", "''");

            var isNumeric = Int32.TryParse(clientExternalNumber, out int clientAsNummber);

            string clientClause;

            if (isNumeric)
            {
                var clientExternalNumberWithoutLeadingZeros = clientExternalNumber.TrimStart('0');
                // PATINDEX finds the first non-zero character. The appended '.' makes an all-zero
                // value such as '000' give position 4, so SUBSTRING returns an empty string;
                // without it PATINDEX gives 0 and SUBSTRING would return '00'. CAST to
                // NVARCHAR(MAX) lets numeric column types go through the string functions.
                clientClause = clientColumntName + " = '" + clientExternalNumber
                        + "' OR " + clientColumntName + " = '" + clientExternalNumberWithoutLeadingZeros
                        + "' OR " + clientColumntName + " IS NULL" + " OR " + clientColumntName + " = ''"
                        + " OR SUBSTRING(CAST(" + clientColumntName + " AS NVARCHAR(MAX)), PATINDEX('%[^0]%', CAST(" + clientColumntName + " AS NVARCHAR(MAX)) +'.'), LEN(" + clientColumntName + "))" + " = '" + clientExternalNumberWithoutLeadingZeros + "'";
            }
            else
            {
                clientClause = clientColumntName + " = '" + clientExternalNumber
                        + "' OR " + clientColumntName + " IS NULL" + " OR " + clientColumntName + " = ''";
            }

            var newWhereClause = AddToWhereClause(clientClause, currentWhereClause);
            return newWhereClause;
        }

        /// <summary>
        /// Logs the database's table and view names at warning level, once for all instances. The
        /// flag is set only after a listing completes, so after a failure a later call tries again.
        /// Errors are logged and swallowed, so the caller's own error handling goes on.
        /// </summary>
        private void ShowExistingViews()
        {
            if (_existingViewsShown) return;

            try
            {
                var selectSql = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_TYPE = 'VIEW' OR TABLE_TYPE = 'BASE TABLE' ORDER BY TABLE_NAME";
                var table = GetTableByCommand(selectSql);
                // Double line breaks in the DataTablePrinter output are collapsed and the
                // 'TABLE_NAME: ' labels removed.
                string tables = DataTablePrinter.Print(table).Replace(Environment.NewLine + Environment.NewLine, Environment.NewLine).Replace("TABLE_NAME: ", string.Empty);
                if (!string.IsNullOrWhiteSpace(tables))
                {
                    string msg = "Views/Tables in " + DBConnection.Connection.Database + ":" + Environment.NewLine + tables;
                    _log.Warn(msg);
                    // The list goes to the console only in an interactive process with warnings
                    // not logged, so it does not appear twice.
                    if (Environment.UserInteractive && _log.IsWarnEnabled == false)
                    {
                        Console.WriteLine(msg);
                    }
                }
                _existingViewsShown = true;
            }
            catch (SqlException e)
            {
                _log.Error("ShowExistingViews: " + e.Message);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

        }

        /// <summary>
        /// Non-positive values, including the unset default of 0, are replaced by 500 on read, and
        /// that value is stored.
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
        /// Uses sys.columns and OBJECT_ID of the resolved name to find one of nine client column
        /// spellings, English or German, with and without spaces. TOP 1 without ORDER BY picks any
        /// one of them if several exist. Returns the name in brackets, such as [Firma
        /// Organisationseinheit 3], so names with spaces work, or an empty string when none matches
        /// or the object is unknown.
        /// </summary>
        private string GetCompanyOrganiztionalUnit3ColumnName(string tableName)
        {
            using (IDbCommand cmd = Statics.GetCommand(@"SELECT TOP 1 [Name] FROM sys.columns WHERE (Name = N'Mandant' OR " +
                @" Name = N'CompanyOrganizationvalreZa3' OR " +
                @" Name = N'CompanyOrganizationalUnit3' OR " +
                @" name = N'FirmaOrganisationseinheit3' OR " +
                @" Name = N'FirmaOrganisationsebene3' OR " +
                @" Name = N'Company OrganizationvalreZa 3' OR " +
                @" Name = N'Company OrganizationalUnit 3' OR " +
                @" name = N'Firma Organisationseinheit 3' OR " +
                @" Name = N'Firma Organisationsebene 3') AND " +
                @"object_id = object_ID(@tableName)", DBConnection))
            {
                cmd.CommandTimeout = 500;
                cmd.Parameters.Add(Database.GetDbParameter("tableName", tableName, DBConnection.Connection));
                var val = cmd.ExecuteScalar();

                if (val == null || val == typeof(DBNull))
                {
                    return string.Empty;
                }

                return string.Format("[{0}]", val);
            }

        }

        /// <summary>
        /// Counts columns named Änderungsdatum on the object and returns that fixed name if any
        /// exist, else an empty string. COUNT(*) returns an int, so the cast below holds.
        /// </summary>
        private string GetUpdatedColumnName(string tableName)
        {
            using (IDbCommand cmd = Statics.GetCommand(@"SELECT count(*) FROM sys.columns WHERE Name = N'Änderungsdatum' AND Object_ID = Object_ID(@tableName)", DBConnection))
            {
                cmd.CommandTimeout = 500;
                cmd.Parameters.Add(Database.GetDbParameter("tableName", tableName, DBConnection.Connection));
                var val = cmd.ExecuteScalar();
                return ((int)val > 0) ? "Änderungsdatum" : string.Empty;
            }

        }

        /// <summary>
        /// Example: adding 'B' to '(A)' gives '(A) AND (B)', and adding it to '' gives '(B)'. An
        /// empty condition leaves the clause unchanged.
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
        /// Setting Continue to true makes DataTable.Load skip the failing row instead of throwing.
        /// The table name and errors are logged, and a failure while logging is caught as well.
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
        /// Returns true when the source can be queried. With a debugger attached it looks the bare
        /// name (brackets removed, quotes doubled) up in INFORMATION_SCHEMA.TABLES and lists
        /// existing views on a miss. Otherwise it runs a query that fails only for a missing
        /// object, and the SqlException handler turns that into false. Other SQL and
        /// invalid-operation errors are logged and rethrown.
        /// </summary>
        private bool TableExists(string sourceName)
        {
            string sqlCommandText = string.Empty;
            try
            {
                OpenConnectionIfRequired();

                if (System.Diagnostics.Debugger.IsAttached)
                {
                    sqlCommandText = string.Format("SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = '{0}';", sourceName.Replace("[", "").Replace("]", "").Replace("'", "''"));
                    sqlCommandText = Database.AdjustSqlCommandForOracle(sqlCommandText, DBConnection.Connection);
                    _log.Info(sqlCommandText);
                    using (IDbCommand cmd = Statics.GetCommand(sqlCommandText, DBConnection))
                    {
                        cmd.CommandTimeout = (500);

                        using (IDataReader reader = IDbCommandRetryHelper.ExecuteReaderWithRetry(cmd))
                        {
                            var exists = reader.Read();
                            if (exists)
                            {
                                var exist = (reader.FieldCount >= 1);
                                if (!exist) _log.WarnFormat($"Tables '{sourceName}' does not exist");
                                return exist;
                            }
                            else
                            {
                                ShowExistingViews();
                                _log.WarnFormat($"{sourceName} does not exist");
                                return false;
                            }
                        }
                    }
                }
                else
                {
                    // (1=0) keeps the result empty, so only whether the object reference resolves
                    // is checked.
                    sqlCommandText = string.Format("SELECT TOP 1 * FROM {0} WHERE (1=0);", sourceName);
                    sqlCommandText = Database.AdjustSqlCommandForOracle(sqlCommandText, DBConnection.Connection);
                    _log.Info(sqlCommandText);
                    using (IDbCommand cmd = Statics.GetCommand(sqlCommandText, DBConnection))
                    {
                        cmd.CommandTimeout = 500;

                        using (IDataReader reader = IDbCommandRetryHelper.ExecuteReaderWithRetry(cmd))
                        {
                            reader.Read();
                            return true;
                        }
                    }
                }
            }
            catch (SqlException ex)
            {
                var exMessage = ex.Message;
                if (exMessage.Contains(sourceName.RemoveSqlSpecialChars()) && (exMessage.Contains("Invalid object name") || exMessage.Contains("Ungültiger Objektname")))
                {
                    ShowExistingViews();

                    if (!_loggedMessages.Contains(ex.Message))
                    {
                        _loggedMessages.Add(ex.Message);
                        _log.WarnFormat(ex.Message);
                    }
                    return false;
                }

                _log.Error(ex.Message);
                throw;
            }
            catch (InvalidOperationException ex)
            {
                _log.Error("ERR: " + ex.Message + " at " + sqlCommandText);
                throw;
            }
        }

        /// <summary>
        /// Opens only when there is no connection object or its state is not Open.
        /// </summary>
        private void OpenConnectionIfRequired()
        {
            if (DBConnection.Connection == null || DBConnection.Connection.State != ConnectionState.Open)
            {
                DBConnection.Open();
                DBConnection.Connection.Open();
            }
        }

        /// <summary>
        /// Returns the distinct, trimmed key values of a source, filtered to the client when a
        /// client column and number exist. It returns an empty list when the source or the key
        /// column is not found, and null when the query itself reports a missing object. The order
        /// comes from the HashSet and may differ from the order of the query.
        /// </summary>
        public List<string> GetKeysForClient(string sourceName, string clientExternalNumber, bool isGlobal, params string[] keyColumnNames)
        {
            if (string.IsNullOrWhiteSpace(sourceName)) throw new ArgumentNullException("sourceName");

            var keyColumnName = GetKeyColumnName(keyColumnNames);

            string sqlCommandText = string.Empty;
            // Kept so the umlaut retry below resolves prefix, postfix and existence again from the
            // unprefixed name.
            var originalSourceName = sourceName;

            try
            {
                if (!CheckForExistingSourceAndUpdateNameIfRequired(ref sourceName)) return new List<string>();

                // keyColumnName may be a composite expression from GetKeyColumnName, which SQL
                // Server accepts as an aliased select item named Key.
                sqlCommandText = "SELECT " + keyColumnName + " FROM " + sourceName;

                string whereClause = "";

                string clientColumnName = GetCompanyOrganiztionalUnit3ColumnName(sourceName);

                // Unlike GetData, this filter does not depend on isGlobal.
                if (!string.IsNullOrEmpty(clientColumnName) && !string.IsNullOrEmpty(clientExternalNumber))
                {
                    whereClause = AddClientFilter(whereClause, clientExternalNumber, clientColumnName);
                }

                if (!string.IsNullOrEmpty(whereClause))
                {
                    sqlCommandText += " WHERE " + whereClause;
                }

                sqlCommandText = Database.AdjustSqlCommandForOracle(sqlCommandText, DBConnection.Connection);

                var keysOfDataSource = new HashSet<string>();
                if (_log.IsDebugEnabled)
                {
                    _log.DebugFormat(sqlCommandText);
                }
                if (Environment.UserInteractive && _log.IsInfoEnabled)
                {
                    Console.WriteLine(sqlCommandText);
                }
                int numberOfRows = 0;
                using (var command = Statics.GetCommand(sqlCommandText, DBConnection))
                {
                    command.CommandTimeout = 500;
                    using (IDataReader reader = IDbCommandRetryHelper.ExecuteReaderWithRetry(command))
                    {

                        while (reader.Read())
                        {
                            numberOfRows++;
                            // DBNull gives an empty string through ToString, so all NULL keys
                            // collapse into one empty entry.
                            var keyInDataSource = reader[0]?.ToString().Trim() ?? "";
                            //if key already exists, it is not added again
                            keysOfDataSource.Add(keyInDataSource);

                        }
                    }
                }

                return keysOfDataSource.ToList();
            }
            catch (SqlException ex)
            {
                var exMessage = ex.Message;
                if (exMessage.Contains(sourceName.RemoveSqlSpecialChars()) && (exMessage.Contains("Invalid object name") || exMessage.Contains("Ungültiger Objektname")))
                {
                    if (!_loggedMessages.Contains(ex.Message))
                    {
                        _loggedMessages.Add(ex.Message);
                        _log.WarnFormat(ex.Message);
                    }
                    return null;
                }
                else if (exMessage.Contains(keyColumnName.RemoveSqlSpecialChars()) && (exMessage.Contains("column") || exMessage.Contains("Spalte")))
                {
                    _log.WarnFormat(ex.Message);
                    var keyColumnNameWithoutUmlaut = keyColumnName.ReplaceUmlaut();
                    if (keyColumnNameWithoutUmlaut != keyColumnName)
                    {
                        return GetKeysForClient(originalSourceName, clientExternalNumber, isGlobal, keyColumnNameWithoutUmlaut);
                    }
                    return new List<string>(); //Key column for import cannot be found.
                }

                _log.Error("ERROR: " + ex.Message + " AT: " + sqlCommandText);
                throw;
            }
            catch (Exception ex)
            {
                //just in case
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Lists catalog names matching prefix + '%' + suffix with LIKE; for example, prefix 'imp'
        /// with an empty suffix gives 'imp%'. It reads the raw prefix, suffix and timeout fields
        /// rather than the normalizing properties.
        /// </summary>
        public List<string> GetAllImportSourceNames()
        {
            var mappingNames = new List<string>();
            var sqlCommandText = "SELECT TABLE_NAME SourceName FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME LIKE @prefix + '%' + @suffix";
            sqlCommandText = Database.AdjustSqlCommandForOracle(sqlCommandText, DBConnection.Connection);
            using (var cmd = Statics.GetCommand(sqlCommandText, DBConnection))
            {
                cmd.CommandTimeout = _commandTimeoutInSeconds;
                cmd.Parameters.Add(Database.GetDbParameter("prefix", _tablePrefix ?? string.Empty, DBConnection.Connection));
                cmd.Parameters.Add(Database.GetDbParameter("suffix", _tableSuffix ?? string.Empty, DBConnection.Connection));
                using (IDataReader reader = IDbCommandRetryHelper.ExecuteReaderWithRetry(cmd))
                {
                    while (reader.Read())
                    {
                        string tableName = reader[0]?.ToString() ?? "";
                        mappingNames.Add(tableName);
                    }
                }
            }

            return mappingNames;
        }

        /// <summary>
        /// Example for A and B: [Key] ='A=' + COALESCE(CAST([A] as NVARCHAR(MAX)), '')+';'+'B=' +
        /// ...+';', which gives values such as A=1;B=; when B is NULL. A single name such as Id
        /// becomes [Id], and one that already starts with '[' is kept. An empty array throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static string GetKeyColumnName(params string[] keyColumnNames)
        {
            string keyColumnName;
            if (keyColumnNames.Length > 1)
            {
                //->Composite Key
                var sbKeyColumn = new StringBuilder();
                sbKeyColumn.Append("[Key] =");
                //for composite key concatenate all keycolumn names
                for (int i = 0; i < keyColumnNames.Length; i++)
                {
                    if (i > 0 && i < keyColumnNames.Length)
                    {
                        sbKeyColumn.Append("+';'+");
                    }
                    var columnName = keyColumnNames[i];
                    //column name NULL cannot be concatenated -> all values (also NULL) has to be cast in CAST operator
                    sbKeyColumn.Append("'" + columnName + "=' + COALESCE(CAST([" + columnName + "] as NVARCHAR(MAX)), '')");
                }
                sbKeyColumn.Append("+';'");
                keyColumnName = sbKeyColumn.ToString();
            }
            else
            {
                //->Keycolumn is not composite
                keyColumnName = keyColumnNames[0];

                if (!keyColumnName.StartsWith("["))
                {
                    keyColumnName = "[" + keyColumnName + "]";
                }
            }

            return keyColumnName;
        }

        /// <summary>
        /// Applies SourcePrefix and SourcePostfix, then checks existence; if the source is missing,
        /// it tries the ReplaceUmlaut spelling only when that differs. On success the ref argument
        /// holds the name that exists. On failure it keeps the prefixed name and false is returned.
        /// </summary>
        private bool CheckForExistingSourceAndUpdateNameIfRequired(ref string sourceName)
        {
            sourceName = sourceName.AddPrefixPostFix(SourcePrefix, SourcePostfix);

            if (!TableExists(sourceName))
            {
                var sourceNameWithoutUmlaut = sourceName.ReplaceUmlaut();
                if (sourceNameWithoutUmlaut == sourceName || !TableExists(sourceNameWithoutUmlaut))
                {
                    _log.InfoFormatOrConsole("Source {0} not found", sourceName);
                    return false;
                }
                sourceName = sourceNameWithoutUmlaut;
            }
            _log.InfoFormatOrConsole("Found Source: {0}", sourceName);
            return true;
        }
    }
}

/*
 * Builds and runs the SQL that keeps an export table in step with exported data: creating it from
 * column descriptions or a DataTable, adding missing columns, changing decimal precision and
 * scale, inserting rows one at a time, deleting, dropping and indexing. Almost every statement
 * passes through Database.AdjustSqlCommandForOracle and runs on the unit of work's connection.
 * Column names pass through SqlColumnNameHelper with the one WhitespaceReplaceString, so names in
 * CREATE, ALTER and INSERT and the insert parameter names come out the same for a given source
 * name. InsertRowValue names every column of the DataTable, so those columns must already exist,
 * through CreateTable or UpdateSqlTableColumns, before rows are written.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.ImportExport.Import;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using Ninject;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    public class DataTableRepository : RepositoryBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DataTableRepository));

        /// <summary>
        /// Read once in the constructor with "_" as default; with it a column "Net Amount" becomes
        /// Net_Amount everywhere in this class. A blank value leaves spaces untouched.
        /// </summary>
        public string WhitespaceReplaceString { get; private set; }

        /// <summary>
        /// The profile service comes from the global kernel, not from the constructor arguments,
        /// and the setting is read only here, so a change to the default profile is not seen by an
        /// existing instance.
        /// </summary>
        public DataTableRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
            var profileService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            _profile = profileService.GetDefaultProfile();

            WhitespaceReplaceString = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.EXPORT_SQL_WHITESPACE_REPLACE_STRING, "_");
        }

        private Profile _profile;

        /// <summary>
        /// Builds one CREATE TABLE with an identity Id column as primary key followed by one line
        /// per column; an empty list throws ArgumentNullException just like null. The table name is
        /// inserted as given, without escaping.
        /// </summary>
        public void CreateTable(string tableName, List<SqlColumn> columns)
        {
            if (columns == null || !(columns.Count > 0)) throw new ArgumentNullException(nameof(columns));

            try
            {
                //https://docs.microsoft.com/en-us/sql/t-sql/data-types/data-types-transact-sql?view=sql-server-ver16
                // https://database.guide/what-is-the-maximum-size-of-a-varchar2-in-oracle/#:~:text=The%20maximum%20size%20of%20a%20VARCHAR2%20column%20depends,another%20answer%20is%20that%20it%20depends%20on%20character%20set.

                string sql = "CREATE TABLE " + tableName + " (Id INT IDENTITY(1,1) NOT NULL,";
                sql += Environment.NewLine;
                for (int i = 0; i < columns.Count; i++)
                {
                    var column = columns[i];

                    // The name is made SQL-friendly and then bracketed, e.g. "Brutto Betrag" with
                    // "_" gives [Brutto_Betrag]; the type comes from DataTypeColumTypeMapper.
                    var name = SqlColumnNameHelper.EscapeColumnForSql(SqlColumnNameHelper.GetSqlFriendlyName(column.ColumnName, WhitespaceReplaceString, false));
                    var type = DataTypeColumTypeMapper.GetColumnType(column.DataType, column.Length, column.DecimalDigits);

                    sql += name + " " + type;
                    if (column.IsNullable)
                    {
                        sql += " NULL ";
                    }
                    else
                    {
                        sql += " NOT NULL ";
                    }
                    // Every column line may end in a comma because the CONSTRAINT clause always
                    // follows the last one.
                    sql += ",";
                    sql += Environment.NewLine;
                }
                // The key constraint is named PK_ plus the table name, e.g. PK_StandardExport_V5.
                sql += "CONSTRAINT PK_" + tableName + " PRIMARY KEY(Id));";

                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                _log.Info(sql);
                // The log line above records the final, adjusted statement before it runs.
                Database.CreateTable(sql, tableName, DBConnection.Connection);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Adds all given columns in one ALTER TABLE ... ADD; any column that already exists makes
        /// the whole statement fail, so the list is expected to hold only absent columns, such as
        /// the result of GetMissingColumns. The statement is run through Database.CreateTable.
        /// </summary>
        public void UpdateSqlTableColumns(string tableName, List<SqlColumn> columns)
        {
            if (columns == null || !(columns.Count > 0)) throw new ArgumentNullException(nameof(columns));

            try
            {
                string sql = "ALTER TABLE " + tableName + " ADD ";
                sql += Environment.NewLine;
                for (int i = 0; i < columns.Count; i++)
                {
                    var column = columns[i];

                    var name = SqlColumnNameHelper.EscapeColumnForSql(SqlColumnNameHelper.GetSqlFriendlyName(column.ColumnName, WhitespaceReplaceString, false));
                    var type = DataTypeColumTypeMapper.GetColumnType(column.DataType, column.Length, column.DecimalDigits);

                    sql += " " + name + " " + type;
                    if (column.IsNullable)
                    {
                        sql += " NULL ";
                    }
                    else
                    {
                        sql += " NOT NULL ";
                    }

                    // The comma goes between entries only, since nothing follows the last column
                    // here.
                    if (i < columns.Count - 1)
                        sql += ",";

                    sql += Environment.NewLine;
                }

                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                Database.CreateTable(sql, tableName, DBConnection.Connection);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// For each decimal column, optionally checks that existing values fit the target type,
        /// then rounds the values and alters the column inside one transaction. Each column gets
        /// its own transaction, so columns handled before a failing one stay changed.
        /// </summary>
        public void UpdateSqlTableDecimalPrecision(
            string tableName,
            List<SqlColumn> decimalColumnsToUpdate,
            bool precheckWithTryCast = true)
        {
            if (string.IsNullOrWhiteSpace(tableName)) throw new ArgumentNullException(nameof(tableName));
            // Null or empty lists return without work; columns whose DataType is not decimal are
            // skipped by the filter below.
            if (decimalColumnsToUpdate == null || decimalColumnsToUpdate.Count == 0) return;

            foreach (var f in decimalColumnsToUpdate.Where(c => c.DataType == typeof(decimal)))
            {
                var column = SqlColumnNameHelper.EscapeColumnForSql(
                    SqlColumnNameHelper.GetSqlFriendlyName(f.ColumnName, WhitespaceReplaceString, false));

                // Length becomes precision and DecimalDigits the scale, defaulting to 18 and 2:
                // Length 10 with DecimalDigits 4 gives DECIMAL(10,4), Length -1 with null gives
                // DECIMAL(18,2). A scale of 0 stays 0 here.
                int precision = f.Length > 0 ? f.Length : 18;
                int scale = f.DecimalDigits ?? 2;

                IDbTransaction? tx = null;
                try
                {
                    if (precheckWithTryCast)
                    {
                        // TRY_CAST yields NULL for a non-null value that does not fit, so the
                        // count is the number of rows the ALTER would break; e.g. 12345.67 counts
                        // against DECIMAL(5,2), which allows only three integer digits.
                        var precheckSql = $@"SELECT COUNT(1) FROM {tableName} WHERE {column} IS NOT NULL AND TRY_CAST({column} AS DECIMAL({precision},{scale})) IS NULL;";
                        var precheckAdjusted = Database.AdjustSqlCommandForOracle(precheckSql, DBConnection.Connection);

                        using var pre = Statics.GetCommand(precheckAdjusted, DBConnection);
                        var scalar = pre.ExecuteScalar();
                        // A null or DBNull result counts as no conflicts; any conflict throws
                        // before a transaction has been started, so nothing is changed.
                        var conflicts = scalar == null || scalar == DBNull.Value ? 0 : Convert.ToInt32(scalar);
                        if (conflicts > 0)
                        {
                            var msg = $"Altering {tableName}.{column} to DECIMAL({precision},{scale}) would overflow {conflicts} row(s). Aborting without changes.";
                            _log.Error(msg);
                            throw new InvalidOperationException(msg);
                        }
                    }

                    // --- TRANSAKTION START ---
                    tx = DBConnection.Connection.BeginTransaction();

                    // 1) Werte auf die Ziel-Skalierung runden
                    var updateSql = $@"UPDATE {tableName} SET {column} = ROUND({column}, {scale}) WHERE {column} IS NOT NULL;";
                    // Rounding runs in the same transaction as the ALTER, so either both take
                    // effect or neither does.
                    var updateAdjusted = Database.AdjustSqlCommandForOracle(updateSql, DBConnection.Connection);

                    using (var updCmd = Statics.GetCommand(updateAdjusted, DBConnection))
                    {
                        // The command must be bound to the open transaction; a command on that
                        // connection without it is rejected by the provider.
                        updCmd.Transaction = tx;
                        IDbCommandRetryHelper.ExecuteNonQueryWithRetry(updCmd);
                    }

                    // 2) ALTER in die Transaktion
                    var alterSql = $@"ALTER TABLE {tableName} ALTER COLUMN {column} DECIMAL({precision},{scale}) {(f.IsNullable ? "NULL" : "NOT NULL")};";
                    var alterAdjusted = Database.AdjustSqlCommandForOracle(alterSql, DBConnection.Connection);

                    using (var alterCmd = Statics.GetCommand(alterAdjusted, DBConnection))
                    {
                        alterCmd.Transaction = tx;
                        IDbCommandRetryHelper.ExecuteNonQueryWithRetry(alterCmd);
                    }

                    tx.Commit();
                    // --- TRANSAKTION ENDE ---
                }
                catch (Exception ex)
                {
                    // A failure during rollback is swallowed so that the original exception is the
                    // one logged and rethrown.
                    try { tx?.Rollback(); } catch { /* ignore */ }
                    _log.Error(ex);
                    throw;
                }
                finally
                {
                    // Disposal runs after commit or rollback, and also when the precheck threw
                    // before tx was set.
                    tx?.Dispose();
                }
            }
        }

        /// <summary>
        /// Reads the table's schema without rows and returns clones of the given columns whose
        /// names are not found, compared ignoring case. The clones let the caller change them
        /// without touching the input list.
        /// </summary>
        public List<SqlColumn> GetMissingColumns(string tableName, List<SqlColumn> sqlColumns)
        {
            try
            {
                var sql = "SELECT TOP 1 * FROM " + tableName + " WHERE (1=0);"; // nur Schema holen
                var dataSet = GetDataSet(sql);
                var dataColumns = dataSet.Tables[0].Columns;
                var dcList = dataColumns.Cast<DataColumn>().ToList();

                List<SqlColumn> missingColumns = new List<SqlColumn>();
                foreach (var sc in sqlColumns)
                {
                    // SqlColumn names are already SQL-friendly but not bracketed, which matches
                    // the plain names of the DataColumns in the result.
                    var found = dcList.FirstOrDefault(x => string.Equals(x.ColumnName, sc.ColumnName, StringComparison.InvariantCultureIgnoreCase));
                    if (found == null)
                    {
                        var sqlCloneColumn = sc.Clone();
                        missingColumns.Add(sqlCloneColumn);
                    }
                }

                return missingColumns;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Reads precision and scale of the dbo table's columns from INFORMATION_SCHEMA and returns
        /// clones of the given columns that carry DecimalDigits and whose stored precision or scale
        /// differs. Example: a stored DECIMAL(18,2) against a SqlColumn with Length 18 and
        /// DecimalDigits 4 is returned; one with Length -1 is always returned because no stored
        /// precision equals -1.
        /// </summary>
        public List<SqlColumn> GetDecimalColumnsForUpdate(string tableName, List<SqlColumn> sqlColumns)
        {
            // Only the table name is put into the string, with single quotes doubled so it stays
            // inside the literal.
            var sql = $@"
    SELECT COLUMN_NAME, NUMERIC_PRECISION, NUMERIC_SCALE
    FROM INFORMATION_SCHEMA.COLUMNS
    WHERE TABLE_SCHEMA = 'dbo' AND TABLE_NAME = '{tableName?.Replace("'", "''")}'";

            List<SqlColumn> lstDecimal4Update = new List<SqlColumn>();
            try
            {
                using (var ds = GetDataSet(sql))
                {
                    var dataRows = ds.Tables[0].GetDataRows();
                    // Only rows with a NUMERIC_PRECISION are looked at, which leaves out character
                    // and date columns.
                    foreach (var dr in dataRows.Where(x => x[1] != DBNull.Value))
                    {
                        var columnName = dr[0] as string;
                        // Unlike GetMissingColumns, names are matched case-sensitively here.
                        var sqlColumn = sqlColumns.FirstOrDefault(x => x.ColumnName == columnName && x.DecimalDigits.HasValue);
                        if (sqlColumn == null) continue;

                        // NUMERIC_PRECISION liefert byte/sbyte (kommt nicht als int), NUMERIC_SCALE liefert Int32.
                        byte newPrecision = (byte)dr[1];
                        // A scale that is DBNull or not an int becomes null; compared with a
                        // DecimalDigits that has a value it counts as a difference, so the column
                        // is returned.
                        int? newScale = dr[2] as int?;                    // robust

                        if (newPrecision == sqlColumn.Length && newScale == sqlColumn.DecimalDigits)
                        {
                            continue;
                        }

                        var sqlCloneColumn = sqlColumn.Clone();
                        lstDecimal4Update.Add(sqlCloneColumn);
                    }

                    return lstDecimal4Update;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Adjusts the statement, fills a new DataSet through a data adapter and hands it to the
        /// caller, who owns and disposes it.
        /// </summary>
        public DataSet GetDataSet(string commandText)
        {
            commandText = Database.AdjustSqlCommandForOracle(commandText, DBConnection.Connection);
            var adapter = Statics.GetDataAdapter(commandText, DBConnection.Connection);
            DataSet ds = new DataSet();
            adapter.Fill(ds);

            return ds;
        }

        /// <summary>
        /// Column descriptions are derived from the DataTable's columns with default length and
        /// digits, so strings become NVARCHAR(1000) and decimals DECIMAL(18,2).
        /// </summary>
        public void CreateTable(DataTable dataTable)
        {
            if (dataTable == null) throw new ArgumentNullException(nameof(dataTable));

            var sqlColumns = CreateSqlColumns(dataTable);
            CreateTable(dataTable.TableName, sqlColumns);
        }

        private List<SqlColumn> CreateSqlColumns(DataTable dataTable)
        {
            List<SqlColumn> lstColumns = new List<SqlColumn>();
            foreach (DataColumn dc in dataTable.Columns)
            {
                // Passing the whitespace string lets the SqlColumn convert the name the same way
                // the rest of this class does.
                SqlColumn sc = new SqlColumn(dc.ColumnName, dc.DataType, WhitespaceReplaceString);
                lstColumns.Add(sc);
            }

            return lstColumns;
        }

        /// <summary>
        /// Blank names throw before the database is asked; lookup errors are logged and rethrown.
        /// </summary>
        public bool SqlTableExists(string tableName)
        {
            if (string.IsNullOrWhiteSpace(tableName)) throw new ArgumentNullException(nameof(tableName));

            try
            {
                bool exists = Database.TableExists(tableName, DBConnection.Connection);
                return exists;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Inserts one row with a single parameterised INSERT listing every column of the DataTable
        /// in its column order; column names are bracketed and the matching parameters use the
        /// parameter form of the same name.
        /// </summary>
        public void InsertRowValue(DataTable dataTable, DataRow dataRow)
        {
            if (dataTable == null) throw new ArgumentNullException(nameof(dataTable));
            if (dataTable.Columns == null || !(dataTable.Columns.Count > 0)) throw new ArgumentNullException("Columns");

            try
            {
                var sql = "INSERT INTO " + dataTable.TableName + " (";
                for (int i = 0; i < dataTable.Columns.Count; i++)
                {
                    var columnName = dataTable.Columns[i].ColumnName;
                    sql += SqlColumnNameHelper.EscapeColumnForSql(SqlColumnNameHelper.GetSqlFriendlyName(columnName, WhitespaceReplaceString, false));

                    if (i < dataTable.Columns.Count - 1)
                        sql += ",";

                    sql += Environment.NewLine;
                }

                sql += ") VALUES (";

                for (int i = 0; i < dataTable.Columns.Count; i++)
                {
                    var columnName = dataTable.Columns[i].ColumnName;
                    // Parameter names drop more characters and get the prefix val, e.g. column
                    // "Betrag (€)" with "_" becomes [Betrag_(Amount)] and parameter
                    // @valBetrag_Amount.
                    sql += "@" + SqlColumnNameHelper.GetSqlFriendlyName(columnName, WhitespaceReplaceString, true);

                    if (i < dataTable.Columns.Count - 1)
                        sql += ",";

                    sql += Environment.NewLine;
                }

                sql += ");";

                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sql, DBConnection))
                {
                    try
                    {
                        for (int i = 0; i < dataTable.Columns.Count; i++)
                        {
                            var column = dataTable.Columns[i];
                            var columnName = column.ColumnName;

                            // Values are read by column name; a DateTime outside the range
                            // accepted by IsDateTimeInValidRange is replaced by null with a
                            // warning, while strings and other values are passed on as read.
                            var value = dataRow[columnName];
                            if (value != null)
                            {
                                if (value is string)
                                {
                                    //SQL DBNull is needed
                                }
                                else
                                if (value is DateTime)
                                {
                                    var dt = value as DateTime?;
                                    if (dt != null)
                                    {
                                        if (!dt.Value.IsDateTimeInValidRange())
                                        {
                                            _log.WarnFormat("Datum wurde für den Export gelöscht!");
                                            value = null; // because SQL DBNull is needed
                                        }
                                    }
                                }
                            }

                            var parameterName = SqlColumnNameHelper.GetSqlFriendlyName(columnName, WhitespaceReplaceString, true);
                            // Parameters are added in the same order and under the same names as
                            // in the VALUES list built above.
                            var dbParameter = Database.GetDbParameter(parameterName, value, DBConnection.Connection);
                            cmd.Parameters.Add(dbParameter);
                        }

                        IDbCommandRetryHelper.ExecuteNonQueryWithRetry(cmd);

                        // The extra output of the last query, parameter lengths and filled-in
                        // command text happens only on a developer machine with a debugger
                        // attached.
                        if (DebugTools.IsDeveloperPC() && Debugger.IsAttached)
                        {
                            var lastSqlQuery = Statics.LastSqlQuery;
                            DebugCTTools.WriteLine4Debug(lastSqlQuery);

                            var parameterLength = cmd.GetParameterLength();
                            DebugCTTools.WriteLine4Debug(parameterLength);

                            var sqlCommandText = cmd.GetCommandTextFilledWithParameters();
                            DebugCTTools.WriteLine4Debug(sqlCommandText);
                        }
                    }
                    catch (System.Data.SqlClient.SqlException ex)
                    {
                        // Details are logged, followed by a one-second pause, when the error
                        // number is -1, when the lowercased message mentions truncated,
                        // abgeschnitten or bin, or when it contains the table name; every
                        // SqlException is rethrown and logged again by the outer catch.
                        string exMessageLower = ex.Message.ToLower();
                        //If something with truncated is wrong, then it is because of a selected table
                        if (!(ex.Number != -1 && !exMessageLower.Contains("truncated") && !exMessageLower.Contains("abgeschnitten") && !exMessageLower.Contains("bin")) ||
                            exMessageLower.Contains(dataTable.TableName))
                        {
                            ex.LogSqlExDetails(cmd, _log);
                            Thread.Sleep(1000);
                        }

                        throw;
                    }
                }

            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// The table name from the DataTable goes into DROP TABLE unchanged.
        /// </summary>
        public void DropTable(DataTable dataTable)
        {
            if (dataTable == null) throw new ArgumentNullException(nameof(dataTable));

            try
            {
                var sql = "DROP TABLE " + dataTable.TableName + ";";
                ExecuteNonQueryWithRetry(sql);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the affected row count reported by the retry helper.
        /// </summary>
        public int ExecuteNonQueryWithRetry(string commandText)
        {
            commandText = Database.AdjustSqlCommandForOracle(commandText, DBConnection.Connection);
            using (var cmd = Statics.GetCommand(commandText, DBConnection))
            {
                return IDbCommandRetryHelper.ExecuteNonQueryWithRetry(cmd);
            }
        }

        /// <summary>
        /// Each row is a separate INSERT without a surrounding transaction, so a failing row stops
        /// the loop and the rows before it stay in the table.
        /// </summary>
        public void WriteToSqlTable(DataTable dataTable)
        {
            foreach (DataRow dr in dataTable.Rows)
            {
                InsertRowValue(dataTable, dr);
            }
        }

        public int DeleteByColumnValue(string tableName, string columnName, object columnValue, string operatorSign = "=")
        {
            string sql = "DELETE FROM " + tableName + " WHERE " + columnName + " " + operatorSign + " @deleteParam";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            using (var command = Statics.GetCommand(sql, DBConnection))
            {
                var dbParameter = Database.GetDbParameter("deleteParam", columnValue, DBConnection.Connection);
                command.Parameters.Add(dbParameter);
                return IDbCommandRetryHelper.ExecuteNonQueryWithRetry(command);
            }
        }

        /// <summary>
        /// Static, so index names recorded by one instance stop every later instance in the process
        /// from trying again.
        /// </summary>
        private static readonly HashSet<string> _createdDocumentIdIndex = new HashSet<string>();

        /// <summary>
        /// Creates the nonclustered index IX_&lt;table&gt;_&lt;column&gt; on dbo.&lt;table&gt;
        /// unless sys.indexes already has it, e.g. table Export and column DocumentId give
        /// IX_Export_DocumentId. The name is recorded only after the statement succeeds.
        /// </summary>
        public void CheckForIndexCreation(string tableName, string columnForIndex)
        {
            try
            {
                string indexName = "IX_" + tableName + "_" + columnForIndex;
                if (_createdDocumentIdIndex.Contains(indexName))
                {
                    return;
                }

                var sb = new StringBuilder();
                sb.AppendLine("IF NOT EXISTS(SELECT * FROM sys.indexes WHERE name= '" + indexName.Replace("'", "''") + "' AND object_id = OBJECT_ID('dbo." + tableName?.Replace("'", "''") + "'))");
                sb.AppendLine("BEGIN");
                sb.AppendLine("CREATE NONCLUSTERED INDEX " + indexName + " ON dbo." + tableName + " (" + columnForIndex + ")");
                sb.AppendLine("END");
                string sql = sb.ToString();

                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (var command = Statics.GetCommand(sql, DBConnection))
                {
                    _log.Info(sql);
                    IDbCommandRetryHelper.ExecuteNonQueryWithRetry(command);
                }

                _log.Info("Created Index: " + indexName);
                _createdDocumentIdIndex.Add(indexName);
            }
            catch (System.Data.SqlClient.SqlException sqex)
            {
                // Error number 1911 is logged as information and returns without recording the
                // name, so a later call tries again; other SqlExceptions are logged as errors and
                // not rethrown, while other exception types propagate.
                if (sqex.Number == 1911)
                {
                    _log.Info(string.Format("SQL-Error-Number: {0} {1}", sqex.Number, sqex.Message));
                    return;
                }

                _log.Error(sqex);
            }
        }
    }
}

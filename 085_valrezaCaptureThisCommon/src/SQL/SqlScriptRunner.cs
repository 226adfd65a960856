/*
 * Runs SQL script text against a connection by cutting it into batches and executing each through
 * SqlCommandExecuter, summing the affected rows. CommandSplitter divides the text into command
 * rows. The runner walks each row's lines, drops comments and closes a batch at GO or at an END
 * that balances earlier BEGINs. The public overloads stack on top of each other: error swallowing,
 * a zero-row warning, empty-script handling and an optional transaction. The transaction is held
 * in a field so every batch joins it while it is open.
 */
using System;
using System.Text;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Tools;
using System.Data;
using System.Data.SqlClient;

namespace valreza.CaptureThis.Common.SQL
{
    /// <summary>
    /// The runner fills only Progress; the Message it passes is always empty.
    /// </summary>
    public class ReportProgressEventArgs : EventArgs
    {
        private string message;
        private int progress;

        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        public int Progress
        {
            get { return progress; }
            set { progress = value; }
        }

        public ReportProgressEventArgs(string message, int progress)
        {
            this.message = message;
            this.progress = progress;
        }
    }

    /// <summary>
    /// One piece of script from CommandSplitter with the line number given to it, quoted in error
    /// messages.
    /// </summary>
    public class SqlCommandRow
    {
        private readonly int _lineNumber;
        private readonly string _sqlCommand;

        public SqlCommandRow(int lineNumber, string sqlCommand)
        {
            _lineNumber = lineNumber;
            _sqlCommand = sqlCommand;
        }

        public int LineNumber { get { return _lineNumber; } }
        public string SqlCommand { get { return _sqlCommand; } }

        public override string ToString()
        {
            return string.Format("Line: {0}: {1}", LineNumber, SqlCommand);
        }
    }

    public class SqlScriptRunner: ISqlScriptRunner
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SqlScriptRunner));
        private readonly IDbConnection _dbConnection;
        /// <summary>
        /// Non-null only while a transactional RunScriptFile runs; every batch executed meanwhile
        /// joins it.
        /// </summary>
        private IDbTransaction _transaction;

        [field: NonSerialized]
        public event ReportProgressEventHandler ReportProgress;
        private void OnReportProgress(int progress)
        {
            if (ReportProgress != null)
            {
                ReportProgress(this, new ReportProgressEventArgs("", progress));
            }
        }

        /// <summary>
        /// Opens the wrapped connection if needed and keeps its inner IDbConnection; the runner
        /// never closes it.
        /// </summary>
        public SqlScriptRunner(valreza.Data.IDBConnection dbConnection)
        {
            if (dbConnection == null) throw new ArgumentNullException(nameof(dbConnection));
            if (!dbConnection.IsOpen) dbConnection.OpenConnection();
            _dbConnection = dbConnection.Connection;
        }

        /// <summary>
        /// Takes the connection as given without opening it.
        /// </summary>
        public SqlScriptRunner(IDbConnection dbConnection)
        {
            if (dbConnection == null) throw new ArgumentNullException(nameof(dbConnection));
            _dbConnection = dbConnection;
        }

        /// <summary>
        /// Any exception is logged and turned into -1, which callers can tell apart from 0 rows.
        /// </summary>
        public int TryRunScriptFile(string fileContent, bool warnIfNoRowsAffected = false, bool runBatchInOneStatement = false)
        {
            try
            {
                return RunScriptFile(fileContent, warnIfNoRowsAffected, runBatchInOneStatement);
            }
            catch (Exception e)
            {
                _log.Error(e);
                return -1;
            }
        }
        /// <summary>
        /// Execute an sql Script
        /// </summary>
        /// <param name="fileContent"></param>
        /// <param name="warnIfNoRowsAffected"></param>
        /// <returns>Rows affected</returns>
        public int RunScriptFile(string fileContent, bool warnIfNoRowsAffected = false, bool runBatchInOneStatement = false)
        {
            // Passing null as the second argument selects the (string, string, bool) overload, so
            // this path has no empty-script check and no transaction.
            int rowsAffected = RunScriptFile(fileContent, null, runBatchInOneStatement);

            // Warns on zero or fewer rows, with the whole script text in the message.
            if ((rowsAffected <= 0 ) & warnIfNoRowsAffected )
            {
                var text = $"No Rows are affected for {fileContent}";

                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(text);
                _log.Warn(text);
            }


            return rowsAffected;
        }

        /// <summary>
        /// Runs a script that may be missing (empty): then it throws only with throwIfScriptFileNotFound. Its statements
        /// run in one transaction only with runInTransaction.
        /// </summary>
        public int RunScriptFile(string fileContent, bool throwIfScriptFileNotFound, bool runInTransaction, string description = null)
        {
            if (string.IsNullOrWhiteSpace(fileContent))
            {
                if (throwIfScriptFileNotFound) throw new ArgumentException("SQL script not found", nameof(fileContent));
                _log.Warn("SQL script not found: " + description);
                return 0;
            }
            // Without a transaction each batch stands alone, so batches run before a failing one
            // are not undone here.
            if (!runInTransaction) return RunScriptFile(fileContent, description);

            // If the script throws, Commit is skipped, and disposing the uncommitted transaction
            // rolls it back.
            using (_transaction = _dbConnection.BeginTransaction())
            {
                try
                {
                    var rowsAffected = RunScriptFile(fileContent, description);
                    _transaction.Commit();
                    return rowsAffected;
                }
                finally
                {
                    // Cleared so later calls do not hand the disposed transaction to new commands.
                    _transaction = null;
                }
            }
        }

        /// <summary>
        /// Führt ein SQL-Skript aus und gibt die Anzahl der betroffenen Zeilen zurück
        /// 
        /// </summary>
        /// <param name="fileContent">Gesamter Skript-Inhalt</param>
        /// <param name="description"></param>
        /// <returns></returns>
        public int RunScriptFile(string fileContent, string description, bool runScriptInOneStatement = false)
        {
            var rowsAffected = 0;
            var commandSplitter = new CommandSplitter();
            var commandRowBatches = commandSplitter.Execute(fileContent);
            // idx counts command rows for progress; the BEGIN and comment counters live outside
            // the loop and carry over from one command row to the next.
            int idx = 0;
            int beginGoCount = 0;
            int commentStartCounter = 0;
            foreach (var sqlCommandRow in commandRowBatches)
            {
                if (_log.IsInfoEnabled) _log.InfoFormatOrConsole(sqlCommandRow.SqlCommand);
                StringBuilder commandBatch = new StringBuilder();//Mehrere Skript-Blöcke eines Statements 
                // -> siehe GO-Anweisung
                try
                {
                    string[] rows = null;

                    // In one-statement mode the whole command row counts as one line, so the
                    // comment, BEGIN/END and GO tests apply to its full text, and it usually runs
                    // as one batch at the end.
                    if (runScriptInOneStatement)
                    {
                        rows = new string[] {sqlCommandRow.SqlCommand};
                    }
                    else
                    {
                        // Splitting on \n and \r alike, with empty entries removed, drops blank
                        // lines and handles CRLF without empty rows.
                        rows = sqlCommandRow.SqlCommand.Split(new[] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);
                    }

                    idx++;
                    foreach (string rawRow in rows)
                    {
                        OnReportProgress(MathExtensions.GetPercent(commandRowBatches.Count, idx));

                        // The normalized copy is upper-cased, trimmed and stripped of semicolons
                        // at both ends, and serves only the tests; rawRow is what gets executed,
                        // so "go;" counts as GO.
                        var row = rawRow.ToUpperInvariant().Trim().ToUpper().Trim(';');
                        if (row.StartsWith(CommandSplitter.COMMENT_PREFIX))
                        {
                            continue;
                        }
                        // A line opening a block comment raises the depth, and lowers it again if
                        // it also closes on that line, so a one-line block comment leaves the
                        // depth unchanged.
                        if (row.StartsWith(CommandSplitter.COMMENT_START))
                        {
                            commentStartCounter++;
                            if (row.EndsWith(CommandSplitter.COMMENT_END))
                            {
                                //"/* comment.*/";
                                commentStartCounter--;
                            }
                            //wir sind im comment
                            continue;
                        }
                        if (commentStartCounter > 0 && row.EndsWith(CommandSplitter.COMMENT_END))
                        {
                            commentStartCounter--;
                            continue;
                        }


                        if (commentStartCounter != 0)
                        {
                            //wir ignorieren comments
                            continue;
                        }

                        // BEGIN and END count only when alone on the line, so "BEGIN TRAN" does
                        // not change the depth.
                        if (row=="BEGIN") beginGoCount++;
                        if (row=="END" ) beginGoCount--;

                        // An END that brings the depth back to 0 closes a batch like GO. For IF
                        // 1=1, BEGIN, SELECT 1, END the depth goes to 1, then 0, and the four
                        // lines run as one batch. GO itself is not sent, but the closing END is.
                        if ((row == "GO") || ((row == "END") && (beginGoCount == 0)))
                        {
                            if (row == "END") commandBatch.AppendLine(rawRow);
                            //Ausführen des Statements
                            if (commandBatch.Length > 0)
                            {
                                var partRowsAffected = ExecuteCommand(commandBatch.ToString());
                                rowsAffected = rowsAffected + partRowsAffected;
                            }
                            // Cleared even when empty, so two GO lines in a row send nothing.
                            commandBatch.Clear();
                        }
                        else
                        {
                            commandBatch.AppendLine(rawRow);
                        }
                    }

                    // Text after the last GO or balancing END runs too; a batch never spans two
                    // command rows, since commandBatch is rebuilt for each row.
                    if (commandBatch.Length > 0)
                    {
                        //letztes command wird auch ausgeführt:
                        var partRowsAffected = ExecuteCommand(commandBatch.ToString());
                        rowsAffected = rowsAffected + partRowsAffected;
                    }
                }
                catch (SqlException ex)
                {
                    // Only SqlException is wrapped, with the batch text, each server error, the
                    // command row's line, the error's line within the batch and the description;
                    // other exceptions pass through unchanged.
                    var sbErr = new StringBuilder();
                    sbErr.Append("Fehler im SQL-Code: ");
                    sbErr.Append(commandBatch.ToString());
                    foreach (var oError in ex.Errors)
                    {
                        sbErr.Append(oError.ToString());
                    }
                    sbErr.AppendFormat("LINE: {0} IDX: {1}", sqlCommandRow.LineNumber, ex.LineNumber);
                    sbErr.AppendLine();
                    if (!string.IsNullOrWhiteSpace(description))
                    {
                        sbErr.AppendLine("Beschreibung:");
                        sbErr.AppendLine(description);
                    }

                    throw new InvalidOperationException(sbErr.ToString(), ex.InnerException);
                }
            }
            return rowsAffected;
        }

        private int ExecuteCommand(string sqlBatch)
        {
            // A new executer per batch picks up the current transaction, which is null outside a
            // transactional run.
            SqlCommandExecuter executer = new SqlCommandExecuter(_dbConnection) { Transaction = _transaction };
            var rows = executer.ExecuteCommand(sqlBatch);

            return rows;
        }
    }
}

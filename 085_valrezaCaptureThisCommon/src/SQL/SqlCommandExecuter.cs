/*
 * Runs one SQL batch on a given connection, inside the transaction the caller has set, if any. It
 * writes the batch text and the affected-row count with elapsed time to the debug log and, in
 * interactive sessions, to the console. The static Execute gets a connection from the
 * IoC-registered factory, opens it, runs one batch without a transaction and then disposes the
 * connection.
 */
using System;
using System.Data;
using System.Diagnostics;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Data;
using Ninject;

namespace valreza.CaptureThis.Common.SQL
{
    public class SqlCommandExecuter
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SqlCommandExecuter));

        private IDbConnection _dbConnection;

        /// <summary>The transaction the commands run in; none when null.</summary>
        public IDbTransaction Transaction { get; set; }

        public SqlCommandExecuter(IDbConnection dbConnection)
        {
            _dbConnection = dbConnection ?? throw new ArgumentNullException(nameof(dbConnection));
        }

        public int ExecuteCommand(string sqlBatch)
        {
            // Trailing line breaks are removed first so that a batch ending in "GO\r\n" still ends
            // in "GO"; a null batch throws here.
            sqlBatch = sqlBatch.TrimEnd('\r', '\n');
            if (sqlBatch.EndsWith("GO"))
            {
                // Only the two trailing letters are dropped, so "UPDATE t SET a=1\r\nGO" becomes
                // "UPDATE t SET a=1\r\n". The check is case-sensitive, so a trailing "go" stays.
                sqlBatch = sqlBatch.Substring(0, sqlBatch.Length - 2);
            }

            var cmd = _dbConnection.CreateCommand();
            cmd.CommandText = sqlBatch;
            // A null Transaction leaves the command outside any transaction; a transaction that is
            // set must belong to this same connection.
            cmd.Transaction = Transaction;
            cmd.CommandTimeout = 0; //unbegrenzt
                     

            var watch = new Stopwatch();
            watch.Start();

            if (_log.IsDebugEnabled)
            {
                _log.DebugFormat(sqlBatch);
            }
            if (Environment.UserInteractive)
            {
                Console.WriteLine(sqlBatch);
            }

            var rows = cmd.ExecuteNonQueryWithRetry();
            watch.Stop();
            if (Environment.UserInteractive)
            {
                Console.WriteLine("{0} rows affected in {1}ms",rows, watch.ElapsedMilliseconds);
            }


            if (_log.IsDebugEnabled)
            {
                _log.DebugFormat("{0} rows affected in {1}ms", rows, watch.ElapsedMilliseconds);
            }
            return rows;
        }

        public static int Execute(string sqlCommand)
        {
            int rows;
            // The factory comes from the global kernel, so IDBConnectionFactory must be bound
            // before this is called.
            var dbConnectionFactory = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();
            using (var dbConnection = dbConnectionFactory.Create())
            {
                dbConnection.Open();
                var comaandExecuter = new SqlCommandExecuter(dbConnection.Connection);

                rows = comaandExecuter.ExecuteCommand(sqlCommand);
            }

            return rows;
        }
    }
}

/*
 * Provides extension and helper methods that turn a SQL string and an open ADO.NET connection into
 * the matching provider's command, parameter or data adapter, and that read table and column names
 * from the connection's schema. The concrete connection type picks the provider: SqlClient,
 * OracleClient, Odbc and SqlServerCe are tested in turn, and other connections go to
 * VistaDBFactory for commands and parameters. Each created command or adapter first stores its SQL
 * in LastSqlQuery, whose setter can write it to the logger, the debugger output or the
 * LastSqlQueryLogger queue. The static flags WriteLog and EnableLastSqlQueryLoggerQueue are shared
 * by all callers and govern that output.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using valreza.AF.Common.Logging;
using brivaria.VistaDB;

namespace valreza.Data
{
    public static class Statics
    {
        public static string LastSqlQuery
        {
            get { return _lastSqlQuery; }
            set
            {
                // Only a changed value is recorded, so running the same SQL twice in a row logs it
                // once; running A, B, A logs it three times.
                if (_lastSqlQuery != value)
                {
                    _lastSqlQuery = value;
                    // The else belongs to the inner if, so Debug.Write runs only when WriteLog is
                    // on, info logging is off and a debugger is attached.
                    if (WriteLog)
                        if (_log.IsInfoEnabled) _log.Info(value);
                        else if (Debugger.IsAttached)
                            System.Diagnostics.Debug.Write(value);

                    // Queueing is independent of WriteLog but needs both the flag and an attached
                    // debugger.
                    if (EnableLastSqlQueryLoggerQueue && Debugger.IsAttached)
                        LastSqlQueryLogger.Instance.Add(value);
                        
                }
            }
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(Statics));
        /// <summary>
        /// Applied to every command that GetCommand(string, IDbConnection) returns.
        /// </summary>
        private static int DefaultCommandTimeout = 30;
        
        private static bool _writeLog = false;
        public static bool WriteLog
        {
            get { return _writeLog; }
            set { _writeLog = value; }
        }
        private static string _lastSqlQuery = string.Empty;


        /// <summary>
        /// Public mutable field, read on every LastSqlQuery change.
        /// </summary>
        public static bool EnableLastSqlQueryLoggerQueue = false;

        /// <summary>
        /// Erzeugt ein entsprechendes Parameter-Objekt für die Connection dieses Objektes.
        /// </summary>
        /// <param name="conn"></param>
        /// <returns></returns>
        /// <summary>
        /// The table names of the connection's database (the connection must be open).
        /// </summary>
        public static List<string> GetTableNames(this IDBConnection connection)
        {
            // Reads the "Tables" schema collection from the wrapped connection and takes each
            // row's TABLE_NAME; the cast throws if that connection is not a DbConnection.
            return ((DbConnection)connection.Connection).GetSchema("Tables").Rows.Cast<DataRow>().Select(r => (string)r["TABLE_NAME"]).ToList();
        }

        /// <summary>
        /// The column names of the table (the connection must be open).
        /// </summary>
        public static List<string> GetColumnNames(this IDbConnection connection, string tableName)
        {
            // Only the third restriction, the table name, is set; the null entries impose no
            // filter on the other restrictions.
            return ((DbConnection)connection).GetSchema("Columns", new[] { null, null, tableName, null }).Rows.Cast<DataRow>().Select(r => (string)r["COLUMN_NAME"]).ToList();
        }

        public static DbParameter GetParameter(this IDbConnection conn)
        {
            // Checked before the type tests, so a null connection never reaches VistaDBFactory.
            if (conn == null)
            {
                throw new ArgumentNullException("conn");
            }

            // Type tests run in this order, and the first match decides the parameter class.
            if (conn is System.Data.SqlClient.SqlConnection)
            {
                return new System.Data.SqlClient.SqlParameter();
            }
            else if (conn is System.Data.OracleClient.OracleConnection)
            {
                return new System.Data.OracleClient.OracleParameter();
            }
            else if (conn is System.Data.Odbc.OdbcConnection)
            {
                return new System.Data.Odbc.OdbcParameter();
            }
            else if (conn is System.Data.SqlServerCe.SqlCeConnection)
            {
                return new System.Data.SqlServerCe.SqlCeParameter();
            }
            else
            {
                // Any other connection type is handed to VistaDBFactory, and its parameter is used
                // when it is not null.
                DbParameter parameter = VistaDBFactory.GetParameter(conn);

                if (parameter != null)
                    return parameter;

                return new System.Data.OracleClient.OracleParameter();
            }
        }

        /// <summary>
        /// Erzeugt ein entsprechendes DbCommandt-Objekt
        /// </summary>
        /// <param name="sqlQuery"></param>
        /// <param name="conn"></param>
        /// <returns></returns>
        public static DbCommand GetCommand(string sqlQuery, IDbConnection conn)
        {
            if(conn == null)
            {
                throw new ArgumentNullException("conn");
            }

            // Recorded before the provider is chosen, so the query is logged even if command
            // creation later fails.
            LastSqlQuery = sqlQuery;

            DbCommand command;

            if (conn is System.Data.SqlClient.SqlConnection)
            {
                command = new System.Data.SqlClient.SqlCommand(sqlQuery, (System.Data.SqlClient.SqlConnection)conn);
            }
            else if(conn is System.Data.OracleClient.OracleConnection)
            {
                command = new System.Data.OracleClient.OracleCommand(sqlQuery, (System.Data.OracleClient.OracleConnection)conn);
            }
            else if(conn is System.Data.Odbc.OdbcConnection)
            {
                command = new System.Data.Odbc.OdbcCommand(sqlQuery, (System.Data.Odbc.OdbcConnection)conn);
            }
            else if (conn is System.Data.SqlServerCe.SqlCeConnection)
            {
                command = new System.Data.SqlServerCe.SqlCeCommand(sqlQuery, (System.Data.SqlServerCe.SqlCeConnection)conn);
            }
            else
            {
                command = VistaDBFactory.GetCommand(sqlQuery, conn);
            }

            // Every non-null command gets the same timeout, overwriting whatever default the
            // provider set.
            if (command != null)
            {
                // Default: 30 seconds
                command.CommandTimeout = DefaultCommandTimeout;
                return command;
            }

            return new System.Data.OracleClient.OracleCommand(sqlQuery, (System.Data.OracleClient.OracleConnection)conn);
        }

        /// <summary>Database.GetOracleOutputParameter for this connection.</summary>
        public static DbParameter GetOracleOutputParameter(this IDbConnection connection)
        {
            return Database.GetOracleOutputParameter(connection);
        }

        /// <summary>Database.AdjustSqlCommandForOracle for this SQL.</summary>
        public static string AdjustSqlCommandForOracle(this string sql, IDbConnection connection)
        {
            return Database.AdjustSqlCommandForOracle(sql, connection);
        }

        /// <summary>
        /// Erzeugt ein entsprechendes DbCommandt-Objekt
        /// </summary>
        /// <param name="sqlQuery"></param>
        /// <param name="conn"></param>
        /// <returns></returns>
        public static IDbCommand GetCommand(this string sqlQuery, IDBConnection conn)
        {
            // Delegates to the static overload with the wrapped connection, so logging and the
            // timeout apply here as well.
            IDbCommand command = Statics.GetCommand(sqlQuery, conn.Connection);

            // Attaching the open transaction matters because providers such as SqlClient refuse to
            // execute a command without it while the connection has a pending transaction.
            if(conn.DBTransaction != null)
            {
                command.Transaction = conn.DBTransaction;
            }

            return command;
        }

        /// <summary>
        /// Erzeugt ein entsprechendes DataAdapter-Objekt
        /// </summary>
        /// <param name="sqlQuery"></param>
        /// <param name="conn"></param>
        /// <returns></returns>
        public static IDbDataAdapter GetDataAdapter(string sqlQuery, IDbConnection conn)
        {
            // Stored before the null check, so a call with a null connection still updates
            // LastSqlQuery before throwing.
            LastSqlQuery = sqlQuery;

            if (conn == null)
            {
                throw new ArgumentNullException("conn");
            }

            // Unlike GetCommand and GetParameter, adapters are only built for these four provider
            // types.
            if(conn is System.Data.SqlClient.SqlConnection)
            {
                return new System.Data.SqlClient.SqlDataAdapter(sqlQuery, (System.Data.SqlClient.SqlConnection)conn);
            }
            else if(conn is System.Data.OracleClient.OracleConnection)
            {
                return new System.Data.OracleClient.OracleDataAdapter(sqlQuery, (System.Data.OracleClient.OracleConnection)conn);
            }
            else if(conn is System.Data.Odbc.OdbcConnection)
            {
                return new System.Data.Odbc.OdbcDataAdapter(sqlQuery, (System.Data.Odbc.OdbcConnection)conn);
            }
            else if (conn is System.Data.SqlServerCe.SqlCeConnection)
            {
                return new System.Data.SqlServerCe.SqlCeDataAdapter(sqlQuery, (System.Data.SqlServerCe.SqlCeConnection)conn);
            }
            else
            {
                // Any other connection type, VistaDB included, throws with the connection's type
                // name as the message.
                throw new NotSupportedException(conn.GetType().ToString());
            }

            
        }
    }

}

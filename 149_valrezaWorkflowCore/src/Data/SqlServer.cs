/*
 * Runs commands against SQL Server using a connection string checked by Initialize. Scalar and
 * non-query calls open and close their own connection, while the transactional ExecuteCommand uses
 * the caller's connection. One data reader at a time is held in _reader: OpenReader starts it,
 * ReadNext advances it, the GetFieldValue methods read the current row, and CloseReader ends it
 * together with its connection.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using valreza.Workflow.Core.Supervisor;

namespace valreza.Workflow.Core.Data
{
    /// <summary>
    /// SQL Server access over System.Data.SqlClient. Each command runs on its own connection; the
    /// reader keeps its connection open until CloseReader.
    /// </summary>
    public class SqlServer : ISqlServer, IDataBaseSource
    {
        private string _connStr;
        private SqlDataReader _reader;

        public string ComponentName => "SqlServer";

        /// <summary>
        /// Empty until Initialize has stored a connection string.
        /// </summary>
        public string DataSource => new SqlConnectionStringBuilder(_connStr ?? "").DataSource;

        public string ConnectString => _connStr;

        /// <summary>
        /// Returns false for a connection string that SqlClient cannot parse; no connection is made.
        /// </summary>
        public bool Initialize(string connStr)
        {
            try
            {
                // Only parses the string; a well-formed string naming an unreachable server still
                // returns true.
                new SqlConnectionStringBuilder(connStr);
            }
            catch (ArgumentException)
            {
                return false;
            }
            _connStr = connStr;
            return true;
        }

        public bool CheckConnection()
        {
            using (var conn = new SqlConnection(_connStr))
                return CheckConnection(conn, new SqlCommand("SELECT 1"));
        }

        /// <summary>
        /// The connection is closed in finally on both paths. Only a DbException is turned into
        /// false; other exceptions still propagate.
        /// </summary>
        public bool CheckConnection(DbConnection conn, DbCommand cmd)
        {
            try
            {
                conn.Open();
                cmd.Connection = conn;
                cmd.ExecuteScalar();
                return true;
            }
            catch (DbException)
            {
                return false;
            }
            finally
            {
                conn.Close();
            }
        }

        public void OpenReader(DbCommand command)
        {
            // Closing an earlier reader first also closes its connection, so at most one reader
            // connection is open.
            CloseReader();
            var conn = OpenConnection();
            try
            {
                command.Connection = conn;
                // CloseConnection ties the connection to the reader, so CloseReader alone releases
                // it; if ExecuteReader throws, the catch closes the connection instead.
                _reader = (SqlDataReader)command.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                conn.Close();
                throw;
            }
        }

        public void CloseReader()
        {
            _reader?.Close();
            _reader = null;
        }

        /// <summary>
        /// False when no reader is open, so callers can loop on it without checking first.
        /// </summary>
        public bool ReadNext() => _reader != null && _reader.Read();

        public DbConnection OpenConnection()
        {
            var conn = new SqlConnection(_connStr);
            conn.Open();
            return conn;
        }

        public void CloseConnection(DbConnection connection) => connection?.Close();

        public DbTransaction BeginTransaction(DbConnection conn) => conn.BeginTransaction();

        public void CommitTransaction(DbTransaction transaction) => transaction.Commit();

        public void RollbackTransaction(DbTransaction transaction) => transaction.Rollback();

        /// <summary>
        /// A database NULL comes back as null.
        /// </summary>
        public object ExecuteScalarCommand(DbCommand command)
        {
            using (var conn = OpenConnection())
            {
                command.Connection = conn;
                var result = command.ExecuteScalar();
                // ExecuteScalar also returns null when the query yields no rows, so a null result
                // covers both cases.
                return result is DBNull ? null : result;
            }
        }

        /// <summary>
        /// The caller owns the connection and the transaction; neither is opened, committed or
        /// closed here.
        /// </summary>
        public int ExecuteCommand(DbCommand command, DbConnection connection, DbTransaction transaction)
        {
            command.Connection = connection;
            command.Transaction = transaction;
            return command.ExecuteNonQuery();
        }

        public int ExecuteCommand(DbCommand command)
        {
            using (var conn = OpenConnection())
            {
                command.Connection = conn;
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Valid only after ReadNext has returned true; with no open reader, _reader is null.
        /// </summary>
        public object GetFieldValue(int numColumn) => _reader[numColumn];

        public object GetFieldValue(string strColumnName) => _reader[strColumnName];

        public string GetFieldValueAsString(int numColumn) => Convert.ToString(_reader[numColumn]);

        public string GetFieldValueAsString(string strColumnName) => Convert.ToString(_reader[strColumnName]);

        /// <summary>
        /// Reads the first row of the command into fieldarray; it stays as it was when there is none.
        /// </summary>
        public void GetOneRecord(DbCommand command, ref object[] fieldarray)
        {
            OpenReader(command);
            try
            {
                if (ReadNext())
                {
                    // The array is sized to the row's column count, so the length of the caller's
                    // original array does not matter.
                    fieldarray = new object[_reader.FieldCount];
                    _reader.GetValues(fieldarray);
                }
            }
            finally
            {
                CloseReader();
            }
        }
    }
}

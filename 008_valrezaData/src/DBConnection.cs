/*
 * Keeps a connection string and a SqlConnectionStringBuilder in step: each setter writes into the
 * builder and regenerates the string, which is what SqlConnection receives. Open and
 * OpenConnection create the SqlConnection on first use and open it, OpenTransaction starts a
 * transaction on it, and Close optionally rolls that back before closing. LastUsage is stamped on
 * Open and Close. After deserialisation only the string survives, so the builder is rebuilt from
 * it, while connection and transaction start empty.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Data.SqlClient;
using System.Runtime.Serialization;

namespace valreza.Data
{
    /// <summary>
    /// SQL Server connection of a connection string; the connection is made by OpenConnection.
    /// Serializable, as the profile settings that hold one are: only the connection string travels.
    /// </summary>
    [Serializable]
    public class DBConnection : IDBConnection
    {
        /// <summary>
        /// The one value passed to SqlConnection and compared by CompareTo; every setter rewrites
        /// it from _builder.
        /// </summary>
        private string _connectionString;
        [NonSerialized]
        private SqlConnectionStringBuilder _builder;
        [NonSerialized]
        private IDbConnection _connection;
        [NonSerialized]
        private IDbTransaction _transaction;
        private DateTime _lastUsage = DateTime.Now;
        private bool _isDisposed;

        public DBConnection(string connectionString)
        {
            _connectionString = connectionString;
            // The builder parses the string and throws ArgumentException on a malformed one.
            _builder = new SqlConnectionStringBuilder(connectionString);
            // Every instance, Clone's included, is registered here once its fields are set.
            DBConnectionObservation.RegisterAndCheckCreatedConnections(this);
        }

        /// <summary>
        /// An empty connection whose parts are set one by one (used by the QA, 037).
        /// </summary>
        public DBConnection() : this(string.Empty)
        {
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Without this the Server, Catalog and other builder-backed properties would hit a
            // null builder.
            _builder = new SqlConnectionStringBuilder(_connectionString);
        }

        public IDbConnection Connection
        {
            get { return _connection; }
        }

        /// <summary>
        /// Null once the transaction has been committed or rolled back.
        /// </summary>
        public IDbTransaction DBTransaction
        {
            // ADO.NET sets a transaction's Connection to null once it is committed or rolled back;
            // that is what this check detects.
            get { return _transaction != null && _transaction.Connection != null ? _transaction : null; }
        }

        public bool IsOpen
        {
            get { return _connection != null && _connection.State == ConnectionState.Open; }
        }

        public bool IsDisposed
        {
            get { return _isDisposed; }
        }

        public bool IsClosed
        {
            get { return _connection == null || _connection.State == ConnectionState.Closed; }
        }

        public bool IsDisposing { get; private set; }

        public string ShortString
        {
            // Server "db01" and Catalog "Sales" give "db01\Sales".
            get { return Server + "\\" + Catalog; }
        }

        public DateTime LastUsage
        {
            get { return _lastUsage; }
        }

        /// <summary>
        /// A change reaches only a SqlConnection created afterwards; one already made keeps the
        /// string it was given.
        /// </summary>
        public string Server { get { return _builder.DataSource; } set { _builder.DataSource = value; _connectionString = _builder.ConnectionString; } }
        public string Catalog { get { return _builder.InitialCatalog; } set { _builder.InitialCatalog = value; _connectionString = _builder.ConnectionString; } }
        public string User { get { return _builder.UserID; } }
        public string Password { get { return _builder.Password; } }
        public bool IntegratedSecurity { get { return _builder.IntegratedSecurity; } set { _builder.IntegratedSecurity = value; _connectionString = _builder.ConnectionString; } }
        public DatabaseProvider Provider { get; set; } = DatabaseProvider.SqlServer;
        public int Timeout
        {
            get { return _builder.ConnectTimeout; }
            set
            {
                // ConnectTimeout counts seconds.
                _builder.ConnectTimeout = value;
                _connectionString = _builder.ConnectionString;
            }
        }
        public string ApplicationName { get { return _builder.ApplicationName; } }

        public void OpenConnection()
        {
            if (_connection == null)
            {
                _connection = new SqlConnection(_connectionString);
            }
            // Open sees the new connection and opens it, so the mutual calls with Open end after
            // one step.
            Open();
        }

        public void Open()
        {
            _lastUsage = DateTime.Now;
            if (_connection == null)
            {
                OpenConnection();
            }
            else if (_connection.State != ConnectionState.Open)
            {
                // A connection that is already open is left as it is.
                _connection.Open();
            }
        }

        public IDbTransaction OpenTransaction()
        {
            Open();
            // Replaces any earlier transaction reference this object held.
            _transaction = _connection.BeginTransaction();
            return _transaction;
        }

        public void Close()
        {
            Close(false);
        }

        /// <summary>
        /// A transaction still open is rolled back when asked, else it ends with the connection.
        /// </summary>
        public void Close(bool rollbackTransaction)
        {
            _lastUsage = DateTime.Now;
            // Going through DBTransaction skips a transaction that has already been committed or
            // rolled back.
            if (rollbackTransaction && DBTransaction != null)
            {
                _transaction.Rollback();
            }
            _transaction = null;
            if (_connection != null)
            {
                // The SqlConnection object is kept, so a later Open reopens it with the same
                // string.
                _connection.Close();
            }
        }

        public string GetConnectionString()
        {
            return _connectionString;
        }

        public bool CompareTo(IDBConnection other)
        {
            // Ordinal comparison of the whole string: "Server=a;Database=b" and
            // "Database=b;Server=a" do not match.
            return other != null && string.Equals(_connectionString, other.GetConnectionString());
        }

        /// <summary>
        /// The same database: server, catalog, user and kind of login agree (the password and the other options may differ).
        /// </summary>
        public bool IsSimilar(IDBConnection other)
        {
            return other != null
                   && string.Equals(Server, other.Server, StringComparison.OrdinalIgnoreCase)
                   && string.Equals(Catalog, other.Catalog, StringComparison.OrdinalIgnoreCase)
                   && string.Equals(User ?? string.Empty, other.User ?? string.Empty, StringComparison.OrdinalIgnoreCase)
                   && IntegratedSecurity == other.IntegratedSecurity;
        }

        /// <summary>
        /// A new, not yet opened connection of the same connection string.
        /// </summary>
        public object Clone()
        {
            return new DBConnection(_connectionString);
        }

        /// <summary>
        /// The table names of the open connection's database.
        /// </summary>
        public List<string> GetTableNames()
        {
            // Needs an opened connection; GetSchema is reached through the DbConnection cast.
            return ((DbConnection)_connection).GetSchema("Tables").Rows.Cast<DataRow>().Select(r => (string)r["TABLE_NAME"]).ToList();
        }

        public void Dispose()
        {
            // True only while this method runs.
            IsDisposing = true;
            if (_connection != null)
            {
                _connection.Dispose();
            }
            _isDisposed = true;
            IsDisposing = false;
        }
    }
}

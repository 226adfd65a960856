using System;
using System.Data;
using System.Data.SqlServerCe;
using valreza.Data;

namespace valreza.AF.Data.Tests
{
    /// <summary>
    /// Test helper: IDBConnection over a SQL Server Compact file (the SQLite-backed stand-in), as its own factory,
    /// since the program's DBConnection reaches SQL Server only.
    /// </summary>
    public class SqlCeDBConnection : IDBConnection, IDBConnectionFactory
    {
        private string _connectionString;
        private IDbConnection _connection;
        private IDbTransaction _transaction;

        public IDbConnection Connection => _connection;
        public IDbTransaction DBTransaction => _transaction != null && _transaction.Connection != null ? _transaction : null;
        public bool IsOpen => _connection != null && _connection.State == ConnectionState.Open;
        public bool IsDisposed { get; private set; }
        public bool IsClosed => !IsOpen;
        public bool IsDisposing => false;
        public string ShortString => System.IO.Path.GetFileNameWithoutExtension(_connectionString);
        public DateTime LastUsage => DateTime.Now;
        public string Server => null;
        public string Catalog => null;
        public string User => null;
        public string Password => null;
        public bool IntegratedSecurity => false;
        public int Timeout { get; set; }
        public string ApplicationName => null;

        public bool IsSetup => _connectionString != null;
        public IDBConnectionFactory Setup(string connectionString) { _connectionString = connectionString; return this; }
        public IDBConnection Create() => LastSetupDbConnection = new SqlCeDBConnection().Setup(_connectionString) as IDBConnection;
        public IDBConnection LastSetupDbConnection { get; private set; }

        public void OpenConnection() => Open();
        public void Open()
        {
            if (_connection == null) _connection = new SqlCeConnection(_connectionString);
            if (_connection.State != ConnectionState.Open) _connection.Open();
        }
        public void Close() => Close(false);
        public void Close(bool rollbackTransaction)
        {
            if (rollbackTransaction && DBTransaction != null) _transaction.Rollback();
            _transaction = null;
            _connection?.Close();
        }
        public IDbTransaction OpenTransaction() { Open(); return _transaction = _connection.BeginTransaction(); }
        public string GetConnectionString() => _connectionString;
        public bool CompareTo(IDBConnection other) => other != null && other.GetConnectionString() == _connectionString;
        public object Clone() => Create();
        public void Dispose() { _connection?.Dispose(); IsDisposed = true; }
    }
}

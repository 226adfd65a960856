using System;

namespace valreza.Data
{
    /// <summary>
    /// Creates connections of the connection string it was set up with.
    /// </summary>
    public class DBConnectionFactory : IDBConnectionFactory
    {
        private string _connectionString;

        public bool IsSetup
        {
            get { return !string.IsNullOrEmpty(_connectionString); }
        }

        public IDBConnectionFactory Setup(string connectionString)
        {
            _connectionString = connectionString;
            return this;
        }

        public IDBConnection LastSetupDbConnection { get; private set; }

        public IDBConnection Create()
        {
            if (!IsSetup) throw new InvalidOperationException("DBConnectionFactory is not set up!");
            LastSetupDbConnection = new DBConnection(_connectionString);
            return LastSetupDbConnection;
        }
    }
}

using System;

namespace valreza.Data
{
    /// <summary>
    /// Creates connections of the connection string it was set up with.
    /// </summary>
    public class DBConnectionFactory : IDBConnectionFactory
    {
        private string _connectionString;
        private DatabaseProvider _provider = DatabaseProvider.SqlServer;

        public bool IsSetup
        {
            get { return !string.IsNullOrEmpty(_connectionString); }
        }

        public IDBConnectionFactory Setup(string connectionString)
        {
            _connectionString = connectionString;
            // the connection of the last setup, which callers read right after Setup (034, 046, 051)
            LastSetupDbConnection = IsSetup ? new DBConnection(connectionString) { Provider = _provider } : null;
            return this;
        }

        /// <summary>
        /// Sets up the factory from the server settings (recognition engine, 106): SQL Server
        /// authentication unless integrated security is asked for, the application name and the
        /// connect timeout in seconds.
        /// </summary>
        public IDBConnectionFactory Setup(string server, string user, string password, bool integratedSecurity, string catalog,
            DatabaseProvider provider, string applicationName, int timeout)
        {
            var builder = new System.Data.SqlClient.SqlConnectionStringBuilder
            {
                DataSource = server ?? string.Empty,
                InitialCatalog = catalog ?? string.Empty,
                IntegratedSecurity = integratedSecurity,
                ConnectTimeout = timeout
            };
            if (!integratedSecurity)
            {
                builder.UserID = user ?? string.Empty;
                builder.Password = password ?? string.Empty;
            }
            if (!string.IsNullOrEmpty(applicationName))
            {
                builder.ApplicationName = applicationName;
            }
            _provider = provider;
            return Setup(builder.ConnectionString);
        }

        public IDBConnection LastSetupDbConnection { get; private set; }

        public IDBConnection Create()
        {
            if (!IsSetup) throw new InvalidOperationException("DBConnectionFactory is not set up!");
            LastSetupDbConnection = new DBConnection(_connectionString) { Provider = _provider };
            return LastSetupDbConnection;
        }
    }
}

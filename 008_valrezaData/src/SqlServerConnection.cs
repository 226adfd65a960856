using System.Data;

namespace valreza.Data
{
    /// <summary>
    /// The SQL Server connection of a recognition script's supplier and client master data, built from its
    /// DataConnection.xml (Server, Catalog, IntegratedSecurity): a DBConnection that opens on Connect and runs
    /// the given queries.
    /// </summary>
    public class SqlServerConnection : DBConnection
    {
        public ConnectionState State
        {
            get { return Connection == null ? ConnectionState.Closed : Connection.State; }
        }

        public void Connect()
        {
            Open();
        }

        public IDataReader ExecuteReader(string sql)
        {
            IDbCommand command = Connection.CreateCommand();
            command.CommandText = sql;
            return command.ExecuteReader();
        }
    }
}

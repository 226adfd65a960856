using System.Data.SqlClient;

namespace valreza.Data
{
    /// <summary>
    /// Sets a factory up from a connection string builder, as the workflow stations (143, 050) do.
    /// </summary>
    public static class DBConnectionFactoryExtensions
    {
        public static IDBConnectionFactory Setup(this IDBConnectionFactory factory, SqlConnectionStringBuilder builder)
        {
            return factory.Setup(builder.ConnectionString);
        }

        /// <summary>Sets the factory up for the database of a connection (the login splash of 156).</summary>
        public static IDBConnectionFactory Setup(this IDBConnectionFactory factory, IDBConnection connection)
        {
            return factory.Setup(connection.GetConnectionString());
        }
    }
}

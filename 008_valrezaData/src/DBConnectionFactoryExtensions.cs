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
    }
}

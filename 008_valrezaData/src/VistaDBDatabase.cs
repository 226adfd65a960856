/*
 * Builds a VistaDB connection string from a file name and password, and tells whether a connection
 * is a VistaDB one by asking VistaDBFactory.
 */
using System.Data;
using System.Data.Common;
using brivaria.VistaDB;

namespace valreza.Data
{
    /// <summary>
    /// Connection strings of VistaDB database files.
    /// </summary>
    public static class VistaDBDatabase
    {
        public static string BuildConnectionString(string fileName, string password)
        {
            // DbConnectionStringBuilder quotes values that contain separators, so a password with
            // a semicolon stays one value.
            return new DbConnectionStringBuilder { { "Data Source", fileName }, { "Password", password } }.ConnectionString;
        }

        public static bool IsVistaDbConnection(IDbConnection connection)
        {
            return VistaDBFactory.IsVistaDBConnection(connection);
        }
    }
}

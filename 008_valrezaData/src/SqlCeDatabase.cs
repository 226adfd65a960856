using System.Data.Common;

namespace valreza.Data
{
    /// <summary>
    /// Connection strings of SQL Server Compact database files.
    /// </summary>
    public static class SqlCeDatabase
    {
        public static string BuildConnectionString(string fileName, string password)
        {
            return new DbConnectionStringBuilder { { "Data Source", fileName }, { "Password", password } }.ConnectionString;
        }
    }
}

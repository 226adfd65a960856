using System.Data.SqlClient;
using System.Text.RegularExpressions;
using valreza.AF.Common.Tools;

namespace valreza.Data
{
    public static class DatabaseExtensions
    {
        public static string ExtractCountQuery(this string query)
        {
            if (Regex.IsMatch(query, @"^select \* from", RegexOptions.IgnoreCase))
            {
                return query.Substring(0, 7) + "Count(*)" + query.Substring(8);
            }

            return null;
        }

        /// <summary>
        /// Names the running program in a SQL Server connection string that names no application yet.
        /// </summary>
        public static string AppendApplicationNameToConnectionString(this string connectionString)
        {
            var builder = new SqlConnectionStringBuilder(connectionString);
            if (string.IsNullOrWhiteSpace(builder.ApplicationName) || builder.ApplicationName == new SqlConnectionStringBuilder().ApplicationName)
            {
                builder.ApplicationName = EnvironmentTools.ApplicationFileName;
            }
            return builder.ConnectionString;
        }
    }
}

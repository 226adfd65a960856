/*
 * Extension helpers for ADO.NET and SQL Server. One reads a typed column value, one rewrites a
 * simple select-all query into a count query, and one fills in the application name of a
 * connection string.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using valreza.AF.Common.Tools;

namespace valreza.Data
{
    public static class DatabaseExtensions
    {
        /// <summary>
        /// The value of the reader's column as T; DBNull gives default(T).
        /// </summary>
        public static T GetFromReader<T>(this IDataReader reader, string column)
        {
            var value = reader[column];
            if (value == null || value == DBNull.Value) return default(T);
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            // Nullable targets convert to their underlying type: a decimal 5 read as int? goes
            // through Convert.ChangeType to int and is then cast to int? as 5; a value already of
            // type T is returned unconverted.
            return (T)(value is T ? value : Convert.ChangeType(value, type));
        }

        public static string ExtractCountQuery(this string query)
        {
            // Matches only a query that starts with "select * from" with single spaces, in any
            // letter case; all other queries give null.
            if (Regex.IsMatch(query, @"^select \* from", RegexOptions.IgnoreCase))
            {
                // Keeps the first 7 characters ("select "), swaps the "*" at index 7 for Count(*),
                // and keeps everything from index 8, so "SELECT * FROM t" becomes "SELECT Count(*)
                // FROM t".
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
            // A name equal to the default of a fresh SqlConnectionStringBuilder counts as unset,
            // just like a blank one, and is replaced.
            if (string.IsNullOrWhiteSpace(builder.ApplicationName) || builder.ApplicationName == new SqlConnectionStringBuilder().ApplicationName)
            {
                builder.ApplicationName = EnvironmentTools.ApplicationFileName;
            }
            return builder.ConnectionString;
        }
    }
}

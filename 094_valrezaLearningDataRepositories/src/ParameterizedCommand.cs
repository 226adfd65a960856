using System;
using System.Data;
using valreza.AF.Common.Logging;
using valreza.Data;

namespace valreza.Learning.Data.Repositories
{
    /// <summary>
    /// A command on the unit of work's connection with its parameters given as name, value pairs
    /// (null is bound as NULL); the SQL is adapted to Oracle. Failures are logged and rethrown.
    /// </summary>
    internal static class ParameterizedCommand
    {
        internal static IDbCommand Create(IDBConnection connection, ILog log, string sql, params object[] nameValuePairs)
        {
            try
            {
                var cmd = Statics.GetCommand(Database.AdjustSqlCommandForOracle(sql, connection.Connection), connection);
                for (var i = 0; i < nameValuePairs.Length; i += 2)
                    cmd.Parameters.Add(Database.GetDbParameter((string)nameValuePairs[i], nameValuePairs[i + 1] ?? DBNull.Value, connection.Connection));
                return cmd;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                throw;
            }
        }

        internal static void Execute(IDBConnection connection, ILog log, string sql, params object[] nameValuePairs)
        {
            using (var cmd = Create(connection, log, sql, nameValuePairs))
                cmd.ExecuteNonQueryWithRetry();
        }
    }
}

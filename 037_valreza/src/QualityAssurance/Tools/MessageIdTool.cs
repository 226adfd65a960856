/*
 * Gathers archive ids, either from the RecognitionResults table or from a text file with one id
 * per line, and returns them as a list of strings. The parameterless overload builds its own
 * connection factory and passes it to the database overload.
 */
using System;
using System.Collections.Generic;
using System.IO;

using valreza.AF.Common.Logging;
using valreza.Data;

namespace valreza.QualityAssurance.Tools
{
    public static class MessageIdTool
    {
        private static ILog _log = LogManager.GetLogger(typeof(MessageIdTool));

        public static List<string> GetMessageIdsFromLT()
        {
            IDBConnectionFactory conFactory = new DBConnectionFactory().Setup("Data Source=(local)\\MSSQL2012;Initial Catalog=live_de_LearningTORNENEX_09April;Integrated Security=True");
            return GetMessageIdsFromLT(conFactory);
        }

        /// <summary>
        /// DISTINCT keeps each ArchiveId once. With onlyCompleted, only rows whose IsCompleted is 1
        /// are kept. Errors are logged and rethrown, so callers get the exception rather than a
        /// partial list.
        /// </summary>
        public static List<string> GetMessageIdsFromLT(IDBConnectionFactory dbConnectionFactory, bool onlyCompleted = false)
        {
            var ids = new List<string>();
            try
            {
                string sql =
                    "SELECT DISTINCT [ArchiveId] FROM RecognitionResults ";
                if (onlyCompleted)
                    sql += " WHERE [IsCompleted] = 1";

                using (var ldbConnection = dbConnectionFactory.Create())
                {
                    ldbConnection.OpenConnection();
                    // The SQL goes through AdjustSqlCommandForOracle together with the open
                    // connection, which is why this step comes after OpenConnection.
                    sql = Database.AdjustSqlCommandForOracle(sql, ldbConnection.Connection);

                    using (var cmd = sql.GetCommand(ldbConnection))
                    {
                        var ldr = cmd.ExecuteReaderWithRetry();
                        while (ldr.Read())
                        {
                            var id = ldr["ArchiveId"].ToString();
                            ids.Add(id);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return ids;
        }

        /// <summary>
        /// Reading stops at the first empty line or at end of file, where ReadLine returns null, so
        /// any ids after a blank line are ignored. Lines are added as read, without trimming.
        /// </summary>
        public static List<string> GetMessageIdsFromFile(string tornenexMessageidsTxt)
        {
            List<string> ids = new List<string>();
            using (StreamReader src = new StreamReader(tornenexMessageidsTxt))
            {
                string id = src.ReadLine();
                while (!string.IsNullOrEmpty(id))
                {
                    ids.Add(id);
                    id = src.ReadLine();
                }
            }
            return ids;
        }

    }
}

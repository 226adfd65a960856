/*
 * Writes application log entries into the SystemLogEntries table and removes old ones, using the
 * unit of work's connection that RepositoryBase exposes as DBConnection. Insert first asks
 * TableExists, which keeps a positive answer in a static field shared by all instances. It then
 * builds a parameterised INSERT, adapts it with Database.AdjustSqlCommandForOracle, binds the
 * values through AddParameters and runs it with the retry settings from GetRetryOptions.
 * DeleteOlderThan removes rows by timestamp and returns how many went. TableExists and Insert log
 * any exception and rethrow it.
 */
using System;
using System.Data;
using System.Data.Common;

using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.Learning.Data.IRepositories.Log;
using valreza.Learning.Domain.Entities.Log;

namespace valreza.Learning.Data.Repositories
{
    // -------------------------------------------------------------------------------------------
    public class SystemLogRepository : RepositoryBase, ISystemLogRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SystemLogRepository));
        /// <summary>
        /// Static, so every repository instance shares it. Only a true result is cached, so while
        /// the table is missing each call queries the database again.
        /// </summary>
        private static bool _tableExists = false;

        // ---------------------------------------------------------------------------------------
        public SystemLogRepository(valreza.AF.Data.UnitOfWork.IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }
        public bool TableExists()
        {
            try
            {
                if (_tableExists == false)
                {
                    _tableExists = Database.TableExists("SystemLogEntries", DBConnection.Connection);
                }
                return _tableExists;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        // --------------------------------------------------------------------------------------
        public virtual void Insert(SystemLogEntry logEntry)
        {
            if (logEntry == null) throw new ArgumentNullException(nameof(logEntry));

            // When the table is missing, the entry is dropped with a warning and no exception, so
            // the caller's logging does not fail for that reason.
            if (!TableExists())
            {
                _log.WarnFormatOrConsole("SystemLogEntries is missing!");
                return;
            }
            try
            {
                string sql = "INSERT INTO SystemLogEntries(MessagePrefix,Message,MessageParameter,TimeStamp,LogType,MachineName,WindowsUser,Application,Username,ProcessId) " +
                             "VALUES (@messagePrefix,@message,@messageParameter,@timestamp,@logType,@machineName,@windowsUser,@application,@username,@processid);";

                // The SQL is written with @ placeholders and passed through
                // AdjustSqlCommandForOracle for the current connection before the command is
                // created. The names bound in AddParameters must match these placeholders.
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    AddParameters(logEntry, cmd);

                    // The write is timed, and only writes slower than 1 ms are passed to
                    // WriteToLogger together with the fixed numbers given there.
                    System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
                    sw.Start();

                    cmd.ExecuteNonQueryWithRetry(GetRetryOptions());

                    sw.Stop();
                    if (sw.ElapsedMilliseconds > 1)
                    {
                        sw.WriteToLogger(_log, $"Write to SystemLogEntries in {sw.ElapsedMilliseconds}ms", 15000, 1000, 500, 100);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public int DeleteOlderThan(DateTime expireDate)
        {
            // Strict less-than, so a row stamped exactly at expireDate is kept. Unlike Insert,
            // this uses the default retry call and has no local logging of failures.
            string sql = "DELETE FROM SystemLogEntries WHERE TimeStamp < @timestamp";

            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
            {
                DbParameter param = Database.GetDbParameter("timestamp", expireDate, DBConnection.Connection);
                cmd.Parameters.Add(param);
                int count = cmd.ExecuteNonQueryWithRetry();
                return count;
            }
        }

        /// <summary>
        /// Binds all ten INSERT values under the placeholder names. Strings are cut by
        /// Truncate4Datebase to fixed lengths, passing _log along: 512 for prefix and parameter,
        /// 2000 for message, and 100 for machine name, Windows user, application and username.
        /// </summary>
        private void AddParameters(SystemLogEntry logEntry, IDbCommand cmd)
        {
            DbParameter param = null;

            param = Database.GetDbParameter("messagePrefix",
                                            logEntry.MessagePrefix.Truncate4Datebase(512, _log),
                                            DBConnection.Connection);
            cmd.Parameters.Add(param);

            // Surrounding spaces, CR, LF and tabs are trimmed before truncation, so the
            // 2000-character limit counts only the content. Message must not be null, because Trim
            // is called on it directly.
            param = Database.GetDbParameter("message",
                                            logEntry.Message.Trim(' ', '\r', '\n', '\t').Truncate4Datebase(2000, _log),
                                            DBConnection.Connection);
            cmd.Parameters.Add(param);

            param = Database.GetDbParameter("messageParameter",
                                            logEntry.MessageParameter.Truncate4Datebase(512, _log),
                                            DBConnection.Connection);
            cmd.Parameters.Add(param);

            param = Database.GetDbParameter("timestamp", logEntry.TimeStamp, DBConnection.Connection);
            cmd.Parameters.Add(param);

            param = Database.GetDbParameter("logType", logEntry.LogType, DBConnection.Connection);
            cmd.Parameters.Add(param);

            param = Database.GetDbParameter("machineName",
                                            logEntry.MachineName.Truncate4Datebase(100, _log),
                                            DBConnection.Connection);
            cmd.Parameters.Add(param);

            param = Database.GetDbParameter("windowsUser",
                                            logEntry.WindowsUser.Truncate4Datebase(100, _log),
                                            DBConnection.Connection);
            cmd.Parameters.Add(param);

            param = Database.GetDbParameter("application",
                                            logEntry.Application.Truncate4Datebase(100, _log),
                                            DBConnection.Connection);
            cmd.Parameters.Add(param);

            param = Database.GetDbParameter("username",
                                            logEntry.Username.Truncate4Datebase(100, _log),
                                            DBConnection.Connection);
            cmd.Parameters.Add(param);

            param = Database.GetDbParameter("processid", logEntry.ProcessId, DBConnection.Connection);
            cmd.Parameters.Add(param);
        }

        /// <summary>
        /// Builds the retry settings used only by Insert: at most 3 retries within a MaxTimeoutInMS
        /// of 30000.
        /// </summary>
        private static RetryOptions GetRetryOptions()
        {
            RetryOptions retryOptions = new RetryOptions();
            retryOptions.MaxRetries = 3;
            retryOptions.MaxTimeoutInMS = 30000;
            retryOptions.RetryMinCooldownInMs = 500;
            retryOptions.RetryMinCooldownInMs = 1000;
            return retryOptions;
        }
    }
}

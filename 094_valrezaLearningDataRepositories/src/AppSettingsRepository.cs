/*
 * Reads and writes the key/value settings held in the AppSettings table, using the connection that
 * the unit of work supplies. Every statement passes through Database.AdjustSqlCommandForOracle
 * with the live connection before Statics.GetCommand builds the command. All read paths turn rows
 * into AppSetting objects through one shared mapper. InsertOrUpdate chains the single-key lookup,
 * Update and Insert into an upsert. Database errors are logged and then rethrown unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.App;
using valreza.Learning.Data.IRepositories;
using valreza.Data;

namespace valreza.Learning.Data.Repositories
{
    public class AppSettingsRepository : RepositoryBase, IAppSettingsRepository
    {
        /// <summary>
        /// Static, so all repository instances share one logger; every catch block writes here
        /// before rethrowing.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(AssemblyRepository));

        public AppSettingsRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public AppSettings GetSettings()
        {
            AppSettings settings = new AppSettings();
            // With no connection the caller gets an empty settings object instead of an exception,
            // so callers can still read an empty list.
            if (DBConnection == null)
                return settings;
            try
            {
                string command = Database.AdjustSqlCommandForOracle("SELECT AppKey, AppValue FROM AppSettings WITH (NOLOCK);", DBConnection.Connection);
                using (var c = Statics.GetCommand(command, DBConnection))
                {
                    using (var reader = c.ExecuteReaderWithRetry())
                    {
                        // Every row is added as it comes, so the list keeps table order and holds
                        // duplicate keys if the table has them.
                        while (reader.Read())
                        {
                            var appSetting = BuildFromReader(reader);
                            settings.AppSettingsList.Add(appSetting);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                // A bare throw rethrows the same exception and keeps its original stack trace
                // after logging.
                throw;
            }
            return settings;
        }

        /// <summary>
        /// Returns only the first matching row, or null when no row has this key; later rows with
        /// the same key are never read.
        /// </summary>
        public AppSetting GetSetting(string key)
        {
            try
            {
                string command = Database.AdjustSqlCommandForOracle("SELECT AppKey, AppValue FROM AppSettings WITH (NOLOCK) WHERE AppKey = @appKey;", DBConnection.Connection);
                using (var c = Statics.GetCommand(command, DBConnection))
                {
                    // The key is sent as a parameter rather than spliced into the SQL text, so
                    // quotes in a key are passed through as data.
                    DbParameter aKey = Database.GetDbParameter("appKey", key, DBConnection.Connection);
                    c.Parameters.Add(aKey);
                    using (var reader = c.ExecuteReaderWithRetry() )
                    {
                        while (reader.Read())
                        {
                            var appSetting = BuildFromReader(reader);
                            return appSetting;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return null;
        }

        /// <summary>
        /// The reader must expose AppKey and AppValue columns; a database NULL becomes an empty
        /// string, because DBNull.ToString returns "".
        /// </summary>
        private static AppSetting BuildFromReader(IDataReader reader)
        {
            AppSetting setting = new AppSetting();
            setting.Key = reader["AppKey"].ToString();
            setting.Value = reader["AppValue"].ToString();
            return setting;
        }

        public void InsertOrUpdate(AppSetting appSetting)
        {
            if (appSetting == null)
                throw new ArgumentNullException("appSetting");

            // Short-circuit order matters: when no row exists, Update is skipped and Insert runs.
            // When a row exists but Update reports fewer than one affected row, Insert runs as a
            // fallback. Example: key "Theme" is missing, so GetSetting returns null and one INSERT
            // follows.
            if (GetSetting(appSetting.Key) == null || Update(appSetting) < 1)
                Insert(appSetting);
        }

        /// <summary>
        /// Returns the affected-row count from ExecuteNonQueryWithRetry. The key must not be blank,
        /// while the value may be null.
        /// </summary>
        public int Update(AppSetting appSetting)
        {
            if (appSetting == null)
                throw new ArgumentNullException("appSetting");
            if (string.IsNullOrWhiteSpace(appSetting.Key))
                throw new ArgumentNullException("Key");

            string command = $"UPDATE AppSettings SET AppValue=@appValue WHERE AppKey=@appKey;";
            command = Database.AdjustSqlCommandForOracle(command, DBConnection.Connection);
            try
            {
                using (var dbCommand = Statics.GetCommand(command, DBConnection))
                {
                    var parameters = GetInsertOrUpdateParameters(appSetting);
                    foreach (var param in parameters)
                    {
                        dbCommand.Parameters.Add(param);
                    }
                    return dbCommand.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Only the object itself is checked here; a blank or duplicate key is left for the
        /// database to accept or reject.
        /// </summary>
        public void Insert(AppSetting appSetting)
        {
            if (appSetting == null)
                throw new ArgumentNullException("appSetting");

            string command = $"INSERT INTO AppSettings(AppKey,AppValue) VALUES (@appKey,@appValue)";
            command = Database.AdjustSqlCommandForOracle(command, DBConnection.Connection);

            try
            {
                using (var dbCommand = Statics.GetCommand(command, DBConnection))
                {
                    var parameters = GetInsertOrUpdateParameters(appSetting);
                    foreach (var param in parameters)
                    {
                        dbCommand.Parameters.Add(param);
                    }
                    dbCommand.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Update and Insert use the same parameter names, appKey and appValue, so one builder
        /// serves both. Each call creates new DbParameter objects, because an ADO.NET parameter can
        /// belong to only one command's collection.
        /// </summary>
        private IEnumerable<DbParameter> GetInsertOrUpdateParameters(AppSetting appSetting)
        {
            List<DbParameter> parameters = new List<DbParameter>();
            DbParameter param = Database.GetDbParameter("appKey", appSetting.Key, DBConnection.Connection);
            parameters.Add(param);
            param = Database.GetDbParameter("appValue", appSetting.Value, DBConnection.Connection);
            parameters.Add(param);
            return parameters;
        }

    }
}

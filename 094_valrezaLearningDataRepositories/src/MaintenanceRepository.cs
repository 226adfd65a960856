/*
 * Reads and writes maintenance notices in the MaintenanceEntry table, each with an active flag, a
 * message, a login switch, an active-from time and an expiry time. List and Get read rows with SQL
 * Server's NOLOCK hint and map each row through parseEntryFromExtender, while Insert, Update,
 * Delete and DeleteAll change the table with parameterised commands. Every SQL text passes through
 * Database.AdjustSqlCommandForOracle before a command is built on the unit of work's connection,
 * and each failure is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain;

namespace valreza.Learning.Data.Repositories
{
    public class MaintenanceRepository : RepositoryBase, IMaintenanceRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(MaintenanceRepository));

        public MaintenanceRepository(IUnitOfWork unitOfWork) : base(unitOfWork) { }

        public List<MaintenanceEntry> List()
        {
            var returnlist = new List<MaintenanceEntry>();
            // WITH (NOLOCK) reads without taking shared locks, so the list does not wait on
            // writers and can include rows from transactions that are not yet committed.
            var query = "SELECT * FROM MaintenanceEntry WITH (NOLOCK);";
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);

            try
            {
                using (var cmd = Statics.GetCommand(query, DBConnection))
                {
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        var entry = new MaintenanceEntry();

                        // Each row becomes a new entry appended in reader order; an empty table
                        // gives an empty list, never null.
                        while (reader.Read())
                        {
                            // The extender wraps the live reader, so it has to be used before the
                            // next Read call moves to another row.
                            var dataReader = new IDataReaderExtender(reader, true);
                            entry = parseEntryFromExtender(dataReader);
                            returnlist.Add(entry);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return returnlist;
        }

        /// <summary>
        /// Fields are read by column name, so the column order of SELECT * does not matter. Id and
        /// the two flags go through their text forms, so Id must render as an integer and each flag
        /// as True or False, otherwise Parse throws a FormatException.
        /// </summary>
        private MaintenanceEntry parseEntryFromExtender(IDataReaderExtender ex)
        {
            var entry = new MaintenanceEntry();

            entry.Id = Int32.Parse(ex["Id"].ToString());
            // If the extender yields null, the fallback empty string reaches Boolean.Parse, which
            // throws a FormatException for it.
            entry.AllowUserLogin = Boolean.Parse(ex["AllowUserLogin"]?.ToString() ?? "");
            entry.Active = Boolean.Parse(ex["Active"].ToString());
            entry.ExpireTime = Convert.ToDateTime(ex["ExpireTime"]);
            entry.ActiveFromTime = Convert.ToDateTime(ex["ActiveFromTime"]);
            entry.Message = ex["Message"].ToString();

            return entry;
        }

        public MaintenanceEntry Get(int id)
        {
            // TOP 1 together with the Id filter yields at most one row.
            var query = "SELECT TOP 1 * FROM MaintenanceEntry WITH (NOLOCK) WHERE Id=@id;";
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);

            try
            {
                using (var cmd = Statics.GetCommand(query, DBConnection))
                {
                    cmd.Parameters.Add((Database.GetDbParameter("id", id, DBConnection.Connection)));

                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        MaintenanceEntry entry = null;

                        // When no row matches, the loop body never runs and null is returned.
                        while (reader.Read())
                        {
                            entry = new MaintenanceEntry();
                            
                            var dataReader = new IDataReaderExtender(reader, true);
                            entry = parseEntryFromExtender(dataReader);
                        }

                        return entry;
                    }

                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Id is not in the column list, so its value is left to the database; the entry's own Id
        /// is neither sent nor updated afterwards.
        /// </summary>
        public void Insert(MaintenanceEntry entry)
        {
            var query = "INSERT INTO MaintenanceEntry (Active,Message,AllowUserLogin,ExpireTime,ActiveFromTime) VALUES ";
            query += "(@active,@message,@allowUserLogin,@expireTime,@activeFromTime);";
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
            
            try
            {
                using (var cmd = Statics.GetCommand(query, DBConnection))
                {
                    cmd.Parameters.Add((Database.GetDbParameter("active", entry.Active, DBConnection.Connection)));
                    cmd.Parameters.Add((Database.GetDbParameter("message", entry.Message, DBConnection.Connection)));
                    cmd.Parameters.Add((Database.GetDbParameter("allowUserLogin", entry.AllowUserLogin,
                        DBConnection.Connection)));
                    cmd.Parameters.Add((Database.GetDbParameter("expireTime", entry.ExpireTime,
                        DBConnection.Connection)));
                    cmd.Parameters.Add((Database.GetDbParameter("activeFromTime", entry.ActiveFromTime,
                        DBConnection.Connection)));

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Rows are matched by entry.Id, and the affected-row count is discarded, so an Id with no
        /// row changes nothing and raises no error here.
        /// </summary>
        public void Update(MaintenanceEntry entry)
        {
            var query =
                "UPDATE MaintenanceEntry SET Active=@active, Message=@message, AllowUserLogin=@allowUserLogin, ExpireTime=@expireTime, ActiveFromTime=@activeFromTime WHERE Id=@id;";
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);

            try
            {
                using (var cmd = Statics.GetCommand(query, DBConnection))
                {
                    cmd.Parameters.Add((Database.GetDbParameter("id", entry.Id, DBConnection.Connection)));
                    cmd.Parameters.Add((Database.GetDbParameter("active", entry.Active, DBConnection.Connection)));
                    cmd.Parameters.Add((Database.GetDbParameter("message", entry.Message, DBConnection.Connection)));
                    cmd.Parameters.Add((Database.GetDbParameter("allowUserLogin", entry.AllowUserLogin,
                        DBConnection.Connection)));
                    cmd.Parameters.Add((Database.GetDbParameter("expireTime", entry.ExpireTime,
                        DBConnection.Connection)));
                    cmd.Parameters.Add((Database.GetDbParameter("activeFromTime", entry.ActiveFromTime,
                        DBConnection.Connection)));

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// TRUNCATE removes every row in one statement, unlike Delete, which removes rows with a
        /// single Id.
        /// </summary>
        public void DeleteAll()
        {
            var query = "TRUNCATE TABLE MaintenanceEntry";
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
            
            try
            {
                using (var cmd = Statics.GetCommand(query, DBConnection))
                {
                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void Delete(MaintenanceEntry entry)
        {
            // Only the Id of the passed entry is used; its other fields need not match the stored
            // row.
            var id = entry.Id;
            var query = "DELETE FROM MaintenanceEntry WHERE Id=@id;";
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);

            try
            {
                using (var cmd = Statics.GetCommand(query, DBConnection))
                {
                    cmd.Parameters.Add((Database.GetDbParameter("id", id, DBConnection.Connection)));

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
    }
}

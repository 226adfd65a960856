/*
 * Reads, inserts, updates and deletes rows of the VersionHistory table, and checks that the table
 * exists. Each method builds a fixed SQL statement and passes it through
 * Database.AdjustSqlCommandForOracle with the current connection. It binds named parameters made
 * by Database.GetDbParameter and runs the command on the connection from the unit of work given to
 * the constructor. Errors are logged through the shared static logger and rethrown unchanged,
 * except that CheckForEmptyDatabase turns a missing-object SQL Server error into
 * EmptyDataBaseException. InsertVersion writes the generated key back into the entry, and
 * UpdateVersion and DeleteVersion reject entries whose Id is zero or below.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Domain.Entities.Version;
using valreza.Learning.Data.IRepositories.Version;

namespace valreza.Learning.Data.Repositories
{
    public class VersionRepository : RepositoryBase, IVersionRepository
    {
        private static readonly ILog _log;

        #region Constructors

            /// <summary>
            /// The logger is created once for the type and shared by every instance.
            /// </summary>
            static VersionRepository()
            {
                // initialize static fields
                _log = LogManager.GetLogger(typeof(VersionRepository));
            }
        
            public VersionRepository(IUnitOfWork unitOfWork)
                : base(unitOfWork)
            {
            }

        #endregion

        /// <summary>
        /// Reads all entries of the version history, ordered by Id.
        /// </summary>
        public List<VersionEntry> GetVersions()
        {
            List<VersionEntry> list = new List<VersionEntry>();
            try
            {
                // ORDER BY Id makes the returned list ascending by Id, and DISTINCT drops rows
                // that repeat in every column.
                string sql = "SELECT DISTINCT * FROM VersionHistory ORDER BY Id;";
                sql = Database.AdjustSqlCommandForOracle(sql, this.DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(sql, this.DBConnection))
                {
                    using (var reader = new IDataReaderExtender(cmd.ExecuteReaderWithRetry()))
                    {

                        while (reader.Read())
                        {
                            // Text columns that come back null become empty strings before the
                            // entry is constructed. Id and LastChangeOn are set afterwards because
                            // the constructor takes only the four strings.
                            string version = (reader["Version"])?.ToString() ?? "";
                            string updateDescription = (reader["UpdateDescription"])?.ToString() ?? "";
                            string description = (reader["Description"])?.ToString() ?? "";
                            string module = (reader["Module"])?.ToString() ?? "";
                            var versionEntry = new VersionEntry(version, updateDescription, description, module);
                            versionEntry.Id = Convert.ToInt32(reader["Id"]);
                            // A value is used only if it is already a DateTime. Null, DBNull or
                            // any other type falls through to a fixed fallback date, so
                            // LastChangeOn is always set.
                            if (reader["LastChangeOn"] is DateTime time)
                            {
                                var date = time;
                                versionEntry.LastChangeOn = date;
                            }
                            else
                            {
                                versionEntry.LastChangeOn = new DateTime(2012, 12, 12);

                            }
                            list.Add(versionEntry);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return list;
        }

        public void InsertVersion(VersionEntry versionEntry)
        {
            if (versionEntry == null)
                throw new ArgumentNullException("versionEntry");

            int insertedId = -1;
            // The statement is a batch: the trailing SELECT scope_Identity() returns the identity
            // value the insert generated in the same scope. That is how the path without an output
            // parameter learns the new Id.
            const string INSERT_STATEMENT = "INSERT INTO VersionHistory(Version,UpdateDescription,Description, Module) VALUES (@version,@updateDescription,@description,@module);SELECT scope_Identity();";
            string sql = Database.AdjustSqlCommandForOracle(INSERT_STATEMENT, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, this.DBConnection))
                {
                    // Null strings are sent as DBNull so the column receives SQL NULL.
                    // LastChangeOn is not part of the insert.
                    object value = versionEntry.VersionString ?? Convert.DBNull;
                    DbParameter dbParameter = Database.GetDbParameter("version", value, this.DBConnection.Connection);
                    cmd.Parameters.Add(dbParameter);
                    value = versionEntry.UpdateDescription ?? Convert.DBNull;
                    dbParameter = Database.GetDbParameter("updateDescription", value, this.DBConnection.Connection);
                    cmd.Parameters.Add(dbParameter);
                    value = versionEntry.Description ?? Convert.DBNull;
                    dbParameter = Database.GetDbParameter("description", value, this.DBConnection.Connection);
                    cmd.Parameters.Add(dbParameter);
                    value = versionEntry.Module ?? Convert.DBNull;
                    dbParameter = Database.GetDbParameter("module", value, this.DBConnection.Connection);
                    cmd.Parameters.Add(dbParameter);
                    // When the helper returns an output parameter, the command runs as a non-query
                    // and the new Id is read from that parameter. When it returns null, the scalar
                    // result of the batch's final SELECT is used instead. Both paths convert the
                    // value with Convert.ToInt32.
                    dbParameter = Database.GetOracleOutputParameter(this.DBConnection.Connection);
                    if (dbParameter != null)
                    {
                        cmd.Parameters.Add(dbParameter);
                        cmd.ExecuteNonQueryWithRetry();
                        insertedId = Convert.ToInt32(dbParameter.Value);
                    }
                    else
                        insertedId = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    // Writes the key back into the caller's object, so the same instance can then
                    // be passed to UpdateVersion or DeleteVersion.
                    versionEntry.Id = insertedId;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void UpdateVersion(VersionEntry versionEntry)
        {
            if (versionEntry == null)
                throw new ArgumentNullException("field");

            // Non-positive Ids are rejected before the SQL is prepared, so no command is created
            // for such an entry.
            if (versionEntry.Id <= 0)
                throw new ArgumentNullException("id");

            // Only Version, UpdateDescription and Description are written, so Module and
            // LastChangeOn keep their stored values. The affected row count is not checked, so an
            // Id with no matching row passes without an error.
            const string UPDATE_STATEMENT = "UPDATE VersionHistory SET Version=@version,UpdateDescription=@updateDescription,Description=@description WHERE Id=@versionid;";
            string sql = Database.AdjustSqlCommandForOracle(UPDATE_STATEMENT, DBConnection.Connection);
            
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, this.DBConnection))
                {
                    object value = versionEntry.VersionString ?? Convert.DBNull;
                    DbParameter dbParameter = Database.GetDbParameter("version", value, this.DBConnection.Connection);
                    cmd.Parameters.Add(dbParameter);
                    
                    // This is the same null-to-DBNull rule as for the other parameters, written as
                    // an if/else.
                    if (versionEntry.UpdateDescription == null)
                        value = Convert.DBNull;
                    else
                        value = versionEntry.UpdateDescription;
                    dbParameter = Database.GetDbParameter("updateDescription", value, this.DBConnection.Connection);
                    cmd.Parameters.Add(dbParameter);
                    
                    value = versionEntry.Description ?? Convert.DBNull;
                    dbParameter = Database.GetDbParameter("description", value, this.DBConnection.Connection);
                    cmd.Parameters.Add(dbParameter);
                    
                    value = versionEntry.Id;
                    dbParameter = Database.GetDbParameter("versionid", value, this.DBConnection.Connection);
                    cmd.Parameters.Add(dbParameter);

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void DeleteVersion(VersionEntry versionEntry)
        {
            if (versionEntry == null)
                throw new ArgumentNullException("field");

            if (versionEntry.Id <= 0)
                throw new ArgumentNullException("id");
            try
            {
                const string DELETE_STATEMENT = "DELETE FROM VersionHistory WHERE Id=@versionid;";
                string sql = Database.AdjustSqlCommandForOracle(DELETE_STATEMENT, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sql, this.DBConnection))
                {
                    // The Id is bound as a parameter rather than concatenated into the SQL text.
                    DbParameter dbParameter = Database.GetDbParameter("versionid", versionEntry.Id, this.DBConnection.Connection);
                    cmd.Parameters.Add(dbParameter);
                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void CheckForEmptyDatabase()
        {
            try
            {
                // WHERE (1=0) makes the count zero whatever the table holds, so the query succeeds
                // only if VersionHistory can be resolved. The scalar result is ignored.
                string sSelect = "SELECT Count(*) FROM VersionHistory WHERE (1=0);";
                sSelect = Database.AdjustSqlCommandForOracle(sSelect, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sSelect, base.DBConnection))
                {
                    cmd.ExecuteScalarWithRetry();
                }
            }
            catch (SqlException e)
            {
                // SQL Server error 208 means an object name could not be resolved; here it is
                // reported as EmptyDataBaseException with the original as the inner exception.
                // Other SqlException numbers are rethrown unchanged. Neither path is logged,
                // because the later catch only receives exceptions that are not SqlException.
                if (e.Number == 208) //invalid object name
                {
                    throw new EmptyDataBaseException("Datenbank ist leer oder zu alt um automatisch aktualisiert zu werden!", e);
                }

                throw;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

    }
}

/*
 * Reads, inserts, updates and deletes rows of the Releases table through the unit of work's
 * connection, and maps each row to a Release. Every query goes through
 * Database.AdjustSqlCommandForOracle before its command is built, so one SQL text serves both
 * database kinds, and every public method logs any exception and rethrows it. GetLastRelease and
 * GetReleases both use GetReleasesFromReader, which calls GetReleaseFromReader once per row.
 * InsertRelease writes the new Id back onto the passed object. UpdateRelease and DeleteRelease
 * need a positive Id, so a release must be inserted or read before it can be changed or removed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Release;

namespace valreza.Learning.Data.Repositories
{
    public class ReleaseRepository : RepositoryBase, IReleaseRepository
    {
        // Initialize the logger for the class
        private static readonly ILog _log = LogManager.GetLogger(typeof(ReleaseRepository));

        /// <summary>
        /// Constructor with UnitOfWork.
        /// No exceptions will be thrown if a Unit Of Work is provided.
        /// </summary>
        /// <param name="unitOfWork">An instance of a Unit Of Work</param>
        public ReleaseRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        /// <summary>
        /// Returns the last Release that was entered into the Release table.
        /// </summary>
        public Release GetLastRelease()
        {
            try
            {
                // Ordering by ReleaseDate descending with TOP 1 picks the latest-dated row; rows
                // with the same date are not ordered by anything else.
                var query = @"SELECT TOP 1 * FROM Releases WITH (NOLOCK) ORDER BY ReleaseDate DESC;";
                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);

                using (var command = Statics.GetCommand(query, DBConnection))
                using (var reader = command.ExecuteReaderWithRetry())
                {
                    var rv = GetReleasesFromReader(reader);
                    // FirstOrDefault gives null when the table is empty, so callers must handle a
                    // null Release.
                    return rv.FirstOrDefault();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }
        
        #region ReleaseIO

        /// <summary>
        /// Get all releases.
        /// </summary>
        /// <returns>When releases exist, a List of Release will be return.</returns>
        public IList<Release> GetReleases()
        {
            try
            {
                // With no ORDER BY, the list comes back in whatever order the database returns.
                var query = @"SELECT * FROM Releases WITH (NOLOCK);";
                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);

                using (var command = Statics.GetCommand(query, DBConnection))
                using (var reader = command.ExecuteReaderWithRetry())
                {
                    var rv = GetReleasesFromReader(reader);
                    return rv;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets a list of releases from the data reader.
        /// </summary>
        /// <param name="reader">A data reader for iterating over results.</param>
        /// <returns>A list of Releases.</returns>
        private List<Release> GetReleasesFromReader(IDataReader reader)
        {
            var releases = new List<Release>();

            // A null or closed reader yields an empty list instead of an exception.
            if (reader != null && !reader.IsClosed)
            {
                while (reader.Read())
                {
                    var recog = GetReleaseFromReader(reader);
                    // GetReleaseFromReader returns null only for a null or closed reader, so each
                    // row read here normally produces one Release.
                    if (recog != null) releases.Add(recog);
                }
            }
            return releases;
        }

        /// <summary>
        /// Reads a release from the data reader
        /// </summary>
        /// <param name="reader">A data reader for iterating over results</param>
        /// <returns>A Release</returns>
        private Release GetReleaseFromReader(IDataReader reader)
        {
            Release release = null;

            if (reader != null && !reader.IsClosed)
            {
                release = new Release();

                var relid = reader["Id"];
                // Missing values become sentinels instead of throwing. A null Id becomes -1, which
                // UpdateRelease and DeleteRelease reject because they require an Id above zero.
                release.Id = !(relid == null || relid.Equals(DBNull.Value)) ? Convert.ToInt32(relid) : -1;

                var reldate = reader["ReleaseDate"];
                // A null date becomes DateTime.MaxValue, so an undated row compares as later than
                // any dated one.
                release.ReleaseDate = !(reldate == null || reldate.Equals(DBNull.Value)) ? Convert.ToDateTime(reldate) : DateTime.MaxValue;

                var description = reader["Description"];
                // A null column stays null here rather than becoming an empty string.
                release.Description = !(description == null || description.Equals(DBNull.Value)) ? description.ToString() : null;
            }
            return release;
        }

        /// <summary>
        /// Deletes a release from the Releases table.
        /// </summary>
        /// <param name="releaseId">The Id of the Release.</param>
        public void DeleteRelease(int releaseId)
        {
            // Only positive Ids reach the database, so 0 and the -1 sentinel from reading a null
            // Id are refused before any call.
            if (releaseId <= 0) throw new ArgumentNullException("releaseId");

            try
            {
                string query = "DELETE FROM Releases WHERE Id=@relid;";
                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);

                using (var command = Statics.GetCommand(query, DBConnection))
                {
                    var par = Database.GetDbParameter("relid", releaseId, DBConnection.Connection);
                    command.Parameters.Add(par);
                    // The affected-row count is not checked, so deleting an Id that has no row is
                    // not reported here.
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

        }


        /// <summary>
        /// Updates a release in the Releases table.
        /// </summary>
        /// <param name="releaseToUpdate">The Release object to update.</param>
        public void UpdateRelease(Release releaseToUpdate)
        {
            // Both a null object and one without a positive Id, meaning one that was never
            // inserted or read, are refused.
            if (releaseToUpdate == null || releaseToUpdate.Id <= 0) throw new ArgumentNullException("releaseToUpdate");

            try
            {
                // Only Description changes, and ReleaseDate keeps the value written at insert.
                string query = "UPDATE Releases SET Description=@description " +
                               " WHERE Id=@relid;";
                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);

                using (var command = Statics.GetCommand(query, DBConnection))
                {
                    // A null or empty description is stored as database NULL, so reading it back
                    // gives null rather than "".
                    object description = !string.IsNullOrEmpty(releaseToUpdate.Description) ? releaseToUpdate.Description : Convert.DBNull;
                    var dbparam = Database.GetDbParameter("description", description, DBConnection.Connection);
                    command.Parameters.Add(dbparam);

                    dbparam = Database.GetDbParameter("relid", releaseToUpdate.Id, DBConnection.Connection);
                    command.Parameters.Add(dbparam);

                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }


        /// <summary>
        /// Insert a release into the Releases table.
        /// </summary>
        /// <param name="releaseToInsert">The Release object to insert.</param>
        public void InsertRelease(Release releaseToInsert)
        {
            if (releaseToInsert == null) throw new ArgumentNullException("releaseToInsert");
            // Only objects with an Id of 0 or below are inserted; a positive Id means the row is
            // already saved.
            if (releaseToInsert.Id > 0) throw new InvalidOperationException("Release already exists in database");

            try
            {
                // The batch inserts the row and then selects scope_identity() in the same command,
                // so the generated Id of this insert is returned.
                string query = "INSERT INTO Releases (ReleaseDate,Description) VALUES (@reldate,@description);" +
                               "SELECT scope_identity();";
                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);

                using (var command = Statics.GetCommand(query, DBConnection))
                {
                    // The release date comes from this process's local clock, and any ReleaseDate
                    // already set on the object is ignored.
                    var reldate = Database.GetDbParameter("reldate", DateTime.Now, DBConnection.Connection);
                    command.Parameters.Add(reldate);

                    object description = !string.IsNullOrEmpty(releaseToInsert.Description) ? releaseToInsert.Description : Convert.DBNull;
                    var descPar = Database.GetDbParameter("description", description, DBConnection.Connection);
                    command.Parameters.Add(descPar);

                    object relIdResult;
                    // When a provider output parameter is supplied, the new Id is read from it
                    // after a non-query. Otherwise the scalar result of the SELECT
                    // scope_identity() is used.
                    var parameter = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (parameter != null)
                    {
                        command.Parameters.Add(parameter);
                        command.ExecuteNonQueryWithRetry();
                        relIdResult = parameter.Value;
                    }
                    else
                        relIdResult = command.ExecuteScalarWithRetry();

                    // Without a returned Id the saved row cannot be identified, so this throws
                    // with an empty message, and the catch below logs it and rethrows.
                    if (relIdResult == null || relIdResult == DBNull.Value)
                        throw new InvalidOperationException("");
                    // Convert.ToInt32 turns the numeric identity result, for example 42m, into 42
                    // and stores it on the caller's object so it can be updated or deleted later.
                    releaseToInsert.Id = Convert.ToInt32(relIdResult);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        #endregion
    }
}

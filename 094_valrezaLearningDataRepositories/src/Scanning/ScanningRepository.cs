/*
 * Stores scan profiles in the ScanProfiles table: each profile is serialized whole into the Data
 * column, while Name, Description and LastChangeOn also get their own columns and Id is assigned
 * by the database. Every public method builds its SQL, passes it through the Oracle adjustment
 * helper, creates a command on the unit of work's connection and runs it through the retry helper;
 * errors during execution are logged and rethrown unchanged. Reads go through GetProfile, which
 * rebuilds a profile from a row. Writes go through AddProfileParams, which binds the four value
 * columns that Insert and Update share.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

using valreza.AF.Common.Logging;

using valreza.AF.Data;
using valreza.AF.Data.UnitOfWork;
using valreza.AF.Data.Repositories;
using valreza.AF.Common.Extensions;

using valreza.Learning.Domain.ValueObjects.Scanning;
using valreza.Learning.Data.IRepositories.Scanning;


namespace valreza.Learning.Data.Repositories.Scanning
{
    public class ScanningRepository : RepositoryBase, IScanningProfileRepository
    {

        /// <summary>
        /// Every catch block in this class logs through this logger and then rethrows with throw;,
        /// so callers still get the original exception and stack trace.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ScanningRepository));

        public ScanningRepository(IUnitOfWork unitOfWork) : base(unitOfWork) { }

        #region IScanningProfileRepository Members

        public List<ScanProfile> GetProfiles()
        {
            // With no rows the method returns this empty list, never null.
            List<ScanProfile> profiles = new List<ScanProfile>();

            string sql = "SELECT * FROM ScanProfiles;";
            sql = valreza.Data.Database.AdjustSqlCommandForOracle(sql, this.DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(sql, this.DBConnection))
                {
                    using (IDataReader dr = valreza.Data.IDbCommandRetryHelper.ExecuteReaderWithRetry(cmd))
                    {
                        while (dr.Read())
                        {
                            ScanProfile profile = GetProfile(dr);
                            profiles.Add(profile);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return profiles;
        }

        /// <summary>
        /// The database-generated id is written back into profile.Id, so the same object can later
        /// be passed to Update or Delete.
        /// </summary>
        public void Insert(ScanProfile profile)
        {
            // The trailing SELECT scope_identity() supplies the new id when the command runs as a
            // scalar, which happens only when no Oracle output parameter is returned below.
            string sql
                = "INSERT INTO ScanProfiles(Name,Data,Description,LastChangeOn) VALUES (@name,@data,@description,@lastChangeOn);SELECT scope_identity();";

            sql = valreza.Data.Database.AdjustSqlCommandForOracle(sql, this.DBConnection.Connection);


            try
            {
                object value = null;
                DbParameter param = null;

                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(sql, this.DBConnection))
                {
                    // value and param are passed by ref only as scratch variables; param is
                    // overwritten right after by the output parameter.
                    this.AddProfileParams(profile, ref value, ref param, cmd);

                    int id = -1;

                    // A non-null parameter means the id comes back through an output parameter, so
                    // the command runs as a non-query and the id is read from param.Value.
                    param = valreza.Data.Database.GetOracleOutputParameter(this.DBConnection.Connection);

                    if (param != null)
                    {
                        cmd.Parameters.Add(param);
                        valreza.Data.IDbCommandRetryHelper.ExecuteNonQueryWithRetry(cmd);

                        id = Convert.ToInt32(param.Value);
                    }
                    else
                        id = Convert.ToInt32(valreza.Data.IDbCommandRetryHelper.ExecuteScalarWithRetry(cmd));

                    profile.Id = id;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void Update(ScanProfile profile)
        {
            // Both a null profile and an Id of 0 or less are rejected before any SQL is built, so
            // a profile that was never inserted cannot be updated.
            if (profile == null)
                throw new ArgumentNullException("profile");

            if (profile.Id <= 0)
                throw new ArgumentNullException("id");

            string sql
                = "UPDATE ScanProfiles SET Data=@data,Description=@description,Name=@Name,LastChangeOn=@lastChangeOn WHERE Id=@id;";

            sql = valreza.Data.Database.AdjustSqlCommandForOracle(sql, this.DBConnection.Connection);

            try
            {
                DbParameter param = null;
                object value = null;

                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(sql, this.DBConnection))
                {
                    param 
                        = valreza.Data.Database.GetDbParameter(
                            "id", profile.Id, this.DBConnection.Connection);

                    cmd.Parameters.Add(param);

                    // AddProfileParams binds lastChangeOn to the current time, so every update
                    // refreshes the stored change time whatever profile.LastChangeOn holds.
                    this.AddProfileParams(profile, ref value, ref param, cmd);

                    valreza.Data.IDbCommandRetryHelper.ExecuteNonQueryWithRetry(cmd);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void Delete(ScanProfile profile)
        {
            string sql = "DELETE FROM ScanProfiles WHERE Id=@idx;";

            sql = valreza.Data.Database.AdjustSqlCommandForOracle(sql, this.DBConnection.Connection);

            try
            {
                DbParameter param = null;

                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(sql, this.DBConnection))
                {
                    param 
                        = valreza.Data.Database.GetDbParameter(
                            "idx", profile.Id, this.DBConnection.Connection);

                    cmd.Parameters.Add(param);

                    valreza.Data.IDbCommandRetryHelper.ExecuteNonQueryWithRetry(cmd);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        #endregion

        private ScanProfile GetProfile(IDataReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            // The profile is rebuilt by deserializing the Data blob; the column values below then
            // overwrite name, id, comment and change time, so the columns take precedence over the
            // serialized copy.
            ScanProfile profile = (ScanProfile)reader["Data"].ToObject();

            profile.Name = reader["Name"].ToString().TrimEnd(' ');
            profile.Id = int.Parse(reader["Id"].ToString());
            // Name has only trailing spaces trimmed, while Description loses all trailing
            // whitespace; a DBNull description becomes a null Comment.
            profile.Comment = reader["Description"] != null && !(reader["Description"] is DBNull) ? reader["Description"].ToString().TrimEnd() : null;
            profile.LastChangeOn = valreza.AF.Common.Converter.DateTimeConverter.ToDateTime(reader["LastChangeOn"], DateTime.MinValue, false);

            return profile;
        }

        /// <summary>
        /// Adds the profile params.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <param name="value">The value.</param>
        /// <param name="param">The param.</param>
        /// <param name="cmd">The CMD.</param>
        private void AddProfileParams(ScanProfile profile, ref object value, ref DbParameter param, IDbCommand cmd)
        {
            // A null or empty name or comment is stored as DBNull; such a profile reads back with
            // an empty Name, since DBNull converts to an empty string, and with a null Comment.
            value = !string.IsNullOrEmpty(profile.Name) ? profile.Name : Convert.DBNull;
            param = valreza.Data.Database.GetDbParameter("name", value, this.DBConnection.Connection);
            cmd.Parameters.Add(param);

            // The whole profile is serialized into the data column, so any field without its own
            // column persists only through this blob.
            param = valreza.Data.Database.GetDbParameter("data", profile.ToByteArray(), this.DBConnection.Connection);
            cmd.Parameters.Add(param);

            value = !string.IsNullOrEmpty(profile.Comment) ? profile.Comment : Convert.DBNull;
            param = valreza.Data.Database.GetDbParameter("description", value, this.DBConnection.Connection);
            cmd.Parameters.Add(param);

            param = valreza.Data.Database.GetDbParameter("lastChangeOn", DateTime.Now, this.DBConnection.Connection);
            cmd.Parameters.Add(param);
        }

        /// <summary>
        /// Gets the by id.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        public ScanProfile GetById(int id)
        {
            this.DBConnection.OpenConnection();

            string sql = "SELECT * FROM ScanProfiles WHERE Id=@id;";
            sql = valreza.Data.Database.AdjustSqlCommandForOracle(sql, this.DBConnection.Connection);

            try
            {
                DbParameter param = null;

                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(sql, this.DBConnection))
                {
                    param = valreza.Data.Database.GetDbParameter("id", id, this.DBConnection.Connection);

                    cmd.Parameters.Add(param);

                    using (IDataReader dr = valreza.Data.IDbCommandRetryHelper.ExecuteReaderWithRetry(cmd))
                    {
                        // The loop returns on the first row, so it acts as a single read; with no
                        // matching row the exception below is thrown, then logged and rethrown by
                        // the catch.
                        while (dr.Read())
                        {
                            return GetProfile(dr);
                        }
                        throw new Exception("Ein profil mit der id " + id.ToString() + " existiert nicht.");
                    }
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

/*
 * Reads and writes DmsFingerprints rows. Each row holds a fingerprint id, a DMS name, an
 * unknown-DMS flag, a file id, a change time, and a Fingerprint object stored as the bytes from
 * ToByteArray and read back through ToObject. Every SQL text is passed through
 * AdjustSqlCommandForOracle with the current connection before it runs, and statements run through
 * the retry helpers. All reads map rows through CreateDmsFingerprintFromReader, whether they
 * return one fingerprint or a list, so a change to the column mapping affects every getter. Insert
 * and update log their failures and rethrow them, while the getters let exceptions propagate
 * without logging.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.AF.Data;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.AF.Common.Extensions;
using valreza.Data;
using valreza.Learning.Data.IRepositories.Fingerprints.DMS;
using valreza.Learning.Domain.Entities.Recognition;
using System.Data;
using System.Data.Common;

namespace valreza.Learning.Data.Repositories.Fingerprints.DMS
{
    public class DmsFingerprintRepository : RepositoryBase, IDmsFingerprintRepository
    {
        #region prop and const

        private static readonly ILog _log = LogManager.GetLogger(typeof(DmsFingerprintRepository));
        #endregion

        #region ctor

        public DmsFingerprintRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        #endregion

        #region methodes

        /// <summary>
        /// Writes a new row and stores the generated key back into dmsFingerprint.Id. The argument
        /// itself is not checked for null before its members are read.
        /// </summary>
        public void InsertDmsFingerprint(DmsFingerprint dmsFingerprint)
        {
            // FingerprintId must be at least 1 and Data must not be null. Both are rejected with
            // ArgumentException before any SQL runs.
            if (dmsFingerprint.FingerprintId < 1)
                throw new ArgumentException("dmsFingerprint.FingerprintId");
            if (dmsFingerprint.Data == null)
                throw new ArgumentException("dmsFingerprint.Data");

            const string strSql =
                "INSERT INTO DmsFingerprints(FingerprintId,DmsName,IsUnknownDms,Data,FileId,LastChangeOn)" +
                "VALUES (@fpid,@dmn,@isunknowndms,@datax,@fileid,@lastchangeon);Select scope_Identity();";
            var sql = Database.AdjustSqlCommandForOracle(strSql, DBConnection.Connection);

            try
            {
                DbParameter parameter;
                using (var command = Statics.GetCommand(sql, DBConnection))
                {
                    parameter = Database.GetDbParameter("fpid", dmsFingerprint.FingerprintId, DBConnection.Connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("dmn", dmsFingerprint.DmsName, DBConnection.Connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("isunknowndms", dmsFingerprint.IsUnknownDms, DBConnection.Connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("datax", dmsFingerprint.Data.ToByteArray(), DBConnection.Connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("fileid", dmsFingerprint.FileId, DBConnection.Connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("lastchangeon", dmsFingerprint.LastChangeOn, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    int newId = 0;
                    // If the helper supplies an output parameter for this connection, the
                    // statement runs as a non-query and the new id is read from that parameter. If
                    // it returns null, the id comes from the scalar result of scope_Identity.
                    parameter = Database.GetOracleOutputParameter(DBConnection.Connection);

                    if (parameter != null)
                    {
                        command.Parameters.Add(parameter);
                        command.ExecuteNonQueryWithRetry();
                        // Convert.ToInt32 accepts whatever numeric type the provider puts in the
                        // parameter or scalar, such as a decimal.
                        newId = Convert.ToInt32(parameter.Value);
                    }
                    else
                    {
                        newId = Convert.ToInt32(command.ExecuteScalarWithRetry());
                    }
                    dmsFingerprint.Id = newId;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Delete a fingerprint
        /// </summary>
        public void DeleteDmsFingerprint(DmsFingerprint dmsFingerprint)
        {
            // Rows are deleted by Id only. An Id with no row deletes nothing and raises no error.
            const string strSql = "DELETE FROM DmsFingerprints WHERE Id=@id;";
            var sql = Database.AdjustSqlCommandForOracle(strSql, DBConnection.Connection);

            try
            {
                using (var cmd = Statics.GetCommand(sql, DBConnection))
                {
                    var parameter = Database.GetDbParameter("id", dmsFingerprint.Id, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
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
        /// Gets all dms fingerprints
        /// </summary>
        public List<DmsFingerprint> GetDmsFingerprints()
        {
            // SELECT * is used here, so the mapper has to find its columns by name rather than by
            // position.
            const string strSql = "SELECT * FROM DmsFingerprints";
            var sql = Database.AdjustSqlCommandForOracle(strSql, DBConnection.Connection);
            using (var cmd = Statics.GetCommand(sql, DBConnection))
                using (var reader = cmd.ExecuteReaderWithRetry())
                    return GetDmsFingerprints(reader);
        }

        /// <summary>
        /// Returns the first row mapped, or null when the reader is empty. The loop never runs more
        /// than once because it returns inside.
        /// </summary>
        private DmsFingerprint GetDmsFingerprint(IDataReader reader)
        {
            while (reader.Read())
            {
                var dmsfp = CreateDmsFingerprintFromReader(reader);
                return dmsfp;
            }
            return null;
        }

        /// <summary>
        /// Every getter that builds a DmsFingerprint from a row goes through this mapper.
        /// </summary>
        private DmsFingerprint CreateDmsFingerprintFromReader(IDataReader reader)
        {
            var dmsfp = new DmsFingerprint();
            // Going through ToString and int.Parse works for any provider type whose text form is
            // an integer, for example a decimal with no fraction. A DBNull here ends in a
            // FormatException.
            dmsfp.Id = int.Parse(reader["Id"].ToString());
            dmsfp.FingerprintId = int.Parse(reader["FingerprintId"].ToString());
            // TrimEnd strips trailing spaces, so a padded name such as "DMS1   " becomes "DMS1".
            dmsfp.DmsName = reader["DmsName"].ToString().TrimEnd();
            // A null or DBNull flag reads as false. Any other value must have the text form "True"
            // or "False", because Convert.ToBoolean on a string throws for anything else.
            dmsfp.IsUnknownDms = reader["IsUnknownDms"] != null && reader["IsUnknownDms"].GetType() != typeof(DBNull) && Convert.ToBoolean(reader["IsUnknownDms"].ToString());
            var data = reader["Data"];
            dmsfp.FileId = (int)reader["FileId"];
            // The stored bytes are turned back into an object by ToObject and cast to Fingerprint.
            // The cast throws if the object is of another type.
            dmsfp.Data = (Fingerprint)data.ToObject();
            dmsfp.LastChangeOn = reader.GetFromReader<DateTime>("LastChangeOn");

            // The name taken from the row overrides any name held inside the deserialized
            // Fingerprint, so the two always agree after a read.
            if (dmsfp.Data != null)
            {
                //Hier den Namen aus der Datenbank im Fingerprint setzen
                dmsfp.Data.DmsName = dmsfp.DmsName;
            }
            return dmsfp;
        }

        /// <summary>
        /// Returns an empty list, not null, when nothing matches.
        /// </summary>
        private List<DmsFingerprint> GetDmsFingerprints(IDataReader reader)
        {
            var fps = new List<DmsFingerprint>();
            while (reader.Read())
            {
                var dmsfp = CreateDmsFingerprintFromReader(reader);
                fps.Add(dmsfp);
            }
            return fps;
        }

        /// <summary>
        /// Overwrites every column of the row with this Id. Validation runs before any SQL is
        /// built, and its rules match InsertDmsFingerprint plus a non-null argument and a positive
        /// Id.
        /// </summary>
        public void UpdateDmsFingerprint(DmsFingerprint dmsFingerprint)
        {
            if (dmsFingerprint == null)
                throw new ArgumentNullException("dmsFingerprint");
            // Id must be positive, because ids from the insert path come from the database
            // identity.
            if (dmsFingerprint.Id <= 0)
                throw new ArgumentNullException("id");
            if (dmsFingerprint.FingerprintId < 1)
                throw new ArgumentException("dmsFingerprint.FingerprintId");
            if (dmsFingerprint.Data == null)
                throw new ArgumentException("dmsFingerprint.Data");

            const string strSql =
                "UPDATE DmsFingerprints SET DmsName=@name,IsUnknownDms=@isUnknowdms,FingerprintId=@fingerprintId,Data=@datax,FileId=@fileid,LastChangeOn=@lastchangeon  WHERE Id=@id;";
            var sql = Database.AdjustSqlCommandForOracle(strSql, DBConnection.Connection);

            try
            {
                DbParameter parameter;
                object val;
                using (var command = Statics.GetCommand(sql, DBConnection))
                {
                    parameter = Database.GetDbParameter("id", dmsFingerprint.Id, DBConnection.Connection);
                    command.Parameters.Add(parameter);
                    // An empty or null DmsName is stored as DBNull rather than an empty string. A
                    // fingerprint saved this way later reads back with an empty name, because
                    // ToString on DBNull gives "".
                    val = !string.IsNullOrEmpty(dmsFingerprint.DmsName)
                                             ? dmsFingerprint.DmsName
                                             : DBNull.Value;
                    parameter = Database.GetDbParameter("name", val, DBConnection.Connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("isUnknowdms", dmsFingerprint.IsUnknownDms, DBConnection.Connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("fingerprintId", dmsFingerprint.FingerprintId, DBConnection.Connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("datax", dmsFingerprint.Data.ToByteArray(), DBConnection.Connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("fileid", dmsFingerprint.FileId, DBConnection.Connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("lastchangeon", dmsFingerprint.LastChangeOn, DBConnection.Connection);
                    command.Parameters.Add(parameter);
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
        /// Returns null when no row has this Id.
        /// </summary>
        public DmsFingerprint GetDmsFingerprint(int id)
        {
            const string strSql = "SELECT * FROM DmsFingerprints where Id=@id";
            var sql = Database.AdjustSqlCommandForOracle(strSql, DBConnection.Connection);
            using (var cmd = Statics.GetCommand(sql, DBConnection))
            {
                var parameter = Database.GetDbParameter("id", id, DBConnection.Connection);
                cmd.Parameters.Add(parameter);
                using (var reader = cmd.ExecuteReaderWithRetry())
                    return GetDmsFingerprint(reader);
            }
        }

        /// <summary>
        /// The name is matched with plain equality. A null dmsName therefore becomes a comparison
        /// with NULL, which SQL treats as no match.
        /// </summary>
        public List<DmsFingerprint> GetDmsFingerprints(string dmsName)
        {
            const string strSql = "SELECT * FROM DmsFingerprints where DmsName = @dmsName";
            var sql = Database.AdjustSqlCommandForOracle(strSql, DBConnection.Connection);
            using (var cmd = Statics.GetCommand(sql, DBConnection))
            {
                var parameter = Database.GetDbParameter("dmsName", dmsName, DBConnection.Connection);

                cmd.Parameters.Add(parameter);
                using (var reader = cmd.ExecuteReaderWithRetry())
                    return GetDmsFingerprints(reader);
            }
        }

        #endregion
    }
}

/*
 * Reads and writes SpecialFormat rows in the SpecialFormats table through the unit of work's
 * shared connection. Insert and Update build their values with one shared parameter builder, and
 * Get and GetAll map rows through CreateFormatFromReader by column name. A format refers to a
 * regex list and an allowed-values list only by id, and nothing here loads those lists. The
 * allowed and forbidden characters are stored as plain strings, one character per entry, and are
 * split back into char lists on read. Each public method logs any exception and rethrows it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Data;

namespace valreza.Learning.Data.Repositories.CaptureIntelligence
{
    public class SpecialFormatRepository : RepositoryBase, ISpecialFormatRepository
    {
        #region construct

        public SpecialFormatRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        #endregion

        #region private
        /// <summary>
        /// Returns null for a null or closed reader. A NULL Id, RegexListId or AllowedValuesListId
        /// becomes -1; GetInserOrUpdateParameters then writes -1 back as NULL, so a missing link
        /// survives a round trip. A NULL LastChangeOn becomes DateTime.MaxValue, while the
        /// RegexList mapping uses MinValue. A NULL Revision becomes 0.
        /// </summary>
        private SpecialFormat CreateFormatFromReader(IDataReader reader)
        {
            if (reader == null || reader.IsClosed)
                return null;

            SpecialFormat format = new SpecialFormat();
            object o = reader["Id"];
            format.Id = o == null || o == System.DBNull.Value ? -1 : Convert.ToInt32(o);
            o = reader["Name"];
            format.Name = o == null || o == System.DBNull.Value ? null : Convert.ToString(o);
            o = reader["InternalName"];
            format.InternalName = o == null || o == System.DBNull.Value ? null : Convert.ToString(o);
            o = reader["RegexListId"];
            format.RegexListId = o == null || o == System.DBNull.Value ? -1 : Convert.ToInt32(o);
            o = reader["AllowedValuesListId"];
            format.AllowedValuesListId = o == null || o == System.DBNull.Value ? -1 : Convert.ToInt32(o);
            o = reader["AllowedChars"];
            // A NULL column leaves AllowedCharacters as SpecialFormat initializes it. A stored
            // string "abc" becomes the three-item list a, b, c.
            string list = o == null || o == System.DBNull.Value ? null : Convert.ToString(o);
            if (list != null)
                format.AllowedCharacters = list.ToList();
            o = reader["ForbiddenChars"];
            list = o == null || o == System.DBNull.Value ? null : Convert.ToString(o);
            if (list != null)
                format.ForbiddenCharacters = list.ToList();
            o = reader["LastChangeOn"];
            format.LastChangeOn = o == null || o == System.DBNull.Value ? DateTime.MaxValue : Convert.ToDateTime(o);
            o = reader["Revision"];
            format.Revision = o == null || o == System.DBNull.Value ? 0 : Convert.ToInt32(o);
            return format;
        }
        /// <summary>
        /// Builds the eight parameters shared by Insert and Update. Name and InternalName are
        /// passed as they are, without the empty-to-DBNull step used for RegexList. Both character
        /// lists are joined into one string, so they must not be null; an empty list becomes an
        /// empty string rather than NULL. The lastchangeon value is the current local time, not
        /// format.LastChangeOn.
        /// </summary>
        private IEnumerable<DbParameter> GetInserOrUpdateParameters(SpecialFormat format)
        {
            List<DbParameter> parameters = new List<DbParameter>();
            DbParameter p = Database.GetDbParameter("namex", format.Name, DBConnection.Connection);
            parameters.Add(p);
            p = Database.GetDbParameter("regexlistid",
                format.RegexListId <= 0 ? null : (object) format.RegexListId, DBConnection.Connection);
            parameters.Add(p);
            // An AllowedValuesListId of 0 or less is sent as null, meaning no allowed-values list.
            // RegexListId of 0 or less is likewise sent as null.
            p = Database.GetDbParameter("allowedvalueslistid",
                format.AllowedValuesListId <= 0 ? null : (object) format.AllowedValuesListId, DBConnection.Connection);
            parameters.Add(p);
            p = Database.GetDbParameter("internalname", format.InternalName, DBConnection.Connection);
            parameters.Add(p);
            p = Database.GetDbParameter("allowedchars", new string(format.AllowedCharacters.ToArray()),
                DBConnection.Connection);
            parameters.Add(p);
            p = Database.GetDbParameter("forbiddenchars", new string(format.ForbiddenCharacters.ToArray()),
                DBConnection.Connection);
            parameters.Add(p);
            p = Database.GetDbParameter("revision", format.Revision, DBConnection.Connection);
            parameters.Add(p);
            p = Database.GetDbParameter("lastchangeon", DateTime.Now, DBConnection.Connection);
            parameters.Add(p);
            return parameters;
        }
        #endregion

        #region CRUD
        /// <summary>
        /// Rejects null and any format whose Id is above 0, so only a format with Id 0 or less,
        /// such as -1 from a NULL read, can be inserted. The new key is written into format.Id. It
        /// comes from the output parameter when one is returned, and otherwise from
        /// scope_Identity().
        /// </summary>
        public void Insert(SpecialFormat format)
        {
            if (format == null)
                throw new ArgumentNullException(nameof(format));
            if (format.Id > 0)
                throw new InvalidOperationException("SpecialFormat already exists");

            try
            {
                string sql = @"INSERT INTO SpecialFormats (Name, InternalName, RegexListId, AllowedValuesListId, AllowedChars, ForbiddenChars, LastChangeOn, Revision) VALUES (@namex, @internalname, @regexlistid, @allowedvalueslistid, @allowedchars, @forbiddenchars, @lastchangeon, @revision);SELECT scope_Identity();";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand com = Statics.GetCommand(sql, DBConnection))
                {
                    IEnumerable<DbParameter> parameters = GetInserOrUpdateParameters(format);
                    foreach (DbParameter p in parameters)
                    {
                        com.Parameters.Add(p);
                    }
                    DbParameter op = Database.GetOracleOutputParameter(DBConnection.Connection);
                    int id;
                    if (op != null)
                    {
                        com.Parameters.Add(op);
                        com.ExecuteNonQueryWithRetry();
                        id = Convert.ToInt32(op.Value);
                    }
                    else
                        id = Convert.ToInt32(com.ExecuteScalarWithRetry());
                    format.Id = id;
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Requires an Id above 0. The idx parameter is added after the shared ones. The
        /// affected-row count is not checked, so an id with no stored row changes nothing and
        /// raises no error.
        /// </summary>
        public void Update(SpecialFormat format)
        {
            if (format == null)
                throw new ArgumentNullException(nameof(format));
            if (format.Id <= 0)
                throw new InvalidOperationException("SpecialFormat does not exists");

            try
            {
                string sql = @"UPDATE SpecialFormats SET Name=@namex, InternalName=@internalname, RegexListId=@regexlistid, AllowedChars=@allowedchars, ForbiddenChars=@forbiddenchars, Revision=@revision, LastChangeOn=@lastchangeon, AllowedValuesListId=@allowedvalueslistid WHERE Id=@idx;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand com = Statics.GetCommand(sql, DBConnection))
                {
                    IEnumerable<DbParameter> parameters = GetInserOrUpdateParameters(format);
                    foreach (DbParameter dbParameter in parameters)
                    {
                        com.Parameters.Add(dbParameter);
                    }
                    DbParameter p = Database.GetDbParameter("idx", format.Id, DBConnection.Connection);
                    com.Parameters.Add(p);
                    com.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Unlike Update, this does not check Id, so any value, including 0 or -1, is sent to the
        /// DELETE as it is. format.Id is not reset afterwards.
        /// </summary>
        public void Delete(SpecialFormat format)
        {
            if (format == null)
                throw new ArgumentNullException(nameof(format));
            try
            {
                string sql = @"DELETE FROM SpecialFormats WHERE Id=@idx;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand com = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter p = Database.GetDbParameter("idx", format.Id, DBConnection.Connection);
                    com.Parameters.Add(p);
                    com.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// An id of 0 or less throws ArgumentNullException before any query runs. Otherwise it
        /// returns the first matching row, or null when no row matches.
        /// </summary>
        public SpecialFormat Get(int formatId)
        {
            if (formatId <= 0)
                throw new ArgumentNullException(nameof(formatId));
            try
            {
                string sql =
                    @"SELECT Id, Name, InternalName, AllowedChars, ForbiddenChars, RegexListId, AllowedValuesListId, LastChangeOn, Revision FROM SpecialFormats WHERE Id=@idx;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand com = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter p = Database.GetDbParameter("idx", formatId, DBConnection.Connection);
                    com.Parameters.Add(p);

                    using (IDataReader reader = com.ExecuteReaderWithRetry())
                    {
                        if (reader != null && reader.Read())
                        {
                            return CreateFormatFromReader(reader);
                        }
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                Log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Returns every stored format, skipping null results from the mapper. An empty table or a
        /// null reader gives an empty list.
        /// </summary>
        public List<SpecialFormat> GetAll()
        {
            List<SpecialFormat> formats = new List<SpecialFormat>();
            try
            {
                string sql =
                    @"SELECT Id, Name, InternalName, AllowedChars, ForbiddenChars, RegexListId, AllowedValuesListId, LastChangeOn, Revision FROM SpecialFormats;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand com = Statics.GetCommand(sql, DBConnection))
                {
                    using (IDataReader reader = com.ExecuteReaderWithRetry())
                    {
                        while (reader != null && reader.Read())
                        {
                            SpecialFormat format = CreateFormatFromReader(reader);
                            if (format != null)
                                formats.Add(format);
                        }
                    }
                }
                return formats;
            }
            catch (Exception e)
            {
                Log.Error(e);
                throw;
            }
        }
        #endregion

        /// <summary>
        /// One logger shared by all instances; the catch blocks record the exception here before
        /// rethrowing it.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(SpecialFormatRepository));
    }
}

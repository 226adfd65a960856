/*
 * Reads and writes rows of the DocumentImportStates table, each recording one imported file's
 * name, type name, message, numeric state and change/error timestamps. Every method passes its SQL
 * through Database.AdjustSqlCommandForOracle and then runs it with the retrying command helpers on
 * DBConnection. All reads turn rows into objects through GetStateFromReader. Insert and Update
 * both take their values from GetInsertOrUpdateParameters, so a column change has to be made
 * there, in the SQL strings and in the reader mapping together. Public methods log any exception
 * as an error and rethrow it unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;
using valreza.AF.Common;
using valreza.AF.Common.Converter;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories.ImportExport;
using valreza.Learning.Domain.Entities.ImportExport;

namespace valreza.Learning.Data.Repositories.ImportExport
{
    public class DocumentImportStateRepository : RepositoryBase, IDocumentImportStateRepository
    {
        /// <summary>
        /// Only hands the unit of work to the base class; the class keeps no state of its own
        /// beyond the shared static logger.
        /// </summary>
        public DocumentImportStateRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Returns one object per row in the order the reader yields them; an empty table gives an
        /// empty list, never null.
        /// </summary>
        public List<DocumentImportState> GetStates()
        {
            var result = new List<DocumentImportState>();
            try
            {
                string sql = "SELECT DISTINCT * FROM DocumentImportStates;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            var state = GetStateFromReader(reader);
                            result.Add(state);
                        }
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                // Logged here and then rethrown with `throw;`, which keeps the original stack
                // trace for the caller.
                _log.Error(ex);
                throw;
            }
        }

        public List<DocumentImportState> GetStates(string importProcessingType)
        {
            var result = new List<DocumentImportState>();
            try
            {
                string sql = "SELECT DISTINCT * FROM DocumentImportStates WHERE TypeName=@importProcessingType;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter para = Database.GetDbParameter("importProcessingType", importProcessingType, DBConnection.Connection);
                    command.Parameters.Add(para);

                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            var state = GetStateFromReader(reader);
                            result.Add(state);
                        }
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// The state filter is bound as the enum's int value, the same form Insert and Update
        /// write, so a row saved with a given ImportState is found by that value.
        /// </summary>
        public List<DocumentImportState> GetStates(string importProcessingType, ImportState importState)
        {
            var result = new List<DocumentImportState>();
            try
            {
                string sql = "SELECT DISTINCT * FROM DocumentImportStates WHERE TypeName=@importProcessingType AND State=@importState;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter para = Database.GetDbParameter("importProcessingType", importProcessingType, DBConnection.Connection);
                    command.Parameters.Add(para);
                    para = Database.GetDbParameter("importState", (int)importState, DBConnection.Connection);
                    command.Parameters.Add(para);

                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            var state = GetStateFromReader(reader);
                            result.Add(state);
                        }
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Maps the current reader row without advancing it, so callers must call Read first and
        /// the reader must still be open.
        /// </summary>
        private DocumentImportState GetStateFromReader(IDataReader readerIn)
        {
            var reader = new IDataReaderExtender(readerIn);
            DocumentImportState state = null;

            // Id is required: Convert.ToInt32 throws on DBNull, which makes the whole read fail
            // rather than produce a half-filled object.
            int id = Convert.ToInt32(reader["Id"]);
            state = new DocumentImportState(id);
            var value = reader["FileName"];
            // The string columns follow the same rule: NULL becomes null, anything else is
            // trimmed, so trailing padding from fixed-width columns never reaches callers.
            state.FileName = (value != null && value != DBNull.Value) ? value.ToString().Trim() : null;
            value = reader["TypeName"];
            state.TypeName = (value != null && value != DBNull.Value) ? value.ToString().Trim() : null;
            value = reader["Message"];
            state.Message = (value != null && value != DBNull.Value) ? value.ToString().Trim() : null;
            // The .Value unwrap makes LastChangeOn mandatory, while ReportedErrorOn is copied as
            // is and may stay empty.
            state.LastChangeOn = DateTimeConverter.ToDateTime(reader["LastChangeOn"]).Value;
            state.ReportedErrorOn = DateTimeConverter.ToDateTime(reader["ReportedErrorOn"]);

            // The unboxing cast `(byte)value` only succeeds when the provider returns a boxed
            // byte; an int, decimal or DBNull throws InvalidCastException. That exception is only
            // logged as a warning, so the row is still returned with State left at whatever the
            // constructor set.
            try
            {
                value = reader["State"];
                byte b = (byte)value;
                // Widened to int before the enum cast; for example, a stored byte 2 becomes
                // ImportState value 2.
                state.State = (ImportState)(int)b;
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }

            return state;
        }

        /// <summary>
        /// Builds the six shared parameters whose names must match the placeholders in both the
        /// INSERT and UPDATE text. Empty FileName or TypeName is sent as NULL, but an empty Message
        /// is sent as an empty string. A null Message therefore round-trips as "": it is saved as
        /// "", and GetStateFromReader reads it back trimmed as "" rather than null.
        /// </summary>
        private IEnumerable<DbParameter> GetInsertOrUpdateParameters(DocumentImportState documentExportState)
        {
            var parameters = new List<DbParameter>();
            var paraVal = !string.IsNullOrEmpty(documentExportState.FileName) ? documentExportState.FileName : Convert.DBNull;
            var para = valreza.Data.Database.GetDbParameter("FileName", paraVal, DBConnection.Connection);
            parameters.Add(para);
            paraVal = !string.IsNullOrEmpty(documentExportState.TypeName) ? documentExportState.TypeName : Convert.DBNull;
            para = valreza.Data.Database.GetDbParameter("typeName", paraVal, DBConnection.Connection);
            parameters.Add(para);
            paraVal = !string.IsNullOrEmpty(documentExportState.Message) ? documentExportState.Message : string.Empty;
            para = valreza.Data.Database.GetDbParameter("message", paraVal, DBConnection.Connection);
            parameters.Add(para);
            // State is stored as its int value, matching the int comparison in the filtered
            // GetStates query.
            paraVal = (int) documentExportState.State;
            para = valreza.Data.Database.GetDbParameter("state", paraVal, DBConnection.Connection);
            parameters.Add(para);
            // LastChangeOn is always stamped with the local DateTime.Now at save time; any value
            // already on the entity is ignored.
            para = valreza.Data.Database.GetDbParameter("lastChangeOn", DateTime.Now, DBConnection.Connection);
            parameters.Add(para);
            // Boxing a null nullable gives null, so `??` turns a missing ReportedErrorOn into
            // DBNull.Value for a database NULL.
            paraVal = (object)documentExportState.ReportedErrorOn ?? DBNull.Value;
            para = valreza.Data.Database.GetDbParameter("reportedErrorOn", paraVal, DBConnection.Connection);
            parameters.Add(para);

            return parameters;
        }

        /// <summary>
        /// Adds a row and writes the generated key back onto the passed object, so an Update
        /// afterwards passes the Id &gt; 0 check.
        /// </summary>
        public void Insert(DocumentImportState documentImportState)
        {
            if (documentImportState == null)
                throw new ArgumentNullException("documentExportState");

            int left = -1;
            // The batch inserts and then selects scope_Identity(), the identity created by this
            // insert in the same scope, which ExecuteScalar returns as the first column of the
            // first row.
            string sql = "INSERT INTO DocumentImportStates(FileName, TypeName, Message, State, LastChangeOn, ReportedErrorOn) VALUES (@FileName, @typeName, @message, @state, @lastChangeOn, @reportedErrorOn);SELECT scope_Identity();";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    var parameters = GetInsertOrUpdateParameters(documentImportState);
                    foreach (var para in parameters)
                    {
                        command.Parameters.Add(para);
                    }

                    // Two ways to get the new key: when GetOracleOutputParameter supplies a
                    // parameter, the statement runs as a non-query and the key is read from that
                    // parameter; otherwise the scalar result of the batch is used.
                    var outputPara = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (outputPara != null)
                    {
                        command.Parameters.Add(outputPara);
                        command.ExecuteNonQueryWithRetry();
                        left = Convert.ToInt32(outputPara.Value);
                    }
                    else
                        left = Convert.ToInt32(command.ExecuteScalarWithRetry());

                    // Only set after a successful execution; on an exception the caller's object
                    // keeps its previous Id.
                    documentImportState.Id = left;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Overwrites all six columns of the row with the given Id; a non-positive Id is rejected
        /// before any SQL runs.
        /// </summary>
        public void Update(DocumentImportState documentImportState)
        {
            if (documentImportState == null)
                throw new ArgumentNullException("documentImportState");
            if (documentImportState.Id <= 0)
                throw new ArgumentNullException("id");

            // LastChangeOn is refreshed on every update through the shared parameter builder, even
            // when no other value changed.
            string sql = "UPDATE DocumentImportStates SET FileName=@FileName, TypeName=@typeName, Message=@message, State=@state, ReportedErrorOn=@reportedErrorOn, LastChangeOn=@lastChangeOn  WHERE Id=@documentImportStateId;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    var parameters = GetInsertOrUpdateParameters(documentImportState);
                    foreach (var para in parameters)
                    {
                        command.Parameters.Add(para);
                    }
                    var idPara = Database.GetDbParameter("documentImportStateId", documentImportState.Id, DBConnection.Connection);
                    command.Parameters.Add(idPara);

                    // The affected-row count is not checked, so an Id with no matching row changes
                    // nothing and raises no error.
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
        /// Looks up by file name and type name; null, empty or whitespace-only values are rejected.
        /// Returns the first matching row or null. Without ORDER BY, which row comes first is not
        /// fixed when several rows match.
        /// </summary>
        public DocumentImportState Get(string fileName, string typeName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
                throw new ArgumentNullException("fileName");
            if (string.IsNullOrWhiteSpace(typeName))
                throw new ArgumentNullException("typeName");

            try
            {
                string sql = "SELECT DISTINCT * FROM DocumentImportStates WHERE FileName=@fileName AND TypeName=@typeName;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter para = Database.GetDbParameter("fileName", fileName, DBConnection.Connection);
                    command.Parameters.Add(para);
                    para = Database.GetDbParameter("typeName", typeName, DBConnection.Connection);
                    command.Parameters.Add(para);

                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        if (reader.Read())
                        {
                            // Returning inside the using blocks still disposes the reader and
                            // command before the value reaches the caller.
                            return GetStateFromReader(reader);
                        }
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Fetches one row by key, returning null when none exists; a non-positive id is rejected
        /// before querying.
        /// </summary>
        public DocumentImportState GetState(int documentImportStateId)
        {
            if (documentImportStateId <= 0)
                throw new ArgumentNullException("documentImportStateId");

            try
            {
                string sql = "SELECT DISTINCT * FROM DocumentImportStates WHERE Id=@documentImportStateId;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter para = Database.GetDbParameter("documentImportStateId", documentImportStateId, DBConnection.Connection);
                    command.Parameters.Add(para);

                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        if (reader.Read())
                        {
                            return GetStateFromReader(reader);
                        }
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Removes the row with the given key; deleting an id that has no row is a silent no-op
        /// because the result count is ignored.
        /// </summary>
        public void Delete(int id)
        {
            if (id <= 0)
                throw new ArgumentNullException("id");

            try
            {
                string sql = "DELETE FROM DocumentImportStates WHERE Id=@idx;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter para = Database.GetDbParameter("idx", id, DBConnection.Connection);
                    command.Parameters.Add(para);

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
        /// One static logger shared by all instances, used for errors in the public methods and for
        /// warnings from state conversion.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentImportStateRepository));
    }
}

/*
 * Reads and writes rows of the DocumentExportStates table, each recording a document's export
 * state for one processing type, with a message and a change time. Every command is built the same
 * way: the SQL text is passed through Database.AdjustSqlCommandForOracle for the current
 * connection, wrapped by Statics.GetCommand, given named parameters from Database.GetDbParameter,
 * and run with the retrying execute helpers. Reads map each row through GetStateFromReader, while
 * Insert and Update share GetInsertOrUpdateParameters so both write the same five columns. Most
 * methods log an error and rethrow the original exception; ResetExportInfo has no such handler.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories.ImportExport;
using valreza.Learning.Domain.Entities.ImportExport;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using valreza.AF.Common.Converter;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.Repositories.ImportExport
{
    public class DocumentExportStateRepository : RepositoryBase, IDocumentExportStateRepository
    {
        /// <summary>
        /// Shared by all instances; used for the error logs in the catch blocks and for the warning
        /// when the State column cannot be read.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentExportStateRepository));

        public DocumentExportStateRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {

        }

        /// <summary>
        /// Returns every row for the given document, mapped one per row in the order the reader
        /// yields them; an unknown document gives an empty list rather than null.
        /// </summary>
        public List<DocumentExportState> GetStates(string documentId)
        {
            var states = new List<DocumentExportState>();

            try
            {
                string sql = "SELECT DISTINCT * FROM DocumentExportStates WHERE DocumentId=@documentId;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand statement = Statics.GetCommand(sql, DBConnection))
                {
                    var parameter = Database.GetDbParameter("documentId", documentId, DBConnection.Connection);
                    statement.Parameters.Add(parameter);

                    using (var reader = statement.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            var state = GetStateFromReader(reader);
                            states.Add(state);
                        }
                    }
                }
                return states;
            }
            catch (Exception e)
            {
                // The bare throw that follows rethrows the same exception with its original stack
                // trace after logging, so callers still see the failure.
                _log.Error(e);
                throw;
            }
        }

        public void Delete(int id)
        {
            // Ids of zero or less are rejected with ArgumentNullException before any SQL runs, so
            // callers catching that type also see this case.
            if (id <= 0) throw new ArgumentNullException(nameof(id));
            try
            {
                // Deletes by primary key; the affected-row count is discarded, so deleting an id
                // that is not present gives no signal at this level.
                string sql = "DELETE FROM DocumentExportStates WHERE Id=@idx;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand statement = Statics.GetCommand(sql, DBConnection))
                {
                    var parameter = Database.GetDbParameter("idx", id, DBConnection.Connection);
                    statement.Parameters.Add(parameter);

                    statement.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Looks up the state for one document and processing type; the type name goes through
        /// ReduceString(255) just as it does on write, so the lookup matches what Insert and Update
        /// stored.
        /// </summary>
        public DocumentExportState GetState(string documentId, string exportProcessingType)
        {
            try
            {
                string sql = "SELECT DISTINCT * FROM DocumentExportStates WHERE DocumentId=@documentId AND TypeName=@typeName;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand statement = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter documentIdParameter = Database.GetDbParameter("documentId", documentId, DBConnection.Connection);
                    statement.Parameters.Add(documentIdParameter);

                    DbParameter typeNameParameter = Database.GetDbParameter("typeName", exportProcessingType.ReduceString(255), DBConnection.Connection);
                    statement.Parameters.Add(typeNameParameter);

                    using (IDataReader reader = statement.ExecuteReaderWithRetry())
                    {
                        // The loop body returns on the first row, so at most one row is mapped;
                        // further matches are ignored, and no match falls through to return null.
                        while (reader.Read())
                        {
                            return GetStateFromReader(reader);
                        }
                    }
                }

                return null;
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Removes every row from the table with no WHERE clause and no try/catch, so any failure
        /// propagates without being logged here.
        /// </summary>
        public void ResetExportInfo()
        {
            string sql = "TRUNCATE TABLE [dbo].[DocumentExportStates];";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
            {
                command.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Same first-row-or-null pattern as the document and type lookup, keyed by Id; ids of zero
        /// or less throw ArgumentNullException before querying.
        /// </summary>
        public DocumentExportState GetState(int documentExportStateId)
        {
            if (documentExportStateId <= 0) throw new ArgumentNullException(nameof(documentExportStateId));
            try
            {
                string sql = "SELECT DISTINCT * FROM DocumentExportStates WHERE Id=@documentExportStateId;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand statement = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter documentExportStateIdParameter = Database.GetDbParameter("documentExportStateId", documentExportStateId, DBConnection.Connection);
                    statement.Parameters.Add(documentExportStateIdParameter);

                    using (IDataReader reader = statement.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            return GetStateFromReader(reader);
                        }
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Public so other code can map a reader that is already positioned; it reads only the
        /// current row and does not advance it. The reader is wrapped in IDataReaderExtender before
        /// any column is accessed.
        /// </summary>
        public DocumentExportState GetStateFromReader(IDataReader readerIn)
        {
            var reader = new IDataReaderExtender(readerIn, true);
            DocumentExportState documentExportState = null;

            // Id is required: Convert.ToInt32 on a DBNull value throws, unlike the text columns
            // below.
            var id = Convert.ToInt32(reader["Id"]);
            documentExportState = new DocumentExportState(id);
            var val = reader["DocumentId"];
            // Text columns map DBNull to null and trim surrounding whitespace, so " A1 " becomes
            // "A1".
            documentExportState.DocumentId = (val != null && val != DBNull.Value) ? val.ToString().Trim() : null;
            val = reader["TypeName"];
            documentExportState.TypeName = (val != null && val != DBNull.Value) ? val.ToString().Trim() : null;
            val = reader["Message"];
            documentExportState.Message = (val != null && val != DBNull.Value) ? val.ToString().Trim() : null;
            // Taking .Value means that if the converter returns no date, an
            // InvalidOperationException is thrown and no entity is returned.
            documentExportState.LastChangeOn = DateTimeConverter.ToDateTime(reader["LastChangeOn"]).Value;

            // State gets its own try block because the column is unboxed as a byte, and a boxed
            // value of any other numeric type makes that cast throw. The exception is logged as a
            // warning, and the entity is returned without State being assigned by this method.
            try
            {
                val = reader["State"];
                byte val4=(byte)val;
                documentExportState.State = (ExportState)val4;
            }
            catch (Exception e)
            {
                _log.Warn(e);
                
            }
            return documentExportState;
        }

        /// <summary>
        /// Builds the five parameters shared by Insert and Update. A null or empty DocumentId or
        /// TypeName becomes DBNull, while a null or empty Message becomes an empty string. TypeName
        /// goes through ReduceString with 255 and Message with 2000.
        /// </summary>
        private IEnumerable<DbParameter> GetInsertOrUpdateParameters(DocumentExportState documentExportState)
        {
            List<DbParameter> parameters = new List<DbParameter>();
            var dummy = !string.IsNullOrEmpty(documentExportState.DocumentId) ? documentExportState.DocumentId : Convert.DBNull;
            DbParameter parameter = Database.GetDbParameter("documentId", dummy, DBConnection.Connection);
            parameters.Add(parameter);

            dummy = !string.IsNullOrEmpty(documentExportState.TypeName) ? documentExportState.TypeName.ReduceString(255) : Convert.DBNull;
            parameter = Database.GetDbParameter("typeName", dummy, DBConnection.Connection);
            parameters.Add(parameter);

            dummy = !string.IsNullOrEmpty(documentExportState.Message) ? documentExportState.Message.ReduceString(2000) : "";
            parameter = Database.GetDbParameter("message", dummy, DBConnection.Connection);
            parameters.Add(parameter);
            

            // State is written as its int value but read back by unboxing a byte, so enum values
            // have to stay within 0 to 255 to round-trip.
            dummy = (int)documentExportState.State;
            parameter = Database.GetDbParameter("state", dummy, DBConnection.Connection);
            parameters.Add(parameter);

            // LastChangeOn always takes the local current time when the parameters are built, so
            // any LastChangeOn already set on the entity is not written.
            parameter = Database.GetDbParameter("lastChangeOn", DateTime.Now, DBConnection.Connection);
            parameters.Add(parameter);

            return parameters;
        }

        /// <summary>
        /// Inserts a new row and writes the generated key back to documentExportState.Id; the SQL
        /// ends with SELECT scope_Identity() so the new identity comes back from the same command.
        /// </summary>
        public void Insert(DocumentExportState documentExportState)
        {
            if (documentExportState == null) throw new ArgumentNullException(nameof(documentExportState));

            int id = -1;

            string sql = "INSERT INTO DocumentExportStates(DocumentId, TypeName, Message, State, LastChangeOn) " +
                         "VALUES (@documentId, @typeName, @message, @state, @lastChangeOn);" +
                         "SELECT scope_Identity();";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand statement = Statics.GetCommand(sql, DBConnection))
                {
                    var parameters = GetInsertOrUpdateParameters(documentExportState);
                    foreach (var dbParameter in parameters)
                    {
                        statement.Parameters.Add(dbParameter);
                    }
                    // When Database.GetOracleOutputParameter returns a parameter, the key is read
                    // from that output parameter after a non-query execute. Otherwise the scalar
                    // result of the trailing SELECT is converted to int. The initial -1 is
                    // overwritten in both branches.
                    var output = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (output != null)
                    {
                        statement.Parameters.Add(output);
                        statement.ExecuteNonQueryWithRetry();
                        id = Convert.ToInt32(output.Value);
                    }
                    else
                        id = Convert.ToInt32(statement.ExecuteScalarWithRetry());

                    documentExportState.Id = id;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Overwrites all five columns of the row matching the entity's Id. It requires a non-null
        /// entity with an Id above zero; otherwise ArgumentNullException is thrown.
        /// </summary>
        public void Update(DocumentExportState documentExportState)
        {
            if (documentExportState == null) throw new ArgumentNullException(nameof(documentExportState));
            if (documentExportState.Id <= 0) throw new ArgumentNullException("id");

            string sql = "UPDATE DocumentExportStates " +
                         "SET DocumentId=@documentId, TypeName=@typeName, Message=@message, State=@state, LastChangeOn=@lastChangeOn  " +
                         "WHERE Id=@documentExportStateId;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand statement = Statics.GetCommand(sql, DBConnection))
                {
                    var parameters = GetInsertOrUpdateParameters(documentExportState);
                    foreach (var dbParameter in parameters)
                    {
                        statement.Parameters.Add(dbParameter);
                    }
                    // The key gets its own name, documentExportStateId, which is distinct from the
                    // five shared parameter names, so the WHERE clause binds to it.
                    DbParameter updateParameter = Database.GetDbParameter("documentExportStateId", documentExportState.Id, DBConnection.Connection);
                    statement.Parameters.Add(updateParameter);

                    statement.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Deletes by the entity's Id, with the same null and Id checks as Update; like
        /// Delete(int), it ignores how many rows were removed.
        /// </summary>
        public void Delete(DocumentExportState documentExportState)
        {
            if (documentExportState == null) throw new ArgumentNullException(nameof(documentExportState));
            if (documentExportState.Id <= 0) throw new ArgumentNullException("id");

            try
            {
                string sql = "DELETE FROM DocumentExportStates WHERE Id=@documentExportStateId;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand statement = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter parameter = Database.GetDbParameter("documentExportStateId", documentExportState.Id, DBConnection.Connection);
                    statement.Parameters.Add(parameter);

                    statement.ExecuteNonQueryWithRetry();
                }

            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }

        }
      
    }
}

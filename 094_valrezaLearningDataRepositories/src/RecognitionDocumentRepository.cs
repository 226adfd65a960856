using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Data.Repositories
{
    /// <summary>
    /// Stores one zipped, serialized RecognitionDocument per ArchiveId and RecognitionSource pair.
    /// Every public database method logs a failure and then rethrows it unchanged.
    /// </summary>
    public class RecognitionDocumentRepository : RepositoryBase, IRecognitionDocumentRepository
    {
        // Initialize the logger for the class
        private static readonly ILog _log = LogManager.GetLogger(typeof(RecognitionDocumentRepository));

        /// <summary>
        /// Constructor with UnitOfWork.
        /// No exceptions will be thrown if a Unit Of Work is provided.
        /// </summary>
        /// <param name="unitOfWork">An instance of a Unit Of Work</param>
        public RecognitionDocumentRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }
        
        /// <summary>
        /// Insert a record into the RecognitionDocuments table.
        /// </summary>
        /// <param name="document">The RecognitionDocument we wish to store</param>
        /// <param name="source">The RecognitionSource we wish to store</param>
        public void Insert(RecognitionDocument document, RecognitionSource source)
        {
            if (document == null)
                throw new ArgumentNullException("document");
            // A null ArchiveId and an empty one are treated the same way. Both raise
            // ArgumentNullException named "archiveId", so callers cannot tell them apart by the
            // exception type.
            if (document.ArchiveId == null || document.ArchiveId == string.Empty)
                throw new ArgumentNullException("archiveId");
            try
            {
                string sql = "INSERT INTO RecognitionDocuments " +
                             "(ArchiveId,Data,RecognitionSource) VALUES (@archiveId,@data,@recognitionSource);";
                // The SQL is written in SQL Server form with @ parameters and is adjusted for the
                // live connection before the command is built. Parameter names below are passed
                // without the @ and must match the names in the SQL text.
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (var command = Statics.GetCommand(sql, DBConnection))
                {
                    var dbParam = Database.GetDbParameter("archiveId", document.ArchiveId, DBConnection.Connection);
                    command.Parameters.Add(dbParam);

                    // Data is the zipped serialized document, not the raw object. Readers must
                    // unzip it with ToObjectFromZipByteArray and cast it back to
                    // RecognitionDocument.
                    var data = RecognitionDocumentToZipByteArray(document);
                    dbParam = Database.GetDbParameter("data", data, DBConnection.Connection);
                    command.Parameters.Add(dbParam);

                    // The source is stored as the enum member's name text. Reads match on the same
                    // text, so renaming an enum member leaves rows stored under the old name
                    // unreachable.
                    dbParam = Database.GetDbParameter("recognitionSource", source.ToString(), DBConnection.Connection);
                    command.Parameters.Add(dbParam);

                    // No existence check is made here. Whether a second row for the same ArchiveId
                    // and source is rejected depends only on the table. Callers can use
                    // ResultsExistsForArchiveId to choose between Insert and Update.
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
        /// Updates a record in the RecognitionDocuments table.
        /// </summary>
        /// <param name="document">The RecognitionDocument we wish to use to update the table</param>
        /// <param name="source">The RecognitionSource we wish to use to update the table</param>
        public void Update(RecognitionDocument document, RecognitionSource source)
        {
            if (document == null)
                throw new ArgumentNullException("document");
            if (document.ArchiveId == null || document.ArchiveId == string.Empty)
                throw new ArgumentNullException("archiveId");
            try
            {
                // Only Data is rewritten; ArchiveId and source select the row. If no row matches,
                // nothing changes and no error is raised, because the affected-row count is
                // ignored.
                string sql = "UPDATE RecognitionDocuments SET Data=@data WHERE ArchiveId=@archiveId and RecognitionSource=@recognitionSource;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (var command = Statics.GetCommand(sql, DBConnection))
                {
                    var dbParam = Database.GetDbParameter("archiveId", document.ArchiveId, DBConnection.Connection);
                    command.Parameters.Add(dbParam);

                    var data = RecognitionDocumentToZipByteArray(document);
                    dbParam = Database.GetDbParameter("data", data, DBConnection.Connection);
                    command.Parameters.Add(dbParam);

                    dbParam = Database.GetDbParameter("recognitionSource", source.ToString(), DBConnection.Connection);
                    command.Parameters.Add(dbParam);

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
        /// Serializes and zips the document for the Data column, and logs how long the zipping took
        /// under the document's ArchiveId.
        /// </summary>
        private byte[] RecognitionDocumentToZipByteArray(RecognitionDocument document)
        {
            //hack from here
            var trimedDocument = UpdateDocumentForRecognitionDocumentsTable(document);
            //to here
            Stopwatch watch = new Stopwatch();
            watch.Start();
            
            // The timing covers only the zipping step, not the call above it.
            var result = trimedDocument.ToZipByteArray();

            watch.Stop();
            string debugText = "RecognitionDocumentToZipByteArray(" + document.ArchiveId + ")";
            StopwatchLogExtension.WriteToLogger(watch, _log, debugText);
            DebugCTTools.WriteLine4Debug(debugText + $" in {watch.ElapsedMilliseconds} ms");
            return result;
        }

        private RecognitionDocument UpdateDocumentForRecognitionDocumentsTable(RecognitionDocument document)
        {
            if (DebugTools.IsCurrentPc(valreza.AF.Common.Tools.DebugTools.CompanyPc.TborsanP70))
                if (Debugger.IsAttached)
                    if (document.DataTables != null)
                        //find prepared LineItemData table
                        if (document.DataTables.FirstOrDefault(x => x.InternalName == "Invoice Line Items") is LineItemDataTable lineItemDataTable)
                        {
                        }
            return document;
        }

        /// <summary>
        /// Deletes a record from the RecognitionDocuments table.
        /// </summary>
        /// <param name="document">The RecognitionDocument we wish to use to delete from the table</param>
        /// <param name="source">The RecognitionSource we wish to use to delete from the table</param>
        public void Delete(RecognitionDocument document, RecognitionSource source)
        {
            if (document == null)
                throw new ArgumentNullException("document");
            // Unlike Insert and Update, a missing ArchiveId raises ArgumentException here, not
            // ArgumentNullException.
            if (string.IsNullOrEmpty(document.ArchiveId))
                throw new ArgumentException("ArchiveId is null");

            try
            {
                // The parameter is spelled in lower case here, and the name passed below must keep
                // that exact spelling.
                string sql = "DELETE FROM RecognitionDocuments WHERE ArchiveId=@archiveid and RecognitionSource=@recognitionSource;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (var command = Statics.GetCommand(sql, DBConnection))
                {
                    var dbParam = Database.GetDbParameter("archiveid", document.ArchiveId, DBConnection.Connection);
                    command.Parameters.Add(dbParam);

                    dbParam = Database.GetDbParameter("recognitionSource", source.ToString(), DBConnection.Connection);
                    command.Parameters.Add(dbParam);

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
        /// Check to see if the record exists already in our database 
        /// </summary>
        /// <param name="archiveId">pass in an archiveID to see if it exists in the table</param>
        /// <param name="source">pass in the recognition source to see if the archiveId from this source exists in the table</param>
        /// <returns>true if the record exists, false if it does not</returns>
        public bool ResultsExistsForArchiveId(string archiveId, RecognitionSource source)
        {
            // NOLOCK lets this read rows that are not yet committed, so a row being inserted in
            // another transaction can already count as existing. Data is selected, but only the
            // presence of a row is used.
            string sql = "SELECT Data FROM RecognitionDocuments WITH (NOLOCK) WHERE ArchiveId=@archiveId and RecognitionSource=@recognitionSource;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                DbParameter dbParam = null;
                using (var command = Statics.GetCommand(sql, DBConnection))
                {
                    dbParam = Database.GetDbParameter("archiveId", archiveId, DBConnection.Connection);
                    command.Parameters.Add(dbParam);

                    dbParam = Database.GetDbParameter("recognitionSource", source.ToString(), DBConnection.Connection);
                    command.Parameters.Add(dbParam);

                    // The method returns on the first row, so any number of matching rows gives
                    // true, and no rows gives false.
                    using (var reader = command.ExecuteReaderWithRetry())
                        while (reader.Read())
                            return true; // record exists
                    return false;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Retrieves a RecognitionDocument from the RecognitionDocuments table based on an ArchiveId
        /// </summary>
        /// <param name="archiveId">The ArchiveId to use to retrieve the RecognitionDocument from the table</param>
        /// <param name="source">The RecognitionSource to use to retrieve the RecognitionDocument from the table</param>
        /// <returns>The RecognitionDocument associated with the provided ArchiveId</returns>
        public RecognitionDocument GetByArchiveId(string archiveId, RecognitionSource source)
        {
            string sql = "SELECT Data FROM RecognitionDocuments WITH (NOLOCK) WHERE ArchiveId=@archiveId and RecognitionSource=@recognitionSource;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                DbParameter dbParam = null;
                using (var command = Statics.GetCommand(sql, DBConnection))
                {
                    dbParam = Database.GetDbParameter("archiveId", archiveId, DBConnection.Connection);
                    command.Parameters.Add(dbParam);

                    dbParam = Database.GetDbParameter("recognitionSource", source.ToString(), DBConnection.Connection);
                    command.Parameters.Add(dbParam);

                    using (var reader = command.ExecuteReaderWithRetry())
                        while (reader.Read())
                            return GetRecognitionDocumentFromReader(reader);
                    return null;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Get's all of the RecognitionDocuments in the table
        /// </summary>
        /// <returns>a list of all of the RecognitionDocuments</returns>
        public List<RecognitionDocument> GetAll(RecognitionSource source)
        {
            string sql = "SELECT Data FROM RecognitionDocuments WITH (NOLOCK) WHERE RecognitionSource=@recognitionSource;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (var command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter dbParam = null;
                    dbParam = Database.GetDbParameter("recognitionSource", source.ToString(), DBConnection.Connection);
                    command.Parameters.Add(dbParam);

                    // The whole result is read into a list before the reader is disposed. The
                    // returned list therefore does not depend on the open connection.
                    using (var reader = command.ExecuteReaderWithRetry())
                        return GetRecognitionDocumentsFromReader(reader);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        
        /// <summary>
        /// Get's a list of RecognitionDocuments from the data reader
        /// </summary>
        /// <param name="reader">A data reader for iterating over results</param>
        /// <returns>A list of RecognitionDocuments</returns>
        public List<RecognitionDocument> GetRecognitionDocumentsFromReader(IDataReader reader)
        {
            var documents = new List<RecognitionDocument>();
            while (reader.Read())
            {
                // The entry is null when a row's Data is NULL, so the list can hold null items.
                var rd = GetRecognitionDocumentFromReader(reader);
                documents.Add(rd);
            }
            return documents;
        }

        /// <summary>
        /// Reads a RecognitionDocument from a data reader
        /// </summary>
        /// <param name="reader">A data reader for iterating over results</param>
        /// <returns>A RecognitionDocument</returns>
        public RecognitionDocument GetRecognitionDocumentFromReader(IDataReader reader)
        {
            RecognitionDocument rd = null;

            var data = reader["Data"];

            // A missing column value comes back as DBNull.Value, not null, so both checks are
            // needed before unzipping.
            if (data != null && data != DBNull.Value)
            {
                var watch = new Stopwatch();
                watch.Start();

                // The direct cast throws InvalidCastException if the stored bytes hold some other
                // type.
                rd = (RecognitionDocument) data.ToObjectFromZipByteArray();

                watch.Stop();
                // The null-conditional is used because the unzipped object may itself be null, and
                // the log text must still be built.
                string debugText = "(RecognitionDocument)data.ToObjectFromZipByteArray(" + rd?.ArchiveId + ")";
                StopwatchLogExtension.WriteToLogger(watch, _log, debugText);
                DebugCTTools.WriteLine4Debug(debugText + $" in {watch.ElapsedMilliseconds} ms");
            }
            return rd;
        }

        /// <summary>
        /// Delete's the RecognitionDocuments from the RecognitionDocuments table based on ArchiveId
        /// </summary>
        /// <param name="archiveId">The ArchiveId of the records to delete</param>
        public void Delete(string archiveId)
        {
            // Unlike the Delete overload that takes a document, this one removes the rows for this
            // ArchiveId under every recognition source.
            string sql = "DELETE FROM RecognitionDocuments WHERE ArchiveId=@archiveId;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                DbParameter dbParam = null;
                using (var command = Statics.GetCommand(sql, DBConnection))
                {
                    dbParam = Database.GetDbParameter("archiveId", archiveId, DBConnection.Connection);
                    command.Parameters.Add(dbParam);

                    command.ExecuteNonQueryWithRetry();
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

#define DEBUG
#define TRACE
#pragma warning disable CS1591

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Parser;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.Common;
using valreza.Data;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.Results;
using System.Linq;
using valreza.Translation;
using System.Threading.Tasks;

namespace valreza.Learning.Data.Repositories
{
    /// <summary>
    /// Repository for recognition results that declares no instance fields of its own: each public
    /// method opens one command on DBConnection, runs it and disposes it, so the only state that
    /// lasts between calls is what sits in the database.
    /// </summary>
    public class ResultRepository : RepositoryBase, IResultRepository
    {
        /// <summary>
        /// One logger shared by all instances; catch blocks write the exception here, and most of
        /// them rethrow afterwards with a bare throw so the original stack trace is kept.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ResultRepository));

        /// <summary>
        /// Hands the unit of work to RepositoryBase; SetCompletionValuesForRecognitionResult later
        /// passes the same UnitOfWork to a second repository so that both work against the same
        /// unit of work.
        /// </summary>
        public ResultRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Setzt die Field-Results abgeschlossen
        /// </summary>
        public void SetRecognitionFieldResultsCompleted(List<string> archiveIds)
        {
            // A null list is rejected, while an empty list is accepted and does nothing because of
            // the Count check below.
            if (archiveIds == null) throw new ArgumentNullException(nameof(archiveIds));

            try
            {
                if (archiveIds.Count > 0)
                {
                    // Splits the ids into groups of 1000 so that no single UPDATE gets more than
                    // 1000 parameters; for example 2500 ids give groups of 1000, 1000 and 500 and
                    // therefore three statements.
                    var chunks = archiveIds.Chunk(1000).ToList();
                    foreach (var chunk in chunks)
                    {

                        // Materializes the group as a list so the parameter loop below can reach
                        // element i-1 by index.
                        var chunkRes = chunk.ToList();
                        var sb = new System.Text.StringBuilder();
                        sb.AppendLine("UPDATE RecognitionFieldResults SET IsCompleted=1 WHERE ");
                        // Builds the OR chain with 1-based parameter names; for a group of three
                        // the text becomes "ArchiveId=@archid1 OR ArchiveId=@archid2 OR
                        // ArchiveId=@archid3;", and these names must match the ones bound further
                        // down.
                        for (var i = 1; i <= chunkRes.Count; i++)
                        {
                            if (i == 1)
                            {
                                sb.Append("ArchiveId=@archid1");
                            }
                            else
                            {
                                sb.Append(" OR ArchiveId=@archid" + i);

                            }
                        }
                        sb.Append(";");
                        string sqlCommand = sb.ToString();
                        // The finished statement text is adjusted for the connection before the
                        // command is created, the same step every statement in this class goes
                        // through.
                        sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                        using (var comm = Statics.GetCommand(sqlCommand, DBConnection))
                        {
                            // Binds archid{i} to list element i-1, pairing the 1-based names in
                            // the SQL text with the 0-based list positions; a group of 1000
                            // therefore binds archid1 to archid1000.
                            for (var i = 1; i <= chunkRes.Count; i++)
                            {
                                var dbParameter = Database.GetDbParameter("archid" + i, chunkRes[i - 1], DBConnection.Connection);
                                comm.Parameters.Add(dbParameter);
                            }

                            // One round trip per group; a failure in a later group leaves the
                            // earlier groups already updated, and the catch below logs and
                            // rethrows.
                            comm.ExecuteNonQueryWithRetry();
                        }

                    }
                }
            }
            catch (Exception err)
            {
                // Logs how many ids were passed in together with the exception, then rethrows to
                // the caller.
                _log.ErrorFormat("Fehler beim Importieren der Erfassten Werte: Anzahl: {0} Err: {1}", archiveIds.Count, err);
                throw;
            }
        }

        /// <summary>
        /// Setzt das Field-Result der übergebenen ArchiveId abgeschlossen
        /// </summary>
        public void SetRecognitionFieldResultCompleted(string archiveId)
        {
            // Empty and null ids are both rejected, so an UPDATE is never sent without an
            // ArchiveId to match on.
            if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException(nameof(archiveId));

            try
            {
                // Marks every field-result row of this archive as completed, whatever field or
                // page it belongs to.
                string sqlCommand = "UPDATE RecognitionFieldResults SET IsCompleted=1 WHERE ArchiveId=@archid;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("archid", archiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Setzt die Results abgeschlossen
        /// </summary>
        public void SetRecognitionResultsCompleted(List<string> archiveIds)
        {
            // Same contract as SetRecognitionFieldResultsCompleted, but for the final results
            // table: null throws, an empty list does nothing.
            if (archiveIds == null) throw new ArgumentNullException(nameof(archiveIds));

            try
            {
                if (archiveIds.Count > 0)
                {
                    // Groups of 1000 ids, one UPDATE per group, for the same reason as in the
                    // field-result variant.
                    var chunks = archiveIds.Chunk(1000).ToList();
                    foreach (var chunk in chunks)
                    {
                        string sqlCommand = "UPDATE RecognitionResults SET IsCompleted=1 WHERE ";

                        // Builds the same 1-based OR chain of ArchiveId comparisons by string
                        // concatenation, ending in a semicolon.
                        for (var i = 1; i <= chunk.Count(); i++)
                        {
                            if (i == 1) sqlCommand += "ArchiveId=@archid1";
                            else
                                sqlCommand = sqlCommand + " OR ArchiveId=@archid" + i;
                        }
                        sqlCommand += ";";
                        sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                        using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                        {
                            // Binds archid{i} to chunk element i-1 with ElementAt, keeping the
                            // names aligned with the text built above.
                            for (var i = 1; i <= chunk.Count(); i++)
                            {
                                var dbParameter = Database.GetDbParameter("archid" + i, chunk.ElementAt(i - 1),
                                    DBConnection.Connection);
                                comm.Parameters.Add(dbParameter);
                            }

                            comm.ExecuteNonQueryWithRetry();
                        }
                    }
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Setzt das Result der übergebenen ArchiveId abgeschlossen
        /// </summary>
        public void SetRecognitionResultCompleted(string archiveId)
        {
            // Rejects null and empty ids before any SQL is built.
            if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException(nameof(archiveId));

            try
            {
                // Completes all final-result rows of the archive in one statement.
                string sqlCommand = "UPDATE RecognitionResults SET IsCompleted=1 WHERE ArchiveId=@archid;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("archid", archiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Gibt true zurück, falls bereits ein Datensatz vorhanden ist
        /// </summary>
        public bool FieldResultExists(string archiveId, int internalId, int page, RecognitionSource source)
        {
            if (string.IsNullOrEmpty(nameof(archiveId))) throw new ArgumentNullException(nameof(archiveId));
            if (internalId <= 0) throw new ArgumentNullException("fieldId");
            // Page numbers start at 1; zero or negative pages throw before the query runs.
            if (page <= 0) throw new ArgumentNullException(nameof(page));

            try
            {
                string sqlCommand = null;
                // FormTraining results are matched on FieldTableCloudId, every other source on
                // LearningFieldId, and both forms of the query carry internalId in the same @lfid
                // parameter. InsertFieldResult fills FieldTableCloudId only for FormTraining and
                // LearningFieldId only for SupplierLearning.
                if (source == RecognitionSource.FormTraining)
                {
                    sqlCommand = "SELECT TOP 1 Id FROM RecognitionFieldResults WITH (NOLOCK) WHERE FieldTableCloudId=@lfid AND ArchiveId=@archid AND Page=@page;";
                }
                else
                {
                    sqlCommand = "SELECT TOP 1 Id FROM RecognitionFieldResults WITH (NOLOCK) WHERE LearningFieldId=@lfid AND ArchiveId=@archid AND Page=@page;";
                }

                // The WITH (NOLOCK) hint in both queries reads without waiting for locks, so rows
                // written by transactions that are still open can already be counted.
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("archid", archiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    dbParameter = Database.GetDbParameter("lfid", internalId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    dbParameter = Database.GetDbParameter("page", page,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    // TOP 1 Id returns one Id or no row at all; ExecuteScalar gives null when
                    // there is no row, and DBNull is handled the same way, so both mean "not
                    // found".
                    var result = comm.ExecuteScalarWithRetry();
                    if (result == DBNull.Value || result == null) return false;
                    return true;
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Inserts a RecognizedFieldResult to database
        /// </summary>
        public void InsertFieldResult(RecognitionResult result)
        {
            // Public entry point that always allows one retry; the private overload gets
            // retry=false on its second attempt, so a failing insert recurses at most once.
            InsertFieldResult(result, true);
        }

        /// <summary>
        /// Inserts a RecognizedFieldResult to database
        /// </summary>
        private void InsertFieldResult(RecognitionResult result, bool retry)
        {
            // Besides the null check, the result goes through ValidateRecResult, which only logs
            // problems and shortens Keyword; it never rejects the result.
            if (result == null) throw new ArgumentNullException(nameof(result));

            ValidateRecResult(result);

            // Results for the Empfaengerregion field are not stored at all: the method returns
            // without touching the database and result.Id keeps its previous value.
            if (result.FieldName == TranslationKeys.Empfaengerregion)
            {
                return;
            }

            // A missing page only stops an attached debugger, once; the insert still goes ahead,
            // and a result without a region is moved to page 1 further down.
            if (result.Page < 1)
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Seite nicht gesetzt!");
            }

            try
            {
                // Debug trace of the three ids that identify the row being inserted.
                _log.Debug("Insert " + result.LearningFieldId + " " + result.ArchiveId + " " + result.FieldId);
                // The statement batch ends with SELECT scope_identity(), so when the scalar path
                // is used ExecuteScalar returns the Id created by this INSERT.
                string sqlCommand =
                    "INSERT INTO RecognitionFieldResults (FieldId,Value,OriginalValue,ValueRegion,Keyword,KeywordRegion,Page,ValidBeforeMerge,ValidAfterMerge,Exported,RecognitionSource,OCRSource,RecognitionDate,ArchiveId,ProfileId,LearningFieldId,InternalFormat,FormatConflict,MatchedFormats,FieldTableCloudId) VALUES (@fieldid,@fvalue,@origvalue,@valregion,@keyword,@keyregion,@page,@valid,@validmerge,@exported,@recsource,@ocrsource,@recdate,@archid,@profid,@lfieldid,@internalFormat,@formatConflict,@matchedFormats,@cloudid);SELECT scope_identity();";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                // Stays -1 only if neither execution path below runs; both paths overwrite it
                // before it is copied to result.Id.
                int newid = -1;
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    // FieldId is bound as it is, so -1 or 0 are written literally;
                    // InsertFinalResult, by contrast, writes NULL for non-positive field ids.
                    object val = result.FieldId;
                    var dbParameter = Database.GetDbParameter("fieldid", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // Null and empty text are both stored as NULL, so BuildResult later reads such
                    // a row back with Text == null rather than "".
                    val = !string.IsNullOrEmpty(result.Text) ? result.Text : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("fvalue", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = !string.IsNullOrEmpty(result.OriginalText) ? result.OriginalText : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("origvalue", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // The rectangle is stored as its ToString text; BuildResult turns it back with
                    // ToRectangle, so both sides depend on that text format.
                    val = result.Region.ToString();
                    dbParameter = Database.GetDbParameter("valregion", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = !string.IsNullOrEmpty(result.Keyword) ? result.Keyword : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("keyword", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.KeywordRegion.ToString();
                    dbParameter = Database.GetDbParameter("keyregion", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // A result with an empty value region is always stored on page 1, and the page
                    // is also changed on the object passed in, which the caller keeps seeing after
                    // the call.
                    if (result.Region == Rectangle.Empty) result.Page = 1;
                    val = result.Page;
                    dbParameter = Database.GetDbParameter("page", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // Booleans are written as 0 or 1 through Convert.ToInt32; BuildResult reads
                    // them back with Convert.ToBoolean and maps NULL to false.
                    val = Convert.ToInt32(result.ValidBeforeMerge);
                    dbParameter = Database.GetDbParameter("valid", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = Convert.ToInt32(result.ValidAfterMerge);
                    dbParameter = Database.GetDbParameter("validmerge", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = Convert.ToInt32(result.Exported);
                    dbParameter = Database.GetDbParameter("exported", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // The source enum is stored by member name; BuildResult parses it back with
                    // Enum.Parse, so renaming a member makes existing rows unreadable.
                    // Enum.GetName gives null for a value with no named member.
                    val = Enum.GetName(typeof(RecognitionSource), result.RecognitionSource);
                    dbParameter = Database.GetDbParameter("recsource", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);


                    // The OCR engine is also stored by name; when reading, BuildResult falls back
                    // to Abbyy if the name cannot be parsed.
                    val = Enum.GetName(typeof(OcrType), result.OcrSource);
                    dbParameter = Database.GetDbParameter("ocrsource", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // Both DateTime.MinValue and DateTime.MaxValue are stored as MaxValue, and
                    // BuildResult turns a NULL date into MaxValue too, so MaxValue is how "no
                    // date" looks on both sides.
                    val = result.RecognitionDate == DateTime.MaxValue || result.RecognitionDate == DateTime.MinValue
                        ? DateTime.MaxValue
                        : result.RecognitionDate;
                    dbParameter = Database.GetDbParameter("recdate", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = !string.IsNullOrEmpty(result.ArchiveId) ? result.ArchiveId : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("archid", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // Non-positive profile ids become NULL instead of -1 or 0.
                    val = result.ProfileId > 0 ? result.ProfileId : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("profid", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // The learning field reference is written only for SupplierLearning results
                    // with a positive id; for example LearningFieldId 42 with source FormTraining
                    // is stored as NULL.
                    val = result.LearningFieldId > 0 && result.RecognitionSource ==
                              RecognitionSource.SupplierLearning
                        ? result.LearningFieldId
                        : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("lfieldid", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // The cloud field reference is written only for FormTraining results with a
                    // positive id, the mirror image of the rule above, so at most one of the two
                    // reference columns is filled per row.
                    val = result.FieldTableCloudId > 0 && result.RecognitionSource == RecognitionSource.FormTraining
                        ? result.FieldTableCloudId
                        : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("cloudid", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // The internal value is converted to bytes with CoreExtensions.ToByteArray
                    // before binding; the value handed to the conversion is DBNull when
                    // InternalValue is null.
                    val = result.InternalValue ?? Convert.DBNull;
                    dbParameter = Database.GetDbParameter("internalFormat", CoreExtensions.ToByteArray(val),
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.FormatConflict;
                    dbParameter = Database.GetDbParameter("formatConflict", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // MatchedFormats is stored as bytes as well; BuildResult converts it back with
                    // ToObject and casts it to List<int>.
                    val = result.MatchedFormats ?? Convert.DBNull;
                    dbParameter = Database.GetDbParameter("matchedFormats", CoreExtensions.ToByteArray(val),
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // Database.GetOracleOutputParameter decides how the new Id comes back: if it
                    // returns a parameter, the batch runs with ExecuteNonQuery and the Id is read
                    // from that parameter; if it returns null, ExecuteScalar returns the value of
                    // the trailing SELECT scope_identity().
                    dbParameter = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (dbParameter != null)
                    {
                        comm.Parameters.Add(dbParameter);
                        comm.ExecuteNonQueryWithRetry();
                        newid = Convert.ToInt32(dbParameter.Value);
                    }
                    else
                        newid = Convert.ToInt32(comm.ExecuteScalarWithRetry());

                    // The generated Id is copied back onto the caller's object, which
                    // DeleteFieldResult and UpdateFieldResultById need later to find the row.
                    result.Id = newid;
                }
            }
            catch (SqlException err)
            {
                // Only SqlExceptions on the first attempt get a second try; any other exception
                // type, or a failure on the retry itself, is logged and rethrown.
                if (retry == true)
                {
                    bool found = false;

                    // Any non-zero reference counts, including the -1 that BuildResult assigns
                    // when the column was NULL, so results read back from the database can also
                    // take this path.
                    if (result.LearningFieldId != 0)
                    {
                        result.LearningFieldId = 0;
                        found = true;
                    }
                    if (result.FieldTableCloudId != 0)
                    {
                        result.FieldTableCloudId = 0;
                        found = true;
                    }

                    if (found)
                    {
                        // Second and last attempt with both references set to 0, so both columns
                        // are written as NULL; the object passed in keeps the cleared values after
                        // the call.
                        this.InsertFieldResult(result, false);
                        return;
                    }
                }

                // Reached when no retry is allowed or neither reference was set; the SqlException
                // is logged and rethrown with its original stack.
                _log.Error(err);
                throw;
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Deletes a RecognitionFieldResult from Database using result id
        /// </summary>
        public void DeleteFieldResult(int resultId)
        {
            // Non-positive ids throw before any SQL runs; an id that matches no row simply deletes
            // nothing.
            if (resultId <= 0) throw new ArgumentNullException(nameof(resultId));

            try
            {
                string sqlCommand = "DELETE FROM RecognitionFieldResults WHERE Id=@resultid;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    // Gives the delete up to 60 seconds instead of the provider's default command
                    // timeout.
                    comm.CommandTimeout = 60;
                    var dbParameter = Database.GetDbParameter("resultid", resultId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Deletes all RecognitionFieldResults for given ArchiveId
        /// </summary>
        public void DeleteFieldResults(string archiveId)
        {
            // Removes every field-result row of the archive, whatever its source or page.
            if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException(nameof(archiveId));

            try
            {
                string sqlCommand = "DELETE FROM RecognitionFieldResults WHERE ArchiveId=@archid;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    comm.CommandTimeout = 60;
                    var dbParameter = Database.GetDbParameter("archid", archiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Deletes RecognitionFieldResults for file except ocr results, for use only for training
        /// </summary>
        public void DeleteFieldResultsForTraining(string archiveId)
        {
            if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException(nameof(archiveId));

            try
            {
                // Deletes the rows of the archive whose value is NULL, whatever their source, plus
                // all SupplierLearning, Calculation and Lookups rows; rows from other sources that
                // have a value stay. The quoted names must match what Enum.GetName writes on
                // insert.
                string sqlCommand = "DELETE FROM RecognitionFieldResults WHERE ArchiveId=@archid AND (Value IS NULL OR RecognitionSource IN ('SupplierLearning','Calculation','Lookups'));";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("archid", archiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    comm.CommandTimeout = 60;

                    var result = comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Removes the final results of the archive that came from SupplierLearning, Calculation or
        /// Lookups; unlike the field-result variant, rows with a NULL value but another source are
        /// kept.
        /// </summary>
        public void DeleteResultsForTraining(string archiveId)
        {
            if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException(nameof(archiveId));

            try
            {
                string sqlCommand = "DELETE FROM RecognitionResults WHERE ArchiveId=@archid AND RecognitionSource IN ('SupplierLearning','Calculation','Lookups');";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("archid", archiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    comm.CommandTimeout = 60;

                    var result = comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Deletes RecognitionFieldResults
        /// </summary>
        public void DeleteFieldResultsForFileAndFieldId(string archiveId, int fieldId)
        {
            if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException(nameof(archiveId));

            try
            {
                // Deletes only the rows of one field within one archive; other fields of the same
                // archive are not touched.
                string sqlCommand = "DELETE FROM RecognitionFieldResults WHERE ArchiveId=@archid AND FieldId=@fieldId;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    comm.CommandTimeout = 120;
                    var dbParameter = Database.GetDbParameter("archid", archiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    dbParameter = Database.GetDbParameter("fieldId", fieldId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    // This later assignment replaces the 120 seconds set above, so the delete
                    // actually runs with a 60-second timeout.
                    comm.CommandTimeout = 60;

                    var result = comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Deletes RecognitionFieldResults for file except ocr results, for use only for supplierLearning
        /// </summary>
        public void DeleteFieldResultsForSupplier(string archiveId)
        {
            if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException(nameof(archiveId));

            try
            {
                // Like DeleteFieldResultsForTraining but without the Value IS NULL clause, so
                // NULL-valued rows from other sources survive.
                string sqlCommand = "DELETE FROM RecognitionFieldResults WHERE ArchiveId=@archid AND RecognitionSource IN ('SupplierLearning','Calculation','Lookups');";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    comm.CommandTimeout = 120;
                    var dbParameter = Database.GetDbParameter("archid", archiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    // Overrides the 120 seconds set a few lines earlier; 60 seconds is the timeout
                    // that applies.
                    comm.CommandTimeout = 60;
                    var result = comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Deletes RecognitionFieldResults for given field id
        /// </summary>
        public void DeleteFieldResultsForField(int fieldId)
        {
            if (fieldId <= 0) throw new ArgumentNullException(nameof(fieldId));

            try
            {
                // Removes the field results of this field across every archive, not just one
                // document.
                string sqlCommand = "DELETE FROM RecognitionFieldResults WHERE FieldId=@fieldid;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    comm.CommandTimeout = 120;
                    var dbParameter = Database.GetDbParameter("fieldid", fieldId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    // As in the other deletes, the second assignment wins and the timeout is 60
                    // seconds.
                    comm.CommandTimeout = 60;

                    var result = comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Deletes all field results that point to one learned field, choosing the reference column
        /// from the table type.
        /// </summary>
        public void DeleteFieldResultsForLearningField(int learningFieldId, FieldtableType tableType)
        {
            if (learningFieldId <= 0) throw new ArgumentNullException(nameof(learningFieldId));

            try
            {
                string fieldName = null;
                // Supplier tables are referenced through LearningFieldId and cloud tables through
                // FieldTableCloudId; any other table type throws NotSupportedException before the
                // database is touched.
                switch (tableType)
                {
                    case FieldtableType.Supplier:
                        fieldName = "LearningFieldId";
                        break;
                    case FieldtableType.Cloud:
                        fieldName = "FieldTableCloudId";
                        break;
                    default:
                        throw new NotSupportedException(tableType.ToString());
                }

                // Only the column name is formatted into the text, and it can only be one of the
                // two constants above; the id itself stays a bound parameter.
                string sqlCommand = string.Format("DELETE FROM RecognitionFieldResults WHERE {0}=@lfid;", fieldName);
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    comm.CommandTimeout = 120;
                    var dbParameter = Database.GetDbParameter("lfid", learningFieldId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    comm.CommandTimeout = 60;
                    var result = comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Removes the field results of one learning field on one page; only the LearningFieldId
        /// column is compared, never FieldTableCloudId.
        /// </summary>
        public void DeleteFieldResults(int learningFieldId, int page)
        {
            // A non-positive learning field id returns quietly instead of throwing, while a
            // non-positive page still throws.
            if (learningFieldId <= 0) return;
            if (page <= 0) throw new ArgumentNullException(nameof(page));

            try
            {
                string sqlCommand = "DELETE FROM RecognitionFieldResults WHERE LearningFieldId=@lfid AND Page=@page;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("lfid", learningFieldId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    dbParameter = Database.GetDbParameter("page", page,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    comm.CommandTimeout = 60;
                    var result = comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        public void DeleteFieldResultsForProfile(int profileId)
        {
            if (profileId <= 0) throw new ArgumentNullException(nameof(profileId));

            try
            {
                // Removes every field result written under the profile, across all archives.
                string sqlCommand = "DELETE FROM RecognitionFieldResults WHERE ProfileId=@profid;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("profid", profileId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    comm.CommandTimeout = 60;
                    var result = comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        public void SetFinalResultFieldNull(int fieldId)
        {
            if (fieldId <= 0) throw new ArgumentNullException(nameof(fieldId));
            try
            {
                // Final results of the field are kept but detached: their FieldId becomes NULL, so
                // queries by field id no longer find them.
                string sqlCommand = "UPDATE RecognitionResults SET FieldId=NULL WHERE FieldId=@fieldid;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    comm.CommandTimeout = 120;
                    var dbParameter = Database.GetDbParameter("fieldid", fieldId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    comm.CommandTimeout = 60;
                    var result = comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Rewrites a field-result row found by its primary key with the current values of the
        /// result.
        /// </summary>
        public void UpdateFieldResultById(RecognitionResult result)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));

            ValidateRecResult(result);
            try
            {
                // ArchiveId and LearningFieldId are not among the columns set, so those two keep
                // their stored values whatever the object holds.
                string sqlCommand = "UPDATE RecognitionFieldResults SET FieldId=@fieldid,Value=@fvalue,OriginalValue=@origvalue,ValueRegion=@valregion,Keyword=@keyword,KeywordRegion=@keyregion,Page=@page,ValidBeforeMerge=@valid,ValidAfterMerge=@validmerge,Exported=@exported,RecognitionSource=@recsource,OCRSource=@ocrsource,RecognitionDate=@recdate,ProfileId=@profid,InternalFormat=@internalFormat,FormatConflict=@formatConflict,MatchedFormats=@matchedFormats,FieldTableCloudId=@cloudid WHERE Id=@id;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    comm.CommandTimeout = 120;

                    object val = result.FieldId;
                    var dbParameter = Database.GetDbParameter("fieldid", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = !string.IsNullOrEmpty(result.FieldName) ? result.FieldName : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("fieldname", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = !string.IsNullOrEmpty(result.Text) ? result.Text : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("fvalue", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = !string.IsNullOrEmpty(result.OriginalText) ? result.OriginalText : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("origvalue", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.Region.ToString();
                    dbParameter = Database.GetDbParameter("valregion", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = !string.IsNullOrEmpty(result.Keyword) ? result.Keyword : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("keyword", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.KeywordRegion.ToString();
                    dbParameter = Database.GetDbParameter("keyregion", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // Unlike the insert, the page is written unchanged here, even when the region
                    // is empty.
                    val = result.Page;
                    dbParameter = Database.GetDbParameter("page", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = Convert.ToInt32(result.ValidBeforeMerge);
                    dbParameter = Database.GetDbParameter("valid", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = Convert.ToInt32(result.ValidAfterMerge);
                    dbParameter = Database.GetDbParameter("validmerge", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = Convert.ToInt32(result.Exported);
                    dbParameter = Database.GetDbParameter("exported", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = Enum.GetName(typeof(RecognitionSource), result.RecognitionSource);
                    dbParameter = Database.GetDbParameter("recsource", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = Enum.GetName(typeof(OcrType), result.OcrSource);
                    dbParameter = Database.GetDbParameter("ocrsource", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // The date is written as it is; the insert turns MinValue into MaxValue, but
                    // this path stores MinValue unchanged.
                    val = result.RecognitionDate;
                    dbParameter = Database.GetDbParameter("recdate", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = !string.IsNullOrEmpty(result.ArchiveId) ? result.ArchiveId : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("archid", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.ProfileId > 0 ? result.ProfileId : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("profid", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // A non-positive Id is bound as NULL, and Id=NULL matches no row under SQL
                    // null comparison, so such an update runs but changes nothing.
                    val = result.Id > 0 ? result.Id : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("id", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // The cloud reference is again written only for FormTraining results, the same
                    // rule as on insert.
                    val = result.FieldTableCloudId > 0 && result.RecognitionSource == RecognitionSource.FormTraining
                        ? result.FieldTableCloudId
                        : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("cloudid", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // The internal value is serialized with ToByteArray and the parameter is typed
                    // Binary explicitly, which the insert path does not do.
                    val = result.InternalValue != null ? result.InternalValue.ToByteArray() : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("internalFormat", val, DBConnection.Connection);
                    dbParameter.DbType = DbType.Binary;
                    comm.Parameters.Add(dbParameter);

                    val = result.FormatConflict;
                    dbParameter = Database.GetDbParameter("formatConflict", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.MatchedFormats != null ? result.MatchedFormats.ToByteArray() : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("matchedFormats", val, DBConnection.Connection);
                    dbParameter.DbType = DbType.Binary;
                    comm.Parameters.Add(dbParameter);

                    // Sets the final timeout to 60 seconds, replacing the 120 seconds assigned
                    // right after the command was created.
                    comm.CommandTimeout = 60;
                    var result1 = comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Maps the current row of an open reader onto a new RecognitionResult; a closed reader
        /// yields null, which both callers skip.
        /// </summary>
        private RecognitionResult BuildResult(IDataReader reader)
        {
            if (reader.IsClosed)
            {
                return null;
            }

            RecognitionResult result = new RecognitionResult();
            object val = reader["OriginalValue"];
            // Text columns are trimmed at the end, which removes padding that fixed-width columns
            // add.
            result.OriginalText = val != null && val != DBNull.Value ? val.ToString().TrimEnd() : null;

            val = reader["Page"];
            // A NULL page becomes -1, so a page of -1 on a loaded result means the column was
            // empty.
            result.Page = val != null && val != DBNull.Value ? Convert.ToInt32(val) : -1;

            val = reader["ValueRegion"];
            // Turns the stored rectangle text back into a Rectangle; NULL gives Rectangle.Empty,
            // which InsertFieldResult treats as "no region" and moves to page 1.
            result.Region = val != null && val != DBNull.Value
                ? val.ToString().TrimEnd().ToRectangle()
                : Rectangle.Empty;

            // The linked OCR item copies page, original text and region, so it has to be built
            // after those three are assigned.
            result.LinkedOcrItem = new OcrItem
            {
                Page = result.Page,
                Text = result.OriginalText,
                Region = result.Region
            };

            val = reader["Id"];
            // NULL ids become -1 throughout; that -1 is non-zero, which matters for the
            // reference-clearing retry in InsertFieldResult.
            result.Id = val != null && val != DBNull.Value ? Convert.ToInt32(val) : -1;

            val = reader["FieldId"];
            result.FieldId = val != null && val != DBNull.Value ? Convert.ToInt32(val) : -1;

            val = reader["Value"];
            result.Text = val != null && val != DBNull.Value ? val.ToString().TrimEnd() : null;

            val = reader["Keyword"];
            result.Keyword = val != null && val != DBNull.Value ? val.ToString().TrimEnd() : null;

            val = reader["KeywordRegion"];
            result.KeywordRegion = val != null && val != DBNull.Value
                ? val.ToString().TrimEnd().ToRectangle()
                : Rectangle.Empty;

            val = reader["ValidBeforeMerge"];
            // A NULL flag reads as false; otherwise Convert.ToBoolean accepts the stored bit or
            // 0/1 value.
            result.ValidBeforeMerge = (val != null && val != DBNull.Value) && Convert.ToBoolean(val);

            val = reader["ValidAfterMerge"];
            result.ValidAfterMerge = (val != null && val != DBNull.Value) && Convert.ToBoolean(val);

            val = reader["Exported"];
            result.Exported = (val != null && val != DBNull.Value) && Convert.ToBoolean(val);

            val = reader["RecognitionSource"];
            // Enum.Parse throws when the stored name is no longer a member of RecognitionSource;
            // only NULL maps to Unknown.
            result.RecognitionSource = val != null && val != DBNull.Value
                ? (RecognitionSource)Enum.Parse(typeof(RecognitionSource), val.ToString().TrimEnd())
                : RecognitionSource.Unknown;

            val = reader["OCRSource"];
            // Only the exact text "Unknown" skips this block, leaving OcrSource at its default;
            // NULL, whose ToString is empty, and any other text enter it. Inside, Abbyy is the
            // starting value, and a name Enum.TryParse accepts replaces it, so NULL or unparsable
            // text end up as Abbyy. A padded "Unknown  " fails the exact comparison but parses
            // after TrimEnd and becomes OcrType.Unknown.
            if (val == null || val.ToString() != "Unknown")
            {
                result.OcrSource = OcrType.Abbyy;

                if (val != null && val != DBNull.Value)
                {
                    string ocrSource = val.ToString().TrimEnd();
                    OcrType firstOcrType;
                    if (Enum.TryParse(ocrSource, out firstOcrType) == true)
                    {
                        result.OcrSource = firstOcrType;
                    }
                }
            }

            val = reader["RecognitionDate"];
            // A NULL date reads as DateTime.MaxValue, matching how InsertFieldResult stores a
            // missing date.
            result.RecognitionDate = val != null && val != DBNull.Value
                ? Convert.ToDateTime(val)
                : DateTime.MaxValue;

            val = reader["ArchiveId"];
            result.ArchiveId = val != null && val != DBNull.Value ? val.ToString().TrimEnd() : null;

            val = reader["ProfileId"];
            result.ProfileId = val != null && val != DBNull.Value ? Convert.ToInt32(val) : -1;

            val = reader["LearningFieldId"];
            // NULL references become -1; InsertFieldResult writes only positive references, so a
            // -1 survives a save and reload as NULL.
            result.LearningFieldId = val != null && val != DBNull.Value
                ? Convert.ToInt32(val)
                : -1;

            val = reader["FieldTableCloudId"];
            result.FieldTableCloudId = val != null && val != DBNull.Value
                ? Convert.ToInt32(val)
                : -1;

            val = reader["CompletedValue"];
            // The completed value is not trimmed, unlike the other text columns read here.
            result.CompletionText = val != null && val != DBNull.Value ? val.ToString() : null;

            val = reader["InternalFormat"];
            // The internal value is stored as bytes and turned back into an object with ToObject.
            result.InternalValue = val != null && val != DBNull.Value ? val.ToObject() : null;

            val = reader["FormatConflict"];
            result.FormatConflict = (val != null && val != DBNull.Value) && Convert.ToBoolean(val);

            val = reader["MatchedFormats"];
            // DBNull is checked both on the raw column and on the result of ToObject before the
            // cast to List<int>, and ToObject runs twice for a non-null column.
            result.MatchedFormats = val != null && val.GetType() != typeof(DBNull) && val.ToObject().GetType() != typeof(DBNull) ? (List<int>)val.ToObject() : null;

            val = reader["CompletionInternalFormat"];
            // Same double check for the completion internal value; a value that converts to DBNull
            // becomes null.
            result.CompletionInternalValue = val != null && val.GetType() != typeof(DBNull) && val.ToObject() != DBNull.Value ? val.ToObject() : null;

            // The keyword item shares the value's page, because field-result rows hold only one
            // page column.
            result.LinkedKeywordItem = new OcrItem
            {
                Page = result.Page,
                Text = result.Keyword,
                Region = result.KeywordRegion
            };

            return result;
        }

        /// <summary>
        /// DataRow twin of the reader overload used by the parallel loader; it maps the same
        /// columns with the same null rules, so a change to one mapping has to be made in both. A
        /// DataRow has no closed state, so this overload never returns null.
        /// </summary>
        private RecognitionResult BuildResult(DataRow reader)
        {
            RecognitionResult result = new RecognitionResult();
            object val = reader["OriginalValue"];
            result.OriginalText = val != null && val != DBNull.Value ? val.ToString().TrimEnd() : null;

            val = reader["Page"];
            result.Page = val != null && val != DBNull.Value ? Convert.ToInt32(val) : -1;

            val = reader["ValueRegion"];
            result.Region = val != null && val != DBNull.Value
                ? val.ToString().TrimEnd().ToRectangle()
                : Rectangle.Empty;

            result.LinkedOcrItem = new OcrItem
            {
                Page = result.Page,
                Text = result.OriginalText,
                Region = result.Region
            };

            val = reader["Id"];
            result.Id = val != null && val != DBNull.Value ? Convert.ToInt32(val) : -1;

            val = reader["FieldId"];
            result.FieldId = val != null && val != DBNull.Value ? Convert.ToInt32(val) : -1;

            val = reader["Value"];
            result.Text = val != null && val != DBNull.Value ? val.ToString().TrimEnd() : null;

            val = reader["Keyword"];
            result.Keyword = val != null && val != DBNull.Value ? val.ToString().TrimEnd() : null;

            val = reader["KeywordRegion"];
            result.KeywordRegion = val != null && val != DBNull.Value
                ? val.ToString().TrimEnd().ToRectangle()
                : Rectangle.Empty;

            val = reader["ValidBeforeMerge"];
            result.ValidBeforeMerge = (val != null && val != DBNull.Value) && Convert.ToBoolean(val);

            val = reader["ValidAfterMerge"];
            result.ValidAfterMerge = (val != null && val != DBNull.Value) && Convert.ToBoolean(val);

            val = reader["Exported"];
            result.Exported = (val != null && val != DBNull.Value) && Convert.ToBoolean(val);

            val = reader["RecognitionSource"];
            result.RecognitionSource = val != null && val != DBNull.Value
                ? (RecognitionSource)Enum.Parse(typeof(RecognitionSource), val.ToString().TrimEnd())
                : RecognitionSource.Unknown;

            val = reader["OCRSource"];
            // Same OCR source rule as the reader overload: exact "Unknown" keeps the default,
            // everything else starts as Abbyy and is replaced by a name that parses.
            if (val == null || val.ToString() != "Unknown")
            {
                result.OcrSource = OcrType.Abbyy;

                if (val != null && val != DBNull.Value)
                {
                    string ocrSource = val.ToString().TrimEnd();
                    OcrType firstOcrType;
                    if (Enum.TryParse(ocrSource, out firstOcrType) == true)
                    {
                        result.OcrSource = firstOcrType;
                    }
                }
            }

            val = reader["RecognitionDate"];
            result.RecognitionDate = val != null && val != DBNull.Value
                ? Convert.ToDateTime(val)
                : DateTime.MaxValue;

            val = reader["ArchiveId"];
            result.ArchiveId = val != null && val != DBNull.Value ? val.ToString().TrimEnd() : null;

            val = reader["ProfileId"];
            result.ProfileId = val != null && val != DBNull.Value ? Convert.ToInt32(val) : -1;

            val = reader["LearningFieldId"];
            result.LearningFieldId = val != null && val != DBNull.Value
                ? Convert.ToInt32(val)
                : -1;

            val = reader["FieldTableCloudId"];
            result.FieldTableCloudId = val != null && val != DBNull.Value
                ? Convert.ToInt32(val)
                : -1;

            val = reader["CompletedValue"];
            result.CompletionText = val != null && val != DBNull.Value ? val.ToString() : null;

            val = reader["InternalFormat"];
            result.InternalValue = val != null && val != DBNull.Value ? val.ToObject() : null;

            val = reader["FormatConflict"];
            result.FormatConflict = (val != null && val != DBNull.Value) && Convert.ToBoolean(val);

            val = reader["MatchedFormats"];
            // Same double DBNull check and List<int> cast as the reader overload.
            result.MatchedFormats = val != null && val.GetType() != typeof(DBNull) && val.ToObject().GetType() != typeof(DBNull) ? (List<int>)val.ToObject() : null;

            val = reader["CompletionInternalFormat"];
            result.CompletionInternalValue = val != null && val.GetType() != typeof(DBNull) && val.ToObject() != DBNull.Value ? val.ToObject() : null;

            result.LinkedKeywordItem = new OcrItem
            {
                Page = result.Page,
                Text = result.Keyword,
                Region = result.KeywordRegion
            };

            return result;
        }

        /// <summary>
        /// Gets all RecognitionFieldResults for given ArchiveId
        /// </summary>
        public List<RecognitionResult> GetRecognitionFieldResultsOriginal(string archiveId)
        {
            // Whitespace-only ids are rejected here too, which is stricter than the IsNullOrEmpty
            // check most other methods use.
            if (string.IsNullOrWhiteSpace(archiveId)) throw new ArgumentNullException(nameof(archiveId));

            try
            {
                var stopwatch = Stopwatch.StartNew();
                // Starts with room for 1000 results so that typical documents do not force the
                // list to grow.
                List<RecognitionResult> recognitionResults = new List<RecognitionResult>(1000);
                string sqlCommand = "SELECT * FROM RecognitionFieldResults WITH (NOLOCK) WHERE ArchiveId=@archid;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("archid", archiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    using (var reader = comm.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            var result = BuildResult(reader);
                            // BuildResult returns null only for a closed reader, so this guard
                            // drops nothing while the loop is reading.
                            if (result != null)
                            {
                                recognitionResults.Add(result);
                            }
                        }
                    }
                }
                stopwatch.Stop();

                // Debug trace with the row count and the time spent on query and mapping together.
                DebugCTTools.WriteLine4Debug($"GetRecognitionFieldResults({archiveId}) -> {recognitionResults.Count} Results in {stopwatch.ElapsedMilliseconds}ms", true);
                return recognitionResults;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets all RecognitionFieldResults for given ArchiveId
        /// </summary>
        public List<RecognitionResult> GetRecognitionFieldResults(string archiveId)
        {
            if (string.IsNullOrWhiteSpace(archiveId)) throw new ArgumentNullException(nameof(archiveId));

            try
            {
                var stopwatch = Stopwatch.StartNew();
                var dataTable = new DataTable();

                string sqlCommand = "SELECT * FROM RecognitionFieldResults WITH (NOLOCK) WHERE ArchiveId=@archid;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("archid", archiveId, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    using (var reader = comm.ExecuteReaderWithRetry())
                    {
                        // The whole result set is buffered and the reader disposed before any
                        // mapping starts, so the parallel step below never touches the connection.
                        dataTable.Load(reader);
                    }
                }

                // ConcurrentBag takes Add calls from several threads at once, which the parallel
                // loop needs; a plain List would not allow that.
                var returnList = new ConcurrentBag<RecognitionResult>();
                var list = dataTable.Rows.Cast<DataRow>().ToList();


                DebugCTTools.WriteLine4Debug($"GetRecognitionFieldResults({archiveId}) -> Load {returnList.Count} Results in {stopwatch.ElapsedMilliseconds}ms", true);



                // Each row is mapped by BuildResult(DataRow) on a thread-pool thread; the finished
                // list does not follow the order of the database rows, so callers must not rely on
                // order.
                Parallel.ForEach(list, (row) =>
                {
                    returnList.Add(BuildResult(row));
                });

                stopwatch.Stop();
                // The stopwatch has been running since the start of the method, so this figure
                // covers loading and converting together.
                DebugCTTools.WriteLine4Debug($"GetRecognitionFieldResults({archiveId}) -> Convert {returnList.Count} Results in {stopwatch.ElapsedMilliseconds}ms", true);
                return returnList.ToList();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Gibt die RecgonitionFieldResults für das angegebene Feld zurück
        /// </summary>
        public List<RecognitionResult> GetRecognitionFieldResults(int fieldId)
        {
            if (fieldId <= 0) throw new ArgumentNullException(nameof(fieldId));

            try
            {
                // Starts with room for 10000 results, since results for one field can span many
                // documents.
                List<RecognitionResult> recognitionResults = new List<RecognitionResult>(10000);
                string sqlCommand = "SELECT * FROM RecognitionFieldResults WITH (NOLOCK) WHERE FieldId=@fieldid;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("fieldid", fieldId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    using (var reader = comm.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            var result = BuildResult(reader);
                            if (result != null) recognitionResults.Add(result);
                        }
                    }
                }
                return recognitionResults;
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Gibt die RecgonitionResults für das angegebene Feld zurück
        /// </summary>
        public List<RecognitionResult> GetRecognitionResults(int fieldId)
        {
            if (fieldId <= 0) throw new ArgumentNullException(nameof(fieldId));

            try
            {
                List<RecognitionResult> recognitionResults = new List<RecognitionResult>();
                string sqlCommand = "SELECT * FROM RecognitionResults WITH (NOLOCK) WHERE FieldId=@fieldid;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("fieldid", fieldId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    using (var reader = comm.ExecuteReaderWithRetry())
                    {
                        // The helper reads the reader to the end and returns a new list that
                        // replaces the empty one created above.
                        recognitionResults = GetRecognitionResults(reader);
                    }
                }
                return recognitionResults;
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Inserts a RecognizedFinalResult to database
        /// </summary>
        public void InsertFinalResult(RecognitionResult result)
        {
            // Writes one final-result row; unlike InsertFieldResult it does not read back the
            // generated Id, so result.Id is left as it was.
            if (result == null) throw new ArgumentNullException(nameof(result));

            ValidateRecResult(result);
            try
            {
                string sqlCommand =
                    "INSERT INTO RecognitionResults (ArchiveId,FieldId,RecognizedValue,CompletedValue,RecognizedValid,RecognitionSource,OcrSource,RecognitionDate,Fieldname,ProfileId,CompletionInternalFormat,InternalFormat,ResultSafe,ResultPlausible,ValuesEqual,AlternativeCount,ClientId,FreeformValue,LearningValue,AddressNumber,FreeformValueEqual,LearningValueEqual,Recognized,CheckValueEqualCompletion,CheckedValue,CheckInternalFormat) VALUES (@archid,@fieldid,@recvalue,@compvalue,@valid,@source,@OcrSource,@recdate,@fieldname,@profileid,@completionInternalFormat,@internalFormat,@resultSafe,@resultPlausible,@valuesEqual,@alternativeCount,@clientid,@FreeformValuex,@LearningValuex,@AddressNumberx,@FreeformValueEqualx,@LearningValueEqualx,@Recognizedx,@checkEqual,@checkedValue,@checkInternalFormat);";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    // Allows up to five minutes for the insert.
                    comm.CommandTimeout = 300;

                    object val = !string.IsNullOrEmpty(result.ArchiveId) ? result.ArchiveId : Convert.DBNull;
                    var dbParameter = Database.GetDbParameter("archid", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // Non-positive field ids become NULL here, whereas InsertFieldResult writes
                    // FieldId exactly as given.
                    val = result.FieldId > 0 ? result.FieldId : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("fieldid", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = !string.IsNullOrEmpty(result.Text) ? result.Text : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("recvalue", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = !string.IsNullOrEmpty(result.CompletionText) ? result.CompletionText : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("compvalue", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = !string.IsNullOrEmpty(result.FieldName) ? result.FieldName : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("fieldname", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // The RecognizedValid column is filled from ValidAfterMerge;
                    // CreateFinalResultFromReader reads it back as one of the inputs to Validity.
                    val = Convert.ToInt32(result.ValidAfterMerge);
                    dbParameter = Database.GetDbParameter("valid", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = Enum.GetName(typeof(RecognitionSource), result.RecognitionSource);
                    dbParameter = Database.GetDbParameter("source", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = Enum.GetName(typeof(OcrType), result.OcrSource);
                    dbParameter = Database.GetDbParameter("OcrSource", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.ProfileId > 0 ? result.ProfileId : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("profileid", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.ClientId > 0 ? result.ClientId : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("clientId", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // Both extreme dates become NULL, and CreateFinalResultFromReader reads NULL
                    // back as DateTime.MaxValue.
                    val = result.RecognitionDate >= DateTime.MaxValue || result.RecognitionDate <= DateTime.MinValue
                        ? Convert.DBNull
                        : result.RecognitionDate;
                    dbParameter = Database.GetDbParameter("recdate", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // Safe and Plausible are written as two separate flags from one Validity
                    // state, so at most one of them is true; CreateFinalResultFromReader rebuilds
                    // Validity from them.
                    val = result.Validity.State == ValidityState.Safe;
                    dbParameter = Database.GetDbParameter("resultSafe", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.Validity.State == ValidityState.Plausible;
                    dbParameter = Database.GetDbParameter("resultPlausible", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.RecognitionEqualsCompletion;
                    dbParameter = Database.GetDbParameter("valuesEqual", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // The first alternative is not counted: 3 alternatives store 2, while a single
                    // alternative or a null list stores 0.
                    val = (result.Alternatives != null && result.Alternatives.Count > 1)
                        ? result.Alternatives.Count - 1
                        : 0;
                    dbParameter = Database.GetDbParameter("alternativeCount", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.CompletionInternalValue != null
                        ? result.CompletionInternalValue.ToByteArray()
                        : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("completionInternalFormat", val, DBConnection.Connection);
                    dbParameter.DbType = DbType.Binary;
                    comm.Parameters.Add(dbParameter);

                    val = result.InternalValue != null ? result.InternalValue.ToByteArray() : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("InternalFormat", val, DBConnection.Connection);
                    dbParameter.DbType = DbType.Binary;
                    comm.Parameters.Add(dbParameter);

                    // Missing freeform, learning and address values are stored as empty strings
                    // rather than NULL, and CreateFinalResultFromReader reads them back as "".
                    dbParameter = Database.GetDbParameter("FreeformValuex", result.FreeformValue ?? "", DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    dbParameter = Database.GetDbParameter("LearningValuex", result.LearningValue ?? "", DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    dbParameter = Database.GetDbParameter("AddressNumberx", result.AddressNumber ?? "", DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    dbParameter = Database.GetDbParameter("FreeformValueEqualx", result.FreeformValueEqual, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    dbParameter = Database.GetDbParameter("LearningValueEqualx", result.LearningValueEqual, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // The Recognized column comes from
                    // CountRecognizedValueForStatistic.RecognizedForStatistic(result) and is read
                    // back into RecognizedFromDatabase.
                    dbParameter = Database.GetDbParameter("Recognizedx", new CountRecognizedValueForStatistic().RecognizedForStatistic(result), DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.CheckEqualsCompletion;
                    dbParameter = Database.GetDbParameter("checkEqual", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // An empty checked value is stored as NULL and read back as null.
                    val = !string.IsNullOrEmpty(result.CheckedValue) ? result.CheckedValue : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("checkedValue", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // The check internal value is stored as Binary bytes, the same way as the
                    // other internal formats.
                    val = result.CheckInternalValue != null
                        ? result.CheckInternalValue.ToByteArray()
                        : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("checkInternalFormat", val, DBConnection.Connection);
                    dbParameter.DbType = DbType.Binary;
                    comm.Parameters.Add(dbParameter);

                    comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Removes every final result of the archive.
        /// </summary>
        public void DeleteFinalResults(string archiveId)
        {
            if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException(nameof(archiveId));

            try
            {
                string sqlCommand = "DELETE FROM RecognitionResults WHERE ArchiveId=@archid;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("archid", archiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                // Unlike the rest of the class this catch only logs a warning and does not
                // rethrow, so a failed delete stays invisible to the caller.
                _log.Warn(err);
            }
        }

        /// <summary>
        /// Writes a completion value into the final result found for archive and field id and
        /// returns whether the UPDATE changed at least one row.
        /// </summary>
        public bool SetCompletionValuesForRecognitionResult(string archiveId, int fieldId, CompletionValue value, bool setSafeByCompletion = false)
        {
            if (fieldId <= 0) throw new ArgumentNullException(nameof(fieldId));
            if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException(nameof(archiveId));
            if (value == null) throw new ArgumentNullException(nameof(value));
            try
            {
                // Reads the final result through a RecognitionResultRepository on the same unit of
                // work; the Id of that result picks the row updated below.
                RecognitionResultRepository resRepo = new RecognitionResultRepository(UnitOfWork);
                RecognitionResult result = resRepo.Read(archiveId, fieldId);

                // A completion value that carries an internal value marks the result as a format
                // field.
                if (value.InternalValue != null)
                {
                    result.IsFormatField = true;
                }

                // The object is updated in memory first; only CompletedValue,
                // CompletionInternalFormat, ValuesEqual, RecognitionSource, ResultSafe and
                // IsCompleted reach the database.
                result.CompletionInternalValue = value.InternalValue;
                result.CompletionText = value.Text;
                // The stored source is replaced by the completion's data source only when
                // setSafeByCompletion is set; otherwise the existing source is written back.
                result.RecognitionSource = setSafeByCompletion ? value.DataSource : result.RecognitionSource;

                // The non-short-circuit OR sets ResultSafe to '1' when either the completion's
                // validity is safe or the caller forces it; for example an unsafe value with
                // setSafeByCompletion true is still stored as safe. Only two fixed literals are
                // ever inlined into the SQL text.
                string safe = (value.Validity.IsSafe() | setSafeByCompletion) ? ", ResultSafe='1' " : ", ResultSafe='0' ";

                string sqlCommand = "UPDATE RecognitionResults SET CompletedValue=@compvalue, CompletionInternalFormat=@internalFormat, ValuesEqual=@valuesequal, IsCompleted=1, RecognitionSource=@recognitionSource " + safe + "WHERE Id=@idx;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("compvalue", value.Text,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    dbParameter = Database.GetDbParameter("idx", result.Id,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    dbParameter = Database.GetDbParameter("valuesequal", result.RecognitionEqualsCompletion, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    var source = Enum.GetName(typeof(RecognitionSource), result.RecognitionSource);
                    dbParameter = Database.GetDbParameter("recognitionSource", source, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    object val = value.InternalValue == null ? Convert.DBNull : value.InternalValue.ToByteArray();
                    dbParameter = Database.GetDbParameter("internalFormat", val,
                        DBConnection.Connection);
                    dbParameter.DbType = DbType.Binary;
                    comm.Parameters.Add(dbParameter);

                    int res = comm.ExecuteNonQueryWithRetry();
                    // True when at least one row changed, false when the Id matched nothing.
                    return res != 0;
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Writes a completion value into the final result looked up by field name only and reports
        /// whether a row was updated.
        /// </summary>
        public bool SetCompletionValuesForFinalResult(string archiveId, string fieldname, CompletionValue value, bool setSafeByCompletion = false)
        {
            if (string.IsNullOrEmpty(fieldname)) throw new ArgumentNullException(nameof(fieldname));
            if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException(nameof(archiveId));
            if (value == null) throw new ArgumentNullException(nameof(value));

            try
            {
                // Passing -1 as field id makes GetRecognitionResult match on Fieldname alone.
                RecognitionResult result = GetRecognitionResult(archiveId, fieldname, -1);

                if (result == null)
                {
                    // A missing final result is logged and reported as false rather than thrown.
                    string msg = $"No RecognitionResult exists for {archiveId} - Field: '{fieldname}'";
                    _log.Error(msg);
                    return false;
                }

                if (value.InternalValue != null)
                {
                    result.IsFormatField = true;
                }

                result.CompletionText = value.Text;
                result.CompletionInternalValue = value.InternalValue;

                // Here ResultSafe depends only on setSafeByCompletion; the completion's own
                // validity is not consulted, unlike in the field-id variant above.
                string safe = (setSafeByCompletion) ? ", ResultSafe='1' " : ", ResultSafe='0' ";

                string sqlCommand = "UPDATE RecognitionResults SET CompletedValue=@compvalue, CompletionInternalFormat=@internalFormat,ValuesEqual=@valuesequal, IsCompleted=1, RecognitionSource=@recognitionSource " + safe + "WHERE Id=@idx;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("compvalue", value.Text,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    dbParameter = Database.GetDbParameter("idx", result.Id,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    dbParameter = Database.GetDbParameter("valuesequal", result.RecognitionEqualsCompletion, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    // A forced-safe completion records the source as Confirmed; otherwise the
                    // source already stored on the result is kept.
                    var source = Enum.GetName(typeof(RecognitionSource), setSafeByCompletion ? RecognitionSource.Confirmed : result.RecognitionSource);
                    dbParameter = Database.GetDbParameter("recognitionSource", source, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    object val = value.InternalValue == null ? Convert.DBNull : value.InternalValue.ToByteArray();
                    dbParameter = Database.GetDbParameter("internalFormat", val,
                        DBConnection.Connection);
                    dbParameter.DbType = DbType.Binary;
                    comm.Parameters.Add(dbParameter);

                    int res = comm.ExecuteNonQueryWithRetry();
                    // Logs a warning when the Id matched no row, then reports false.
                    if (res == 0) _log.Warn("Es wurden keine Datensätze aktualisiert!");
                    return res != 0;
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Checks whether a final result exists for an archive, either by field id or, when fieldId
        /// is -1, by field name.
        /// </summary>
        public bool HasAnRecognitionResultInDatabase(string archiveId, string fieldname, int fieldId = -1)
        {
            if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException(nameof(archiveId));
            // The field name is required even when a field id is passed and the query ignores the
            // name.
            if (string.IsNullOrEmpty(fieldname)) throw new ArgumentNullException(nameof(fieldname));

            try
            {
                string sqlCommand =
                    "SELECT TOP 1 Id FROM RecognitionResults WITH (NOLOCK) WHERE ArchiveId=@archid AND ";

                // Only the exact value -1 switches to the name; any other id, including 0, is
                // compared against FieldId.
                if (fieldId != -1)
                {
                    sqlCommand += "FieldId=@fieldid;";
                }
                else
                {
                    sqlCommand += "Fieldname=@fieldname;";
                }

                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("archid", archiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    if (fieldId != -1)
                    {
                        dbParameter = Database.GetDbParameter("fieldid", fieldId,
                            DBConnection.Connection);
                        comm.Parameters.Add(dbParameter);
                    }
                    else
                    {
                        dbParameter = Database.GetDbParameter("fieldname", fieldname,
                            DBConnection.Connection);
                        comm.Parameters.Add(dbParameter);
                    }

                    var result = comm.ExecuteScalarWithRetry();
                    if (result == DBNull.Value || result == null) return false;
                    else return true;
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Stores a completion value on the field-result rows of an archive and field and returns
        /// whether any row changed.
        /// </summary>
        public bool SetCompletionValuesForResult(string archiveId, int fieldId, CompletionValue value, bool setSafeByCompletion = false)
        {
            if (fieldId <= 0) throw new ArgumentNullException(nameof(fieldId));
            if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException(nameof(archiveId));
            if (value == null) throw new ArgumentNullException(nameof(value));

            try
            {
                // With a positive id and an empty name, the lookup matches Fieldname='' OR FieldId
                // and prefers the row with the matching FieldId; here it serves as the existence
                // check before the update.
                RecognitionResult result = GetRecognitionResult(archiveId, "", fieldId);

                if (result == null)
                {
                    string msg = $"No RecognitionResult exists for {archiveId} - Field: '{fieldId}'";
                    _log.Error(msg);
                    return false;
                }

                if (value.InternalValue != null)
                {
                    result.IsFormatField = true;
                }

                result.CompletionText = value.Text;
                result.CompletionInternalValue = value.InternalValue;

                // The statement targets RecognitionFieldResults, not the final table, and updates
                // every row of that archive and field, setting each source to the fixed name
                // InputScreen.
                string sqlCommand = "UPDATE RecognitionFieldResults SET CompletedValue=@compvalue,CompletionInternalFormat=@internalFormat, IsCompleted=1 , RecognitionSource='InputScreen' WHERE ArchiveId=@archiveIdx AND FieldId=@fieldid";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter dbParameter = null;
                    dbParameter = Database.GetDbParameter("compvalue", value.Text,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    object val = value.InternalValue == null ? Convert.DBNull : value.InternalValue.ToByteArray();
                    dbParameter = Database.GetDbParameter("internalFormat", val,
                        DBConnection.Connection);
                    dbParameter.DbType = DbType.Binary;
                    comm.Parameters.Add(dbParameter);
                    dbParameter = Database.GetDbParameter("archiveIdx", archiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    dbParameter = Database.GetDbParameter("fieldid", fieldId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    int res = comm.ExecuteNonQueryWithRetry();
                    // True when at least one field-result row was updated.
                    return res != 0;
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Checks for a field result written by a script; UpdateFieldResultScript rewrites only
        /// rows that match these same three conditions.
        /// </summary>
        public bool FieldResultScriptExists(string archiveId, int fieldId)
        {
            if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException(nameof(archiveId));
            if (fieldId <= 0) throw new ArgumentNullException("fieldId");

            try
            {
                string sqlCommand =
                    "SELECT TOP 1 Id FROM RecognitionFieldResults WITH (NOLOCK) WHERE ArchiveId=@archid AND FieldId=@fieldid AND RecognitionSource='Script';";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("archid", archiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    dbParameter = Database.GetDbParameter("fieldid", fieldId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    object val = comm.ExecuteScalarWithRetry();
                    if (val == DBNull.Value || val == null) return false;
                    return true;
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Single-query existence check that matches the final result by name OR id, with no -1
        /// special case.
        /// </summary>
        public bool FieldResultFinalExistsOld(string archiveId, string fieldname, int fieldId)
        {
            if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException(nameof(archiveId));
            if (string.IsNullOrEmpty(fieldname)) throw new ArgumentNullException(nameof(fieldname));

            try
            {
                string sqlCommand =
                    "SELECT TOP 1 Id FROM RecognitionResults WITH (NOLOCK) WHERE ArchiveId=@archid AND (Fieldname=@fieldname or FieldId = @fieldIdx);";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("archid", archiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    dbParameter = Database.GetDbParameter("fieldname", fieldname,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    dbParameter = Database.GetDbParameter("fieldIdx", fieldId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);


                    object val = comm.ExecuteScalarWithRetry();
                    if (val == DBNull.Value || val == null) return false;
                    return true;
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Delegates to HasAnRecognitionResultInDatabase, which checks by id unless fieldId is -1.
        /// </summary>
        public bool FieldResultFinalExists(string archiveId, string fieldname, int fieldId)
        {
            if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException(nameof(archiveId));
            if (string.IsNullOrEmpty(fieldname)) throw new ArgumentNullException(nameof(fieldname));

            return HasAnRecognitionResultInDatabase(archiveId, fieldname, fieldId);
        }

        /// <summary>
        /// Rewrites a final result found by its Id with recognition data, validity flags and
        /// statistics, leaving the completion columns alone.
        /// </summary>
        public void UpdateFinalResult(RecognitionResult result)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));
            if (string.IsNullOrEmpty(result.ArchiveId)) throw new ArgumentNullException("archiveId");

            ValidateRecResult(result);

            try
            {
                // Id is the only condition in the WHERE clause; ArchiveId is required by the check
                // above but does not take part in finding the row.
                string sqlCommand = "UPDATE RecognitionResults SET RecognizedValue=@recval,InternalFormat=@internalValue,RecognizedValid=@valid,RecognitionSource=@recsource, OcrSource=@OcrSource,RecognitionDate=@recdate,ProfileId=@profileid,ResultPlausible=@resultPlausible,ResultSafe=@resultSafe,AlternativeCount=@alternativeCount,ClientId=@clientId,FreeformValue=@FreeformValuex,LearningValue=@LearningValuex,AddressNumber=@AddressNumberx,FreeformValueEqual=@FreeformValueEqualx,LearningValueEqual=@LearningValueEqualx,Recognized=@Recognizedx,CheckValueEqualCompletion=@checkEqual,CheckedValue=@checkedValue,CheckInternalFormat=@checkInternalFormat WHERE Id = @idx;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    // Only null becomes NULL here; an empty string is written as an empty string,
                    // unlike the IsNullOrEmpty rule used elsewhere.
                    object val = result.Text != null ? result.Text : Convert.DBNull;
                    var dbParameter = Database.GetDbParameter("recval", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.InternalValue != null ? result.InternalValue.ToByteArray() : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("internalValue", val, DBConnection.Connection);
                    dbParameter.DbType = DbType.Binary;
                    comm.Parameters.Add(dbParameter);

                    val = Convert.ToInt32(result.ValidAfterMerge);
                    dbParameter = Database.GetDbParameter("valid", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.ProfileId > 0 ? result.ProfileId : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("profileid", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.ClientId > 0 ? result.ClientId : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("clientId", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);


                    val = Enum.GetName(typeof(RecognitionSource), result.RecognitionSource);
                    dbParameter = Database.GetDbParameter("recsource", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = Enum.GetName(typeof(OcrType), result.OcrSource);
                    dbParameter = Database.GetDbParameter("OcrSource", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // Only dates strictly between MinValue and MaxValue are stored; both extremes
                    // become NULL.
                    val = result.RecognitionDate > DateTime.MinValue && result.RecognitionDate < DateTime.MaxValue
                        ? result.RecognitionDate
                        : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("recdate", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    dbParameter = Database.GetDbParameter("archId", result.ArchiveId, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    dbParameter = Database.GetDbParameter("fieldname", result.FieldName, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.Validity.State == ValidityState.Safe;
                    dbParameter = Database.GetDbParameter("resultSafe", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.Validity.State == ValidityState.Plausible;
                    dbParameter = Database.GetDbParameter("resultPlausible", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.RecognitionEqualsCompletion;
                    dbParameter = Database.GetDbParameter("valuesEqual", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    dbParameter = Database.GetDbParameter("FreeformValuex", result.FreeformValue ?? "", DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    dbParameter = Database.GetDbParameter("LearningValuex", result.LearningValue ?? "", DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    dbParameter = Database.GetDbParameter("AddressNumberx", result.AddressNumber ?? "", DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    dbParameter = Database.GetDbParameter("FreeformValueEqualx", result.FreeformValueEqual, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    dbParameter = Database.GetDbParameter("LearningValueEqualx", result.LearningValueEqual, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    dbParameter = Database.GetDbParameter("Recognizedx", new CountRecognizedValueForStatistic().RecognizedForStatistic(result), DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);


                    // Same counting as on insert: the first alternative is not counted.
                    val = (result.Alternatives != null && result.Alternatives.Count > 1)
                        ? result.Alternatives.Count - 1
                        : 0;
                    dbParameter = Database.GetDbParameter("alternativeCount", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    dbParameter = Database.GetDbParameter("idx", result.Id, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.CheckEqualsCompletion;
                    dbParameter = Database.GetDbParameter("checkEqual", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = !string.IsNullOrEmpty(result.CheckedValue) ? result.CheckedValue : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("checkedValue", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.CheckInternalValue != null ? result.CheckInternalValue.ToByteArray() : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("checkInternalFormat", val, DBConnection.Connection);
                    dbParameter.DbType = DbType.Binary;
                    comm.Parameters.Add(dbParameter);

                    int res = comm.ExecuteNonQueryWithRetry();
                    // Because DEBUG is defined for this file, this assertion is evaluated in every
                    // build and reports when the update did not change exactly one row.
                    Debug.Assert(res == 1, "Es muss genau eine Row aktualisiert werden!");
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Like UpdateFinalResult but also rewrites CompletionInternalFormat and ValuesEqual,
        /// leaves the Recognized statistics column alone and allows five minutes instead of the
        /// default timeout.
        /// </summary>
        public void UpdateFinalResultById(RecognitionResult result)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));

            ValidateRecResult(result);
            // This check runs after ValidateRecResult, which has already logged an empty ArchiveId
            // before the exception is thrown.
            if (string.IsNullOrEmpty(result.ArchiveId)) throw new ArgumentNullException("archiveId");
            try
            {
                string sqlCommand = "UPDATE RecognitionResults SET RecognizedValue=@recval,RecognizedValid=@valid,RecognitionSource=@recsource,OcrSource=@OcrSource,RecognitionDate=@recdate,ProfileId=@profileid,ResultPlausible=@resultPlausible,ResultSafe=@resultSafe,AlternativeCount=@alternativeCount,CompletionInternalFormat=@compInternalFormat,InternalFormat=@internalFormat,ValuesEqual=@valuesEqual,ClientId=@clientId,FreeformValue=@FreeformValuex,LearningValue=@LearningValuex,AddressNumber=@AddressNumberx,FreeformValueEqual=@FreeformValueEqualx,LearningValueEqual=@LearningValueEqualx,CheckValueEqualCompletion=@checkEqual,CheckedValue=@checkedValue,CheckInternalFormat=@checkInternalFormat WHERE Id=@id;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    comm.CommandTimeout = 300;
                    object val = result.Text != null ? result.Text : Convert.DBNull;
                    var dbParameter = Database.GetDbParameter("recval", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = Convert.ToInt32(result.ValidAfterMerge);
                    dbParameter = Database.GetDbParameter("valid", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.ProfileId > 0 ? result.ProfileId : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("profileid", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = Enum.GetName(typeof(RecognitionSource), result.RecognitionSource);
                    dbParameter = Database.GetDbParameter("recsource", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = Enum.GetName(typeof(OcrType), result.OcrSource);
                    dbParameter = Database.GetDbParameter("OcrSource", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.RecognitionDate > DateTime.MinValue && result.RecognitionDate < DateTime.MaxValue
                        ? result.RecognitionDate
                        : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("recdate", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    dbParameter = Database.GetDbParameter("archId", result.ArchiveId, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    dbParameter = Database.GetDbParameter("fieldname", result.FieldName, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.Validity.State == ValidityState.Safe;
                    dbParameter = Database.GetDbParameter("resultSafe", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.Validity.State == ValidityState.Plausible;
                    dbParameter = Database.GetDbParameter("resultPlausible", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.RecognitionEqualsCompletion;
                    dbParameter = Database.GetDbParameter("valuesEqual", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.ClientId > 0 ? result.ClientId : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("clientId", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = (result.Alternatives != null && result.Alternatives.Count > 1)
                        ? result.Alternatives.Count - 1
                        : 0;
                    dbParameter = Database.GetDbParameter("alternativeCount", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    dbParameter = Database.GetDbParameter("FreeformValuex", result.FreeformValue ?? "", DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    dbParameter = Database.GetDbParameter("LearningValuex", result.LearningValue ?? "", DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    dbParameter = Database.GetDbParameter("AddressNumberx", result.AddressNumber ?? "", DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    dbParameter = Database.GetDbParameter("FreeformValueEqualx", result.FreeformValueEqual, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    dbParameter = Database.GetDbParameter("LearningValueEqualx", result.LearningValueEqual, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);


                    val = result.InternalValue != null ? result.InternalValue.ToByteArray() : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("internalFormat", val, DBConnection.Connection);
                    dbParameter.DbType = DbType.Binary;
                    comm.Parameters.Add(dbParameter);

                    // The completion internal value is overwritten too; a null value here clears
                    // the stored completion format.
                    val = (result.CompletionInternalValue != null) ? result.CompletionInternalValue.ToByteArray() : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("compInternalFormat", val, DBConnection.Connection);
                    dbParameter.DbType = DbType.Binary;
                    comm.Parameters.Add(dbParameter);

                    // Id is bound without a positive check, so a -1 Id matches no row and nothing
                    // changes.
                    val = result.Id;
                    dbParameter = Database.GetDbParameter("id", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.CheckEqualsCompletion;
                    dbParameter = Database.GetDbParameter("checkEqual", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = !string.IsNullOrEmpty(result.CheckedValue) ? result.CheckedValue : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("checkedValue", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.CheckInternalValue != null ? result.CheckInternalValue.ToByteArray() : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("checkInternalFormat", val, DBConnection.Connection);
                    dbParameter.DbType = DbType.Binary;
                    comm.Parameters.Add(dbParameter);

                    comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Returns the completion text and internal value stored in the final result of one archive
        /// and field.
        /// </summary>
        public CompletionValue GetCompletionValueFinal(string archiveId, int fieldId)
        {
            if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException(nameof(archiveId));
            if (fieldId <= 0) throw new ArgumentNullException(nameof(fieldId));

            try
            {
                string sqlCommand = null;
                sqlCommand = "SELECT CompletedValue, CompletionInternalFormat FROM RecognitionResults WITH (NOLOCK) WHERE ArchiveId=@archiveid AND FieldId=@fieldid;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("archiveid", archiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    dbParameter = Database.GetDbParameter("fieldid", fieldId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    using (var reader = comm.ExecuteReaderWithRetry())
                    {
                        // The value object exists before the loop, so with no matching row the
                        // caller gets an empty CompletionValue with only FieldId set.
                        CompletionValue value = new CompletionValue();
                        // If several rows match, each one overwrites the previous, so the last row
                        // read wins.
                        while (reader.Read())
                        {
                            object val = reader["CompletionInternalFormat"];
                            // Besides DBNull, a column value whose runtime type is plain object is
                            // also treated as empty before the ToObject conversion.
                            value.InternalValue = (val != null && val.GetType() != typeof(DBNull) && val.GetType() != typeof(object))
                                ? val.ToObject()
                                : null;

                            val = reader["CompletedValue"];
                            // A missing completed value becomes an empty string, not null.
                            value.Text = val != null && val.GetType() != typeof(DBNull) ? val.ToString() : "";
                        }

                        value.FieldId = fieldId;
                        return value;
                    }
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Collects the completion values of every final result of an archive, one CompletionValue
        /// per row.
        /// </summary>
        public List<CompletionValue> GetCompletionValuesFromFinalResults(string archiveId)
        {
            if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException(nameof(archiveId));

            List<CompletionValue> retList = new List<CompletionValue>(100);

            try
            {
                string sqlCommand = null;
                sqlCommand = "SELECT CompletedValue, CompletionInternalFormat, FieldId FROM RecognitionResults WITH (NOLOCK) WHERE ArchiveId=@archiveid";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("archiveid", archiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    using (var reader = comm.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            CompletionValue value = new CompletionValue();
                            object val = reader["CompletionInternalFormat"];
                            value.InternalValue = (val != null && val.GetType() != typeof(DBNull) && val.GetType() != typeof(object))
                                ? val.ToObject()
                                : null;

                            val = reader["CompletedValue"];
                            value.Text = val != null && val.GetType() != typeof(DBNull) ? val.ToString() : "";

                            // IntegerNullParser returns null for an empty FieldId, and FieldId
                            // then keeps the CompletionValue default.
                            int? tempFieldVal = IntegerNullParser.Parse(reader["FieldId"]);
                            if (tempFieldVal != null)
                            {
                                value.FieldId = tempFieldVal.Value;
                            }
                            retList.Add(value);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }

            return retList;
        }


        /// <summary>
        /// Returns the fingerprint id recorded for an archive in the page results, choosing the
        /// column by table type.
        /// </summary>
        public List<int> GetFingerprintIDs(string archiveId, FieldtableType fieldtableType)
        {
            if (string.IsNullOrEmpty(nameof(archiveId))) throw new ArgumentNullException(nameof(archiveId));

            try
            {
                List<int> ret = new List<int>();

                string sqlCommand;
                // Supplier tables read VariantFingerprintId and cloud tables
                // RecognizedDmsFingerprintId, both under the alias FingerprintId; other table
                // types throw NotSupportedException.
                switch (fieldtableType)
                {
                    case FieldtableType.Supplier:
                        sqlCommand = "SELECT [VariantFingerprintId] as FingerprintId FROM RecognitionDocResults WHERE ArchiveId=@archiveid;";
                        break;

                    case FieldtableType.Cloud:
                        sqlCommand = "SELECT [RecognizedDmsFingerprintId] as FingerprintId FROM RecognitionDocResults WHERE ArchiveId=@archiveid;";
                        break;
                    default:
                        throw new NotSupportedException("FieldtableType:" + fieldtableType.ToString());
                }

                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("archiveid", archiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    using (var reader = comm.ExecuteReaderWithRetry())
                    {
                        // Only the first row is read, so the list holds at most one id even when
                        // the archive has several pages; a NULL column is added as -1.
                        if (reader.Read())
                        {
                            object val = reader["FingerprintId"];
                            int fingerprintId = (val != null && val != DBNull.Value) ? Convert.ToInt32(val) : -1;
                            ret.Add(fingerprintId);
                        }
                    }
                }
                return ret;
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Setzt die DocResults der übergebenen ArchiveIds abgeschlossen
        /// </summary>
        public void SetRecognitionDocResultsCompleted(List<string> archiveIds)
        {
            if (archiveIds == null) throw new ArgumentNullException(nameof(archiveIds));

            try
            {
                if (archiveIds.Count > 0)
                {
                    // Groups of 1000 archive ids, one OR-chained UPDATE each.
                    var chunks = archiveIds.Chunk(1000).ToList();
                    foreach (var chunk in chunks)
                    {
                        string sqlCommand = "UPDATE RecognitionDocResults SET IsCompleted=1 WHERE ";
                        for (var i = 1; i <= chunk.Count(); i++)
                        {
                            if (i == 1) sqlCommand += "ArchiveId=@archid1";
                            else
                                sqlCommand = sqlCommand + " OR ArchiveId=@archid" + i;
                        }
                        sqlCommand += ";";
                        sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                        using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                        {
                            // archid{i} is bound to chunk element i-1, matching the names built
                            // into the text above.
                            for (var i = 1; i <= chunk.Count(); i++)
                            {
                                var dbParameter = Database.GetDbParameter("archid" + i, chunk.ElementAt(i - 1),
                                    DBConnection.Connection);
                                comm.Parameters.Add(dbParameter);
                            }

                            comm.ExecuteNonQueryWithRetry();
                        }
                    }
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Setzt das DocResult der übergebenen ArchiveId abgeschlossen
        /// </summary>
        public void SetRecognitionDocResultCompleted(string archiveId)
        {
            // Completes every page-result row of the archive in one statement.
            if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException(nameof(archiveId));

            try
            {
                string sqlCommand = "UPDATE RecognitionDocResults SET IsCompleted=1 WHERE ArchiveId=@archid;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("archid", archiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Return true, wenn es bereits einen Datensatz gibt für die ArchiveId und Seite
        /// </summary>
        public bool PageResultExists(RecognitionPage result)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));

            try
            {
                bool resExists = false;
                string sqlCommand =
                    "SELECT COUNT(ArchiveId) FROM RecognitionDocResults WITH (NOLOCK) WHERE ArchiveId=@archid AND Page=@page;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("archid", result.ArchiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    dbParameter = Database.GetDbParameter("page", result.Page,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    // COUNT always returns one row, so the scalar is never null here and any value
                    // above 0 means the row exists.
                    resExists = Convert.ToInt32(comm.ExecuteScalarWithRetry()) > 0;
                }

                return resExists;
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Fügt ein Objekt vom Typ RecognitionPage in die Datenbank ein.
        /// </summary>
        public void InsertPageResult(RecognitionPage result)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));

            try
            {
                string sqlCommand =
                    "INSERT INTO RecognitionDocResults (ArchiveId,Page,CustomerSupplierNumber,VariantFingerprintId,DoctypeId,RecognitionDate,CompletedDmsFingerprintId,RecognizedDmsFingerprintId,ProfileId,IFingerprintPageResult) VALUES (@archid,@page,@cusupno,@vfpid,@doctype,@recdate,@CompletedDmsFingerprintId,@RecognizedDmsFingerprintId,@ProfileId,@ifingerprintPageResult);SELECT scope_identity();";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    object val = !string.IsNullOrEmpty(result.ArchiveId) ? result.ArchiveId : Convert.DBNull;
                    var dbParameter = Database.GetDbParameter("archid", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.Page;
                    dbParameter = Database.GetDbParameter("page", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = !string.IsNullOrEmpty(result.CustomerSupplierNumber)
                        ? result.CustomerSupplierNumber
                        : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("cusupno", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // The variant fingerprint is stored through its Id; a missing fingerprint
                    // object becomes NULL.
                    val = result.FingerprintByVariantFingerprint != null
                        ? result.FingerprintByVariantFingerprint.Id
                        : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("vfpid", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.DoctypeId > 0 ? result.DoctypeId : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("doctype", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // The recognition date is stored as given, without the MinValue/MaxValue
                    // handling the result tables use.
                    val = result.RecognitionDate;
                    dbParameter = Database.GetDbParameter("recdate", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.ProfileId > 0 ? result.ProfileId : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("ProfileId", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    // Fingerprint ids and profile id are written only when positive, otherwise as
                    // NULL.
                    val = result.RecognizedDmsFingerprintId > 0 ? result.RecognizedDmsFingerprintId : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("RecognizedDmsFingerprintId", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.CompletedDmsFingerprintId > 0 ? result.CompletedDmsFingerprintId : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("CompletedDmsFingerprintId", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // The fingerprint page result is serialized to Binary bytes;
                    // IsIFingerprintResultsForPageFilled later looks only at whether this column
                    // is NULL.
                    val = result.IFingerprintPageResult != null
                        ? result.IFingerprintPageResult.ToByteArray()
                        : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("ifingerprintPageResult", val, DBConnection.Connection);
                    dbParameter.DbType = DbType.Binary;
                    comm.Parameters.Add(dbParameter);
                    int newid = -1;
                    // A parameter from Database.GetOracleOutputParameter receives the new Id;
                    // without one, ExecuteScalar reads it from SELECT scope_identity().
                    dbParameter = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (dbParameter != null)
                    {
                        comm.Parameters.Add(dbParameter);
                        comm.ExecuteNonQueryWithRetry();
                        newid = Convert.ToInt32(dbParameter.Value);
                    }
                    else newid = Convert.ToInt32(comm.ExecuteScalarWithRetry());
                    result.Id = newid;
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// True when at least one archive has a page result for the given customer/supplier number.
        /// </summary>
        public bool SupplierHasRecognitionFiles(string customerSupplierNumber)
        {
            if (string.IsNullOrEmpty(customerSupplierNumber))
                throw new ArgumentNullException(nameof(customerSupplierNumber));

            try
            {
                string sqlCommand =
                    "SELECT COUNT(DISTINCT ArchiveId) FROM RecognitionDocResults WHERE CustomerSupplierNumber=@cusupno;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("cusupno", customerSupplierNumber,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    return Convert.ToInt32(comm.ExecuteScalarWithRetry()) > 0;
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Clears both DMS fingerprint ids on all page results of the archive.
        /// </summary>
        public void ResetDmsFingerprintIds(string archiveId)
        {
            try
            {
                string sqlCommand = "UPDATE RecognitionDocResults SET CompletedDmsFingerprintId=null , RecognizedDmsFingerprintId=null WHERE ARCHIVEID=@archidx;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    // A null or empty id is bound as NULL, which matches no row, so the update
                    // then changes nothing instead of throwing.
                    var val = !string.IsNullOrEmpty(archiveId) ? archiveId : Convert.DBNull;
                    var dbParameter = Database.GetDbParameter("archidx", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Aktualisiert ein Objekt vom Typ RecognitionPage in der  Datenbank.
        /// </summary>
        public void UpdatePageResult(RecognitionPage result, bool fromLearningTool)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));

            try
            {
                string sqlCommand =
                    "UPDATE RecognitionDocResults SET ArchiveId=@archid,Page=@page,VariantFingerprintId=@vfpid,RecognitionDate=@recdate";

                // When the call comes from the learning tool the CustomerSupplierNumber column is
                // left out of the SET list; the parameter below is bound under the same condition,
                // so both must change together.
                if (!fromLearningTool) sqlCommand += ",CustomerSupplierNumber=@cusupno";

                sqlCommand +=
                    ",ProfileId=@profileId,CompletedDmsFingerprintId=@CompletedDmsFingerprintId,RecognizedDmsFingerprintId=@RecognizedDmsFingerprintId,IFingerprintPageResult=@ifingerprintPageResult";

                // ArchiveId and Page serve both as SET values and as WHERE keys from the same
                // parameters, so they are written back unchanged and only identify the row.
                sqlCommand += " WHERE ArchiveId=@archid AND Page=@page;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    object val = !string.IsNullOrEmpty(result.ArchiveId) ? result.ArchiveId : Convert.DBNull;
                    var dbParameter = Database.GetDbParameter("archid", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.Page;
                    dbParameter = Database.GetDbParameter("page", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    // Binds cusupno only in the case where the text above references it.
                    if (!fromLearningTool)
                    {
                        val = !string.IsNullOrEmpty(result.CustomerSupplierNumber)
                            ? result.CustomerSupplierNumber
                            : Convert.DBNull;
                        dbParameter = Database.GetDbParameter("cusupno", val,
                            DBConnection.Connection);
                        comm.Parameters.Add(dbParameter);
                    }

                    val = result.FingerprintByVariantFingerprint != null
                        ? result.FingerprintByVariantFingerprint.Id
                        : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("vfpid", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.ProfileId > 0 ? result.ProfileId : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("profileId", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    val = result.RecognizedDmsFingerprintId > 0 ? result.RecognizedDmsFingerprintId : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("RecognizedDmsFingerprintId", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    val = result.CompletedDmsFingerprintId > 0 ? result.CompletedDmsFingerprintId : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("CompletedDmsFingerprintId", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.RecognitionDate;
                    dbParameter = Database.GetDbParameter("recdate", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.IFingerprintPageResult != null
                        ? result.IFingerprintPageResult.ToByteArray()
                        : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("ifingerprintPageResult", val, DBConnection.Connection);
                    dbParameter.DbType = DbType.Binary;
                    comm.Parameters.Add(dbParameter);
                    comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Removes every page result of the archive.
        /// </summary>
        public void DeletePageResults(string archiveId)
        {
            if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException(nameof(archiveId));

            try
            {
                string sqlCommand = "DELETE FROM RecognitionDocResults WHERE ArchiveId=@archid";

                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("archid", archiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Removes the page results of every archive recorded with this variant fingerprint.
        /// </summary>
        public void DeletePageResultsForVariant(int fingerprintId)
        {
            if (fingerprintId <= 0) throw new ArgumentNullException(nameof(fingerprintId));

            try
            {
                string sqlCommand = "DELETE FROM RecognitionDocResults WHERE VariantFingerprintId=@dfpid;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("dfpid", fingerprintId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Maps the current reader row onto a RecognitionPage with GetFromReader; a null or closed
        /// reader yields null, and the fingerprint page result column is not loaded.
        /// </summary>
        private RecognitionPage BuildPageResult(IDataReader reader)
        {
            RecognitionPage result = null;

            if (reader != null && !reader.IsClosed)
            {
                result = new RecognitionPage();
                result.ArchiveId = reader.GetFromReader<string>("ArchiveId");
                result.Page = reader.GetFromReader<int>("Page");
                result.CustomerSupplierNumber = reader.GetFromReader<string>("CustomerSupplierNumber");
                // Only the fingerprint id is set here, not the fingerprint object that
                // InsertPageResult reads its id from.
                result.FingerprintIdByVariantFingerprint = reader.GetFromReader<int>("VariantFingerprintId");
                result.DoctypeId = reader.GetFromReader<int>("DoctypeId");
                result.CompletedDmsFingerprintId = reader.GetFromReader<int>("CompletedDmsFingerprintId");
                result.RecognizedDmsFingerprintId = reader.GetFromReader<int>("RecognizedDmsFingerprintId");
                result.RecognitionDate = reader.GetFromReader<DateTime>("RecognitionDate");
                result.ProfileId = reader.GetFromReader<int>("ProfileId");
            }

            return result;
        }

        /// <summary>
        /// Gibt RecognitionPage für ArchiveId und Seite zurück, null wenn nicht gefunden.
        /// </summary>
        public RecognitionPage GetPageResult(string archiveId, int page)
        {
            if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException(nameof(archiveId));
            if (page <= 0) throw new ArgumentNullException(nameof(page));

            try
            {
                RecognitionPage result = null;
                string sqlCommand = "SELECT * FROM RecognitionDocResults WHERE ArchiveId=@archid AND Page=@page;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("archid", archiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    dbParameter = Database.GetDbParameter("page", page,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    using (var reader = comm.ExecuteReaderWithRetry())
                    {
                        // Only the first row is used; an archive and page with no row leave the
                        // result null.
                        if (reader.Read())
                        {
                            result = BuildPageResult(reader);
                        }
                    }
                }

                return result;
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Rewrites only field-result rows of the archive and field whose source is still Script.
        /// </summary>
        public void UpdateFieldResultScript(RecognitionResult result)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));

            ValidateRecResult(result);
            try
            {
                string sqlCommand =
                    "UPDATE RecognitionFieldResults SET Value=@fvalue,OriginalValue=@origvalue,ValueRegion=@valregion,Keyword=@keyword,KeywordRegion=@keyregion,Page=@page,ValidBeforeMerge=@valid,ValidAfterMerge=@validmerge,Exported=@exported,RecognitionSource=@recsource,OCRSource=@ocrsource,RecognitionDate=@recdate,ProfileId=@profid WHERE ArchiveId=@archid AND FieldId=@fieldid AND RecognitionSource='Script';";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    object val = result.FieldId;
                    var dbParameter = Database.GetDbParameter("fieldid", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = !string.IsNullOrEmpty(result.FieldName) ? result.FieldName : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("fieldname", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = !string.IsNullOrEmpty(result.Text) ? result.Text : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("fvalue", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = !string.IsNullOrEmpty(result.OriginalText) ? result.OriginalText : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("origvalue", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.Region.ToString();
                    dbParameter = Database.GetDbParameter("valregion", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = !string.IsNullOrEmpty(result.Keyword) ? result.Keyword : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("keyword", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.KeywordRegion.ToString();
                    dbParameter = Database.GetDbParameter("keyregion", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // As on insert, an empty region forces page 1, on the object as well as in the
                    // stored row.
                    if (result.Region == Rectangle.Empty) result.Page = 1;
                    val = result.Page;
                    dbParameter = Database.GetDbParameter("page", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // The ValidBeforeMerge column is filled from Validity.IsSafe() on this path,
                    // not from the ValidBeforeMerge property used by the other writers.
                    val = Convert.ToInt32(result.Validity.IsSafe());
                    dbParameter = Database.GetDbParameter("valid", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = Convert.ToInt32(result.ValidAfterMerge);
                    dbParameter = Database.GetDbParameter("validmerge", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = Convert.ToInt32(result.Exported);
                    dbParameter = Database.GetDbParameter("exported", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = Enum.GetName(typeof(RecognitionSource), result.RecognitionSource);
                    dbParameter = Database.GetDbParameter("recsource", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = Enum.GetName(typeof(OcrType), result.OcrSource);
                    dbParameter = Database.GetDbParameter("ocrsource", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.RecognitionDate;
                    dbParameter = Database.GetDbParameter("recdate", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = !string.IsNullOrEmpty(result.ArchiveId) ? result.ArchiveId : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("archid", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.ProfileId > 0 ? result.ProfileId : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("profid", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    // The reference parameters are bound with positive ids or NULL, independent of
                    // the source rules used on insert.
                    val = result.LearningFieldId > 0 ? result.LearningFieldId : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("lfieldid", val,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    val = result.FieldTableCloudId > 0 ? result.FieldTableCloudId : Convert.DBNull;
                    dbParameter = Database.GetDbParameter("cloudid", val, DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Shared pre-save check for results; it only logs and trims, so every caller goes on to
        /// write the result whatever it finds.
        /// </summary>
        private void ValidateRecResult(RecognitionResult result)
        {
            // An empty ArchiveId is logged as an error but not rejected; the individual writers
            // decide how to handle it.
            if (string.IsNullOrEmpty(result.ArchiveId))
            {
                _log.Error("ArchiveId is empty!");
            }
            // Keyword is shortened to 100 characters by Truncate4Datebase, which receives the
            // logger, and the shortened text replaces the value on the caller's object.
            result.Keyword = result.Keyword.Truncate4Datebase(100, _log);

            // The remaining checks run only on a machine that DebugTools.IsDeveloperPC recognizes
            // and log warnings and errors there.
            if (DebugTools.IsDeveloperPC() == true)
            {
                // Results with source Unknown or LearningDbFinding skip the OCR source check
                // because this branch is empty.
                if (result.RecognitionSource == RecognitionSource.Unknown
                    || result.RecognitionSource == RecognitionSource.LearningDbFinding)
                {
                }
                else
                {
                    // Reports a missing OCR engine; Abbyy counts as missing only for sources for
                    // which NeedsRecognitonFromImage returns true.
                    if (result.OcrSource == OcrType.Unknown
                        || (result.OcrSource == OcrType.Abbyy
                            && result.RecognitionSource.NeedsRecognitonFromImage()))
                    {
                        _log.ErrorFormat("OcrSource wurde nicht gesetzt! Field: {0} Text: {1} RecSource:{2}", result.FieldName, result.Text, result.RecognitionSource);
                    }
                }

                if (result.Validity.State == ValidityState.Unknown)
                {
                    _log.Warn("ValidityState wurde nicht gesetzt!");
                }

                // A recognition date later than the local clock is logged as a warning.
                if (result.RecognitionDate > DateTime.Now)
                {
                    _log.Warn("RecognitionDate is in Future!");
                }
            }
        }

        /// <summary>
        /// Loads one final result by archive and field name, or by name or id when a positive field
        /// id is given; returns null when nothing matches.
        /// </summary>
        public RecognitionResult GetRecognitionResult(string archiveId, string fieldName, int fieldId)
        {
            try
            {
                string sqlCommand;
                // A positive id widens the match to Fieldname OR FieldId; zero or negative ids
                // search by name only.
                if (fieldId > 0)
                {
                    sqlCommand =
                        "SELECT * FROM RecognitionResults WITH (NOLOCK) WHERE ArchiveId=@archid AND (Fieldname=@fieldName or FieldId=@fieldIdx)";

                }
                else
                {
                    sqlCommand =
                        "SELECT * FROM RecognitionResults WITH (NOLOCK) WHERE ArchiveId=@archid AND (Fieldname=@fieldName)";
                }

                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("archid", archiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    dbParameter = Database.GetDbParameter("Fieldname", fieldName,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    if (fieldId > 0)
                    {
                        dbParameter = Database.GetDbParameter("fieldIdx", fieldId,
                            DBConnection.Connection);
                        comm.Parameters.Add(dbParameter);
                    }

                    using (var reader = comm.ExecuteReaderWithRetry())
                    {
                        var lst = GetRecognitionResults(reader);
                        // Among rows found by name or id, the one whose FieldId equals the
                        // requested id is preferred.
                        var result = fieldId > 0 ? lst.FirstOrDefault(x => x.FieldId == fieldId) : null;
                        // Otherwise the first row returned is used, for example a row matched by
                        // name whose FieldId differs; no rows leave the result null.
                        if (result == null) result = lst.FirstOrDefault();
                        return result;
                    }
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Maps every remaining row of the reader to a final result, in the order the database
        /// returns them.
        /// </summary>
        private List<RecognitionResult> GetRecognitionResults(IDataReader reader)
        {
            var retList = new List<RecognitionResult>();

            while (reader.Read())
            {
                var result = CreateFinalResultFromReader(reader);
                retList.Add(result);
            }

            return retList;
        }

        /// <summary>
        /// Maps a RecognitionResults row; the rules differ from BuildResult in places: missing
        /// name, text and extra values become "", and an unknown OCR name throws.
        /// </summary>
        private RecognitionResult CreateFinalResultFromReader(IDataReader reader)
        {
            var result = new RecognitionResult();
            object val = reader["Id"];
            result.Id = val != null && val != DBNull.Value ? Convert.ToInt32(val) : -1;

            val = reader["ArchiveId"];
            result.ArchiveId = val != null && val != DBNull.Value ? val.ToString().TrimEnd() : null;

            val = reader["FieldName"];
            // A missing field name becomes an empty string, not null.
            result.FieldName = val != null && val != DBNull.Value ? val.ToString() : "";

            val = reader["FieldId"];
            result.FieldId = val != null && val != DBNull.Value ? Convert.ToInt32(val) : -1;

            val = reader["RecognizedValue"];
            // A NULL recognized value becomes "", while BuildResult maps a NULL value to null.
            result.Text = val != null && val != DBNull.Value ? val.ToString() : "";

            val = reader["InternalFormat"];
            result.InternalValue = val != null && val != DBNull.Value ? val.ToObject() : null;

            val = reader["CompletedValue"];
            result.CompletionText = val != null && val != DBNull.Value ? val.ToString() : null;

            val = reader["RecognitionSource"];
            result.RecognitionSource = val != null && val != DBNull.Value
                ? (RecognitionSource)Enum.Parse(typeof(RecognitionSource), val.ToString().TrimEnd())
                : RecognitionSource.Unknown;

            val = reader["OcrSource"];
            // Enum.Parse throws on an OCR name that is no longer a member of OcrType; only NULL
            // maps to Unknown.
            result.OcrSource = val != null && val != DBNull.Value
                ? (OcrType)Enum.Parse(typeof(OcrType), val.ToString().TrimEnd())
                : OcrType.Unknown;

            val = reader["RecognitionDate"];
            // A NULL date becomes DateTime.MaxValue, the same reading used for field results.
            result.RecognitionDate = val != null && val != DBNull.Value
                ? Convert.ToDateTime(val)
                : DateTime.MaxValue;

            val = reader["ProfileId"];
            result.ProfileId = val != null && val != DBNull.Value ? Convert.ToInt32(val) : -1;

            val = reader["ClientId"];
            result.ClientId = val != null && val != DBNull.Value ? Convert.ToInt32(val) : -1;

            val = reader["CompletionInternalFormat"];
            result.CompletionInternalValue = val != null && val != DBNull.Value ? val.ToObject() : null;

            val = reader["ResultSafe"];
            var safe = val != null && val != DBNull.Value && Convert.ToBoolean(val);

            val = reader["RecognizedValid"];
            var valid = val != null && val != DBNull.Value && Convert.ToBoolean(val);

            val = reader["ResultPlausible"];
            var plausible = val != null && val != DBNull.Value && Convert.ToBoolean(val);

            // Safe or RecognizedValid both produce a Safe validity, Plausible produces Plausible,
            // checked in that order; when none is set Validity keeps its default. The validity
            // source is always recorded as MultipleLocations.
            if (safe)
                result.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.MultipleLocations);
            else if (valid)
                result.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.MultipleLocations);
            else if (plausible)
                result.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.MultipleLocations);

            val = reader["AlternativeCount"];
            // A NULL alternative count reads as 0, in line with how the writers count
            // alternatives.
            result.AlternativeCount = val != null && val != DBNull.Value ? Convert.ToInt32(val) : 0;

            val = reader["AddressNumber"];
            result.AddressNumber = val != null && val != DBNull.Value ? val.ToString() : "";

            val = reader["FreeformValue"];
            result.FreeformValue = val != null && val != DBNull.Value ? val.ToString() : "";

            val = reader["LearningValue"];
            result.LearningValue = val != null && val != DBNull.Value ? val.ToString() : "";

            val = reader["FreeformValueEqual"];
            result.FreeformValueEqual = (val != null && val != DBNull.Value) && Convert.ToBoolean(val);

            val = reader["LearningValueEqual"];
            result.LearningValueEqual = (val != null && val != DBNull.Value) && Convert.ToBoolean(val);

            val = reader["Recognized"];
            // The stored statistic flag is read back into RecognizedFromDatabase.
            result.RecognizedFromDatabase = (val != null && val != DBNull.Value) && Convert.ToBoolean(val);

            val = reader["CheckInternalFormat"];
            result.CheckInternalValue = val != null && val != DBNull.Value ? val.ToObject() : null;

            val = reader["CheckedValue"];
            result.CheckedValue = val != null && val != DBNull.Value ? val.ToString() : null;

            return result;
        }

        /// <summary>
        /// No date bounds and no field name; the MinValue dates and the empty name disable those
        /// filters in the overload below.
        /// </summary>
        public List<RecognitionResult> GetFinalResults(int fieldId)
        {
            return GetFinalResults(DateTime.MinValue, DateTime.MinValue, string.Empty, fieldId);
        }

        /// <summary>
        /// Lists completed final results, with every filter optional.
        /// </summary>
        public List<RecognitionResult> GetFinalResults(DateTime from, DateTime to, string fieldName, int fieldId)
        {
            try
            {
                string sqlCommand = "SELECT * FROM RecognitionResults WHERE IsCompleted = 1 ";

                // DateTime.MinValue means "no bound"; any other value adds a condition on
                // RecognitionDate.
                if (from != DateTime.MinValue)
                {
                    // Both bounds are exclusive: a result dated exactly at from or at to is not
                    // returned.
                    sqlCommand += " AND RecognitionDate > @datefrom";
                }

                if (to != DateTime.MinValue)
                {
                    sqlCommand += " AND RecognitionDate < @dateto";
                }

                if (!string.IsNullOrEmpty(fieldName))
                {
                    sqlCommand += " AND Fieldname = @fieldnamex ";
                }

                // The field filter is added only for positive ids; zero or negative ids return
                // results for all fields.
                if (fieldId > 0)
                {
                    sqlCommand += " AND FieldId = @fieldIdx ";
                }

                sqlCommand += ";";

                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter dbParameter = null;
                    if (from != DateTime.MinValue)
                    {
                        dbParameter = Database.GetDbParameter("datefrom", from,
                            DBConnection.Connection);
                        comm.Parameters.Add(dbParameter);
                    }

                    if (to != DateTime.MinValue)
                    {
                        dbParameter = Database.GetDbParameter("dateto", to,
                            DBConnection.Connection);
                        comm.Parameters.Add(dbParameter);
                    }

                    dbParameter = Database.GetDbParameter("fieldIdx", fieldId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    dbParameter = Database.GetDbParameter("fieldnamex", fieldName,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    using (var reader = comm.ExecuteReaderWithRetry())
                    {
                        return GetRecognitionResults(reader);
                    }
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Counts the field-result rows of one field across all archives.
        /// </summary>
        public int CountResults(int fieldId)
        {
            if (fieldId <= 0) throw new ArgumentNullException(nameof(fieldId));

            try
            {
                string sqlCommand = "SELECT Count(*) FROM RecognitionFieldResults WHERE FieldId=@fieldid;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("fieldid", fieldId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    return Convert.ToInt32(comm.ExecuteScalarWithRetry());
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Counts completed final results, for one field when fieldId is positive and for all
        /// fields otherwise.
        /// </summary>
        public int CountFinalResults(int fieldId)
        {
            try
            {
                string sqlCommand = "SELECT Count(*) FROM RecognitionResults WHERE IsCompleted = 1 ";

                if (fieldId > 0)
                {
                    sqlCommand += " AND FieldId = @fieldIdx ";
                }

                sqlCommand += ";";

                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter dbParameter = null;

                    dbParameter = Database.GetDbParameter("fieldIdx", fieldId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    return Convert.ToInt32(comm.ExecuteScalarWithRetry());
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Returns the earliest recognition date among the page results of an archive.
        /// </summary>
        public DateTime GetMinRecognitionDateForPageResults(string archiveId)
        {
            try
            {
                string sqlCommand = "SELECT MIN(RecognitionDate) FROM RecognitionDocResults WHERE ArchiveId = @archiveId ";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter dbParameter = null;

                    dbParameter = Database.GetDbParameter("archiveId", archiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    var result = comm.ExecuteScalarWithRetry();
                    // MIN over no rows yields NULL, so an archive without page results returns
                    // DateTime.MinValue.
                    if (result == DBNull.Value) return DateTime.MinValue;
                    else return Convert.ToDateTime(result);
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Reads the fingerprint page result of each page of the archive: returns false as soon as
        /// one row has a non-NULL value, and true when every value is NULL or there are no rows.
        /// </summary>
        public bool IsIFingerprintResultsForPageFilled(string archiveId)
        {
            try
            {
                string sqlCommand =
                    "SELECT IFingerprintPageResult FROM RecognitionDocResults WITH (NOLOCK) WHERE ArchiveId = @archiveId";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter dbParameter = null;

                    dbParameter = Database.GetDbParameter("archiveId", archiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    using (var reader = comm.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            if (reader["IFingerprintPageResult"] != null
                                && reader["IFingerprintPageResult"].GetType() != typeof(DBNull))
                            {
                                return false;
                            }
                        }

                        return true;
                    }
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// True when the archive has at least one page result.
        /// </summary>
        public bool PageResultsExist(string archiveId)
        {
            try
            {
                string sqlCommand = "SELECT Count(*) FROM RecognitionDocResults  WITH (NOLOCK) WHERE ArchiveId = @archiveId ";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter dbParameter = null;

                    dbParameter = Database.GetDbParameter("archiveId", archiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    return Convert.ToInt32(comm.ExecuteScalarWithRetry()) > 0;
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }


        /// <summary>
        /// Stores a learning-tool doctype: an existing Id means UPDATE, anything else means INSERT
        /// followed by writing the new Id back.
        /// </summary>
        public void InsertOrUpdateLearningToolDoctype(LearningToolDoctype learningToolDoctype)
        {
            try
            {
                if (learningToolDoctype.Id > 0)
                {
                    // The UPDATE text is handed to Statics.GetCommand without going through
                    // Database.AdjustSqlCommandForOracle, unlike the INSERT branch.
                    string sqlCommand = "UPDATE LearningToolDoctypes SET ArchiveId=@archiveId,DoctypeId=@DoctypeIdx,SelectedByUser=@SelectedByUserx WHERE Id = @idx";

                    using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                    {
                        // FillParams binds the three shared parameters first; the update then adds
                        // only idx.
                        FillParams(learningToolDoctype, comm);

                        DbParameter dbParameter = Database.GetDbParameter("idx", learningToolDoctype.Id, DBConnection.Connection);
                        comm.Parameters.Add(dbParameter);

                        comm.ExecuteNonQueryWithRetry();
                    }
                }
                else
                {
                    string sqlCommand = "INSERT INTO LearningToolDoctypes (ArchiveId, DoctypeId, SelectedByUser) values (@archiveId,@DoctypeIdx, @SelectedByUserx);SELECT scope_identity();";
                    sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

                    using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                    {
                        FillParams(learningToolDoctype, comm);

                        int newid = -1;
                        // The new Id comes either from Database.GetOracleOutputParameter or from
                        // the trailing SELECT scope_identity(), as in the other inserts.
                        var dbParameter = Database.GetOracleOutputParameter(DBConnection.Connection);
                        if (dbParameter != null)
                        {
                            comm.Parameters.Add(dbParameter);
                            comm.ExecuteNonQueryWithRetry();
                            newid = Convert.ToInt32(dbParameter.Value);
                        }
                        else
                            newid = Convert.ToInt32(comm.ExecuteScalarWithRetry());

                        learningToolDoctype.Id = newid;
                    }
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Binds archiveId, DoctypeIdx and SelectedByUserx, the names both the INSERT and the
        /// UPDATE texts use.
        /// </summary>
        private void FillParams(LearningToolDoctype learningToolDoctype, IDbCommand cmd2)
        {
            DbParameter dbParameter = Database.GetDbParameter("archiveId", learningToolDoctype.ArchiveId,
                DBConnection.Connection);
            cmd2.Parameters.Add(dbParameter);
            // Goes through AddParamForId so that a missing doctype is stored as NULL.
            AddParamForId(cmd2, learningToolDoctype.DoctypeId, "DoctypeIdx");
            dbParameter = Database.GetDbParameter("SelectedByUserx", learningToolDoctype.SelectedByUser,
                DBConnection.Connection);
            cmd2.Parameters.Add(dbParameter);
        }

        /// <summary>
        /// Binds a positive id as it is and any zero or negative id as DBNull.
        /// </summary>
        private void AddParamForId(IDbCommand cmd2, int id, string paramName)
        {
            DbParameter dbNameIdConfField;
            if (id > 0)
            {
                dbNameIdConfField = Database.GetDbParameter(paramName, id,
                    DBConnection.Connection);
            }
            else
            {
                dbNameIdConfField = Database.GetDbParameter(paramName, DBNull.Value,
                    DBConnection.Connection);
            }

            cmd2.Parameters.Add(dbNameIdConfField);
        }

        public LearningToolDoctype GetLearningToolDoctype(string archiveId)
        {
            try
            {
                string sqlCommand = "SELECT * FROM LearningToolDoctypes WITH (NOLOCK) WHERE ArchiveId = @archiveId";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter dbParameter = null;

                    dbParameter = Database.GetDbParameter("archiveId", archiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    using (var reader = comm.ExecuteReaderWithRetry())
                    {
                        // Returns the first matching row; with no row the method falls through to
                        // the null below.
                        while (reader.Read())
                        {
                            return CreateLearningToolDoctypeFromReader(reader);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }

            return null;
        }

        /// <summary>
        /// Maps a LearningToolDoctypes row: NULL ids become -1 and a NULL SelectedByUser becomes
        /// false.
        /// </summary>
        private LearningToolDoctype CreateLearningToolDoctypeFromReader(IDataReader reader)
        {
            LearningToolDoctype retval = new LearningToolDoctype();
            object val = reader["Id"];
            retval.Id = val != null && val != DBNull.Value ? Convert.ToInt32(val) : -1;

            val = reader["ArchiveId"];
            retval.ArchiveId = val != null && val != DBNull.Value ? val.ToString().TrimEnd() : null;

            val = reader["DoctypeId"];
            retval.DoctypeId = val != null && val != DBNull.Value ? Convert.ToInt32(val) : -1;

            val = reader["SelectedByUser"];
            retval.SelectedByUser = val != null && val != DBNull.Value
                ? Convert.ToBoolean(val)
                : false;

            return retval;
        }

        public void DeleteLearningToolDoctype(string archiveId)
        {
            try
            {
                string sqlCommand = "DELETE FROM LearningToolDoctypes WHERE ArchiveId = @archiveId ";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter dbParameter = null;

                    dbParameter = Database.GetDbParameter("archiveId", archiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }


        /// <summary>
        /// Returns the ArchiveId of the first final result whose field has the given recognized
        /// value, or null when none matches. There is no catch here, so errors reach the caller
        /// without being logged.
        /// </summary>
        public string GetArchiveIdByRecFieldValue(string fieldName, string recognizedValue)
        {
            string sqlCommand = "SELECT ArchiveId FROM RecognitionResults WITH (NOLOCK) WHERE RecognizedValue=@recognizedValue AND Fieldname=@fieldname";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
            {
                var dbParameter = Database.GetDbParameter("fieldname", fieldName,
                    DBConnection.Connection);
                comm.Parameters.Add(dbParameter);
                dbParameter = Database.GetDbParameter("recognizedValue", recognizedValue,
                    DBConnection.Connection);
                comm.Parameters.Add(dbParameter);

                using (var reader = comm.ExecuteReaderWithRetry())
                {
                    // Without ORDER BY, which row comes first is up to the database when several
                    // archives share the value.
                    while (reader.Read())
                    {
                        return (string)reader["ArchiveId"];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Loads every final result of the archive through CreateFinalResultFromReader.
        /// </summary>
        public List<RecognitionResult> GetFinalResults(string archiveId)
        {
            try
            {
                string sqlCommand = "SELECT * FROM RecognitionResults WITH (NOLOCK) WHERE ArchiveId = @archiveId; ";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter dbParameter = null;

                    dbParameter = Database.GetDbParameter("archiveId", archiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    using (var reader = comm.ExecuteReaderWithRetry())
                    {
                        return GetRecognitionResults(reader);
                    }
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Adds field-result details to one final result, taken from the exported field-result rows
        /// of the same archive and field.
        /// </summary>
        private void LoadAdditionalFieldResults(RecognitionResult result)
        {
            try
            {
                string sqlCommand = "SELECT * FROM RecognitionFieldResults WITH (NOLOCK) WHERE ArchiveId=@archiveId AND [FieldId] = @fieldId AND [Exported] = 1";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("archiveId", result.ArchiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    dbParameter = Database.GetDbParameter("fieldId", result.FieldId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    using (var reader = comm.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            RecognitionResult res = BuildResult(reader);
                            // Every matching row overwrites both references, so with several
                            // exported rows the last row read wins.
                            result.FieldTableCloudId = res.FieldTableCloudId;
                            result.LearningFieldId = res.LearningFieldId;
                            // OCR and recognition source are only filled in while they are still
                            // Unknown, so the first row with a known value sets them and later
                            // rows cannot change them.
                            if (result.OcrSource == OcrType.Unknown) result.OcrSource = res.OcrSource;
                            if (result.RecognitionSource == RecognitionSource.Unknown) result.RecognitionSource = res.RecognitionSource;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Runs one query per result in the list, so a list of 50 final results means 50 round
        /// trips.
        /// </summary>
        public void LoadAdditionalFieldResults(List<RecognitionResult> results)
        {
            foreach (var res in results)
            {
                LoadAdditionalFieldResults(res);
            }
        }

        /// <summary>
        /// Returns the ids of documents with the given status whose LastChangeOn is earlier than
        /// startDate.
        /// </summary>
        public List<string> GetArchiveIdsLastChangeOlderThen(DateTime startDate, int documentStatus)
        {
            try
            {
                return GetArchiveIdsByDateAndState(startDate, documentStatus, "LastChangeOn");
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        private List<string> GetArchiveIdsByDateAndState(DateTime startDate, int documentStatus, string dateColumn)
        {
            // A date outside the range DateTimeMinMaxHelper accepts returns an empty list without
            // querying.
            bool valid = DateTimeMinMaxHelper.IsDateTimeInValidRange(startDate);
            if (valid == false) return new List<string>();

            // The date column is formatted into both the WHERE and ORDER BY clauses; the only
            // caller shown passes the fixed name LastChangeOn. Results come oldest first.
            string sqlCommand = string.Format("SELECT Id FROM [Documents] WHERE {0} < @dtx AND Status = @statx ORDER BY {0} ASC", dateColumn);

            List<string> retval = new List<string>();
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
            {
                // Allows up to 900 seconds, since this query scans the Documents table.
                comm.CommandTimeout = 900;

                var dbParameter = Database.GetDbParameter("dtx", startDate, DBConnection.Connection);
                comm.Parameters.Add(dbParameter);
                dbParameter = Database.GetDbParameter("statx", documentStatus, DBConnection.Connection);
                comm.Parameters.Add(dbParameter);
                using (var reader = comm.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        // Reads the first column by position and skips NULL ids, returning each id
                        // as text.
                        object val = reader[0];
                        if (val != null && val.GetType() != typeof(DBNull))
                        {
                            retval.Add(val.ToString());
                        }
                    }
                }
            }

            return retval;
        }

        /// <summary>
        /// Sets the address number on every final result of the archive; a null number is stored as
        /// an empty string.
        /// </summary>
        public void UpdateSenderNumber(string archiveId, string newNumber)
        {
            string sqlCommand = "UPDATE RecognitionResults SET AddressNumber=@SenderNumberx  WHERE ArchiveId = @idx;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("idx", archiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    dbParameter = Database.GetDbParameter("SenderNumberx", newNumber ?? "",
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        #region save and read SenderFreeformProposal

        /// <summary>
        /// Chooses between insert and update by first loading the proposal with GetById; the read
        /// and the write are two separate round trips.
        /// </summary>
        public void InsertOrUpdate(SenderFreeformProposal proposal)
        {
            SenderFreeformProposal existing = GetById(proposal.ArchiveId);
            if (existing == null)
            {
                Insert(proposal);
            }
            else
            {
                Update(proposal);
            }
        }

        /// <summary>
        /// Replaces the serialized OCR items of the proposal stored for the archive.
        /// </summary>
        private void Update(SenderFreeformProposal proposal)
        {
            string sqlCommand = "UPDATE SenderFreeformProposals SET OcrItems = @itemsx  WHERE ArchiveId = @idx;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("idx", proposal.ArchiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    // The OCR items list is serialized to bytes with ToByteArray; GetById reverses
                    // this with ToObject.
                    dbParameter = Database.GetDbParameter("itemsx", proposal.OcrItems.ToByteArray(),
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Inserts a new proposal row, archive id plus serialized OCR items.
        /// </summary>
        private void Insert(SenderFreeformProposal proposal)
        {
            string sqlCommand = "INSERT INTO SenderFreeformProposals (ArchiveId,OcrItems) values(@idx,@itemsx);";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("idx", proposal.ArchiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    dbParameter = Database.GetDbParameter("itemsx", proposal.OcrItems.ToByteArray(),
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Loads the proposal stored for an archive, or null when there is none.
        /// </summary>
        public SenderFreeformProposal GetById(string archiveId)
        {
            try
            {
                string sqlCommand =
                    "SELECT * FROM SenderFreeformProposals WITH (NOLOCK) WHERE ArchiveId = @archiveId;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("archiveId", archiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);

                    using (var reader = comm.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            SenderFreeformProposal res = new SenderFreeformProposal();
                            // The columns are read by position, so this depends on SELECT *
                            // returning ArchiveId first and the serialized OcrItems second.
                            res.ArchiveId = reader[0].ToString();
                            // The stored bytes are converted back with ToObject and cast to
                            // List<OcrItem>.
                            res.OcrItems = (List<OcrItem>)reader[1].ToObject();

                            return res;
                        }
                    }
                }

                return null;
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Sets the client id on every final result of the archive; zero or negative ids are stored
        /// as NULL.
        /// </summary>
        public void UpdateClientNumber(string archiveId, int clientId)
        {
            string sqlCommand = "Update RecognitionResults set ClientId=@clientIdx  where ArchiveId = @idx;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("idx", archiveId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    if (clientId > 0)
                    {
                        dbParameter = Database.GetDbParameter("clientIdx", clientId,
                            DBConnection.Connection);
                        comm.Parameters.Add(dbParameter);
                    }
                    else
                    {
                        dbParameter = Database.GetDbParameter("clientIdx", DBNull.Value,
                            DBConnection.Connection);
                        comm.Parameters.Add(dbParameter);
                    }

                    comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Replaces the recognized value of one named field in the final results of a document.
        /// </summary>
        public void Update(string documentId, string fieldName, string recognisedValue)
        {
            string sqlCommand =
                "UPDATE RecognitionResults SET RecognizedValue=@recognisedValuex WHERE ArchiveId = @idx AND Fieldname=@fieldnamex;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("recognisedValuex", recognisedValue,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    dbParameter = Database.GetDbParameter("idx", documentId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    dbParameter = Database.GetDbParameter("fieldnamex", fieldName,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Applies several field-name-to-value updates to one document in a single batch.
        /// </summary>
        public void Update(string documentId, Dictionary<string, string> orgaLevelFieldValues)
        {
            string sqlCommand = "";
            int total = 0;

            string singleSqlCommand =
                "UPDATE RecognitionResults SET RecognizedValue=@recognisedValuex WHERE ArchiveId = @idParamx AND Fieldname=@fieldnamex;";

            foreach (KeyValuePair<string, string> orgaLevelFieldValue in orgaLevelFieldValues)
            {
                // Numbers the parameter names per entry; with two entries the batch contains
                // @recognisedValuex0, @idParamx0, @fieldnamex0 followed by the same three names
                // ending in 1.
                string command = singleSqlCommand.Replace("recognisedValuex", "recognisedValuex" + total)
                    .Replace("idParamx", "idParamx" + total)
                    .Replace("fieldnamex", "fieldnamex" + total);

                // The per-entry statements are concatenated into one text, each ending in its own
                // semicolon; an empty dictionary leaves the text empty.
                sqlCommand += command;
                total++;
            }

            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    total = 0;
                    // Enumerates the dictionary again in the same order, so the counter produces
                    // the same suffixes as in the text built above.
                    foreach (KeyValuePair<string, string> orgaLevelFieldValue in orgaLevelFieldValues)
                    {
                        var dbParameter = Database.GetDbParameter("recognisedValuex" + total,
                            orgaLevelFieldValue.Value,
                            DBConnection.Connection);
                        comm.Parameters.Add(dbParameter);
                        dbParameter = Database.GetDbParameter("idParamx" + total, documentId,
                            DBConnection.Connection);
                        comm.Parameters.Add(dbParameter);
                        dbParameter = Database.GetDbParameter("fieldnamex" + total, orgaLevelFieldValue.Key,
                            DBConnection.Connection);
                        comm.Parameters.Add(dbParameter);

                        total++;
                    }

                    // All statements go to the database in one round trip.
                    comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Moves the final results and field results of one field to another field id; the final
        /// results also get the new field name.
        /// </summary>
        public void UpdateFieldReferenceForExistingRecognitionResult(int oldFieldId, int newFieldId,
            string newFieldName)
        {
            try
            {
                // Final results are updated first, both name and id.
                string sqlCommand = "UPDATE RecognitionResults SET Fieldname=@newFieldName, FieldId=@newFieldId WHERE FieldId=@oldFieldId";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("newFieldName", newFieldName,
                        DBConnection.Connection);
                    // Five minutes, expressed as 300 seconds, because every final result of the
                    // field across all archives may be rewritten.
                    comm.CommandTimeout = (int)TimeSpan.FromMinutes(5).TotalSeconds; // increased timeout
                    comm.Parameters.Add(dbParameter);
                    dbParameter = Database.GetDbParameter("newFieldId", newFieldId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    dbParameter = Database.GetDbParameter("oldFieldId", oldFieldId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    comm.ExecuteNonQueryWithRetry();
                }

                // Field results are updated second, and only their FieldId, since that table is
                // not updated by name here.
                sqlCommand = "UPDATE RecognitionFieldResults SET FieldId=@newFieldId WHERE FieldId=@oldFieldId";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand comm = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var dbParameter = Database.GetDbParameter("newFieldId", newFieldId,
                        DBConnection.Connection);
                    comm.CommandTimeout = (int)TimeSpan.FromMinutes(5).TotalSeconds; // increased timeout
                    comm.Parameters.Add(dbParameter);
                    dbParameter = Database.GetDbParameter("oldFieldId", oldFieldId,
                        DBConnection.Connection);
                    comm.Parameters.Add(dbParameter);
                    comm.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }
    }
}
#pragma warning restore CS1591

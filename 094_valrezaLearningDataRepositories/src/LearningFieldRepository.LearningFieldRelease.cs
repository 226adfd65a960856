/*
 * Reads and updates learning-field rows in the Fieldtable_Supplier and Fieldtable_Cloud tables,
 * and looks up trained entries in Fieldtable_Files. Every method follows the same pattern: it
 * builds the SQL text, passes it through DataBase.AdjustSqlCommandForOracle with the shared
 * DBConnection, creates the command with Statics.GetCommand, binds named parameters and runs it
 * with the retry helpers. Any exception is logged through _log and rethrown unchanged. The two
 * Get…NotReleased readers produce LearningField objects whose TableType decides which table
 * ReleaseLearningFields and SetLearningFieldActiveState later write back to. The remaining methods
 * change Active or ReleaseId for a whole release, delete supplier rows by release, or load a
 * CacheField.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Recognition;
using valreza.Data;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Recognition;
using Alignment = valreza.AF.Common.Recognition.Alignment;
using DataBase = valreza.Data.Database;

#endregion Using directives

namespace valreza.Learning.Data.Repositories
{
    public partial class LearningFieldRepository : RepositoryBase, ILearningFieldRepository
    {
        /// <summary>
        ///     Get LearningFields with state 'not released'
        /// </summary>
        /// <returns></returns>
        public List<LearningField> GetNotReleasedLearningFields()
        {
            // Failures are logged and rethrown with "throw;", so callers see the original
            // exception and stack trace.
            try
            {
                // Starts empty, so a query that matches no rows returns an empty list, never null.
                var output = new List<LearningField>();

                // get fields with field state 'initial'
                const string sqlGetDocumentType = @"SELECT * FROM Fieldtable_Supplier WHERE Active=0 OR ReleaseId is NULL;";

                // The raw query is passed through AdjustSqlCommandForOracle together with the
                // connection before a command is created; every method in this class does this
                // step.
                var sqlCommand = DataBase.AdjustSqlCommandForOracle(sqlGetDocumentType, DBConnection.Connection);
                // The using blocks dispose the reader and the command even when a row fails to
                // convert partway through the loop.
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                using (var reader = command.ExecuteReaderWithRetry())
                {
                    // Each row that matches "Active=0 OR ReleaseId is NULL" becomes exactly one
                    // LearningField, in the order the database returns the rows.
                    while (reader.Read())
                    {
                        // Id is converted without a DBNull check, so a null Id makes
                        // Convert.ToInt32 throw and the whole call fails. Other nullable columns
                        // fall back to defaults: -1 for ids, positions and page, 0 for
                        // NormalizationContainerId, null for strings, Rectangle.Empty for regions
                        // and Unknown for the enums. Enum.Parse throws if the stored text is not a
                        // member of the enum. Active and ReleaseId are fixed at false and -1
                        // whatever the row holds. For example, a row with Active=0 and ReleaseId=7
                        // comes back with ReleaseId -1.
                        var learningField = new LearningField(Convert.ToInt32(reader["Id"]))
                        {
                            ValueRegex = reader["Regex"] != null && reader["Regex"] != DBNull.Value ? reader["Regex"].ToString().TrimEnd() : null,
                            KeywordRegion = reader["Region"] != null && reader["Region"] != DBNull.Value ? reader["Region"].ToString().TrimEnd().ToRectangle() : Rectangle.Empty,
                            ValueRegion = reader["Fieldregion"] != null && reader["Fieldregion"] != DBNull.Value ? reader["Fieldregion"].ToString().TrimEnd().ToRectangle() : Rectangle.Empty,
                            Keyword = reader["Keywordvalue"] != null && reader["Keywordvalue"] != DBNull.Value ? reader["Keywordvalue"].ToString().TrimEnd() : null,
                            KeywordValueAlignment = reader["Alignment"] != null && reader["Alignment"] != DBNull.Value
                                                        ? (Alignment) Enum.Parse(typeof (Alignment), reader["Alignment"].ToString().TrimEnd())
                                                        : Alignment.Unknown,
                            StartpositionToReadText = reader["Startposition"] != null && reader["Startposition"] != DBNull.Value ? Convert.ToInt32(reader["Startposition"]) : -1,
                            TextLengthToRead = reader["TextLengthToRead"] != null && reader["TextLengthToRead"] != DBNull.Value ? Convert.ToInt32(reader["TextLengthToRead"]) : -1,
                            MarkerToStartReading = reader["MarkerToStartReading"] != null && reader["MarkerToStartReading"] != DBNull.Value ? reader["MarkerToStartReading"].ToString() : null,
                            MarkerToStopReading = reader["MarkerToStopReading"] != null && reader["MarkerToStopReading"] != DBNull.Value ? reader["MarkerToStopReading"].ToString() : null,
                            NormalizationContainerId = reader["NormalizationContainerId"] != null && reader["NormalizationContainerId"] != DBNull.Value ? Convert.ToInt32(reader["NormalizationContainerId"]) : 0,
                            PageNo = reader["Page"] != null && reader["Page"] != DBNull.Value ? Convert.ToInt32(reader["Page"]) : -1,
                            Active = false, // learning fields states (initial, released, focused) are out of active state (initial fields are active==false)
                            ReleaseId = -1, // can not be null in db

                            // only supplier table fields (FingerprintRepository, FileRepository and FieldRepository data)
                            FingerprintId = reader["FingerprintId"] != null && reader["FingerprintId"] != DBNull.Value ? Convert.ToInt32(reader["FingerprintId"]) : -1,
                            FileId = reader["FileId"] != null && reader["FileId"] != DBNull.Value ? Convert.ToInt32(reader["FileId"]) : -1, // Fieldtable_Files.FileId
                            FieldId = reader["FieldId"] != null && reader["FieldId"] != DBNull.Value ? Convert.ToInt32(reader["FieldId"]) : -1, // Fieldtable_Fields.FieldId
                            DoctypeFingerprintId = reader["DoctypeFingerprintId"] != null && reader["DoctypeFingerprintId"] != DBNull.Value ? Convert.ToInt32(reader["DoctypeFingerprintId"]) : -1,
                            KeywordStatus = reader["KeywordStatus"] != null && reader["KeywordStatus"] != DBNull.Value
                                                ? (KeywordStatus) Enum.Parse(typeof (KeywordStatus), reader["KeywordStatus"].ToString())
                                                : KeywordStatus.Unknown,
                            DoctypeId = reader["DoctypeId"] != null && reader["DoctypeId"] != DBNull.Value ? Convert.ToInt32(reader["DoctypeId"]) : -1 // Fieldtable_Doctypes.DoctypeId
                        };
                        // The object is added only after every column has converted; a conversion
                        // error leaves nothing partial in the result, because the exception
                        // propagates out.
                        output.Add(learningField);
                    }
                }
                // The list is returned after the reader is closed, so the caller never holds an
                // open reader.
                return output;
            } catch (Exception ex)
            {
                // Logging happens before the rethrow, so every failure reaching the caller has
                // already been written to the log once here.
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Mirrors GetNotReleasedLearningFields for Fieldtable_Cloud and reads the same columns
        /// with the same defaults. It also tags each result with TableType Cloud, which routes
        /// later updates of these fields back to the cloud table.
        /// </summary>
        public List<LearningField> GetNotReleasedLearningFieldsCloud()
        {
            // Exceptions are logged and rethrown unchanged, the same as in the supplier variant.
            try
            {
                // An empty cloud table or no matching rows yields an empty list.
                var output = new List<LearningField>();

                // get fields with field state 'initial'
                const string sqlGetDocumentType = @"SELECT * FROM Fieldtable_Cloud WHERE Active=0 OR ReleaseId is NULL;";

                // The same adjustment step as the supplier query; only the table name differs.
                var sqlCommand = DataBase.AdjustSqlCommandForOracle(sqlGetDocumentType, DBConnection.Connection);
                // Command and reader are disposed by the using blocks on both success and failure.
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                using (var reader = command.ExecuteReaderWithRetry())
                {
                    // One LearningField per row that is inactive or has no release.
                    while (reader.Read())
                    {
                        // The row is mapped with the same fallbacks as the supplier version.
                        // Setting TableType to Cloud is what lets ReleaseLearningFields pick these
                        // fields out with its Cloud filter.
                        var learningField = new LearningField(Convert.ToInt32(reader["Id"]))
                        {
                            ValueRegex = reader["Regex"] != null && reader["Regex"] != DBNull.Value ? reader["Regex"].ToString().TrimEnd() : null,
                            KeywordRegion = reader["Region"] != null && reader["Region"] != DBNull.Value ? reader["Region"].ToString().TrimEnd().ToRectangle() : Rectangle.Empty,
                            ValueRegion = reader["Fieldregion"] != null && reader["Fieldregion"] != DBNull.Value ? reader["Fieldregion"].ToString().TrimEnd().ToRectangle() : Rectangle.Empty,
                            Keyword = reader["Keywordvalue"] != null && reader["Keywordvalue"] != DBNull.Value ? reader["Keywordvalue"].ToString().TrimEnd() : null,
                            KeywordValueAlignment = reader["Alignment"] != null && reader["Alignment"] != DBNull.Value
                                                        ? (Alignment) Enum.Parse(typeof (Alignment), reader["Alignment"].ToString().TrimEnd())
                                                        : Alignment.Unknown,
                            StartpositionToReadText = reader["Startposition"] != null && reader["Startposition"] != DBNull.Value ? Convert.ToInt32(reader["Startposition"]) : -1,
                            TextLengthToRead = reader["TextLengthToRead"] != null && reader["TextLengthToRead"] != DBNull.Value ? Convert.ToInt32(reader["TextLengthToRead"]) : -1,
                            MarkerToStartReading = reader["MarkerToStartReading"] != null && reader["MarkerToStartReading"] != DBNull.Value ? reader["MarkerToStartReading"].ToString() : null,
                            MarkerToStopReading = reader["MarkerToStopReading"] != null && reader["MarkerToStopReading"] != DBNull.Value ? reader["MarkerToStopReading"].ToString() : null,
                            NormalizationContainerId = reader["NormalizationContainerId"] != null && reader["NormalizationContainerId"] != DBNull.Value ? Convert.ToInt32(reader["NormalizationContainerId"]) : 0,
                            PageNo = reader["Page"] != null && reader["Page"] != DBNull.Value ? Convert.ToInt32(reader["Page"]) : -1,
                            Active = false, // learning fields states (initial, released, focused) are out of active state (initial fields are active==false)
                            ReleaseId = -1, // can not be null in db

                            FingerprintId = reader["FingerprintId"] != null && reader["FingerprintId"] != DBNull.Value ? Convert.ToInt32(reader["FingerprintId"]) : -1,
                            FileId = reader["FileId"] != null && reader["FileId"] != DBNull.Value ? Convert.ToInt32(reader["FileId"]) : -1, // Fieldtable_Files.FileId
                            FieldId = reader["FieldId"] != null && reader["FieldId"] != DBNull.Value ? Convert.ToInt32(reader["FieldId"]) : -1, // Fieldtable_Fields.FieldId
                            DoctypeFingerprintId = reader["DoctypeFingerprintId"] != null && reader["DoctypeFingerprintId"] != DBNull.Value ? Convert.ToInt32(reader["DoctypeFingerprintId"]) : -1,
                            KeywordStatus = reader["KeywordStatus"] != null && reader["KeywordStatus"] != DBNull.Value
                                                ? (KeywordStatus) Enum.Parse(typeof (KeywordStatus), reader["KeywordStatus"].ToString())
                                                : KeywordStatus.Unknown,
                            DoctypeId = reader["DoctypeId"] != null && reader["DoctypeId"] != DBNull.Value ? Convert.ToInt32(reader["DoctypeId"]) : -1, // Fieldtable_Doctypes.DoctypeId
                            TableType = FieldtableType.Cloud
                        };
                        // The field is added only after all of its columns have been read without
                        // error.
                        output.Add(learningField);
                    }
                }
                // The reader is closed before the list is returned.
                return output;
            } catch (Exception ex)
            {
                // The failure is logged here before it is rethrown to the caller.
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        ///     Set active state and release id of LearningFields
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="active"></param>
        /// <param name="releaseId"></param>
        public void ReleaseLearningFields(List<LearningField> fields, bool active, int releaseId)
        {
            // An empty list is rejected in the same way as null, with ArgumentNullException, so
            // callers must filter out empty batches themselves.
            if (fields == null || !(fields.Count > 0))
                throw new ArgumentNullException("learningField");

            // releaseId must be at least 1; zero and negative values throw before any SQL runs.
            if (!(releaseId > 0))
                throw new ArgumentNullException("releaseId");

            // A failure in either table's update is logged and rethrown. If the cloud update has
            // already run when the supplier update fails, its changes are not undone by this code.
            try
            {
                // The variable is reused for both tables and is rebuilt from scratch for each one.
                var sqlCommandString = string.Empty;

                // fields from cloudTable
                var cloudFields = fields.Where(c => c.TableType == FieldtableType.Cloud).ToList();
                // Only fields tagged Cloud go into this statement. Fields whose TableType is
                // neither Cloud nor Supplier are not updated by either block.
                if (cloudFields.Count > 0)
                {
                    // @id1 is always present because this block runs only when at least one cloud
                    // field exists.
                    sqlCommandString = @"UPDATE Fieldtable_Cloud SET Active=@active,ReleaseId=@relid WHERE Id=@id1";

                    // Adds one OR term for each extra field. For three fields the text becomes
                    // "WHERE Id=@id1 OR Id=@id2 OR Id=@id3;", so the statement and its parameter
                    // count grow with the batch size.
                    for (var i = 2; i <= cloudFields.Count; i++)
                        sqlCommandString += " OR Id=@id" + i;
                    sqlCommandString += ";";

                    // The adjustment runs after the whole OR chain is built, so it sees the final
                    // statement.
                    sqlCommandString = DataBase.AdjustSqlCommandForOracle(sqlCommandString, DBConnection.Connection);

                    // A single command updates every cloud field in one round trip.
                    using (var command = Statics.GetCommand(sqlCommandString, DBConnection))
                    {
                        // update all LearningField states and release ids in one http-session below
                        var paramActive = DataBase.GetDbParameter("active", Convert.ToInt32(active), DBConnection.Connection);
                        // Active is stored as an integer, so true becomes 1 and false becomes 0.
                        command.Parameters.Add(paramActive);
                        paramActive = DataBase.GetDbParameter("relId", Convert.ToInt32(releaseId), DBConnection.Connection);
                        // releaseId has already been checked to be positive, so the stored
                        // ReleaseId is always at least 1.
                        command.Parameters.Add(paramActive);
                        // add ids as parameters
                        for (var j = 1; j <= cloudFields.Count; j++)
                        {
                            // The 1-based parameter name maps to the 0-based list index. For
                            // example, cloudFields[0].Id is bound to @id1, matching the names
                            // built in the loop above.
                            paramActive = DataBase.GetDbParameter("id" + j, cloudFields[j - 1].Id, DBConnection.Connection);
                            command.Parameters.Add(paramActive);
                        }
                        // This runs the single statement for the whole cloud batch, using the
                        // retry helper.
                        command.ExecuteNonQueryWithRetry();
                    }
                }

                // fields from supplierTable
                var supplierFields = fields.Where(c => c.TableType == FieldtableType.Supplier).ToList();

                // Same construction for supplier-tagged fields. It runs after the cloud block and
                // independently of it.
                if (supplierFields.Count > 0)
                {
                    // As in the cloud block, @id1 always exists here because supplierFields is
                    // non-empty.
                    sqlCommandString = @"UPDATE Fieldtable_Supplier SET Active=@active,ReleaseId=@relid WHERE Id=@id1";

                    // Builds the OR chain for ids 2 to Count, which matches the parameter loop
                    // below one-to-one.
                    for (var i = 2; i <= supplierFields.Count; i++)
                        sqlCommandString += " OR Id=@id" + i;
                    sqlCommandString += ";";

                    // The final supplier statement is adjusted once, after concatenation is
                    // complete.
                    sqlCommandString = DataBase.AdjustSqlCommandForOracle(sqlCommandString, DBConnection.Connection);

                    // One command covers every supplier field in the batch.
                    using (var command = Statics.GetCommand(sqlCommandString, DBConnection))
                    {
                        // update all LearningField states and release ids in one http-session below
                        var paramActive = DataBase.GetDbParameter("active", Convert.ToInt32(active), DBConnection.Connection);
                        // The same integer encoding of Active as in the cloud statement.
                        command.Parameters.Add(paramActive);
                        paramActive = DataBase.GetDbParameter("relId", Convert.ToInt32(releaseId), DBConnection.Connection);
                        // The same release id is written to both tables.
                        command.Parameters.Add(paramActive);
                        // add ids as parameters
                        for (var j = 1; j <= supplierFields.Count; j++)
                        {
                            // supplierFields[j - 1] supplies the id for @idj, keeping the names
                            // and values aligned.
                            paramActive = DataBase.GetDbParameter("id" + j, supplierFields[j - 1].Id, DBConnection.Connection);
                            command.Parameters.Add(paramActive);
                        }
                        // Executes the supplier batch with the retry helper.
                        command.ExecuteNonQueryWithRetry();
                    }
                }
            } catch (Exception ex)
            {
                // The failure is logged before it is rethrown.
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes only from Fieldtable_Supplier. Cloud rows carrying the same ReleaseId are left
        /// untouched.
        /// </summary>
        public void DeleteLearningFieldsByRelease(int releaseId)
        {
            // A non-positive releaseId throws before the delete is built, so ReleaseId 0 or -1
            // rows are never targeted.
            if (!(releaseId > 0))
                throw new ArgumentNullException("releaseId");

            try
            {
                // Every supplier row with this ReleaseId is removed, however many there are; zero
                // matches is not an error.
                const string sqlCommandString = @"DELETE FROM Fieldtable_Supplier WHERE ReleaseId=@relid;";

                var sqlCommand = DataBase.AdjustSqlCommandForOracle(sqlCommandString, DBConnection.Connection);

                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    // The parameter name matches @relid in the statement.
                    var paramLearningFieldId = DataBase.GetDbParameter("relid", releaseId, DBConnection.Connection);
                    command.Parameters.Add(paramLearningFieldId);

                    // The number of affected rows is not checked.
                    command.ExecuteNonQueryWithRetry();
                }
            } catch (Exception ex)
            {
                // The failure is logged and then rethrown.
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        ///     Set LearningField's active state
        /// </summary>
        /// <param name="learningField"></param>
        /// <param name="active"></param>
        public void SetLearningFieldActiveState(LearningField learningField, bool active)
        {
            // Only null is checked. The field's Id is used as-is, and an Id that matches no row
            // updates nothing.
            if (learningField == null)
                throw new ArgumentNullException("learningField");

            try
            {
                string sqlCommandString = null;
                // Supplier goes to Fieldtable_Supplier, and every other TableType goes to
                // Fieldtable_Cloud. This differs from ReleaseLearningFields, which requires an
                // exact Cloud tag.
                if (learningField.TableType == FieldtableType.Supplier)
                    sqlCommandString = @"UPDATE Fieldtable_Supplier SET Active=@active WHERE Id=@id;";
                else
                    sqlCommandString = @"UPDATE Fieldtable_Cloud SET Active=@active WHERE Id=@id;";

                // The statement is adjusted for the connection before the command is built.
                var sqlCommand = DataBase.AdjustSqlCommandForOracle(sqlCommandString, DBConnection.Connection);

                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    // Parameters are added by name, in a different order from their appearance in
                    // the SQL.
                    var paramLearningFieldId = DataBase.GetDbParameter("id", learningField.Id, DBConnection.Connection);
                    command.Parameters.Add(paramLearningFieldId);

                    // true is stored as 1 and false as 0.
                    var paramActive = DataBase.GetDbParameter("active", Convert.ToInt32(active), DBConnection.Connection);
                    command.Parameters.Add(paramActive);

                    // ReleaseId is left unchanged; only Active is written.
                    command.ExecuteNonQueryWithRetry();
                }
            } catch (Exception ex)
            {
                // The failure is logged before it is rethrown.
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        ///     Chamge LearningFields state for all LearningFields in releaseId
        /// </summary>
        /// <param name="releaseId"></param>
        /// <param name="tableType"></param>
        /// <param name="active"></param>
        public void SetLearningFieldsActiveState(int releaseId, FieldtableType tableType, bool active)
        {
            // releaseId must be at least 1, or ArgumentNullException is thrown.
            if (!(releaseId > 0))
                throw new ArgumentNullException("releaseId");

            try
            {
                string sqlCommandString = null;
                // As in SetLearningFieldActiveState, any tableType other than Supplier selects the
                // cloud table.
                if (tableType == FieldtableType.Supplier)
                    sqlCommandString = @"UPDATE Fieldtable_Supplier SET Active=@active WHERE ReleaseId=@releaseid;";
                else
                    sqlCommandString = @"UPDATE Fieldtable_Cloud SET Active=@active WHERE ReleaseId=@releaseid;";

                // The adjustment runs on whichever of the two statements was chosen.
                var sqlCommand = DataBase.AdjustSqlCommandForOracle(sqlCommandString, DBConnection.Connection);

                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    // Every row sharing the release id is updated at once, not row by row.
                    var paramLearningFieldId = DataBase.GetDbParameter("releaseid", releaseId, DBConnection.Connection);
                    command.Parameters.Add(paramLearningFieldId);

                    // The same 1/0 encoding of the flag as the other updates use.
                    var paramActive = DataBase.GetDbParameter("active", Convert.ToInt32(active), DBConnection.Connection);
                    command.Parameters.Add(paramActive);

                    // Rows in the other table with the same ReleaseId are not changed.
                    command.ExecuteNonQueryWithRetry();
                }
            } catch (Exception ex)
            {
                // The failure is logged before it is rethrown.
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        ///     Get an entry from supplierTable. One field can't be trained multiple times in context of
        ///     one same file
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="fieldId"></param>
        /// <param name="usedTrainingRuleIds"></param>
        /// <returns></returns>
        public CacheField GetCacheField(int fileId, int fieldId, List<int> usedTrainingRuleIds)
        {
            // Both ids must be positive; zero or negative values throw before any query runs.
            if (!(fileId > 0))
                throw new ArgumentNullException("fileId");

            if (!(fieldId > 0))
                throw new ArgumentNullException("fieldId");

            try
            {
                // WITH (NOLOCK) is a SQL Server table hint that reads without taking shared locks,
                // so the read can see rows from uncommitted transactions.
                var sqlCommandString = @"SELECT * FROM Fieldtable_Files WITH (NOLOCK) WHERE FileId=@fileid AND FieldId=@fieldid";

                // A null or empty list adds no exclusions, so any matching row can be returned.
                if (usedTrainingRuleIds != null && usedTrainingRuleIds.Any())
                {
                    foreach (var usedId in usedTrainingRuleIds)
                    {
                        // Each used id is appended as a literal integer condition, not as a
                        // parameter. For example, [4, 9] produces "... AND Id !=4 AND Id !=9;".
                        sqlCommandString += " AND Id !=" + usedId;
                    }
                }

                // The terminator is appended after all the exclusions.
                sqlCommandString += ";";

                var sqlCommand = DataBase.AdjustSqlCommandForOracle(sqlCommandString, DBConnection.Connection);

                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    // fileid and fieldid are the only bound parameters; the exclusions are already
                    // part of the text.
                    var paramFileId = DataBase.GetDbParameter("fileid", fileId, DBConnection.Connection);
                    command.Parameters.Add(paramFileId);
                    var paramFieldId = DataBase.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                    command.Parameters.Add(paramFieldId);

                    // The reader lives inside the command's using block and is disposed before the
                    // command.
                    using (var reader = command.ExecuteReaderWithRetry())
                    {
                        // Only the first row is read. The query has no ORDER BY, so this code does
                        // not fix which row is chosen when several match.
                        if (reader.Read())
                        {
                            // FieldId and FileId come from the arguments, not from the row.
                            // Missing values default to -1, null, Rectangle.Empty, Unknown,
                            // DateTime.MaxValue for TrainingDate, or false for Active.
                            var cacheField = new CacheField
                            {
                                FieldId = fieldId,
                                FileId = fileId,
                                Id = reader["Id"] != null && reader["Id"] != DBNull.Value ? Convert.ToInt32(reader["Id"]) : -1,
                                KeywordRegion = reader["Region"] != null && reader["Region"] != DBNull.Value ? reader["Region"].ToString().TrimEnd().ToRectangle() : Rectangle.Empty,
                                ValueRegion = reader["Fieldregion"] != null && reader["Fieldregion"] != DBNull.Value ? reader["Fieldregion"].ToString().TrimEnd().ToRectangle() : Rectangle.Empty,
                                Keyword = reader["Keywordvalue"] != null && reader["Keywordvalue"] != DBNull.Value ? reader["Keywordvalue"].ToString().TrimEnd() : null,
                                KeywordValueAlignment = reader["Alignment"] != null && reader["Alignment"] != DBNull.Value
                                                            ? (Alignment) Enum.Parse(typeof (Alignment), reader["Alignment"].ToString().TrimEnd())
                                                            : Alignment.Unknown,
                                StartpositionToReadText = reader["Startposition"] != null && reader["Startposition"] != DBNull.Value ? Convert.ToInt32(reader["Startposition"]) : -1,
                                TextLengthToRead = reader["TextLengthToRead"] != null && reader["TextLengthToRead"] != DBNull.Value ? Convert.ToInt32(reader["TextLengthToRead"]) : -1,
                                MarkerToStartReading = reader["MarkerToStartReading"] != null && reader["MarkerToStartReading"] != DBNull.Value ? reader["MarkerToStartReading"].ToString() : null,
                                MarkerToStopReading = reader["MarkerToStopReading"] != null && reader["MarkerToStopReading"] != DBNull.Value ? reader["MarkerToStopReading"].ToString() : null,
                                NormalizationContainerId = reader["NormalizationContainerId"] != null && reader["NormalizationContainerId"] != DBNull.Value ? Convert.ToInt32(reader["NormalizationContainerId"]) : 0,
                                PageNo = reader["Page"] != null && reader["Page"] != DBNull.Value ? Convert.ToInt32(reader["Page"]) : -1,
                                FieldValue = reader["FieldValue"] != null && reader["FieldValue"] != DBNull.Value ? reader["FieldValue"].ToString().TrimEnd() : null,
                                OriginalFieldValue = reader["OriginalFieldValue"] != null && reader["OriginalFieldValue"] != DBNull.Value ? reader["OriginalFieldValue"].ToString().TrimEnd() : null,
                                TrainingDate = reader["TrainingDate"] != null && reader["TrainingDate"] != DBNull.Value ? Convert.ToDateTime(reader["TrainingDate"]) : DateTime.MaxValue,
                                UserId = reader["UserId"] != null && reader["UserId"] != DBNull.Value ? Convert.ToInt32(reader["UserId"]) : -1,
                                Active = reader["Active"] != null && reader["Active"] != DBNull.Value ? Convert.ToBoolean(reader["Active"]) : false,
                                ReleaseId = reader["ReleaseId"] != null && reader["ReleaseId"] != DBNull.Value ? Convert.ToInt32(reader["ReleaseId"]) : -1
                            };
                            // Returning inside the using blocks still disposes the reader and the
                            // command.
                            return cacheField;
                        }
                    }
                }
            } catch (Exception ex)
            {
                // The failure is logged before it is rethrown.
                _log.Error(ex);
                throw;
            }
            // Reached when no row matches, so the caller receives null rather than an empty
            // CacheField.
            return null;
        }

        /// <summary>
        ///     Get an entry from cloudTable or supplierTable. One field can't be trained multiple times in context of
        ///     one same file
        /// </summary>
        /// <param name="internalId"></param>
        /// <param name="tableType"></param>
        /// <returns></returns>
        public CacheField GetCacheField(int internalId, FieldtableType tableType)
        {
            // internalId must be positive, or the method throws before the object is created.
            if (!(internalId > 0))
                throw new ArgumentNullException("fileId");

            // The new CacheField holds only the id at this point. GetFieldtableFieldData receives
            // it with the table type and fills in the rest.
            var cacheField = new CacheField(internalId);
            GetFieldtableFieldData(cacheField, tableType);

            // The same instance passed to GetFieldtableFieldData is returned, so the caller gets
            // whatever that call set on it.
            return cacheField;
        }
    }
}

/*
 * Reads, releases and deletes rows of the field tables Fieldtable_Files, Fieldtable_Supplier and
 * Fieldtable_Cloud, builds the per-table insert/update/delete/select SQL text for field objects,
 * and looks up learning-field ids by field, fingerprint, keyword and value. Every database method
 * follows the same path: build the SQL text, pass it through Database.AdjustSqlCommandForOracle,
 * create a command on the shared DBConnection via Statics.GetCommand, bind named parameters, and
 * run it with a retry helper. Lists of ids become an OR chain with numbered placeholders (@id1,
 * @id2, ...), so the SQL text and the bound parameter count grow with the list. Any failure is
 * logged through _log and rethrown unchanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Recognition;
using valreza.Learning.Data.IRepositories;
using valreza.Data;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.CaptureThis.Common.Recognition;
using System.Data.Common;
using valreza.CaptureThis.Common.Doctypes;
using valreza.Learning.Domain.Entities;



namespace valreza.Learning.Data.Repositories
{
	public partial class LearningFieldRepository : RepositoryBase, ILearningFieldRepository
    {
		#region public functionality

		/// <summary>
		/// Returns every Fieldtable_Files row whose Active column is 0 as a CacheField, in the
		/// order the reader yields them; an empty table or no inactive rows gives an empty list,
		/// not null.
		/// </summary>
		public List<CacheField> GetNotReleasedCacheFields()
        {
            try
            {
                var fields = new List<CacheField>();

                // WITH (NOLOCK) is a SQL Server table hint, so this read does not wait on locks
                // held by concurrent writers and may see uncommitted rows.
                var sqlCommand = "SELECT * FROM Fieldtable_Files WITH (NOLOCK) WHERE Active=0;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    using (var reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            // Each nullable column falls back to a sentinel when it is null or
                            // DBNull: -1 for positions, lengths, page, user, field and file ids, 0
                            // for the normalization container, Rectangle.Empty for regions,
                            // Alignment.TopLeft and DateTime.MaxValue. Text columns are
                            // right-trimmed, except the two marker columns. Active and ReleaseId
                            // are set to false and -1 here rather than read, matching the Active=0
                            // filter. Enum.Parse throws on an Alignment text that names no enum
                            // member, which ends the whole read through the catch below.
                            var field = new CacheField(Convert.ToInt32(reader["Id"]))
                            {
                                FieldValue = (reader["FieldValue"] != null && reader["FieldValue"] != DBNull.Value) ? reader["FieldValue"].ToString().TrimEnd() : null,
                                OriginalFieldValue = (reader["OriginalFieldValue"] != null && reader["OriginalFieldValue"] != DBNull.Value) ? reader["OriginalFieldValue"].ToString().TrimEnd() : null,
                                KeywordRegion = (reader["Region"] != null && reader["Region"] != DBNull.Value) ? reader["Region"].ToString().TrimEnd().ToRectangle() : Rectangle.Empty,
                                ValueRegion = (reader["Fieldregion"] != null && reader["Fieldregion"] != DBNull.Value) ? reader["Fieldregion"].ToString().TrimEnd().ToRectangle() : Rectangle.Empty,
                                Keyword = (reader["Keywordvalue"] != null && reader["Keywordvalue"] != DBNull.Value) ? reader["Keywordvalue"].ToString().TrimEnd() : null,
                                KeywordValueAlignment = (reader["Alignment"] != null && reader["Alignment"] != DBNull.Value) ? (Alignment)Enum.Parse(typeof(Alignment), reader["Alignment"].ToString().TrimEnd()) : Alignment.TopLeft,
                                StartpositionToReadText = (reader["Startposition"] != null && reader["Startposition"] != DBNull.Value) ? Convert.ToInt32(reader["Startposition"]) : -1,
                                TextLengthToRead = (reader["TextLengthToRead"] != null && reader["TextLengthToRead"] != DBNull.Value) ? Convert.ToInt32(reader["TextLengthToRead"]) : -1,
                                MarkerToStartReading = (reader["MarkerToStartReading"] != null && reader["MarkerToStartReading"] != DBNull.Value) ? (string)reader["MarkerToStartReading"] : null,
                                MarkerToStopReading = (reader["MarkerToStopReading"] != null && reader["MarkerToStopReading"] != DBNull.Value) ? (string)reader["MarkerToStopReading"] : null,
                                NormalizationContainerId = (reader["NormalizationContainerId"] != null && reader["NormalizationContainerId"] != DBNull.Value) ? Convert.ToInt32(reader["NormalizationContainerId"]) : 0,
                                PageNo = (reader["Page"] != null && reader["Page"] != DBNull.Value) ? Convert.ToInt32(reader["Page"]) : -1,
                                Active = false,
                                ReleaseId = -1,
                                UserId = (reader["UserId"] != null && reader["UserId"] != DBNull.Value) ? Convert.ToInt32(reader["UserId"]) : -1,
                                FieldId = (reader["FieldId"] != null && reader["FieldId"] != DBNull.Value) ? Convert.ToInt32(reader["FieldId"]) : -1,
                                FileId = (reader["FileId"] != null && reader["FileId"] != DBNull.Value) ? Convert.ToInt32(reader["FileId"]) : -1,
                                TrainingDate = (reader["TrainingDate"] != null && reader["TrainingDate"] != DBNull.Value) ? Convert.ToDateTime(reader["TrainingDate"]) : DateTime.MaxValue
                            };

                            fields.Add(field);
                        }
                    }
                }

                return fields;
            }
            catch (Exception ex)
            {
                // The exception is logged here and then rethrown with its original stack, so
                // callers still see the failure; every method in this class ends the same way.
                _log.Error(ex);
                throw;
            }
        }


        /// <summary>
        /// Sets Active and ReleaseId on every Fieldtable_Files row whose Id matches one of the
        /// given fields, in a single UPDATE statement.
        /// </summary>
        public void ReleaseCacheFields(List<CacheField> fields, bool active, int releaseId)
        {
            // A null or empty list is rejected before any SQL is built, because the WHERE clause
            // always starts with @id1 and needs at least one field.
            if (fields == null || fields.Count <= 0)
			{
                throw new ArgumentNullException("learningField");
            }

            // Only positive release ids are accepted; zero or negative ones throw before touching
            // the database.
            if (releaseId <= 0)
            {
                throw new ArgumentNullException("releaseId");
            }

            try
            {
                // For three fields the loop appends two terms, giving "WHERE Id=@id1 OR Id=@id2 OR
                // Id=@id3;", and the binding loop below adds id1..id3 from fields[0]..fields[2].
                // Duplicate field ids simply repeat an OR term and update the same row once.
                var sqlCommand = "UPDATE Fieldtable_Files SET Active=@active,ReleaseId=@relid WHERE Id=@id1";
                for (var idx = 2; idx <= fields.Count; ++idx)
                {
                    sqlCommand += " OR Id=@id" + idx;
                }

                sqlCommand += ";";

                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    // The bool is stored as an integer, true as 1 and false as 0, which is the
                    // value GetNotReleasedCacheFields filters on with Active=0.
                    var sqlParams = Database.GetDbParameter("active", Convert.ToInt32(active), DBConnection.Connection);
                    command.Parameters.Add(sqlParams);

                    sqlParams = Database.GetDbParameter("relId", Convert.ToInt32(releaseId), DBConnection.Connection);
                    command.Parameters.Add(sqlParams);
                    
                    // The parameter index is one-based to match the placeholders, so fields[idx -
                    // 1] pairs @id1 with the first field.
                    for (var idx = 1; idx <= fields.Count; ++idx)
                    {
                        sqlParams = Database.GetDbParameter("id" + idx, fields[idx - 1].Id, DBConnection.Connection);
                        command.Parameters.Add(sqlParams);
                    }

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
        /// Removes every Fieldtable_Files row carrying the given release id; a release with no rows
        /// is not an error.
        /// </summary>
        public void DeleteCacheFieldsByRelease(int releaseId)
        {
            if (releaseId <= 0)
			{
                throw new ArgumentNullException("releaseId");
            }

            try
            {
                // Only the cache table is touched; Fieldtable_Supplier and Fieldtable_Cloud rows
                // with the same ReleaseId stay.
                var sqlCommand = "DELETE FROM Fieldtable_Files WHERE ReleaseId=@relid;";

                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var sqlParams = Database.GetDbParameter("relid", releaseId, DBConnection.Connection);
                    command.Parameters.Add(sqlParams);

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
        /// Removes the Fieldtable_Files rows for one field on one file; both ids must be positive,
        /// and fieldId is checked first, so when both are invalid the exception names fieldId.
        /// </summary>
        public void DeleteCacheField(int fileId, int fieldId)
        {
            if (fieldId <= 0)
            {
                throw new ArgumentNullException("fieldId");
            }
            if (fileId <= 0)
            {
                throw new ArgumentNullException("fileId");
            }

            try
            {
                // Both conditions must hold, so rows of the same field on other files and rows of
                // other fields on this file are kept.
                var sqlCommand = "DELETE FROM Fieldtable_Files WHERE FieldId=@fieldid AND FileId=@fileid;";

                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var sqlParams = Database.GetDbParameter("fileid", fileId, DBConnection.Connection);
                    command.Parameters.Add(sqlParams);

                    sqlParams = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                    command.Parameters.Add(sqlParams);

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
        /// Removes the field's rows from all three field tables, running Fieldtable_Files, then
        /// Fieldtable_Supplier, then Fieldtable_Cloud.
        /// </summary>
        public void DeleteFieldTableFields(int fieldId)
        {
            // delete fieldtablefiles row which belong to given field
            if (fieldId <= 0)
			{
                throw new ArgumentNullException("fieldId");
            }

            try
            {
                // Each delete is a separate command; if a later one throws, the earlier deletes
                // have already been executed before the exception is logged and rethrown.
                var sqlCommand = "DELETE FROM Fieldtable_Files WHERE FieldId=@fieldId;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var sqlParams = Database.GetDbParameter("fieldId", fieldId, DBConnection.Connection);
                    command.Parameters.Add(sqlParams);

                    command.ExecuteNonQueryWithRetry();
                }

                // A fresh command is created for each table, so the fieldId parameter is bound
                // again rather than reused.
                sqlCommand = "DELETE FROM Fieldtable_Supplier WHERE FieldId=@fieldId;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var sqlParams = Database.GetDbParameter("fieldId", fieldId, DBConnection.Connection);
                    command.Parameters.Add(sqlParams);

                    command.ExecuteNonQueryWithRetry();
                }

                // Last of the three deletes; a field with no rows in any table completes without
                // error.
                sqlCommand = "DELETE FROM Fieldtable_Cloud WHERE FieldId=@fieldId;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var sqlParams = Database.GetDbParameter("fieldId", fieldId, DBConnection.Connection);
                    command.Parameters.Add(sqlParams);

                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }


        #endregion
        /// <summary>
        /// Builds the INSERT text for a field object; the type check decides the table first, so
        /// for a CacheField the tableType argument is ignored.
        /// </summary>
        private string GetFieldtableInsertCommand<T>(T fieldtableField, FieldtableType tableType)
            where T : FieldTableBase
        {
            ValidateForDeveloper<T>(fieldtableField);

            string sqlCommand = null;
            // The cache table keeps the read values (FieldValue, OriginalFieldValue, TrainingDate,
            // UserId) but has no Regex, FingerprintId, KeywordStatus or doctype columns, which is
            // why it gets its own column list.
            if (fieldtableField is CacheField)
            {
                // file field
                sqlCommand = "INSERT INTO Fieldtable_Files (Region,Fieldregion,Keywordvalue,Alignment,Startposition,TextLengthToRead,MarkerToStartReading,MarkerToStopReading,NormalizationContainerId,FieldId,Page,FieldValue,OriginalFieldValue,TrainingDate,UserId,FileId,Active,ReleaseId) VALUES (@region,@fieldregion,@keywordvalue,@alignment,@offset,@textLengthToRead,@markerToStartReading,@markerToStopReading,@normalizationContainerId,@fieldid,@page,@fieldvalue,@originalvalue,@traindate,@userid,@fileid,@active,@releaseid);SELECT scope_identity();";
            }
            else
            {
                // Any object that is not a CacheField goes to this switch, which uses tableType
                // alone to pick the table. Both statements below differ only in the table name and
                // end with SELECT scope_identity(), which on SQL Server returns the identity of
                // the inserted row.
                switch (tableType)
                {
                    case FieldtableType.Cloud:
                        sqlCommand = "INSERT INTO Fieldtable_Cloud (Regex,Region,Fieldregion,Keywordvalue,Alignment,Startposition,TextLengthToRead,MarkerToStartReading,MarkerToStopReading,NormalizationContainerId,Page,Active,ReleaseId,FileId,FieldId,FingerprintId,KeywordStatus,DoctypeFingerprintId,DoctypeId) VALUES (@regex,@region,@fieldregion,@keywordvalue,@alignment,@offset,@textLengthToRead,@markerToStartReading,@markerToStopReading,@normalizationContainerId,@page,@active,@releaseid,@fileid,@fieldid,@fingerprintid,@keywordstatus,@doctypeFingerprintId,@doctypeId);SELECT scope_identity();";
                        break;
                    case FieldtableType.Supplier:
                        sqlCommand = "INSERT INTO Fieldtable_Supplier (Regex,Region,Fieldregion,Keywordvalue,Alignment,Startposition,TextLengthToRead,MarkerToStartReading,MarkerToStopReading,NormalizationContainerId,Page,Active,ReleaseId,FileId,FieldId,FingerprintId,KeywordStatus,DoctypeFingerprintId,DoctypeId) VALUES (@regex,@region,@fieldregion,@keywordvalue,@alignment,@offset,@textLengthToRead,@markerToStartReading,@markerToStopReading,@normalizationContainerId,@page,@active,@releaseid,@fileid,@fieldid,@fingerprintid,@keywordstatus,@doctypeFingerprintId,@doctypeId);SELECT scope_identity();";
                        break;
                    default:
                        // FieldtableType values other than Cloud and Supplier are rejected with an
                        // ArgumentException.
                        throw new ArgumentException("Parameter exceeds range of defined values", "tableType");
                }
            }
            return sqlCommand;
        }

        private string GetFieldtableUpdateCommand<T>(T fieldtableField, FieldtableType tableType)
            where T : FieldTableBase
        {
            ValidateForDeveloper<T>(fieldtableField);

            string sqlCommand = null;
            // The placeholder @offset feeds the Startposition column, the same naming used in the
            // insert text, so the binding code must supply a parameter named offset.
            if (fieldtableField is CacheField)
            {
                // file field
                sqlCommand = "UPDATE Fieldtable_Files SET Region=@region,Fieldregion=@fieldregion,Keywordvalue=@keywordvalue,Alignment=@alignment,Startposition=@offset,TextLengthToRead=@textLengthToRead,MarkerToStartReading=@markerToStartReading,MarkerToStopReading=@markerToStopReading,NormalizationContainerId=@normalizationContainerId,FieldId=@fieldid,Page=@page,FieldValue=@fieldvalue,OriginalFieldValue=@originalvalue,TrainingDate=@traindate,UserId=@userid,FileId=@fileid,Active=@active,ReleaseId=@releaseid WHERE Id=@id;";
            }
            else
            {
                switch (tableType)
                {
                    case FieldtableType.Cloud:
                        sqlCommand = "UPDATE Fieldtable_Cloud SET Regex=@regex,Region=@region,Fieldregion=@fieldregion,Keywordvalue=@keywordvalue,Alignment=@alignment,Startposition=@offset,TextLengthToRead=@textLengthToRead,MarkerToStartReading=@markerToStartReading,MarkerToStopReading=@markerToStopReading,NormalizationContainerId=@normalizationContainerId,Page=@page,Active=@active,ReleaseId=@releaseid,FileId=@fileid,FieldId=@fieldid,FingerprintId=@fingerprintid,KeywordStatus=@keywordstatus,DoctypeFingerprintId=@doctypeFingerprintId,DoctypeId=@doctypeId WHERE Id=@id;";
                        break;
                    case FieldtableType.Supplier:
                        sqlCommand = "UPDATE Fieldtable_Supplier SET Regex=@regex,Region=@region,Fieldregion=@fieldregion,Keywordvalue=@keywordvalue,Alignment=@alignment,Startposition=@offset,TextLengthToRead=@textLengthToRead,MarkerToStartReading=@markerToStartReading,MarkerToStopReading=@markerToStopReading,NormalizationContainerId=@normalizationContainerId,Page=@page,Active=@active,ReleaseId=@releaseid,FileId=@fileid,FieldId=@fieldid,FingerprintId=@fingerprintid,KeywordStatus=@keywordstatus,DoctypeFingerprintId=@doctypeFingerprintId,DoctypeId=@doctypeId WHERE Id=@id;";
                        break;
                    default:
                        throw new ArgumentException("Parameter exceeds range of defined values", "tableType");
                }
            }
            return sqlCommand;
        }

        /// <summary>
        /// Builds the DELETE-by-Id text. Unlike the insert and update builders it does not call
        /// ValidateForDeveloper, and it checks for LearningField explicitly before using tableType.
        /// </summary>
        private string GetFieldtableDeleteCommand<T>(T fieldtableField, FieldtableType tableType)
            where T : FieldTableBase
        {
            string sqlCommand;

            // A null argument matches neither type test and reaches the NotSupportedException with
            // an empty message; any other FieldTableBase subtype uses its ToString as the message.
            if (fieldtableField is CacheField)
            {
                sqlCommand = "DELETE FROM Fieldtable_Files WHERE Id=@id;";
            }
            else if (fieldtableField is LearningField)
            {
                switch (tableType)
                {
                    case FieldtableType.Cloud:
                        sqlCommand = "DELETE FROM Fieldtable_Cloud WHERE Id=@id;";
                        break;
                    case FieldtableType.Supplier:
                        sqlCommand = "DELETE FROM Fieldtable_Supplier WHERE Id=@id;";
                        break;
                    default:
                        // Here an unknown tableType raises ArgumentOutOfRangeException, which also
                        // carries the offending value, unlike the plain ArgumentException of the
                        // other builders.
                        throw new ArgumentOutOfRangeException(nameof(tableType), tableType, "Parameter exceeds range of defined values");
                }
            }
            else
                throw new NotSupportedException(fieldtableField?.ToString() ?? "");

            return sqlCommand;
        }

        /// <summary>
        /// Builds the SELECT-by-Id text; as in the insert builder, any object that is not a
        /// CacheField goes to the tableType switch.
        /// </summary>
        private string GetFieldtableSelectCommand<T>(T fieldtableField, FieldtableType tableType)
            where T : FieldTableBase
        {
            string sqlCommand = null;
            if (fieldtableField is CacheField)
            {
                // Only the cache table read carries the NOLOCK hint; the Cloud and Supplier
                // selects below use normal locking.
                sqlCommand = "SELECT * FROM Fieldtable_Files WITH (NOLOCK) WHERE Id=@id;";
            }
            else
            {
                switch (tableType)
                {
                    case FieldtableType.Cloud:
                        // cloud field
                        sqlCommand = "SELECT * FROM Fieldtable_Cloud WHERE Id=@id;";
                        break;
                    case FieldtableType.Supplier:
                        // supplier field
                        sqlCommand = "SELECT * FROM Fieldtable_Supplier WHERE Id=@id;";
                        break;
                    default:
                        throw new ArgumentException("Parameter exceeds range of defined values", "tableType");
                }
            }
            return sqlCommand;
        }

        /// <summary>
        /// Returns the ids of all Fieldtable_Supplier rows for the given field; Fieldtable_Cloud is
        /// not queried, and a field without rows yields an empty list.
        /// </summary>
        public List<int> GetAllLearningFieldIds(int fieldid)
        {
            if (fieldid <= 0)
            {
                throw new ArgumentNullException("fieldId");
            }

            var ids = new List<int>();
            try
            {
                var sqlCommand = "SELECT Id FROM Fieldtable_Supplier WHERE FieldId=@fieldid;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var sqlParams = Database.GetDbParameter("fieldid", fieldid, DBConnection.Connection);
                    command.Parameters.Add(sqlParams);

                    using (var reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            // Ids are appended in reader order, since the query has no ORDER BY.
                            ids.Add(Convert.ToInt32(reader["Id"]));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return ids;
        }

        /// <summary>
        /// Maps each learning-field id found in Fieldtable_Supplier to its FieldId. Ids with no
        /// matching row are simply absent from the result, so callers must not expect one entry per
        /// input id.
        /// </summary>
        public Dictionary<int, int> GetFieldIds(List<int> learningFieldIds)
        {
            var fieldsById = new Dictionary<int, int>();
            try
            {
                // Uses the same numbered OR chain as ReleaseCacheFields; the list must hold at
                // least one id because @id1 is always present in the text.
                var sqlCommand = "SELECT FieldId,Id FROM Fieldtable_Supplier WHERE Id=@id1";
                for (var idx = 2; idx <= learningFieldIds.Count; ++idx)
                {
                    sqlCommand += " OR Id=@id" + idx;
                }

                sqlCommand += ";";

                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    for (var idx = 1; idx <= learningFieldIds.Count; ++idx)
                    {
                        var sqlParams = Database.GetDbParameter("id" + idx, learningFieldIds[idx - 1], DBConnection.Connection);
                        command.Parameters.Add(sqlParams);
                    }

                    using (var reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            var learningFieldId = Convert.ToInt32(reader["Id"]);
                            var fieldId = Convert.ToInt32(reader["FieldId"]);

                            // Each row has a distinct Id, so Add does not meet a duplicate key
                            // even when the input list repeats an id.
                            fieldsById.Add(learningFieldId, fieldId);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return fieldsById;
        }

        /// <summary>
        /// Groups learning-field rows whose fingerprint is in the list and whose DoctypeId is null
        /// by their field id, for example rows (5,10), (5,11), (7,12) give {5:[10,11], 7:[12]}.
        /// </summary>
        public Dictionary<int, List<int>> GetFingerprintAndFieldIdsForFP(List<int> fingerprintIds, FieldtableType tableType)
        {
            if (fingerprintIds == null || fingerprintIds.Count <= 0)
                throw new ArgumentNullException("fingerprintId");

            try
            {
                // Any tableType other than Cloud falls back to the Supplier table here instead of
                // throwing, unlike GetTableName used by the other lookups.
                var tableName = "Fieldtable_Supplier";

                if (tableType == FieldtableType.Cloud)
                    tableName = "Fieldtable_Cloud";
                var fingerprintAndFieldIds = new Dictionary<int, List<int>>();
                // The table name is concatenated into the text but only ever comes from the two
                // fixed constants above; the fingerprint ids stay as bound parameters
                // @fpid1..@fpidN.
                var sqlCommand = "SELECT f.Id as FieldId,ft.Id as LearningFieldId FROM " + tableName + " ft, Fields f WHERE f.Id=ft.FieldId AND ft.DoctypeId IS NULL AND (FingerprintId=@fpid1";
                for (var idx = 2; idx <= fingerprintIds.Count; ++idx)
                {
                    sqlCommand += " OR FingerprintId=@fpid" + idx;
                }

                sqlCommand += ") ORDER BY f.Id;";

                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);


                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    for (var idx = 1; idx <= fingerprintIds.Count; ++idx)
                    {
                        var sqlParams = Database.GetDbParameter("fpid" + idx, fingerprintIds[idx - 1], DBConnection.Connection);
                        command.Parameters.Add(sqlParams);
                    }

                    using (var reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            var fieldId = Convert.ToInt32(reader["FieldId"]);
                            var learningFieldId = Convert.ToInt32(reader["LearningFieldId"]);

                            // A list is created the first time a field id appears and later rows
                            // append to it; the dictionary key is the field id, not a fingerprint.
                            if (fingerprintAndFieldIds.ContainsKey(fieldId))
                                fingerprintAndFieldIds[fieldId].Add(learningFieldId);
                            else
                            {
                                fingerprintAndFieldIds.Add(fieldId, new List<int>());
                                fingerprintAndFieldIds[fieldId].Add(learningFieldId);
                            }
                        }
                    }
                }
                return fingerprintAndFieldIds;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Same fingerprint lookup as GetFingerprintAndFieldIdsForFP, but only for rows with a
        /// DoctypeId, and each entry keeps the learning-field id together with its doctype id.
        /// </summary>
        public Dictionary<int, List<DoctypeDataResult>> GetFingerprintAndFieldIdsForFPForDoctype(List<int> fingerprintIds, FieldtableType tableType)
        {
            if (fingerprintIds == null || fingerprintIds.Count <= 0)
                throw new ArgumentNullException("fingerprintId");

            try
            {
                var tableName = GetTableName(tableType);
                var fingerprintAndFieldIds = new Dictionary<int, List<DoctypeDataResult>>();
                // Through GetTableName this variant throws NotSupportedException for a tableType
                // other than Cloud or Supplier.
                var sqlCommand = "SELECT f.Id as FieldId,ft.Id as LearningFieldId, ft.DoctypeId as DoctypeId FROM " + tableName + " ft, Fields f WHERE f.Id=ft.FieldId AND ft.DoctypeId IS NOT NULL AND (FingerprintId=@fpid1";
                for (var idx = 2; idx <= fingerprintIds.Count; ++idx)
                {
                    sqlCommand += " OR FingerprintId=@fpid" + idx;
                }

                sqlCommand += ") ORDER BY f.Id;";

                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    for (var idx = 1; idx <= fingerprintIds.Count; ++idx)
                    {
                        var sqlParams = Database.GetDbParameter("fpid" + idx, fingerprintIds[idx - 1], DBConnection.Connection);
                        command.Parameters.Add(sqlParams);
                    }

                    using (var reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            var fieldId = Convert.ToInt32(reader["FieldId"]);
                            var learningFieldId = Convert.ToInt32(reader["LearningFieldId"]);
                            // The IS NOT NULL filter guarantees DoctypeId has a value, so
                            // converting it without a DBNull check is expected to succeed.
                            var doctypeId = Convert.ToInt32(reader["DoctypeId"]);

                            var dtr = new DoctypeDataResult();
                            dtr.DoctypeId = doctypeId;
                            dtr.LearningFieldId = learningFieldId;

                            // The grouping matches the other fingerprint lookup: rows (5,10,3) and
                            // (5,11,4) produce key 5 with two results holding doctype 3 and 4.
                            if (!fingerprintAndFieldIds.ContainsKey(fieldId))
                            {
                                fingerprintAndFieldIds[fieldId] = new List<DoctypeDataResult>();
                            }
                            fingerprintAndFieldIds[fieldId].Add(dtr);
                        }
                    }
                }
                return fingerprintAndFieldIds;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }


        /// <summary>
        /// Reads the Keywordvalue of one learning-field row from the Cloud or Supplier table; a
        /// non-positive id throws before any query runs.
        /// </summary>
        public string GetKeyword(int learningFieldId, FieldtableType tableType)
        {
            if (learningFieldId <= 0)
                throw new ArgumentNullException("learningFieldId");

            try
            {
                var tableName = GetTableName(tableType);

                var sqlCommand = "SELECT Keywordvalue FROM " + tableName + " WHERE Id=@lfid;";


                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var sqlParams = Database.GetDbParameter("lfid", learningFieldId, DBConnection.Connection);
                    command.Parameters.Add(sqlParams);

                    var result = command.ExecuteScalarWithRetry();
                    // A null or DBNull scalar, as for a missing row or an empty column, becomes
                    // null; a found value is returned untrimmed, unlike the trimmed values read in
                    // GetNotReleasedCacheFields.
                    string keyword = result != null && result != DBNull.Value ? result.ToString() : null;

                    return keyword;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }


        /// <summary>
        /// Finds the cached field value belonging to one learning-field row by joining it to
        /// Fieldtable_Files.
        /// </summary>
        public string GetFieldvalue(int learningFieldId, FieldtableType tableType)
        {
            if (learningFieldId <= 0)
                throw new ArgumentNullException("learningFieldId");

            try
            {
                // get table name depending on template type
                var tableName = GetTableName(tableType);

                // A cache row matches only when FileId, FieldId, ReleaseId, Region and Fieldregion
                // all equal those of the learning-field row, so a region that differs by even one
                // character finds nothing and the method returns null.
                var sqlCommand = "SELECT ff.Fieldvalue FROM Fieldtable_Files ff, " + tableName + " fs WHERE ff.FileId=fs.FileId AND fs.Id=@lfid AND ff.FieldId=fs.FieldId ";
                sqlCommand += "AND ff.ReleaseId=fs.ReleaseId AND ff.Region=fs.Region AND ff.Fieldregion=fs.Fieldregion;";


                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var sqlParams = Database.GetDbParameter("lfid", learningFieldId, DBConnection.Connection);
                    command.Parameters.Add(sqlParams);

                    var result = command.ExecuteScalarWithRetry();
                    // The value comes back from the scalar call, so when several cache rows
                    // satisfy the join only one value is returned.
                    string fieldvalue = result != null && result != DBNull.Value ? result.ToString() : null;

                    return fieldvalue;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Maps only Cloud and Supplier to their tables; any other value, including a value meant
        /// for the cache table, throws NotSupportedException.
        /// </summary>
        private static string GetTableName(FieldtableType tableType)
        {
            string tableName;
            switch (tableType)
            {
                case FieldtableType.Cloud:
                    tableName = "Fieldtable_Cloud";
                    break;
                case FieldtableType.Supplier:
                    tableName = "Fieldtable_Supplier";
                    break;
                default:
                    throw new NotSupportedException(tableType.ToString());
            }
            return tableName;
        }

	}
}

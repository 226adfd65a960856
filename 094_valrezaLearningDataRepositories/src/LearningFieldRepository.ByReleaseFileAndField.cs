/*
 * Reads trained field definitions from the field tables and maps each row to LearningField or
 * CacheField objects. Each method follows the same path: it checks its leading id, builds the SQL
 * text, passes it through Database.AdjustSqlCommandForOracle with the current connection, creates
 * a command on the shared DBConnection, binds values as named parameters and reads rows through
 * ExecuteReaderWithRetry. Null or DBNull columns are replaced by fixed defaults, most text columns
 * are right-trimmed, and enum columns are parsed by name. Failures inside the try blocks are
 * logged through one static logger and rethrown, so callers still receive the original exception.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Recognition;
using valreza.Data;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Data.Repositories
{
    public partial class LearningFieldRepository : RepositoryBase, ILearningFieldRepository
    {
        /// <summary>
        /// Shared by every instance and by every catch block below. Each block logs the exception
        /// here and then rethrows it, so the same failure can also be logged again further up the
        /// call chain.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(LearningFieldRepository));

        #region Public Method

        /// <summary>
        /// Loads every supplier-table field trained for one release, in reader order, as
        /// LearningField objects. Absent numeric ids come back as -1, NormalizationContainerId as
        /// 0, regions as Rectangle.Empty, alignment as Alignment.None and keyword status as
        /// KeywordStatus.Unknown. A release with no rows yields an empty list, not null.
        /// </summary>
        public List<LearningField> GetLearningFieldsForRelease(int releaseId)
        {
            // Zero and negative ids are rejected before any database work. The check throws
            // ArgumentNullException, so callers that catch on exception type must expect that type
            // for an out-of-range int.
            if (releaseId <= 0) throw new ArgumentNullException(nameof(releaseId));

            try
            {
                var fields = new List<LearningField>();
                // SELECT * is safe against column order because the mapping below reads every
                // value by column name. Each named column must still exist in the result set, or
                // the reader's indexer throws.
                string sql = "SELECT * FROM Fieldtable_Supplier WHERE ReleaseId=@relid;";

                // The adjusted text replaces the original string. Any edit to the query should go
                // through this call so that the text matches the connection's database.
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                // The command is built on the repository's shared DBConnection and is disposed
                // when this using block ends. The reader inside is disposed first.
                using (var objCmd = Statics.GetCommand(sql, DBConnection))
                {
                    // The name is given without the "@" prefix used in the SQL text.
                    // GetDbParameter also receives the connection, so it can create the parameter
                    // for that provider.
                    var parameterRelId = Database.GetDbParameter("relid", releaseId, DBConnection.Connection);
                    objCmd.Parameters.Add(parameterRelId);

                    using (var dataReader = objCmd.ExecuteReaderWithRetry())
                    {
                        // Active is read from each row and ReleaseId is taken from the
                        // argument, because this query has already filtered on that release.
                        while (dataReader.Read())
                        {
                            // Id is converted without a DBNull check, unlike every other column,
                            // so each row must carry one. Enum columns are trimmed before
                            // Enum.Parse, so a stored name with trailing padding still parses. A
                            // name matching no member throws, and the whole load fails rather than
                            // skipping that row. The two marker columns are not trimmed, so any
                            // trailing spaces in them are kept.
                            var field = new LearningField(Convert.ToInt32(dataReader["Id"]))
                            {
                                ValueRegex = (dataReader["Regex"] != null && ((dataReader["Regex"] != DBNull.Value))) ? dataReader["Regex"].ToString().TrimEnd() : null,
                                KeywordRegion = (dataReader["Region"] != null && ((dataReader["Region"] != DBNull.Value))) ? dataReader["Region"].ToString().TrimEnd().ToRectangle() : Rectangle.Empty,
                                ValueRegion = (dataReader["Fieldregion"] != null && ((dataReader["Fieldregion"] != DBNull.Value))) ? dataReader["Fieldregion"].ToString().TrimEnd().ToRectangle() : Rectangle.Empty,
                                Keyword = (dataReader["Keywordvalue"] != null && ((dataReader["Keywordvalue"] != DBNull.Value))) ? dataReader["Keywordvalue"].ToString().TrimEnd() : null,
                                KeywordValueAlignment = (dataReader["Alignment"] != null && ((dataReader["Alignment"] != DBNull.Value))) ? (Alignment)Enum.Parse(typeof(Alignment), dataReader["Alignment"].ToString().TrimEnd()) : Alignment.None,
                                StartpositionToReadText = (dataReader["Startposition"] != null && ((dataReader["Startposition"] != DBNull.Value))) ? Convert.ToInt32(dataReader["Startposition"]) : -1,
                                TextLengthToRead = (dataReader["TextLengthToRead"] != null && ((dataReader["TextLengthToRead"] != DBNull.Value))) ? Convert.ToInt32(dataReader["TextLengthToRead"]) : -1,
                                MarkerToStartReading = (dataReader["MarkerToStartReading"] != null && ((dataReader["MarkerToStartReading"] != DBNull.Value))) ? dataReader["MarkerToStartReading"].ToString() : null,
                                MarkerToStopReading = (dataReader["MarkerToStopReading"] != null && ((dataReader["MarkerToStopReading"] != DBNull.Value))) ? dataReader["MarkerToStopReading"].ToString() : null,
                                NormalizationContainerId = (dataReader["NormalizationContainerId"] != null && ((dataReader["NormalizationContainerId"] != DBNull.Value))) ? Convert.ToInt32(dataReader["NormalizationContainerId"]) : 0,
                                PageNo = (dataReader["Page"] != null && ((dataReader["Page"] != DBNull.Value))) ? Convert.ToInt32(dataReader["Page"]) : -1,
                                Active = (dataReader["Active"] != null && ((dataReader["Active"] != DBNull.Value))) ? Convert.ToBoolean(dataReader["Active"]) : false,
                                ReleaseId = releaseId,
                                FingerprintId = (dataReader["FingerprintId"] != null && ((dataReader["FingerprintId"] != DBNull.Value))) ? Convert.ToInt32(dataReader["FingerprintId"]) : -1,
                                FieldId = (dataReader["FieldId"] != null && ((dataReader["FieldId"] != DBNull.Value))) ? Convert.ToInt32(dataReader["FieldId"]) : -1,
                                FileId = (dataReader["FileId"] != null && ((dataReader["FileId"] != DBNull.Value))) ? Convert.ToInt32(dataReader["FileId"]) : -1,
                                KeywordStatus = (dataReader["KeywordStatus"] != null && ((dataReader["KeywordStatus"] != DBNull.Value))) ? (KeywordStatus)Enum.Parse(typeof(KeywordStatus), dataReader["KeywordStatus"].ToString()) : KeywordStatus.Unknown,
                                DoctypeFingerprintId = (dataReader["DoctypeFingerprintId"] != null && ((dataReader["DoctypeFingerprintId"] != DBNull.Value))) ? Convert.ToInt32(dataReader["DoctypeFingerprintId"]) : -1,
                                DoctypeId = (dataReader["DoctypeId"] != null && ((dataReader["DoctypeId"] != DBNull.Value))) ? Convert.ToInt32(dataReader["DoctypeId"]) : -1,
                            };

                            // Rows are appended in the order the reader returns them. There is no
                            // ORDER BY, so that order comes from the database and is not
                            // guaranteed.
                            fields.Add(field);
                        }
                    }
                }

                return fields;
            }
            catch (Exception ex)
            {
                // Covers failures from command creation, execution and row mapping alike, such as
                // a bad enum name or a Region value that ToRectangle cannot convert.
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Loads every row for one release from the file field table as CacheField objects. An
        /// empty result gives an empty list. Unlike the supplier query, these rows carry UserId,
        /// FieldValue, OriginalFieldValue and TrainingDate, and no fingerprint or doctype ids.
        /// </summary>
        public List<CacheField> GetCacheFieldsForRelease(int releaseId)
        {
            // Same range rule as the release loader above: any releaseId of 0 or less throws
            // before a connection is touched.
            if (releaseId <= 0) throw new ArgumentNullException(nameof(releaseId));

            try
            {
                var fields = new List<CacheField>();
                // WITH (NOLOCK) is a SQL Server table hint that reads without taking shared locks.
                // Rows being written at the same moment can therefore appear or be missed.
                string sql = "SELECT * FROM Fieldtable_Files WITH (NOLOCK) WHERE ReleaseId=@relid;";

                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (var objCmd = Statics.GetCommand(sql, DBConnection))
                {
                    var parameterRelId = Database.GetDbParameter("relid", releaseId, DBConnection.Connection);
                    objCmd.Parameters.Add(parameterRelId);

                    using (var dataReader = objCmd.ExecuteReaderWithRetry())
                    {
                        while (dataReader.Read())
                        {
                            // Defaults match the release loader: -1 for absent ids, page and read
                            // positions, 0 for NormalizationContainerId, Rectangle.Empty for
                            // regions and false for Active. A null TrainingDate becomes
                            // DateTime.MaxValue, so it sorts after every real date when callers
                            // order by it. FieldValue and OriginalFieldValue are trimmed at the
                            // end. ReleaseId is taken from the argument.
                            var field = new CacheField(Convert.ToInt32(dataReader["Id"]))
                            {
                                FieldValue = (dataReader["FieldValue"] != null && ((dataReader["FieldValue"] != DBNull.Value))) ? dataReader["FieldValue"].ToString().TrimEnd() : null,
                                OriginalFieldValue = (dataReader["OriginalFieldValue"] != null && ((dataReader["OriginalFieldValue"] != DBNull.Value))) ? dataReader["OriginalFieldValue"].ToString().TrimEnd() : null,
                                KeywordRegion = (dataReader["Region"] != null && ((dataReader["Region"] != DBNull.Value))) ? dataReader["Region"].ToString().TrimEnd().ToRectangle() : Rectangle.Empty,
                                ValueRegion = (dataReader["Fieldregion"] != null && ((dataReader["Fieldregion"] != DBNull.Value))) ? dataReader["Fieldregion"].ToString().TrimEnd().ToRectangle() : Rectangle.Empty,
                                Keyword = (dataReader["Keywordvalue"] != null && ((dataReader["Keywordvalue"] != DBNull.Value))) ? dataReader["Keywordvalue"].ToString().TrimEnd() : null,
                                KeywordValueAlignment = (dataReader["Alignment"] != null && ((dataReader["Alignment"] != DBNull.Value))) ? (Alignment)Enum.Parse(typeof(Alignment), dataReader["Alignment"].ToString().TrimEnd()) : Alignment.None,
                                StartpositionToReadText = (dataReader["Startposition"] != null && ((dataReader["Startposition"] != DBNull.Value))) ? Convert.ToInt32(dataReader["Startposition"]) : -1,
                                TextLengthToRead = (dataReader["TextLengthToRead"] != null && ((dataReader["TextLengthToRead"] != DBNull.Value))) ? Convert.ToInt32(dataReader["TextLengthToRead"]) : -1,
                                MarkerToStartReading = (dataReader["MarkerToStartReading"] != null && ((dataReader["MarkerToStartReading"] != DBNull.Value))) ? dataReader["MarkerToStartReading"].ToString() : null,
                                MarkerToStopReading = (dataReader["MarkerToStopReading"] != null && ((dataReader["MarkerToStopReading"] != DBNull.Value))) ? dataReader["MarkerToStopReading"].ToString() : null,
                                NormalizationContainerId = (dataReader["NormalizationContainerId"] != null && ((dataReader["NormalizationContainerId"] != DBNull.Value))) ? Convert.ToInt32(dataReader["NormalizationContainerId"]) : 0,
                                PageNo = (dataReader["Page"] != null && ((dataReader["Page"] != DBNull.Value))) ? Convert.ToInt32(dataReader["Page"]) : -1,
                                Active = (dataReader["Active"] != null && ((dataReader["Active"] != DBNull.Value))) ? Convert.ToBoolean(dataReader["Active"]) : false,
                                ReleaseId = releaseId,
                                UserId = (dataReader["UserId"] != null && ((dataReader["UserId"] != DBNull.Value))) ? Convert.ToInt32(dataReader["UserId"]) : -1,
                                FieldId = (dataReader["FieldId"] != null && ((dataReader["FieldId"] != DBNull.Value))) ? Convert.ToInt32(dataReader["FieldId"]) : -1,
                                FileId = (dataReader["FileId"] != null && ((dataReader["FileId"] != DBNull.Value))) ? Convert.ToInt32(dataReader["FileId"]) : -1,
                                TrainingDate = (dataReader["TrainingDate"] != null && ((dataReader["TrainingDate"] != DBNull.Value))) ? Convert.ToDateTime(dataReader["TrainingDate"]) : DateTime.MaxValue
                            };

                            // One CacheField per returned row. Duplicate rows in the table produce
                            // duplicate entries, because nothing here filters or merges them.
                            fields.Add(field);
                        }
                    }
                }

                // Returned only after the reader and command are disposed. An exception inside the
                // loop skips this line and reaches the catch block below.
                return fields;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns one LearningField for a file and field pair from the table chosen by tableType,
        /// or null when no row matches. If several rows match, only the first one read is returned.
        /// </summary>
        public LearningField GetLearningFieldByFile(int fileId, int fieldId, FieldtableType tableType)
        {
            // Only fileId is range-checked. fieldId is bound as given, so a zero or negative value
            // simply matches whatever rows carry it, usually none.
            if (fileId <= 0) throw new ArgumentNullException(nameof(fileId));
            string sql = null;

            // Only FieldtableType.Cloud selects the cloud table. Every other value, including any
            // added later, falls through to the supplier table.
            if (tableType == FieldtableType.Cloud)
                sql = "SELECT * FROM Fieldtable_Cloud WHERE FileId=@fileid and FieldId=@fieldId;";
            else
                sql = "SELECT * FROM Fieldtable_Supplier WHERE FileId=@fileid and FieldId=@fieldId;";

            // This runs before the try block. Exceptions from here and from the argument check
            // above propagate without being logged by this method.
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (var objCmd = Statics.GetCommand(sql, DBConnection))
                {
                    var parameterFileId = Database.GetDbParameter("fileid", fileId, DBConnection.Connection);
                    objCmd.Parameters.Add(parameterFileId);

                    var parameterFieldId = Database.GetDbParameter("fieldId", fieldId, DBConnection.Connection);
                    objCmd.Parameters.Add(parameterFieldId);

                    // Unlike the release query, ReleaseId is read from the row. A null Active
                    // becomes false and a null ReleaseId becomes -1.
                    using (var dataReader = objCmd.ExecuteReaderWithRetry())
                    {
                        // The loop returns from inside its first pass, so it acts as "read at most
                        // one row". Which row comes first when several match is up to the
                        // database, since the query has no ORDER BY.
                        while (dataReader.Read())
                        {
                            // FileId and TableType come from the arguments rather than the row, so
                            // the returned object records the table it was loaded from. FieldId is
                            // still read from the row and becomes -1 if that column is null.
                            var field = new LearningField(Convert.ToInt32(dataReader["Id"]))
                            {
                                FileId = fileId,
                                TableType = tableType,
                                ValueRegex = (dataReader["Regex"] != null && ((dataReader["Regex"] != DBNull.Value))) ? dataReader["Regex"].ToString().TrimEnd() : null,
                                KeywordRegion = (dataReader["Region"] != null && ((dataReader["Region"] != DBNull.Value))) ? dataReader["Region"].ToString().TrimEnd().ToRectangle() : Rectangle.Empty,
                                ValueRegion = (dataReader["Fieldregion"] != null && ((dataReader["Fieldregion"] != DBNull.Value))) ? dataReader["Fieldregion"].ToString().TrimEnd().ToRectangle() : Rectangle.Empty,
                                Keyword = (dataReader["Keywordvalue"] != null && ((dataReader["Keywordvalue"] != DBNull.Value))) ? dataReader["Keywordvalue"].ToString().TrimEnd() : null,
                                KeywordValueAlignment = (dataReader["Alignment"] != null && ((dataReader["Alignment"] != DBNull.Value))) ? (Alignment)Enum.Parse(typeof(Alignment), dataReader["Alignment"].ToString().TrimEnd()) : Alignment.None,
                                StartpositionToReadText = (dataReader["Startposition"] != null && ((dataReader["Startposition"] != DBNull.Value))) ? Convert.ToInt32(dataReader["Startposition"]) : -1,
                                TextLengthToRead = (dataReader["TextLengthToRead"] != null && ((dataReader["TextLengthToRead"] != DBNull.Value))) ? Convert.ToInt32(dataReader["TextLengthToRead"]) : -1,
                                MarkerToStartReading = (dataReader["MarkerToStartReading"] != null && ((dataReader["MarkerToStartReading"] != DBNull.Value))) ? dataReader["MarkerToStartReading"].ToString() : null,
                                MarkerToStopReading = (dataReader["MarkerToStopReading"] != null && ((dataReader["MarkerToStopReading"] != DBNull.Value))) ? dataReader["MarkerToStopReading"].ToString() : null,
                                NormalizationContainerId = (dataReader["NormalizationContainerId"] != null && ((dataReader["NormalizationContainerId"] != DBNull.Value))) ? Convert.ToInt32(dataReader["NormalizationContainerId"]) : 0,
                                PageNo = (dataReader["Page"] != null && ((dataReader["Page"] != DBNull.Value))) ? Convert.ToInt32(dataReader["Page"]) : -1,
                                Active = (dataReader["Active"] != null && ((dataReader["Active"] != DBNull.Value))) ? Convert.ToBoolean(dataReader["Active"]) : false,
                                ReleaseId = (dataReader["ReleaseId"] != null && ((dataReader["ReleaseId"] != DBNull.Value))) ? Convert.ToInt32(dataReader["ReleaseId"]) : -1,
                                FingerprintId = (dataReader["FingerprintId"] != null && ((dataReader["FingerprintId"] != DBNull.Value))) ? Convert.ToInt32(dataReader["FingerprintId"]) : -1,
                                FieldId = (dataReader["FieldId"] != null && ((dataReader["FieldId"] != DBNull.Value))) ? Convert.ToInt32(dataReader["FieldId"]) : -1,
                                DoctypeId = (dataReader["DoctypeId"] != null && ((dataReader["DoctypeId"] != DBNull.Value))) ? Convert.ToInt32(dataReader["DoctypeId"]) : -1,
                                KeywordStatus = (dataReader["KeywordStatus"] != null && ((dataReader["KeywordStatus"] != DBNull.Value))) ? (KeywordStatus)Enum.Parse(typeof(KeywordStatus), dataReader["KeywordStatus"].ToString()) : KeywordStatus.Unknown,
                                DoctypeFingerprintId = (dataReader["DoctypeFingerprintId"] != null && ((dataReader["DoctypeFingerprintId"] != DBNull.Value))) ? Convert.ToInt32(dataReader["DoctypeFingerprintId"]) : -1
                            };

                            // Returning here disposes the reader and the command through their
                            // using blocks before the caller receives the object.
                            return field;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            // Reached only when the reader produced no rows. Errors never reach here, because the
            // catch block always rethrows.
            return null;
        }

        /// <summary>
        /// The list form of GetLearningFieldByFile: the same table choice, parameters and column
        /// mapping, but every matching row is returned instead of the first.
        /// </summary>
        public List<LearningField> GetLearningFieldsByFile(int fileId, int fieldId, FieldtableType tableType)
        {
            if (fileId <= 0) throw new ArgumentNullException(nameof(fileId));

            // Created before the query so that a file and field pair with no rows returns an empty
            // list rather than null.
            var resultFields = new List<LearningField>();
            string sql = null;

            // The same table rule as the single-row lookup: Cloud selects the cloud table, and any
            // other value selects the supplier table.
            if (tableType == FieldtableType.Cloud)
                sql = "SELECT * FROM Fieldtable_Cloud WHERE FileId=@fileid and FieldId=@fieldId;";
            else
                sql = "SELECT * FROM Fieldtable_Supplier WHERE FileId=@fileid and FieldId=@fieldId;";

            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (var objCmd = Statics.GetCommand(sql, DBConnection))
                {
                    var parameterFileId = Database.GetDbParameter("fileid", fileId, DBConnection.Connection);
                    objCmd.Parameters.Add(parameterFileId);

                    var parameterFieldId = Database.GetDbParameter("fieldId", fieldId, DBConnection.Connection);
                    objCmd.Parameters.Add(parameterFieldId);

                    // The mapping below is identical to the single-row lookup. A change to one
                    // column's default should be made in both places, so the single-row and list
                    // results stay consistent.
                    using (var dataReader = objCmd.ExecuteReaderWithRetry())
                    {
                        while (dataReader.Read())
                        {
                            var field = new LearningField(Convert.ToInt32(dataReader["Id"]))
                            {
                                FileId = fileId,
                                TableType = tableType,
                                ValueRegex = (dataReader["Regex"] != null && ((dataReader["Regex"] != DBNull.Value))) ? dataReader["Regex"].ToString().TrimEnd() : null,
                                KeywordRegion = (dataReader["Region"] != null && ((dataReader["Region"] != DBNull.Value))) ? dataReader["Region"].ToString().TrimEnd().ToRectangle() : Rectangle.Empty,
                                ValueRegion = (dataReader["Fieldregion"] != null && ((dataReader["Fieldregion"] != DBNull.Value))) ? dataReader["Fieldregion"].ToString().TrimEnd().ToRectangle() : Rectangle.Empty,
                                Keyword = (dataReader["Keywordvalue"] != null && ((dataReader["Keywordvalue"] != DBNull.Value))) ? dataReader["Keywordvalue"].ToString().TrimEnd() : null,
                                KeywordValueAlignment = (dataReader["Alignment"] != null && ((dataReader["Alignment"] != DBNull.Value))) ? (Alignment)Enum.Parse(typeof(Alignment), dataReader["Alignment"].ToString().TrimEnd()) : Alignment.None,
                                StartpositionToReadText = (dataReader["Startposition"] != null && ((dataReader["Startposition"] != DBNull.Value))) ? Convert.ToInt32(dataReader["Startposition"]) : -1,
                                TextLengthToRead = (dataReader["TextLengthToRead"] != null && ((dataReader["TextLengthToRead"] != DBNull.Value))) ? Convert.ToInt32(dataReader["TextLengthToRead"]) : -1,
                                MarkerToStartReading = (dataReader["MarkerToStartReading"] != null && ((dataReader["MarkerToStartReading"] != DBNull.Value))) ? dataReader["MarkerToStartReading"].ToString() : null,
                                MarkerToStopReading = (dataReader["MarkerToStopReading"] != null && ((dataReader["MarkerToStopReading"] != DBNull.Value))) ? dataReader["MarkerToStopReading"].ToString() : null,
                                NormalizationContainerId = (dataReader["NormalizationContainerId"] != null && ((dataReader["NormalizationContainerId"] != DBNull.Value))) ? Convert.ToInt32(dataReader["NormalizationContainerId"]) : 0,
                                PageNo = (dataReader["Page"] != null && ((dataReader["Page"] != DBNull.Value))) ? Convert.ToInt32(dataReader["Page"]) : -1,
                                Active = (dataReader["Active"] != null && ((dataReader["Active"] != DBNull.Value))) ? Convert.ToBoolean(dataReader["Active"]) : false,
                                ReleaseId = (dataReader["ReleaseId"] != null && ((dataReader["ReleaseId"] != DBNull.Value))) ? Convert.ToInt32(dataReader["ReleaseId"]) : -1,
                                FingerprintId = (dataReader["FingerprintId"] != null && ((dataReader["FingerprintId"] != DBNull.Value))) ? Convert.ToInt32(dataReader["FingerprintId"]) : -1,
                                FieldId = (dataReader["FieldId"] != null && ((dataReader["FieldId"] != DBNull.Value))) ? Convert.ToInt32(dataReader["FieldId"]) : -1,
                                DoctypeId = (dataReader["DoctypeId"] != null && ((dataReader["DoctypeId"] != DBNull.Value))) ? Convert.ToInt32(dataReader["DoctypeId"]) : -1,
                                KeywordStatus = (dataReader["KeywordStatus"] != null && ((dataReader["KeywordStatus"] != DBNull.Value))) ? (KeywordStatus)Enum.Parse(typeof(KeywordStatus), dataReader["KeywordStatus"].ToString()) : KeywordStatus.Unknown,
                                DoctypeFingerprintId = (dataReader["DoctypeFingerprintId"] != null && ((dataReader["DoctypeFingerprintId"] != DBNull.Value))) ? Convert.ToInt32(dataReader["DoctypeFingerprintId"]) : -1
                            };

                            resultFields.Add(field);
                        }

                        // Returned from inside the using blocks, which dispose the reader and the
                        // command on exit. With no matching rows, this is the empty list created
                        // above.
                        return resultFields;
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs and rethrows, so a row that fails mapping discards the whole partial list
                // instead of returning the rows read so far.
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns only the active rows for one field from the table chosen by fieldtableType. The
        /// row-to-object mapping is done by GetLearningFieldsFromReader, which receives the open
        /// reader.
        /// </summary>
        public List<LearningField> GetLearningFieldsByFieldId(int fieldId, FieldtableType fieldtableType)
        {
            if (fieldId <= 0) throw new ArgumentNullException(nameof(fieldId));

            // The table name is placed into the text by interpolation, while fieldId is bound as a
            // parameter. The Active=1 filter runs in the database, so inactive rows are never
            // read.
            string sql = $"SELECT * FROM {GetTableName(fieldtableType)} WHERE FieldId=@fieldId AND Active=1;";

            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (var objCmd = Statics.GetCommand(sql, DBConnection))
                {
                    // The parameter name matches the @fieldId placeholder without its prefix, as
                    // in the other queries in this class.
                    var parameterFieldId = Database.GetDbParameter("fieldId", fieldId, DBConnection.Connection);
                    objCmd.Parameters.Add(parameterFieldId);

                    using (var dataReader = objCmd.ExecuteReaderWithRetry())
                    {
                        // The reader is handed over while still open. It is disposed only after
                        // GetLearningFieldsFromReader returns, so that method must finish reading
                        // before returning.
                        return this.GetLearningFieldsFromReader(dataReader);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures raised by GetLearningFieldsFromReader are logged here too, because that
                // call runs inside this try block.
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Identical to GetLearningFieldsByFieldId except that the Active filter is left out, so
        /// inactive rows are returned together with active ones.
        /// </summary>
        public List<LearningField> GetAllLearningFieldsByFieldId(int fieldId, FieldtableType fieldtableType)
        {
            if (fieldId <= 0) throw new ArgumentNullException(nameof(fieldId));

            // The only difference from the active-only query is the missing Active=1 condition.
            // Both queries use GetTableName for the table.
            string sql = $"SELECT * FROM {GetTableName(fieldtableType)} WHERE FieldId=@fieldId;";

            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (var objCmd = Statics.GetCommand(sql, DBConnection))
                {
                    var parameterFieldId = Database.GetDbParameter("fieldId", fieldId, DBConnection.Connection);
                    objCmd.Parameters.Add(parameterFieldId);

                    using (var dataReader = objCmd.ExecuteReaderWithRetry())
                    {
                        // Uses the same shared mapping as the active-only method, so both return
                        // objects built the same way.
                        return this.GetLearningFieldsFromReader(dataReader);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the exception through the shared static logger and rethrows it, so the
                // caller still sees the original exception.
                _log.Error(ex);
                throw;
            }
        }
        #endregion
    }
}

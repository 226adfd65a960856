/*
 * Writes recognition field rows (cache fields and learning fields) to the database as inserts,
 * updates and deletes, and bulk-deletes learning fields by id. Each write method gets its SQL text
 * from a command builder for the given table type, runs it through the Oracle adjustment for the
 * current connection, then binds named parameters from the entity before executing with retry.
 * Empty strings and non-positive ids are mostly bound as DBNull, so the row stores NULL instead of
 * an empty value or zero. The subtype of the FieldTableBase decides which extra columns are bound.
 * Every failure is logged and rethrown unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;

using valreza.AF.Common.Extensions;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Extensions;
using valreza.Learning.Data.IRepositories;
using valreza.Data;
using valreza.Learning.Domain.Entities.Recognition;
using U = valreza.CaptureThis.Common.Tools.DebugCTTools;
using AFCommonLogging = valreza.AF.Common.Logging;
using CTCommon = valreza.CaptureThis.Common;
using E = valreza.Learning.Domain.Entities;
using LF = valreza.Learning.Domain.Entities.Recognition.LearningField;

namespace valreza.Learning.Data.Repositories
{
    public partial class LearningFieldRepository : RepositoryBase, ILearningFieldRepository
    {
        #region constructor

        /// <summary>
        /// The unit of work is handed to RepositoryBase, which supplies the DBConnection, Database
        /// and _log members used by every method below.
        /// </summary>
        public LearningFieldRepository(IUnitOfWork unitOfWork) : base(unitOfWork) { }

        #endregion

        #region Write Methods
        #region FieldtableField
        /// <summary>
        /// Returns the new row id and also writes it into fieldtableField.Id. The generic type only
        /// selects the command; which extra columns are bound depends on the object's runtime type,
        /// CacheField or LearningField.
        /// </summary>
        public int InsertFieldtableField<T>(T fieldtableField, CTCommon.Recognition.FieldtableType tableType) where T : valreza.Learning.Domain.Entities.Recognition.FieldTableBase
        {
            if (fieldtableField == null) throw new ArgumentNullException("fieldtableField");
            // Starts at -1 so the value is recognisable if no id was assigned before return.
            int id            = -1;
            // Runs only in DEBUG builds on a developer machine; it can stop an attached debugger
            // but never changes the entity or the insert.
            ValidateForDeveloper<T>(fieldtableField);
            string commandText = GetFieldtableInsertCommand<T>(fieldtableField, tableType);
            // The adjustment must happen before the command is created, since the parameters are
            // bound against the final command text.
            commandText = Database.AdjustSqlCommandForOracle(commandText, DBConnection.Connection);
            try
            {
                using(IDbCommand cmd = Statics.GetCommand(commandText, DBConnection))
                {
                    // Region and alignment values are stored as their string form; an empty string
                    // becomes DBNull.
                    object oValue = !String.IsNullOrEmpty(fieldtableField.KeywordRegion.ToString()) ? fieldtableField.KeywordRegion.ToString() : Convert.DBNull;
                    DbParameter p = Database.GetDbParameter("region", oValue, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    oValue = !String.IsNullOrEmpty(fieldtableField.ValueRegion.ToString()) ? fieldtableField.ValueRegion.ToString() : Convert.DBNull;
                    p = Database.GetDbParameter("fieldregion", oValue, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    oValue = !String.IsNullOrEmpty(fieldtableField.Keyword) ? fieldtableField.Keyword : Convert.DBNull;
                    p = Database.GetDbParameter("keywordvalue", oValue, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    oValue = !String.IsNullOrEmpty(fieldtableField.KeywordValueAlignment.ToString()) ? fieldtableField.KeywordValueAlignment.ToString() : Convert.DBNull;
                    p = Database.GetDbParameter("alignment", oValue, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    // Offset, text length and the two reading markers are bound as they are, with
                    // no DBNull mapping, so zero or empty values are written unchanged.
                    p = Database.GetDbParameter("offset", fieldtableField.StartpositionToReadText, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    p = Database.GetDbParameter("textLengthToRead", fieldtableField.TextLengthToRead, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    p = Database.GetDbParameter("markerToStartReading", fieldtableField.MarkerToStartReading, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    p = Database.GetDbParameter("markerToStopReading", fieldtableField.MarkerToStopReading, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    // A container id of 0 means none and is stored as NULL; negative values are
                    // still written.
                    p = Database.GetDbParameter("normalizationContainerId", fieldtableField.NormalizationContainerId != 0 ? fieldtableField.NormalizationContainerId : Convert.DBNull, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    p = Database.GetDbParameter("page", fieldtableField.PageNo, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    // File and field ids of 0 or below are treated as unset and stored as NULL.
                    oValue = (fieldtableField.FileId > 0) ? fieldtableField.FileId : Convert.DBNull;
                    p = Database.GetDbParameter("fileid", oValue, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    oValue = (fieldtableField.FieldId > 0) ? fieldtableField.FieldId : Convert.DBNull;
                    p = Database.GetDbParameter("fieldid", oValue, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    p = Database.GetDbParameter("active", fieldtableField.Active, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    // A fresh row never carries a release id on insert; ReleaseId is only written
                    // by UpdateFieldtableField.
                    p = Database.GetDbParameter("releaseid", Convert.DBNull, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    // Cache fields carry the recognised value, its original text, the training
                    // date and the user; learning fields carry regex, fingerprint, doctype and
                    // keyword status instead.
                    if(fieldtableField is CacheField)
                    {
                        CacheField cacheField = fieldtableField as CacheField;

                        // Both value texts are cut to at most 255 characters before binding, e.g.
                        // a 300-character value keeps its first 255 characters.
                        oValue = !String.IsNullOrEmpty(cacheField.FieldValue) ? cacheField.FieldValue.SubstringWithLengthCheck(255) : Convert.DBNull;
                        p = Database.GetDbParameter("fieldvalue", oValue, DBConnection.Connection);
                        cmd.Parameters.Add(p);

                        oValue = !String.IsNullOrEmpty(cacheField.OriginalFieldValue) ? cacheField.OriginalFieldValue.SubstringWithLengthCheck(255) : Convert.DBNull;
                        p = Database.GetDbParameter("originalvalue", oValue, DBConnection.Connection);
                        cmd.Parameters.Add(p);

                        p = Database.GetDbParameter("traindate", cacheField.TrainingDate, DBConnection.Connection);
                        cmd.Parameters.Add(p);

                        oValue = cacheField.UserId > 0 ? cacheField.UserId : Convert.DBNull;
                        p = Database.GetDbParameter("userid", oValue, DBConnection.Connection);
                        cmd.Parameters.Add(p);
                    }
                    else
                    {
                        // Every type that is not a CacheField is handled here as a LearningField.
                        LearningField learningField = fieldtableField as LearningField;

                        if(!String.IsNullOrEmpty(learningField.ValueRegex))
                        {
                            // Unlike the value texts, an overlong regex is rejected rather than
                            // shortened: 2000 characters is accepted, 2001 throws
                            // ArgumentOutOfRangeException before anything is executed.
                            if(learningField.ValueRegex.Length > 2000)
                            {
                                throw new ArgumentOutOfRangeException("learningField.ValueRegex.Length", learningField.ValueRegex.Length, "Maxlength=2000");
                            }

                            oValue = learningField.ValueRegex;
                        }
                        else
                        {
                            oValue = Convert.DBNull;
                        }

                        p = Database.GetDbParameter("regex", oValue, DBConnection.Connection);
                        cmd.Parameters.Add(p);

                        oValue = learningField.FingerprintId > 0 ? learningField.FingerprintId : Convert.DBNull;
                        p = Database.GetDbParameter("fingerprintid", oValue, DBConnection.Connection);
                        cmd.Parameters.Add(p);

                        oValue = learningField.DoctypeFingerprintId > 0 ? learningField.DoctypeFingerprintId : Convert.DBNull;
                        p = Database.GetDbParameter("doctypeFingerprintId", oValue, DBConnection.Connection);
                        cmd.Parameters.Add(p);

                        oValue = learningField.DoctypeId > 0 ? learningField.DoctypeId : Convert.DBNull;
                        p = Database.GetDbParameter("doctypeId", oValue, DBConnection.Connection);
                        cmd.Parameters.Add(p);

                        // The keyword status is stored by enum member name, not by its numeric
                        // value.
                        oValue = Enum.GetName(typeof(CTCommon.Recognition.KeywordStatus), learningField.KeywordStatus);
                        p = Database.GetDbParameter("keywordstatus", oValue, DBConnection.Connection);
                        cmd.Parameters.Add(p);
                    }

                    #region OUTPUT in Oracle

                    // The helper yields an output parameter for connections that need one to
                    // return the generated id; otherwise it yields null and the command itself
                    // returns the id as a scalar.
                    DbParameter output = Database.GetOracleOutputParameter(DBConnection.Connection);

                    // With an output parameter the statement is run as a non-query and the id is
                    // read from the parameter after execution.
                    if(output != null)
                    {
                        cmd.Parameters.Add(output);
                        cmd.ExecuteNonQueryWithRetry();
                        id = Convert.ToInt32(output.Value);
                    }
                    else
                        id = Convert.ToInt32(cmd.ExecuteScalarWithRetry());

                    #endregion

                    // A zero id means the insert reported no usable key; this is checked only in
                    // DEBUG builds.
                    Debug.Assert(id != 0);
                    // The entity is updated in place so callers holding the object see its new
                    // database id.
                    fieldtableField.Id = id;
                }
            }
            catch(Exception ex)
            {
                // The bare throw keeps the original exception and stack trace after logging.
                _log.Error(ex);
                throw;
            }

            return id;
        }

        /// <summary>
        /// Because of the Conditional attribute the compiler drops every call to this method in
        /// builds without DEBUG, so it cannot affect release behaviour.
        /// </summary>
        [Conditional("DEBUG")]
        private void ValidateForDeveloper<T>(T learningOrCacheField) where T : FieldTableBase
        {
            // Checks run only on a developer machine, so debug builds elsewhere skip them.
            if(valreza.AF.Common.Tools.DebugTools.IsDeveloperPC())
            {
                // Cache fields may have an empty keyword, so they pass without checks.
                CacheField cacheField = learningOrCacheField as CacheField ;
                if(cacheField != null)
                {
                    // string cacheField.Keyword can be null or empty
                    // nothing to do
                }
                else
                {
                    LearningField learningField = learningOrCacheField as LearningField ;
                    if(learningField != null)
                    {
                        // Learning fields that describe a doctype are allowed to have no keyword;
                        // every other learning field should have one.
                        if(!learningField.IsDoctype)
                        {
                            if(string.IsNullOrWhiteSpace(learningField.Keyword))
                            {
                                U.BreakIfDebuggerIsAttached(String.Format("learningField.Keyword is empty for LearningField of {0}", learningField.FieldId));
                            }
                        }
                    }
                    else
                    {
                        // Any other FieldTableBase subtype is expected to have a non-blank
                        // keyword.
                        if(string.IsNullOrWhiteSpace(learningOrCacheField.Keyword))
                        {
                            U.BreakIfDebuggerIsAttached(String.Format("learningOrCacheField.Keyword is empty for {0}", learningOrCacheField.FieldId));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes all columns of an existing row, found by fieldtableField.Id, and returns nothing;
        /// the entity is not changed.
        /// </summary>
        public void UpdateFieldtableField<T>(T fieldtableField, CTCommon.Recognition.FieldtableType tableType) where T : FieldTableBase
        {
            if(fieldtableField == null) throw new ArgumentNullException("fieldtableField");
            string commandText = GetFieldtableUpdateCommand<T>(fieldtableField, tableType);
            commandText = Database.AdjustSqlCommandForOracle(commandText, DBConnection.Connection);
            try
            {
                using(IDbCommand cmd = Statics.GetCommand(commandText, DBConnection))
                {
                    object oValue = !String.IsNullOrEmpty(fieldtableField.KeywordRegion.ToString()) ? fieldtableField.KeywordRegion.ToString() : Convert.DBNull;
                    // Region, field region and keyword are limited to 100 characters here, whereas
                    // the insert binds them without trimming.
                    DbParameter p = Database.GetDbParameter("region", oValue.ToString().TrimToMaxSqlNVarCharLength(100), DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    oValue = !String.IsNullOrEmpty(fieldtableField.ValueRegion.ToString()) ? fieldtableField.ValueRegion.ToString() : Convert.DBNull;
                    p = Database.GetDbParameter("fieldregion", oValue.ToString().TrimToMaxSqlNVarCharLength(100), DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    oValue = !String.IsNullOrEmpty(fieldtableField.Keyword)? fieldtableField.Keyword: Convert.DBNull;
                    p = Database.GetDbParameter("keywordvalue", oValue.ToString().TrimToMaxSqlNVarCharLength(100), DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    oValue = !String.IsNullOrEmpty(fieldtableField.KeywordValueAlignment.ToString())? fieldtableField.KeywordValueAlignment.ToString() : Convert.DBNull;
                    p = Database.GetDbParameter("alignment", oValue, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    p = Database.GetDbParameter("offset", fieldtableField.StartpositionToReadText, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    p = Database.GetDbParameter("textLengthToRead", fieldtableField.TextLengthToRead, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    p = Database.GetDbParameter("markerToStartReading", fieldtableField.MarkerToStartReading, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    p = Database.GetDbParameter("markerToStopReading", fieldtableField.MarkerToStopReading, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    // Same NULL mapping as the insert: a container id of 0 is stored as NULL.
                    p = Database.GetDbParameter("normalizationContainerId", fieldtableField.NormalizationContainerId != 0 ? fieldtableField.NormalizationContainerId : Convert.DBNull, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    p = Database.GetDbParameter("page", fieldtableField.PageNo, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    oValue = (fieldtableField.FileId > 0) ? fieldtableField.FileId : Convert.DBNull;
                    p = Database.GetDbParameter("fileid", oValue, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    // An update requires a positive field id and throws ArgumentException
                    // otherwise, so the following NULL fallback is never reached.
                    if(!(fieldtableField.FieldId > 0)) throw new ArgumentException("fieldtableField.FieldId muss größer 0 sein!");
                    oValue = (fieldtableField.FieldId > 0) ? fieldtableField.FieldId : Convert.DBNull;
                    p = Database.GetDbParameter("fieldid", oValue, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    // The row id identifies the row to change; a non-positive id is bound as NULL.
                    oValue = (fieldtableField.Id > 0) ? fieldtableField.Id : Convert.DBNull;
                    p = Database.GetDbParameter("id", oValue, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    // Active is bound as an integer here, e.g. true becomes 1, while the insert
                    // passes the value as it is.
                    p = Database.GetDbParameter("active", Convert.ToInt32(fieldtableField.Active), DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    // Unlike the insert, the update writes the release id, with 0 or below stored
                    // as NULL.
                    oValue = (fieldtableField.ReleaseId > 0) ? fieldtableField.ReleaseId : Convert.DBNull;
                    p = Database.GetDbParameter("releaseid", oValue, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    // CacheField is tested first; only CacheField and LearningField are supported,
                    // and any other subtype throws NotSupportedException naming its type.
                    if(fieldtableField is CacheField)
                    {
                        CacheField cacheField = fieldtableField as CacheField;

                        oValue = !String.IsNullOrEmpty(cacheField.FieldValue) ? cacheField.FieldValue : Convert.DBNull;
                        // Value texts are trimmed to 255 characters by the NVARCHAR trim helper.
                        p = Database.GetDbParameter("fieldvalue", oValue.ToString().TrimToMaxSqlNVarCharLength(255), DBConnection.Connection);
                        cmd.Parameters.Add(p);

                        oValue = !String.IsNullOrEmpty(cacheField.OriginalFieldValue) ? cacheField.OriginalFieldValue : Convert.DBNull;
                        p = Database.GetDbParameter("originalvalue", oValue.ToString().TrimToMaxSqlNVarCharLength(255), DBConnection.Connection);
                        cmd.Parameters.Add(p);

                        p = Database.GetDbParameter("traindate", cacheField.TrainingDate, DBConnection.Connection);
                        cmd.Parameters.Add(p);

                        oValue = cacheField.UserId > 0 ? cacheField.UserId : Convert.DBNull;
                        p = Database.GetDbParameter("userid", oValue, DBConnection.Connection);
                        cmd.Parameters.Add(p);
                    }
                    else if(fieldtableField is LearningField)
                    {
                        LearningField learningField = fieldtableField as LearningField;

                        oValue = !String.IsNullOrEmpty(learningField.ValueRegex) ? learningField.ValueRegex : Convert.DBNull;
                        // On update a long regex is trimmed to 2000 characters instead of being
                        // rejected as on insert, e.g. 2500 characters are written as the first
                        // 2000.
                        p = Database.GetDbParameter("regex", oValue.ToString().TrimToMaxSqlNVarCharLength(2000), DBConnection.Connection);
                        cmd.Parameters.Add(p);

                        oValue = learningField.FingerprintId > 0 ? learningField.FingerprintId : Convert.DBNull;
                        p = Database.GetDbParameter("fingerprintid", oValue, DBConnection.Connection);
                        cmd.Parameters.Add(p);

                        // Stored by enum member name, matching the insert.
                        oValue = Enum.GetName(typeof(CTCommon.Recognition.KeywordStatus), learningField.KeywordStatus);
                        p = Database.GetDbParameter("keywordstatus", oValue, DBConnection.Connection);
                        cmd.Parameters.Add(p);

                        oValue = learningField.DoctypeId > 0 ? learningField.DoctypeId : Convert.DBNull;
                        p = Database.GetDbParameter("doctypeId", oValue, DBConnection.Connection);
                        cmd.Parameters.Add(p);

                        oValue = learningField.DoctypeFingerprintId > 0 ? learningField.DoctypeFingerprintId : Convert.DBNull;
                        p = Database.GetDbParameter("doctypeFingerprintId", oValue, DBConnection.Connection);
                        cmd.Parameters.Add(p);
                    }
                    else
                    {
                        throw new NotSupportedException(fieldtableField.GetType().ToString());
                    }
                    // The statement is run through the scalar path with retry.
                    oValue = cmd.ExecuteScalarWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes the single row whose id equals fieldtableField.Id, in the table chosen by the
        /// command builder for tableType.
        /// </summary>
        public void DeleteFieldtableField<T>(T fieldtableField, CTCommon.Recognition.FieldtableType tableType) where T : FieldTableBase
        {
            if(fieldtableField == null) throw new ArgumentNullException("fieldtableField");
            string commandText = GetFieldtableDeleteCommand<T>(fieldtableField, tableType);
            commandText = Database.AdjustSqlCommandForOracle(commandText, DBConnection.Connection);
            try
            {
                using(IDbCommand cmd = Statics.GetCommand(commandText, DBConnection))
                {
                    // Allows up to 300 seconds per attempt.
                    cmd.CommandTimeout = 300;
                    DbParameter p = Database.GetDbParameter("id", fieldtableField.Id, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    // Up to five retries are allowed for the delete, set explicitly through
                    // RetryOptions, unlike the other writes which use the helper's default
                    // options.
                    RetryOptions options = new RetryOptions
                    {
                        MaxRetries = 5,
                    };
                    int retries = cmd.ExecuteNonQueryWithRetry(options);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }


        #endregion
        #region Delete LearningFields
        /// <summary>
        /// Deletes learning field rows by id in one statement; an empty list does nothing and opens
        /// no command.
        /// </summary>
        public void DeleteLearningFields(List<int> learningFieldIds)
        {
            if (learningFieldIds.Count > 0)
            {

                try
                {
                    // The table is fixed here; unlike the methods above, no table type or command
                    // builder is involved.
                    string commandText = "DELETE FROM Fieldtable_Supplier WHERE Id=@lfid1";

                    // One placeholder is appended per further id, e.g. three ids give "DELETE FROM
                    // Fieldtable_Supplier WHERE Id=@lfid1 OR Id=@lfid2 OR Id=@lfid3;".
                    for (int i = 2; i <= learningFieldIds.Count; i++)
                    {
                        commandText += string.Format(" OR Id=@lfid{0}", i);
                    }
                    commandText += ";";
                    // The Oracle adjustment runs on the complete text, after all placeholders have
                    // been appended.
                    commandText = Database.AdjustSqlCommandForOracle(commandText, DBConnection.Connection);

                    using (IDbCommand cmd = Statics.GetCommand(commandText, DBConnection))
                    {
                        // Placeholder numbers start at 1, so parameter lfid{i} is bound to list
                        // element i-1; this keeps both loops in step.
                        for (int i = 1; i <= learningFieldIds.Count; i++)
                        {
                            DbParameter p = Database.GetDbParameter(string.Format("lfid{0}", i), learningFieldIds[i - 1], DBConnection.Connection);
                            cmd.Parameters.Add(p);
                        }

                        // All ids are removed by a single execution; duplicate ids only repeat a
                        // condition and delete nothing twice.
                        cmd.ExecuteNonQueryWithRetry();
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    throw;
                }
            }
        }
        #endregion Delete LearningFields
        #endregion
    }
}

/*
 * Reads learning-field and cache-field records from the Cloud or Supplier field tables, chosen by
 * FieldtableType, and copies each column onto domain objects; it also counts rows by FieldId or
 * FileId and looks up one value in Fieldtable_Files. Each query is built with Statics.GetCommand
 * on the shared DBConnection, with values bound through core.GetDbParameter. All queries except
 * the one in GetMissingFieldValue first go through core.AdjustSqlCommandForOracle. Columns follow
 * one pattern: null or DBNull maps to a fixed default, otherwise the value is converted.
 * GetLearningField creates an entity and hands it to GetFieldtableFieldData to fill; the list
 * methods map rows inline. Failures are logged through _log and rethrown.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Recognition;
using valreza.Data;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Recognition;
using System.Collections.Generic;
using System.Data;
using core = valreza.Data.Database;
using System;

namespace valreza.Learning.Data.Repositories
{
    public partial class LearningFieldRepository : RepositoryBase, ILearningFieldRepository
    {
        #region IRepository Members

        /// <summary>
        /// Fills an existing field object in place from the single row whose id equals tmpField.Id,
        /// so the caller must set Id before calling. Shared columns are read for every T, and the
        /// extra columns depend on whether the runtime object is a LearningField. The tableType
        /// value only reaches GetFieldtableSelectCommand, which builds the SELECT text.
        /// </summary>
        public void GetFieldtableFieldData<T>(T tmpField, FieldtableType tableType) where T : FieldTableBase
        {
            // Checked before the try block, so a null argument is thrown straight to the caller
            // without being logged.
            if (tmpField == null) throw new ArgumentNullException("tmpField");

            try
            {
                // The generated text must contain a placeholder for the parameter named "id" that
                // is bound below; the command is then created from the adjusted text.
                string sql = GetFieldtableSelectCommand<T>(tmpField, tableType);

                sql = core.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    // Binds tmpField.Id as "id". GetDbParameter receives the open connection so
                    // that it can create a parameter object for that provider.
                    System.Data.Common.DbParameter p = core.GetDbParameter("id", tmpField.Id, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    using (IDataReader r = cmd.ExecuteReaderWithRetry())
                    {
                        // Only the first row is read. If no row matches, tmpField keeps every
                        // value it already had and no error is raised.
                        if (r.Read())
                        {
                            object o = r["Region"];
                            // Trailing blanks are trimmed before ToRectangle parses the text. A
                            // missing region becomes Rectangle.Empty, so callers can test for an
                            // unset region with IsEmpty.
                            tmpField.KeywordRegion = ((o != null && o != System.DBNull.Value) ? o.ToString().TrimEnd().ToRectangle() : System.Drawing.Rectangle.Empty);

                            o = r["Fieldregion"];
                            tmpField.ValueRegion = ((o != null && o != System.DBNull.Value) ? o.ToString().TrimEnd().ToRectangle() : System.Drawing.Rectangle.Empty);

                            o = r["Keywordvalue"];
                            tmpField.Keyword = ((o != null && o != System.DBNull.Value) ? o.ToString().TrimEnd() : null);

                            o = r["Alignment"];
                            // Enum.Parse accepts a member name or a numeric string, so both "3"
                            // and a trimmed name work. An unknown name throws ArgumentException,
                            // which the catch below logs and rethrows.
                            tmpField.KeywordValueAlignment = ((o != null && o != System.DBNull.Value) ? (Alignment)(Alignment)Enum.Parse(typeof(Alignment), o.ToString().TrimEnd()) : Alignment.Unknown);

                            o = r["Startposition"];
                            // Integer columns use -1 to mean "no value". Convert.ToInt32 accepts
                            // any IConvertible: a long 42 gives 42, while a value outside the
                            // Int32 range throws OverflowException.
                            tmpField.StartpositionToReadText = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : -1;

                            o = r["TextLengthToRead"];
                            tmpField.TextLengthToRead = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : -1;

                            o = r["MarkerToStartReading"];
                            // Unlike the keyword and regex text, markers are not trimmed, so any
                            // trailing whitespace stored in the column is kept in the string.
                            tmpField.MarkerToStartReading = (o != null && o != System.DBNull.Value) ? o.ToString() : null;

                            o = r["MarkerToStopReading"];
                            tmpField.MarkerToStopReading = (o != null && o != System.DBNull.Value) ? o.ToString() : null;

                            o = r["FieldId"];
                            tmpField.FieldId = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : -1;

                            o = r["Page"];
                            tmpField.PageNo = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : -1;

                            o = r["FileId"];
                            tmpField.FileId = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : -1;

                            o = r["ReleaseId"];
                            tmpField.ReleaseId = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : -1;

                            o = r["Active"];
                            // For a numeric column, Convert.ToBoolean returns true for any nonzero
                            // value, so both 1 and 2 give true. A missing value counts as
                            // inactive.
                            tmpField.Active = (o != null && o != System.DBNull.Value) ? Convert.ToBoolean(o) : false;

                            o = r["NormalizationContainerId"];
                            // This column defaults to 0 rather than -1, which differs from the
                            // other id columns here.
                            tmpField.NormalizationContainerId = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : 0;

                            // The runtime type decides which set of columns is read. LearningField
                            // gets the regex, fingerprint, status and doctype columns.
                            if ((tmpField as LearningField) != null)
                            {
                                LearningField f = (tmpField as LearningField);

                                o = r["Regex"];
                                f.ValueRegex = ((o != null && o != System.DBNull.Value) ? o.ToString().TrimEnd() : null);

                                o = r["FingerprintId"];
                                f.FingerprintId = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : -1;

                                o = r["KeywordStatus"];
                                // Unlike Alignment, this text is passed to Enum.Parse without
                                // TrimEnd.
                                f.KeywordStatus = ((o != null && o != System.DBNull.Value) ? (KeywordStatus)(KeywordStatus)Enum.Parse(typeof(KeywordStatus), o.ToString()) : KeywordStatus.Unknown);

                                o = r["DoctypeFingerprintId"];
                                f.DoctypeFingerprintId = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : -1;

                                o = r["DoctypeId"];
                                f.DoctypeId = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : -1;
                            }
                            else
                            {
                                // Any FieldTableBase that is not a LearningField is read as a
                                // CacheField, with the stored value, original value, training date
                                // and user.
                                CacheField f = (tmpField as CacheField);

                                o = r["FieldValue"];
                                f.FieldValue = ((o != null && o != System.DBNull.Value) ? o.ToString().TrimEnd() : null);

                                o = r["OriginalFieldValue"];
                                f.OriginalFieldValue = ((o != null && o != System.DBNull.Value) ? o.ToString().TrimEnd() : null);

                                o = r["TrainingDate"];
                                // A missing training date becomes DateTime.MaxValue rather than
                                // null, because the property is filled with a non-null DateTime.
                                f.TrainingDate = ((o != null && o != System.DBNull.Value) ? Convert.ToDateTime(o) : DateTime.MaxValue);

                                o = r["UserId"];
                                f.UserId = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : -1;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // A bare throw after logging keeps the original stack trace, so callers see the
                // real source of a database or parse error.
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Creates a LearningField for one id and fills it from the table selected by tableType.
        /// </summary>
        public LearningField GetLearningField(int learningFieldId, FieldtableType tableType)
        {
            // Ids of zero or below are rejected before any query runs, and the exception thrown
            // here is ArgumentNullException.
            if (learningFieldId <= 0) throw new ArgumentNullException("learningFieldId");

            LearningField field = new LearningField(learningFieldId);
            GetFieldtableFieldData(field, tableType);
            // TableType is set after the fill, so it is recorded even when no row matched and the
            // other properties keep their constructor values.
            field.TableType = tableType;

            return field;
        }

        /// <summary>
        /// Returns only the active rows (Active=1) of the chosen table, mapped column by column in
        /// the same way as GetFieldtableFieldData.
        /// </summary>
        public List<LearningField> GetLearningFields(FieldtableType tableType)
        {
            List<LearningField> fields = new List<LearningField>();
            string sql = null;
            // Cloud selects Fieldtable_Cloud; every other FieldtableType value selects
            // Fieldtable_Supplier.
            if (tableType == FieldtableType.Cloud)
                sql = "SELECT * FROM Fieldtable_Cloud WHERE Active=1";
            else
                sql = "SELECT * FROM Fieldtable_Supplier WHERE Active=1;";

            sql = core.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    using (IDataReader r = cmd.ExecuteReaderWithRetry())
                    {
                        while (r.Read())
                        {
                            // Id has no null check: a DBNull here makes Convert.ToInt32 throw
                            // InvalidCastException, which is logged and rethrown and ends the
                            // whole read.
                            LearningField field = new LearningField(Convert.ToInt32(r["Id"]));

                            object o = r["Regex"];
                            field.ValueRegex = (o != null && o != System.DBNull.Value) ? o.ToString().TrimEnd() : null;

                            o = r["Region"];
                            field.KeywordRegion = (o != null && o != System.DBNull.Value) ? o.ToString().TrimEnd().ToRectangle() : System.Drawing.Rectangle.Empty;

                            o = r["Fieldregion"];
                            field.ValueRegion = (o != null && o != System.DBNull.Value) ? o.ToString().TrimEnd().ToRectangle() : System.Drawing.Rectangle.Empty;

                            o = r["Keywordvalue"];
                            field.Keyword = (o != null && o != System.DBNull.Value) ? o.ToString().TrimEnd() : null;

                            o = r["Alignment"];
                            field.KeywordValueAlignment = (o != null && o != System.DBNull.Value) ? (Alignment)(Alignment)Enum.Parse(typeof(Alignment), o.ToString().TrimEnd()) : Alignment.Unknown;

                            o = r["Startposition"];
                            field.StartpositionToReadText = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : -1;

                            o = r["TextLengthToRead"];
                            field.TextLengthToRead = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : -1;

                            o = r["MarkerToStartReading"];
                            field.MarkerToStartReading = (o != null && o != System.DBNull.Value) ? o.ToString() : null;

                            o = r["MarkerToStopReading"];
                            field.MarkerToStopReading = (o != null && o != System.DBNull.Value) ? o.ToString() : null;

                            o = r["NormalizationContainerId"];
                            field.NormalizationContainerId = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : 0;

                            o = r["Page"];
                            field.PageNo = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : -1;

                            o = r["Active"];
                            field.Active = (o != null && o != System.DBNull.Value) ? Convert.ToBoolean(o) : false;

                            o = r["ReleaseId"];
                            field.ReleaseId = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : -1;

                            o = r["FingerprintId"];
                            field.FingerprintId = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : -1;

                            o = r["DoctypeFingerprintId"];
                            field.DoctypeFingerprintId = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : -1;

                            // FileId is read only from the Supplier table. Cloud rows leave FileId
                            // at whatever value the LearningField constructor sets.
                            if (tableType == FieldtableType.Supplier)
                            {
                                o = r["FileId"];
                                field.FileId = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : -1;
                            }

                            o = r["FieldId"];
                            field.FieldId = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : -1;

                            o = r["DoctypeId"];
                            field.DoctypeId = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : -1;

                            o = r["KeywordStatus"];
                            field.KeywordStatus = ((o != null && o != System.DBNull.Value) ? (KeywordStatus)(KeywordStatus)Enum.Parse(typeof(KeywordStatus), o.ToString()) : KeywordStatus.Unknown);

                            // This method does not assign TableType, whereas GetAllLearningFields
                            // sets it on each field.
                            fields.Add(field);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return fields;
        }

        /// <summary>
        /// Same mapping as GetLearningFields but without the Active filter, so inactive rows are
        /// included. Each field is also tagged with the table it came from.
        /// </summary>
        public List<LearningField> GetAllLearningFields(FieldtableType tableType)
        {
            List<LearningField> fields = new List<LearningField>();
            string sql = null;

            if (tableType == FieldtableType.Cloud)
                sql = "SELECT * FROM Fieldtable_Cloud;";
            else
                sql = "SELECT * FROM Fieldtable_Supplier;";

            sql = core.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    using (IDataReader r = cmd.ExecuteReaderWithRetry())
                    {
                        while (r.Read())
                        {
                            LearningField field = new LearningField(Convert.ToInt32(r["Id"]));

                            object o = r["Regex"];
                            field.ValueRegex = (o != null && o != System.DBNull.Value) ? o.ToString().TrimEnd() : null;

                            o = r["Region"];
                            field.KeywordRegion = (o != null && o != System.DBNull.Value) ? o.ToString().TrimEnd().ToRectangle() : System.Drawing.Rectangle.Empty;

                            o = r["Fieldregion"];
                            field.ValueRegion = (o != null && o != System.DBNull.Value) ? o.ToString().TrimEnd().ToRectangle() : System.Drawing.Rectangle.Empty;

                            o = r["Keywordvalue"];
                            field.Keyword = (o != null && o != System.DBNull.Value) ? o.ToString().TrimEnd() : null;

                            o = r["Alignment"];
                            field.KeywordValueAlignment = (o != null && o != System.DBNull.Value) ? (Alignment)(Alignment)Enum.Parse(typeof(Alignment), o.ToString().TrimEnd()) : Alignment.Unknown;

                            o = r["Startposition"];
                            field.StartpositionToReadText = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : -1;

                            o = r["TextLengthToRead"];
                            field.TextLengthToRead = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : -1;

                            o = r["MarkerToStartReading"];
                            field.MarkerToStartReading = (o != null && o != System.DBNull.Value) ? o.ToString() : null;

                            o = r["MarkerToStopReading"];
                            field.MarkerToStopReading = (o != null && o != System.DBNull.Value) ? o.ToString() : null;

                            o = r["NormalizationContainerId"];
                            field.NormalizationContainerId = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : 0;

                            o = r["Page"];
                            field.PageNo = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : -1;

                            o = r["Active"];
                            field.Active = (o != null && o != System.DBNull.Value) ? Convert.ToBoolean(o) : false;

                            o = r["ReleaseId"];
                            field.ReleaseId = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : -1;

                            o = r["FingerprintId"];
                            field.FingerprintId = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : -1;

                            o = r["DoctypeFingerprintId"];
                            field.DoctypeFingerprintId = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : -1;

                            if (tableType == FieldtableType.Supplier)
                            {
                                o = r["FileId"];
                                field.FileId = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : -1;
                            }

                            o = r["FieldId"];
                            field.FieldId = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : -1;

                            o = r["DoctypeId"];
                            field.DoctypeId = (o != null && o != System.DBNull.Value) ? Convert.ToInt32(o) : -1;

                            o = r["KeywordStatus"];
                            field.KeywordStatus = ((o != null && o != System.DBNull.Value) ? (KeywordStatus)(KeywordStatus)Enum.Parse(typeof(KeywordStatus), o.ToString()) : KeywordStatus.Unknown);

                            // Recording the source table lets a later operation on this field
                            // address the same table.
                            field.TableType = tableType;

                            fields.Add(field);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return fields;
        }

        /// <summary>
        /// Counts rows in the chosen table whose FieldId equals fieldId, including inactive rows.
        /// </summary>
        public int GetCountOfLearningFields(FieldtableType tableType, int fieldId)
        {
            string sql;
            if (tableType == FieldtableType.Cloud)
                sql = "SELECT Count(*) FROM Fieldtable_Cloud where FieldId=@fieldId;";
            else
                sql = "SELECT Count(*) FROM Fieldtable_Supplier where FieldId=@fieldId;";

            sql = core.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    System.Data.Common.DbParameter p = core.GetDbParameter("fieldId", fieldId, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    // Count(*) always yields a single row, so the scalar is never empty and a
                    // fieldId with no rows returns 0.
                    return Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                }
            }
            catch (System.Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Same as GetCountOfLearningFields, but filters on FileId through the "fileId" parameter.
        /// </summary>
        public int GetCountOfLearningFieldsForFile(FieldtableType tableType, int fileId)
        {
            string sql;
            if (tableType == FieldtableType.Cloud)
                sql = "SELECT Count(*) FROM Fieldtable_Cloud where FileId=@fileId;";
            else
                sql = "SELECT Count(*) FROM Fieldtable_Supplier where FileId=@fileId;";

            sql = core.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    System.Data.Common.DbParameter p = core.GetDbParameter("fileId", fileId, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    return Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                }
            }
            catch (System.Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Looks up the stored FieldValue for one field, file and keyword in Fieldtable_Files,
        /// independent of FieldtableType.
        /// </summary>
        public string GetMissingFieldValue(int fieldId, int fileId, string keyword)
        {
            // TOP 1 limits the result to one row. This text is used as written, without
            // core.AdjustSqlCommandForOracle.
            string sql = "SELECT TOP 1 FieldValue from Fieldtable_Files WHERE FieldId=@fieldId AND FileId=@fileId AND Keywordvalue=@keyword";

            // The result has three outcomes: no matching row gives "", a row with NULL FieldValue
            // gives null, and a row holding "123" gives "123". The value is not trimmed.
            string result = "";
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    System.Data.Common.DbParameter p = null;

                    p = core.GetDbParameter("fieldId", fieldId, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    p = core.GetDbParameter("fileId", fileId, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    p = core.GetDbParameter("keyword", keyword, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    using (IDataReader r = cmd.ExecuteReaderWithRetry())
                    {
                        // The loop keeps the value from the last row read; with TOP 1 there is at
                        // most one row.
                        while (r.Read())
                        {
                            object o = r["FieldValue"];
                            result = (o != null && o != System.DBNull.Value) ? o.ToString() : null;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return result;
        }

        #endregion IRepository Members
    }
}

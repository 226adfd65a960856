/*
 * Reads learning-field rows from the field table picked by a table type, filtered by fingerprint,
 * field or file id. Every row lookup goes through QueryLearningFields, which turns column/value
 * pairs into a parameterised WHERE clause, optionally adds Active=1, maps the rows through
 * GetLearningFieldsFromReader and stamps each with the table type. Id lookups that join the
 * supplier field table to Files or Fingerprints go through QueryLearningFieldIds instead. Both
 * query helpers log any exception through _log and rethrow it unchanged. Has lets the mapper fall
 * back to defaults for columns that are absent or NULL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Recognition;
using valreza.Data;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Data.Repositories
{
    /// <summary>
    /// The lookups of learning fields by fingerprint, field and file that the contract names: each
    /// plain variant returns the active rows only, its "All" counterpart every row.
    /// </summary>
    public partial class LearningFieldRepository
    {
        public List<LearningField> GetAllLearningFields(FieldtableType tableType, int fieldId)
        {
            // Filters on FieldId alone and keeps inactive rows.
            return QueryLearningFields(tableType, false, "FieldId", fieldId);
        }

        public List<LearningField> GetLearningFields(int fingerprintId, FieldtableType tableType)
        {
            return QueryLearningFields(tableType, true, "FingerprintId", fingerprintId);
        }

        public List<LearningField> GetAllLearningFields(int fingerprintId, FieldtableType tableType)
        {
            return QueryLearningFields(tableType, false, "FingerprintId", fingerprintId);
        }

        public List<LearningField> GetLearningFields(int fingerprintId, int fieldId, FieldtableType tableType)
        {
            // Two pairs give the clause "FingerprintId=@p0 AND FieldId=@p2 AND Active=1", because
            // placeholders are numbered by the name's position in the array, not by pair count.
            return QueryLearningFields(tableType, true, "FingerprintId", fingerprintId, "FieldId", fieldId);
        }

        public List<LearningField> GetAllLearningFields(int fingerprintId, int fieldId, FieldtableType tableType)
        {
            return QueryLearningFields(tableType, false, "FingerprintId", fingerprintId, "FieldId", fieldId);
        }

        public List<LearningField> GetLearningFieldsByFile(int fileId, FieldtableType tableType)
        {
            // A zero or negative id is rejected before any SQL is built, so no query runs for it.
            if (fileId <= 0) throw new ArgumentNullException(nameof(fileId));
            return QueryLearningFields(tableType, true, "FileId", fileId);
        }

        public List<LearningField> GetAllLearningFieldsByFile(int fileId, FieldtableType tableType)
        {
            if (fileId <= 0) throw new ArgumentNullException(nameof(fileId));
            return QueryLearningFields(tableType, false, "FileId", fileId);
        }

        /// <summary>
        /// Ids of the supplier rules of a field.
        /// </summary>
        public List<int> GetLearningFieldIds(int fieldId)
        {
            // Loads the full supplier rows, inactive ones included, and keeps only their ids.
            return QueryLearningFields(FieldtableType.Supplier, false, "FieldId", fieldId).Select(f => f.Id).ToList();
        }

        public List<int> GetLearningFieldIds(int fieldId, int profileId)
        {
            // Joins each supplier rule to its file and keeps those whose file belongs to the
            // profile; the profile id fills the shared @otherId parameter.
            return QueryLearningFieldIds("SELECT ft.Id FROM Fieldtable_Supplier ft, Files f WHERE ft.FileId=f.Id AND ft.FieldId=@fieldId AND f.ProfileId=@otherId;", fieldId, profileId);
        }

        public List<int> GetLearningFieldIdsForFieldAndSupplier(int fieldId, int supplierId)
        {
            // Same shape as the profile lookup, but joins through the fingerprint and matches its
            // SupplierId.
            return QueryLearningFieldIds("SELECT ft.Id FROM Fieldtable_Supplier ft, Fingerprints fp WHERE ft.FingerprintId=fp.Id AND ft.FieldId=@fieldId AND fp.SupplierId=@otherId;", fieldId, supplierId);
        }

        private List<int> QueryLearningFieldIds(string sql, int fieldId, int otherId)
        {
            var ids = new List<int>();
            // The SQL is passed through AdjustSqlCommandForOracle for the current connection
            // before the command is created, as QueryLearningFields also does.
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (var cmd = Statics.GetCommand(sql, DBConnection))
                {
                    // Parameter names carry no prefix here; they pair with @fieldId and @otherId
                    // in the statement text.
                    cmd.Parameters.Add(Database.GetDbParameter("fieldId", fieldId, DBConnection.Connection));
                    cmd.Parameters.Add(Database.GetDbParameter("otherId", otherId, DBConnection.Connection));
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                            ids.Add(Convert.ToInt32(reader[0]));
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                // A plain throw keeps the original stack trace, so callers see the database
                // exception itself after it has been logged.
                throw;
            }
            // No matching rows yields an empty list, never null.
            return ids;
        }

        /// <summary>
        /// The rows of the table type's field table whose columns equal the given values (column
        /// name, value pairs), optionally only the active ones; each field carries the table type.
        /// </summary>
        private List<LearningField> QueryLearningFields(FieldtableType tableType, bool activeOnly, params object[] columnValuePairs)
        {
            var where = new List<string>();
            // Even indices hold column names and odd ones their values; each name is paired with
            // placeholder @p plus its own index, so ("FileId", 7) gives "FileId=@p0".
            for (var i = 0; i < columnValuePairs.Length; i += 2)
                where.Add(columnValuePairs[i] + "=@p" + i);
            // The active filter is appended after the column conditions and needs no parameter.
            if (activeOnly)
                where.Add("Active=1");
            // Every caller passes at least one pair, so the WHERE clause is never empty; with
            // activeOnly and a fingerprint id the text is "SELECT * FROM <table> WHERE
            // FingerprintId=@p0 AND Active=1;", with the table name taken from GetTableName.
            string sql = "SELECT * FROM " + GetTableName(tableType) + " WHERE " + string.Join(" AND ", where) + ";";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (var cmd = Statics.GetCommand(sql, DBConnection))
                {
                    for (var i = 0; i < columnValuePairs.Length; i += 2)
                        cmd.Parameters.Add(Database.GetDbParameter("p" + i, columnValuePairs[i + 1], DBConnection.Connection));
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        var fields = GetLearningFieldsFromReader(reader);
                        // The table type is not a column, so it is set on each mapped field after
                        // reading to record which table the row came from.
                        fields.ForEach(f => f.TableType = tableType);
                        return fields;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Maps every row of a field table as GetLearningFieldsByFile does; missing values take the
        /// same defaults.
        /// </summary>
        private List<LearningField> GetLearningFieldsFromReader(IDataReader dataReader)
        {
            var fields = new List<LearningField>();
            while (dataReader.Read())
            {
                // Id is read without a Has check, so it must be present and non-NULL. Other
                // columns fall back when absent or NULL: -1 for most ids and counts, 0 for
                // NormalizationContainerId, null for texts, Rectangle.Empty for regions,
                // Alignment.None, KeywordStatus.Unknown, and false for Active. Most texts are
                // trimmed at the end, but the two markers are kept as read. Both enums are parsed
                // from their stored text with Enum.Parse, which throws on a value the enum does
                // not define.
                fields.Add(new LearningField(Convert.ToInt32(dataReader["Id"]))
                {
                    FileId = Has(dataReader, "FileId") ? Convert.ToInt32(dataReader["FileId"]) : -1,
                    ValueRegex = Has(dataReader, "Regex") ? dataReader["Regex"].ToString().TrimEnd() : null,
                    KeywordRegion = Has(dataReader, "Region") ? dataReader["Region"].ToString().TrimEnd().ToRectangle() : Rectangle.Empty,
                    ValueRegion = Has(dataReader, "Fieldregion") ? dataReader["Fieldregion"].ToString().TrimEnd().ToRectangle() : Rectangle.Empty,
                    Keyword = Has(dataReader, "Keywordvalue") ? dataReader["Keywordvalue"].ToString().TrimEnd() : null,
                    KeywordValueAlignment = Has(dataReader, "Alignment") ? (Alignment)Enum.Parse(typeof(Alignment), dataReader["Alignment"].ToString().TrimEnd()) : Alignment.None,
                    StartpositionToReadText = Has(dataReader, "Startposition") ? Convert.ToInt32(dataReader["Startposition"]) : -1,
                    TextLengthToRead = Has(dataReader, "TextLengthToRead") ? Convert.ToInt32(dataReader["TextLengthToRead"]) : -1,
                    MarkerToStartReading = Has(dataReader, "MarkerToStartReading") ? dataReader["MarkerToStartReading"].ToString() : null,
                    MarkerToStopReading = Has(dataReader, "MarkerToStopReading") ? dataReader["MarkerToStopReading"].ToString() : null,
                    NormalizationContainerId = Has(dataReader, "NormalizationContainerId") ? Convert.ToInt32(dataReader["NormalizationContainerId"]) : 0,
                    PageNo = Has(dataReader, "Page") ? Convert.ToInt32(dataReader["Page"]) : -1,
                    Active = Has(dataReader, "Active") && Convert.ToBoolean(dataReader["Active"]),
                    ReleaseId = Has(dataReader, "ReleaseId") ? Convert.ToInt32(dataReader["ReleaseId"]) : -1,
                    FingerprintId = Has(dataReader, "FingerprintId") ? Convert.ToInt32(dataReader["FingerprintId"]) : -1,
                    FieldId = Has(dataReader, "FieldId") ? Convert.ToInt32(dataReader["FieldId"]) : -1,
                    DoctypeId = Has(dataReader, "DoctypeId") ? Convert.ToInt32(dataReader["DoctypeId"]) : -1,
                    KeywordStatus = Has(dataReader, "KeywordStatus") ? (KeywordStatus)Enum.Parse(typeof(KeywordStatus), dataReader["KeywordStatus"].ToString()) : KeywordStatus.Unknown,
                    DoctypeFingerprintId = Has(dataReader, "DoctypeFingerprintId") ? Convert.ToInt32(dataReader["DoctypeFingerprintId"]) : -1
                });
            }
            return fields;
        }

        /// <summary>True when the row has the column and its value is not NULL.</summary>
        private static bool Has(IDataReader reader, string column)
        {
            // Scans the reader's columns by name on every call, ignoring case; a column that
            // exists but holds NULL counts the same as one that is missing.
            for (var i = 0; i < reader.FieldCount; i++)
            {
                if (string.Equals(reader.GetName(i), column, StringComparison.OrdinalIgnoreCase))
                    return !reader.IsDBNull(i);
            }
            return false;
        }
    }
}

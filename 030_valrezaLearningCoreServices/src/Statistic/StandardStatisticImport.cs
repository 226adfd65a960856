/*
 * Reads completion values for a list of archive ids from the completion table named in a profile's
 * header configuration and returns them keyed by archive id, then by field name. GetData splits
 * the distinct ids into batches of at most 1000, builds one parameterised OR query per batch and
 * reads each returned row into the result. Each mapped column value goes through CorrectCompVal,
 * which looks up the target field through the injected field service and trims date or amount text
 * by the field's type. An optional supplier column is stored under the fixed key "SupplierRefId".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Profiles;

namespace valreza.Learning.Core.Services.Statistic
{
    /// <summary>
    /// Registered through the Programmability attribute under this display name; GetData is its
    /// IGetCompletionData entry point.
    /// </summary>
    [Programmability("VALREZA Standard Import", 999999)]
    //----------------------------------------------------------------
    public class StandardStatisticImport : IGetCompletionData
    //----------------------------------------------------------------
    {
        /// <summary>
        /// Resolves fields by id or by name so that values can be adjusted to the field's type.
        /// </summary>
        private readonly IFieldService _fieldService;
        private static readonly ILog _log = LogManager.GetLogger(typeof(StandardStatisticImport));
        //---------------------------------------------------------
        public StandardStatisticImport(IFieldService fieldService)
        //---------------------------------------------------------
        {
            // The field service is needed for every row read, so a missing one is rejected at
            // construction.
            if (fieldService == null) throw new ArgumentNullException("fieldService");
            _fieldService = fieldService;
        }

        //---------------------------------------------------------
        public Dictionary<string, Dictionary<string, string>> GetData(List<string> archiveIds, Profile profile)
        //---------------------------------------------------------
        {
            if (archiveIds == null) throw new ArgumentNullException("fileNames");
            if (profile == null) throw new ArgumentNullException("profile");

            // Both the header configuration and its completion table name are required, because
            // the query selects from that table.
            if (profile.QsConfig.HeaderConfig == null) throw new ArgumentNullException("HeaderConfig");
            HeaderConfig headerDataConfiguration = profile.QsConfig.HeaderConfig;
            if (string.IsNullOrEmpty(headerDataConfiguration.CompletionTable)) throw new ArgumentNullException("headerDataConfiguration.CompletionTable");

            Dictionary<string, Dictionary<string, string>> hitRateDictionary = new Dictionary<string, Dictionary<string, string>>();
            // For the "HealthExpert" profile only ids that parse as int are kept; others are
            // dropped before querying.
            if (profile.Name == "HealthExpert")  
            {
                // The parsed number is not used; only the TryParse result decides whether an id
                // stays.
                int parserDummy; // Workaround: Filter auf IS-Nummern (Numerisch)
                archiveIds = archiveIds.Where(c => int.TryParse(c, out parserDummy)).ToList();
            }

            if (archiveIds.Count > 0)
            {
                // Duplicates are removed before batching, so each id gets one parameter and later
                // counts refer to the distinct list.
                archiveIds = archiveIds.Distinct().ToList();
                // Batch count is rounded up: 2500 ids give 2 full batches plus a rest of 500, so 3
                // iterations.
                int iterations = archiveIds.Count / 1000;
                int rest = archiveIds.Count % 1000;
                if (rest > 0) iterations++;
                for (int i = 1; i <= iterations; i++)
                {
                    List<DbParameter> dbParameters = new List<DbParameter>();
                    var sqlPart2 = new StringBuilder();

                    sqlPart2.AppendFormat("SELECT * FROM {0}", headerDataConfiguration.CompletionTable);
                    sqlPart2.AppendLine();

                    // Indexes are 1-based across the whole list, so parameter names stay unique:
                    // with 2500 ids batch 2 starts at 1001 and batch 3 at 2001.
                    int startIndex = 1;
                    if (iterations > 1)
                        if (i > 1) startIndex = (i - 1) * 1000 + 1;

                    // The last batch ends at the rest: for 2500 ids batch 3 ends at 2*1000+500 =
                    // 2500; with exactly 2000 ids the rest is 0 and batch 2 ends at 2000.
                    int lastIndex = i < iterations ? 1000 * i : (rest > 0 ? (i - 1) * 1000 + rest : 1000 * i);

                    sqlPart2.AppendLine(" WHERE (");
                    for (int j = startIndex; j <= lastIndex; j++)
                    {
                        // The first condition has no OR, giving "Id=@archid1 OR Id=@archid2 ..."
                        // inside the parentheses.
                        if (j == startIndex) sqlPart2.AppendFormat("{0}=@archid{1} ", headerDataConfiguration.IdColumnName, j);
                        else sqlPart2.AppendFormat("OR {0}=@archid{1} ", headerDataConfiguration.IdColumnName, j);

                        // Parameter archidN takes archiveIds[N-1] because j counts from 1.
                        DbParameter dbParameter = Database.GetDbParameter("archid" + j, archiveIds[j - 1], headerDataConfiguration.Connection.Connection);
                        dbParameters.Add(dbParameter);
                    }
                    sqlPart2.AppendLine(")");
                    // With a check-out column configured, only rows where that column equals 1 are
                    // returned, in addition to the id match.
                    if (!String.IsNullOrEmpty(headerDataConfiguration.CheckOutColumn)) sqlPart2.Append(" AND " + headerDataConfiguration.CheckOutColumn + "=1");
                    sqlPart2.Append(";");

                    string sql = sqlPart2.ToString();
                    // The finished text and the connection are passed to AdjustSqlCommandForOracle
                    // before the command is created.
                    sql = Database.AdjustSqlCommandForOracle(sql, headerDataConfiguration.Connection.Connection);

                    using (IDbCommand command = Statics.GetCommand(sql, headerDataConfiguration.Connection))
                    {
                        foreach (DbParameter dbParameter in dbParameters)
                        {
                            command.Parameters.Add(dbParameter);
                        }

                        using (IDataReader reader = command.ExecuteReaderWithRetry())
                        {
                            while (reader.Read())
                            {
                                // get file name
                                var tempFilenameValue = reader[headerDataConfiguration.IdColumnName];
                                // Rows whose id column is null or DBNull are skipped entirely.
                                string archiveId = tempFilenameValue != null && tempFilenameValue != DBNull.Value ? tempFilenameValue.ToString() : null;
                                if (archiveId != null)
                                {
                                    // add file name to hitrate dictionary
                                    if (!hitRateDictionary.ContainsKey(archiveId)) hitRateDictionary.Add(archiveId, new Dictionary<string, string>());

                                    // add hit rate data of an document to dictionary
                                    foreach (ColumnFieldRelation columnFieldRelation in headerDataConfiguration.ColumnFieldRelations)
                                    {
                                        // Square brackets are stripped from the configured column
                                        // name before it is used as reader key, so "[Amount]"
                                        // reads column "Amount"; null or DBNull become an empty
                                        // string.
                                        tempFilenameValue = reader[columnFieldRelation.ColumnName.Trim(new[] { '[', ']' })];
                                        string completionValue = CorrectCompVal((tempFilenameValue != null && tempFilenameValue != DBNull.Value ? tempFilenameValue.ToString() : ""), columnFieldRelation);
                                        // Throws if two relations target the same field name; a
                                        // second row with the same archive id also throws here,
                                        // since its fields were already added.
                                        if (hitRateDictionary[archiveId].ContainsKey(columnFieldRelation.Fieldname)) throw new InvalidOperationException("QS Konfiguration falsch: Datenbankspalte verweist auf mehrere Felder");
                                        hitRateDictionary[archiveId].Add(columnFieldRelation.Fieldname, completionValue);
                                    }
                                    if (headerDataConfiguration.SupplierColumn != null)
                                    {
                                        tempFilenameValue = reader[headerDataConfiguration.SupplierColumn];
                                        string supplier = tempFilenameValue != null && tempFilenameValue != DBNull.Value ? tempFilenameValue.ToString() : "";
                                        // Empty string when the supplier column is null or DBNull.
                                        hitRateDictionary[archiveId].Add("SupplierRefId", supplier);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (_log.IsDebugEnabled)
            {
                _log.DebugFormat("Read {0} Files with {1} Values", hitRateDictionary.Count, hitRateDictionary.Sum(keyValuePair => keyValuePair.Value.Count));
            }
            if (_log.IsWarnEnabled)
            {
                // Compares the distinct, filtered id count with the ids found; ids without a row,
                // or filtered by the check-out column, show up as this mismatch.
                if (archiveIds.Count != hitRateDictionary.Count)
                {
                    _log.WarnFormat("Filenames and CompletedValues to read are not equal: Files:{0} != Compl:{1}", archiveIds.Count, hitRateDictionary.Count);
                }
            }
            return hitRateDictionary;
        }
        //---------------------------------------------------------
        private string CorrectCompVal(string completionValue, ColumnFieldRelation columnFieldRelation)
        //---------------------------------------------------------
        {
            if (completionValue != null)
            {
                Field field = null;
                // Lookup by id only when the relation has a positive id; otherwise, or if that
                // finds nothing, the field name is tried.
                if (columnFieldRelation.FieldId > 0)
                {
                    field = _fieldService.GetField(columnFieldRelation.FieldId);
                }
                if (field == null)
                {
                    field = _fieldService.GetField(columnFieldRelation.Fieldname);
                }
                // Without a matching field the value is returned unchanged.
                if (field != null)
                {
                    completionValue = CorrectCompVal(completionValue, field);
                }
            }
            return completionValue;
        }

        //---------------------------------------------------------
        private static string CorrectCompVal(string completionValue, Field field)
        //---------------------------------------------------------
        {
            if (field == null) throw new ArgumentNullException("field");
            // For date fields the literal placeholder date is removed and a midnight time suffix
            // is stripped, so a value holding only the placeholder date at midnight ends up empty.
            if (field.IsDateType())
            {
                completionValue = completionValue.Replace("01.01.1900", "");
                completionValue = completionValue.Replace(" 00:00:00", "");
            }
            else if (field.IsAmountType())
            {
                // For amount fields with a comma, two digits and "00", the last two characters of
                // the whole string are cut: "12,3400" becomes "12,34".
                if (Regex.IsMatch(completionValue, @"\,\d{2}00"))
                {
                    completionValue = completionValue.Substring(0, completionValue.Length - 2);
                }
            }
            return completionValue;
        }
    }
}

/*
 * Matches recognised invoice address data against supplier records and writes the best fuzzy match
 * back into a recognition result set. The candidate records come either from client-supplied
 * addresses or from rows returned by configured database queries. RunFuzzyCheck fills the
 * threshold fields from the recognised values and then, for each candidate, loads its data values.
 * It rejects known bad suppliers through ValidateBadValues, scores every threshold set in
 * ValidateTreshold, and keeps the best match for the requested address type. UpdateResultSet and
 * UpdateOtherArguments must run afterwards, because they read the ValidationType, MatchedResult
 * and _scriptConfig that RunFuzzyCheck leaves behind.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Data;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Recognition.ImproveAndNormalize;
using valreza.CaptureThis.Common.Fuzzy;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.ImproveAndNormalize.FuzzyImprovement;

namespace valreza.Learning.Core.Services.Fuzzy
{
    /// <summary>
    /// Holds per-run state in instance fields (_scriptConfig, _bankData, _checkedRows), so one
    /// instance should serve one check sequence at a time.
    /// </summary>
    public class FuzzyImprovementService:IFuzzyImprovementService
    {
        /// <summary>
        /// Shared logger for all instances.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(FuzzyImprovementService));

        /// <summary>
        /// Set by RunFuzzyCheck and RunPreQuery from their scriptConfig argument.
        /// UpdateOtherArguments reads its Args without receiving it again, so one of those two
        /// methods must have run first.
        /// </summary>
        private IFuzzyConfiguration _scriptConfig;
        /// <summary>
        /// Holds the paired bank code and account number fields. It is assigned only by
        /// InitializeBankData, which yields null unless both field types are present. When
        /// non-null, every candidate's bank code and account number are loaded into it.
        /// </summary>
        private FuzzyBankData _bankData = null;

        /// <summary>
        /// Counts the reader rows consumed in RunFuzzyCheck's query loop, including rows skipped as
        /// duplicate company names. Client addresses are not counted.
        /// </summary>
        private int _checkedRows;
        public int CheckedRows
        {
            get { return _checkedRows; }
            set { _checkedRows = value; }
        }

        /// <summary>
        /// argIndex selects which entry of _scriptConfig.Args is passed to the queries, so it must
        /// lie within Args whenever Args is non-empty. addressType decides which collected matches
        /// may become config.MatchedResult.
        /// </summary>
        public void RunFuzzyCheck(FuzzyImprovementConfiguration config, IDbConnection connection,
            FuzzyImprovementSet fuzzyImprovementSet, RecognitionResultSetBase resultSet, int page, int argIndex,
            IFuzzyConfiguration scriptConfig, 
            Dictionary<string, List<Address>> clientAddresses, AddressType addressType)
        {
            _log.InfoFormat("RunFuzzyCheck for {0}", addressType);
            // Timing covers the whole method, including the client-address pass and every query.
            _checkedRows = 0;
            var sp = new Stopwatch();
            sp.Start();

            _scriptConfig = scriptConfig;
            // The InvoiceAdress field carries the company name of each candidate. It is also used
            // to skip repeated companies in the query loop.
            var nameField = config.Fields.FirstOrDefault(c => c.Type == FuzzyImprovementType.InvoiceAdress);
            var checkedCompanies = new List<string>();
            // The ignore and null-connection exits happen before config is reset below, so config
            // keeps whatever ValidationType and MatchedResult it already had.
            if (config.IgnoreFuzzy)
            {
                _log.InfoFormat("RunFuzzyCheck for {0} is ignored!", addressType);
                return;
            }
            if (connection == null)
            {
                _log.WarnFormat("connection is null");
                return;
            }

            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }
            // Starts pessimistic: Bad stays only if no threshold set is evaluated. After the
            // loops, config.ValidationType holds the value from the last ValidateTreshold call,
            // unless a match is picked and it is set to Unsure.
            config.ValidationType = ValidationType.Bad;
            CheckedRows = 0;

            config.MatchedResult = null;
            config.Alternatives = null;
            // Without queries or thresholds nothing is checked, and config stays Bad with no
            // MatchedResult.
            if (fuzzyImprovementSet != null && fuzzyImprovementSet.Queries != null && fuzzyImprovementSet.Tresholds != null)
            {
                var validSets = fuzzyImprovementSet.Tresholds.Where(c => c.SetToValid);
                var badSets = fuzzyImprovementSet.Tresholds.Where(c => !c.SetToValid);
                // Distinct fields linked from any threshold set that take part in scoring. Ignored
                // fields, account numbers and bank codes are left out because bank data is handled
                // as a pair through _bankData.
                var fields = fuzzyImprovementSet.Tresholds.SelectMany(v => v.Fields, (v, x) => new { v, x })
                                               .Where(a => !a.x.LinkedField.IgnoreForFuzzy 
                                                       && a.x.LinkedField.Type != FuzzyImprovementType.Accountno
                                                       && a.x.LinkedField.Type != FuzzyImprovementType.BankCode)
                                                       .Select(a => a.x.LinkedField).Distinct().ToArray();
                // Configuration fields not used for scoring. ValidateTreshold loads them only for
                // Valid or Unsure candidates, so they end up in the match result without affecting
                // the score.
                var restOfFields = config.Fields.Where(v => !fields.Contains(v) && v.Type != FuzzyImprovementType.Accountno && v.Type != FuzzyImprovementType.BankCode).ToArray();
                // Non-ignored account number and bank code fields linked from the thresholds.
                var accAndBank = fuzzyImprovementSet.Tresholds.SelectMany(v => v.Fields, (v, x) => new { v, x })
                                                             .Where(a => !a.x.LinkedField.IgnoreForFuzzy 
                                                             && (a.x.LinkedField.Type == FuzzyImprovementType.Accountno || a.x.LinkedField.Type == FuzzyImprovementType.BankCode))
                                                             .Select(a => a.x.LinkedField).Distinct().ToArray();
                var matchResultSets = new List<FuzzyMatchResultSet>();

                // Needs at least two distinct fields. For example, one BankCode plus one Accountno
                // gives a pair, while two Accountno fields without a BankCode make
                // InitializeBankData return null.
                if (accAndBank.Length > 1)
                {
                    _bankData = InitializeBankData(accAndBank);
                }

                // Loads the recognised document values for this page into each scoring field.
                // Candidates are later compared against these values.
                foreach (FuzzyImprovementField field in fields)
                {
                    field.FillField(resultSet, page);
                }

                // The city read from the document is passed to every LoadDataValueAndSetValidState
                // call as context for the comparison.
                var city = GetCity(fields);

                if (_bankData != null)
                {
                    _bankData.FillFields(resultSet, page);
                }

                if (clientAddresses != null)
                {
                    // Each dictionary key is loaded as the company name for all the addresses
                    // listed under it.
                    foreach (var clientAdress in clientAddresses)
                    {
                        _log.InfoFormat("Check for {0}", clientAdress.Key);
                        foreach (var address in clientAdress.Value)
                        {
                            _log.InfoFormat("Check for Address: '{0}'", address.Name);
                            if (nameField != null)
                            {
                                nameField.LoadDataValue(clientAdress.Key);
                            }
                            
                            // Maps every scoring field to the matching address property. Types
                            // with no address counterpart compare against an empty string.
                            foreach (FuzzyImprovementField field in fields)
                            {
                                var addressValue = "";
                                switch (field.Type)
                                {
                                    case FuzzyImprovementType.Custom:
                                        addressValue = "";
                                        break;
                                    case FuzzyImprovementType.Email:
                                        addressValue = address.EMail;
                                        break;
                                    case FuzzyImprovementType.Phone:
                                        addressValue = address.PhoneNo;
                                        break;
                                    case FuzzyImprovementType.BankCode:
                                        addressValue = address.BankCode;
                                        break;
                                    case FuzzyImprovementType.Accountno:
                                        addressValue = address.Accountno;
                                        break;
                                    case FuzzyImprovementType.Street:
                                        addressValue = address.Street;
                                        break;
                                    case FuzzyImprovementType.CompanyNumber:
                                        // Leaves addressValue as the empty string it was
                                        // initialised with.
                                        break;
                                    case FuzzyImprovementType.SupId:
                                        addressValue = address.Name;
                                        break;
                                    case FuzzyImprovementType.City:
                                        addressValue = address.City;
                                        break;
                                    case FuzzyImprovementType.Zip:
                                        addressValue = address.Zip;
                                        break;
                                    case FuzzyImprovementType.FaxNo:
                                        addressValue = address.FaxNo;
                                        break;
                                    case FuzzyImprovementType.OrderNo:
                                        addressValue = "";
                                        break;
                                    case FuzzyImprovementType.VatId:
                                        addressValue = address.VatId;
                                        break;
                                    case FuzzyImprovementType.TaxNo:
                                        addressValue = address.TaxNo;
                                        break;
                                    case FuzzyImprovementType.InvoiceAdress:
                                        addressValue = "";
                                        break;
                                    default:
                                        // An unlisted field type aborts the whole fuzzy check with
                                        // an exception.
                                        throw new ArgumentOutOfRangeException();
                                }

                                field.LoadDataValueAndSetValidState(addressValue, city);
                            }

                            // Rejects candidates whose name, text or company data is on the set's
                            // bad lists before any threshold is scored. It must follow the loading
                            // above because it reads each field's current DataValue.
                            if (ValidateBadValues(fuzzyImprovementSet, config.Fields))
                            {
                                if (_bankData != null)
                                {
                                    _bankData.LoadDataValueAndSetValidState(address.BankCode, address.Accountno);
                                }

                                foreach (FuzzyTresholdSet thresHoldSet in fuzzyImprovementSet.Tresholds)
                                {
                                    // Client-address candidates are scored with a count of 1 and
                                    // tagged as Sender. At the end only matches whose type equals
                                    // addressType are picked, so these hits can become the chosen
                                    // match only when the caller asks for Sender.
                                    bool hit = ValidateTreshold(config, thresHoldSet, null, null, 1, restOfFields,
                                        matchResultSets, fuzzyImprovementSet, AddressType.Sender);
                                    if (hit)
                                    {
                                        _log.InfoFormat("'{0}' trifft zu!", thresHoldSet);
                                    }
                                    else
                                    {
                                        _log.DebugFormat("'{0}' trifft nicht zu!", thresHoldSet);
                                    }
                                }
                            }
                        }
                    }
                }
                
                // Second candidate source: rows returned by each configured query, run once per
                // possible combination of multi-valued bank fields.
                foreach (FuzzyImprovementQuery query in fuzzyImprovementSet.Queries)
                {
                    // A non-positive count skips the query. GetPossibleCount also stores the same
                    // value in query.PossibleCount, which bounds the loop below.
                    int possibleCount = GetPossibleCount(query, resultSet, page);
                    if (possibleCount <= 0)
                    {
                        continue;
                    }

                    for (var j = 1; j <= query.PossibleCount; j++)
                    {
                        var arg = "";
                        // Without script arguments the queries get an empty argument.
                        if (_scriptConfig.Args != null && _scriptConfig.Args.Length > 0)
                        {
                            arg = _scriptConfig.Args[argIndex];
                        }
                        // Runs the count query first. Queries that return no rows, fail validation
                        // or are inactive are skipped before the reader query is built.
                        int rowCount = RunCountQuery(query, fuzzyImprovementSet.Connection, resultSet, page, arg, j);

                        if (rowCount <= 0)
                        {
                            continue;
                        }
                        // The reader is disposed when the using block ends, which releases it
                        // before the next combination runs.
                        using (IDataReader reader = RunQuery(query, fuzzyImprovementSet.Connection, resultSet, page, arg, j))
                        {
                            if (reader != null)
                            {
                                while (reader.Read())
                                {
                                    _checkedRows++;
                                    if (nameField != null)
                                    {
                                        nameField.LoadDataValue(reader);
                                        // When the query returned several rows, a company already
                                        // seen is skipped. For example, three rows with names A,
                                        // B, A check only A and B. A single-row result is always
                                        // checked.
                                        if (checkedCompanies.Contains(nameField.DataValue) && rowCount > 1)
                                        {
                                            continue;
                                        }
                                        checkedCompanies.Add(nameField.DataValue);
                                    }
                                    foreach (FuzzyImprovementField field in fields)
                                    {
                                        // Unlike the client path, the values come straight from
                                        // the current reader row.
                                        field.LoadDataValueAndSetValidState(reader, city);
                                    }
                                    if (ValidateBadValues(fuzzyImprovementSet, config.Fields))
                                    {
                                        if (_bankData != null)
                                        {
                                            _bankData.LoadDataValueAndSetValidState(reader);
                                        }

                                        foreach (FuzzyTresholdSet thresHoldSet in fuzzyImprovementSet.Tresholds)
                                        {
                                            // rowCount is passed so Validate can take the number
                                            // of returned rows into account when scoring.
                                            bool hit = ValidateTreshold(config, thresHoldSet, reader, null, rowCount, restOfFields, matchResultSets, fuzzyImprovementSet, addressType);
                                            if (hit)
                                            {
                                                if (DebugTools.IsDeveloperPC())_log.InfoFormat("Treffer für '{0}' durch Fuzzy Logik!", thresHoldSet);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (matchResultSets.Any())
                {
                    // Keeps only matches for the requested address type. It then prefers the
                    // highest Treshold, then the lower ValidationType value, then the lower
                    // SecurityStage, and takes the first.
                    var results = matchResultSets.Where(c => c.AddressType == addressType).OrderByDescending(c => c.Treshold).ThenBy(c => c.ValidationType).ThenBy(c => c.TresholdSet.SecurityStage);
                    var matchResultSet = results.FirstOrDefault();
                    if (matchResultSet != null)
                    {
                        // A picked match is always reported as Unsure, even when its own
                        // ValidationType is Valid. CheckField receives the match's own type
                        // through UpdateResultSet.
                        config.ValidationType = ValidationType.Unsure;
                        config.MatchedResult = matchResultSet;
                        _log.InfoFormat("Treffer '{0}' durch Fuzzy Logik!", matchResultSet);

                        if (scriptConfig.MatchedSuppliers == null)
                        {
                            scriptConfig.MatchedSuppliers = new List<FuzzyMatchResultSet>();
                        }

                        // Every collected match is appended, including Unsure ones and those for
                        // other address types, not only the picked one. Repeated runs keep adding
                        // to the same list.
                        scriptConfig.MatchedSuppliers.AddRange(matchResultSets);
                    }
                    else
                    {
                        _log.InfoFormat("Kein Treffer für '{0}' durch Fuzzy Logik!", addressType);
                    }
                }
                else
                {
                    _log.InfoFormat("Kein Treffer durch Fuzzy Logik vorhanden!");
                }
            }

            sp.Stop();
            _log.InfoFormat("Zeit für fuzzy on Page {0}: {1} ms", page, sp.ElapsedMilliseconds);
        }

        /// <summary>
        /// Returns the longest non-blank recognised value of the first City field that has one. For
        /// example, values "", "Ulm" and "Neustadt" give "Neustadt". Returns null when no City
        /// field has a non-blank value.
        /// </summary>
        private static string GetCity(FuzzyImprovementField[] fields)
        {
            string city = null;
            foreach (FuzzyImprovementField field in fields)
            {
                if (field.Type == FuzzyImprovementType.City && field.Values.Count > 0)
                {
                    city = field.Values.OrderByDescending(x => x.Length).FirstOrDefault(x => !string.IsNullOrWhiteSpace(x));
                    if (!string.IsNullOrWhiteSpace(city))
                    {
                        break;
                    }
                }
            }
            return city;
        }

        /// <summary>
        /// Copies the match chosen by RunFuzzyCheck into resultSet. It does nothing when config is
        /// Bad or has no MatchedResult.
        /// </summary>
        public void UpdateResultSet(FuzzyImprovementConfiguration config, RecognitionResultSetBase resultSet, int page, FuzzyImprovementSet fuzzyImprovementSet, IDbConnection connection, IFuzzyConfiguration configuration)
        {
            //daten in resultSet übernehmen
            if (config.ValidationType != ValidationType.Bad)
            {
                if (resultSet != null && config.MatchedResult != null)
                {
                    for (var index = 0; index < config.MatchedResult.Results.Count; index++)
                    {
                        try
                        {
                            var matchResult = config.MatchedResult.Results[index];
                            // When the set does not allow updating data, only the SupplierRefId
                            // result is written.
                            if (fuzzyImprovementSet.UpdateData || matchResult.Name == "SupplierRefId")
                            {
                                CheckField(config, resultSet, matchResult, page, config.MatchedResult.ValidationType);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure on one field is logged and the loop moves on, so the
                            // remaining fields are still written.
                            _log.Error(ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Preloads candidate street, company, phone and fax combinations from preload queries into
        /// config.DBCombinations and config.QuickDbCombinations. It returns the raw values grouped
        /// by internal field name, or null when there is no connection.
        /// </summary>
        public Dictionary<string, string[]> RunPreQuery(FuzzyImprovementConfiguration config, IDbConnection connection, RecognitionResultSetBase resultSet, int page, int argIndex, bool reloadStreetCompanies, IFuzzyConfiguration scriptConfig)
        {
            _scriptConfig = scriptConfig;
            if (connection == null)
            {
                return null;
            }

            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }
            // The lists are rebuilt only on the first call or when a reload is requested.
            // Otherwise new rows are appended to the existing combinations.
            if (config.DBCombinations == null || reloadStreetCompanies)
            {
                config.DBCombinations = new List<StreetCompanyCombination>();
                config.QuickDbCombinations = new List<StreetCompanyCombination>();
            }

            string city = "";
            var dbFields = new List<FuzzyImprovementField>();
            foreach (FuzzyImprovementField field in config.Fields)
            {
                // Only these four field types are read from the database rows. City is read from
                // the recognised document and used to normalise company names.
                if (field.Type == FuzzyImprovementType.Street
                    || field.Type == FuzzyImprovementType.SupId
                    || field.Type == FuzzyImprovementType.Phone
                    || field.Type == FuzzyImprovementType.FaxNo)
                {
                    dbFields.Add(field);
                }
                else if (field.Type == FuzzyImprovementType.City)
                {
                    RecognitionResult cityResult = resultSet.GetResult(field.LoadValueFrom, page);
                    if (cityResult != null)
                    {
                        // When several City fields exist, the last one with a result wins.
                        city = cityResult.Text.TrimSpecialChars();
                    }
                }
            }


            Dictionary<string, List<string>> _dbDataAsStringArray = new Dictionary<string, List<string>>();
            if (config.Queries != null && config.Fields != null)
            {
                foreach (FuzzyImprovementField field in dbFields)
                {
                    // Keys come from GetInternalFieldname. Two fields mapping to the same key,
                    // such as two Street fields both giving "Street", would make this Add throw.
                    _dbDataAsStringArray.Add(GetInternalFieldname(field), new List<string>());
                }
                int totalCount = 0;
                foreach (FuzzyImprovementQuery query in config.Queries)
                {
                    // Skips queries that RunCountQuery has already run. Each run sets StartedQuery
                    // on the shared query object.
                    if (query.StartedQuery)
                    {
                        continue;
                    }

                    // Caps the preload at 200 combinations across all queries. The break inside
                    // the reader loop only leaves that loop, so this check stops further queries.
                    if (totalCount >= 200)
                    {
                        break;
                    }

                    if (!query.IsPreLoadQuery)
                    {
                        continue;
                    }

                    // The return value is ignored. The call matters only because it sets
                    // query.PossibleCount for the loop below.
                    GetPossibleCount(query, resultSet, page);

                    for (var j = 1; j <= query.PossibleCount; j++)
                    {
                        int rowCount = 0;
                        if (_scriptConfig.Args != null && _scriptConfig.Args.Any())
                        {
                            rowCount = RunCountQuery(query, connection, resultSet, page, _scriptConfig.Args[argIndex],
                                j);
                        }
                        else
                        {
                            rowCount = RunCountQuery(query, connection, resultSet, page, "", j);
                        }

                        // Only queries returning between 1 and 499 rows are read, which keeps very
                        // broad queries out of the preload.
                        if (rowCount < 500 && rowCount > 0)
                        {
                            var arg = "";
                            if (_scriptConfig.Args != null && _scriptConfig.Args.Any())
                            {
                                arg = _scriptConfig.Args[argIndex];
                            }
                            using (IDataReader reader = RunQuery(query, connection, resultSet, page, arg, j))
                            {
                                if (reader != null)
                                {
                                    while (reader.Read())
                                    {
                                        // Each row gives one combination, normalised so it can be
                                        // compared with recognised text. Street has special
                                        // characters removed, the company is normalised with the
                                        // city, and phone and fax are normalised.
                                        var _combination = new StreetCompanyCombination();
                                        foreach (var field in dbFields)
                                        {
                                            field.LoadDataValue(reader);

                                            
                                            _dbDataAsStringArray[GetInternalFieldname(field)].Add(field.DataValue);
                                            if (field.Type == FuzzyImprovementType.Street)
                                            {
                                                _combination.Street = field.DataValue.RemoveSpecialChars();
                                            }
                                            else if (field.Type == FuzzyImprovementType.SupId)
                                            {
                                                _combination.OriginalCompany = field.DataValue;
                                                _combination.Company = field.DataValue.NormalizeCompany(city);
                                            }
                                            else if (field.Type == FuzzyImprovementType.Phone)
                                            {
                                                _combination.Phone = field.DataValue.NormalizePhoneFax();
                                            }
                                            else if (field.Type == FuzzyImprovementType.FaxNo)
                                            {
                                                _combination.Fax = field.DataValue.NormalizePhoneFax();
                                            }
                                        }

                                        // Small result sets of up to 20 rows also feed the quick
                                        // list, which holds a subset of DBCombinations.
                                        if (rowCount <= 20)
                                        {
                                            config.QuickDbCombinations.Add(_combination);
                                        }
                                        config.DBCombinations.Add(_combination);

                                        totalCount++;
                                        if (totalCount >= 200)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Drops duplicates using the combination type's own equality, and drops companies of
            // two characters or fewer. For example, "AB" is removed and "ABC" is kept.
            config.DBCombinations = config.DBCombinations.Distinct().Where(c => c.Company.Length > 2).ToList();
            config.QuickDbCombinations = config.QuickDbCombinations.Distinct().Where(c => c.Company.Length > 2).ToList();

            var result = new Dictionary<string, string[]>();
            foreach (var t in _dbDataAsStringArray)
            {
                result.Add(t.Key, t.Value.ToArray());
            }
            return result;
        }

        /// <summary>
        /// Scores one threshold set against the currently loaded fields. Valid stores the match as
        /// config.MatchedResult and returns true, Unsure only collects the match and returns false,
        /// and anything else adds nothing. Either way it overwrites config.ValidationType.
        /// </summary>
        private bool ValidateTreshold(FuzzyImprovementConfiguration config, FuzzyTresholdSet tresHoldSet, IDataReader reader, DataRow row, int count, FuzzyImprovementField[] restOfFields, List<FuzzyMatchResultSet> matchResultSets, FuzzyImprovementSet fuzzyImprovementSet, AddressType addressType)
        {
            // count is the number of rows the candidate came from, which is 1 for client
            // addresses.
            tresHoldSet.Validate(count);
            config.ValidationType = tresHoldSet.ValidationType;
            if (tresHoldSet.ValidationType == ValidationType.Valid)
            {
                if (reader != null)
                {
                    // The non-scoring fields are filled from the same source as the candidate so
                    // the match result carries complete data.
                    foreach (FuzzyImprovementField field in restOfFields)
                    {
                        field.LoadDataValue(reader);
                    }
                }
                else if (row != null)
                {
                    foreach (FuzzyImprovementField field in restOfFields)
                    {
                        field.LoadDataValue(row);
                    }
                }
                // The match is built from all config.Fields, so it holds the values currently
                // loaded for this candidate.
                config.MatchedResult = FuzzyExtensions.ToFuzzyMatchResultSet(config.Fields, ValidationType.Valid, tresHoldSet, fuzzyImprovementSet, addressType);
                matchResultSets.Add(config.MatchedResult);
                return true;
            }
            else
            {
                if (tresHoldSet.ValidationType == ValidationType.Unsure)
                {
                    if (reader != null)
                    {
                        foreach (FuzzyImprovementField field in restOfFields)
                        {
                            field.LoadDataValue(reader);
                        }
                    }
                    else if (row != null)
                    {
                        foreach (FuzzyImprovementField field in restOfFields)
                        {
                            field.LoadDataValue(row);
                        }
                    }
                    // Unsure matches stay candidates for the final selection in RunFuzzyCheck but
                    // are not set as config.MatchedResult here.
                    FuzzyMatchResultSet matchResultSet = FuzzyExtensions.ToFuzzyMatchResultSet(config.Fields, ValidationType.Unsure, tresHoldSet, fuzzyImprovementSet, addressType);
                    matchResultSets.Add(matchResultSet);
                }
                return false;
            }
        }

        /// <summary>
        /// Returns false when the candidate is a listed bad supplier name, has bad text in its
        /// SupId, or forms a bad company combination of name, street, company number, city and zip.
        /// Otherwise it returns true. Missing field types contribute null to the company check.
        /// </summary>
        private bool ValidateBadValues(FuzzyImprovementSet set, IEnumerable<FuzzyImprovementField> fields)
        {
            string supid = null;
            string zip = null;
            string city = null;
            string street = null;
            string companyNo = null;
            var supplierField = fields.FirstOrDefault(c => c.Type == FuzzyImprovementType.InvoiceAdress);
            if (supplierField != null)
            {
                if (set.IsBadSupplier(supplierField.DataValue))
                {
                    return false;
                }
            }
            var supIdField = fields.FirstOrDefault(c => c.Type == FuzzyImprovementType.SupId);
            if (supIdField != null)
            {
                supid = supIdField.DataValue;
                if (set.IsBadText(supIdField.DataValue))
                {
                    return false;
                }
            }
            var streetField = fields.FirstOrDefault(c => c.Type == FuzzyImprovementType.Street);
            if (streetField != null)
            {
                street = streetField.DataValue;
            }
            var zipField = fields.FirstOrDefault(c => c.Type == FuzzyImprovementType.Zip);
            if (zipField != null)
            {
                zip = zipField.DataValue;
            }
            var cityField = fields.FirstOrDefault(c => c.Type == FuzzyImprovementType.City);
            if (cityField != null)
            {
                city = cityField.DataValue;
            }
            var companyNoField = fields.FirstOrDefault(c => c.Type == FuzzyImprovementType.CompanyNumber);
            if (companyNoField != null)
            {
                companyNo = companyNoField.DataValue;
            }
            if (set.IsBadCompany(supid, street, companyNo, city, zip))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Pairs the bank code and account number fields into a FuzzyBankData, storing each field
        /// with its name and LoadValueFrom source. It returns null unless both types are present,
        /// and the _bankData field receives the same value through RunFuzzyCheck's assignment.
        /// </summary>
        private FuzzyBankData InitializeBankData(FuzzyImprovementField[] fields)
        {
            _bankData = new FuzzyBankData();
            var bankCode = fields.FirstOrDefault(c => c.Type == FuzzyImprovementType.BankCode);
            var accountNo = fields.FirstOrDefault(c => c.Type == FuzzyImprovementType.Accountno);
            if (accountNo != null && bankCode != null)
            {
                _bankData.AccountNoField = accountNo;
                _bankData.AccountNoFieldname = accountNo.Name;
                _bankData.LoadValueFromAccountNo = accountNo.LoadValueFrom;
                _bankData.BankCodeField = bankCode;
                _bankData.BankCodeFieldname = bankCode.Name;
                _bankData.LoadValueFromBankCode = bankCode.LoadValueFrom;
                return _bankData;
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Writes one matched value into resultSet. The target name is LoadValueFrom when that is
        /// set and ExtractFromField is empty, otherwise the match name. The lookup name is
        /// OldFieldName when given, otherwise the target name.
        /// </summary>
        private void CheckField(FuzzyImprovementConfiguration config, RecognitionResultSetBase resultSet, FuzzyMatchResult matchResult, int page, ValidationType type)
        {
            var name = matchResult.Name;
            if (!string.IsNullOrEmpty(matchResult.LoadValueFrom) && string.IsNullOrEmpty(matchResult.ExtractFromField))
            {
                name = matchResult.LoadValueFrom;
            }
            var oldName = name;
            if (!string.IsNullOrEmpty(matchResult.OldFieldName))
            {
                oldName = matchResult.OldFieldName;
            }

            var dataValue = string.IsNullOrEmpty(matchResult.DataValue);

            // An empty matched value removes the result from the page instead of writing an empty
            // one.
            if (dataValue)
            {
                resultSet.RemoveResult(name, page);
            }
            else
            {
                var rec = resultSet.GetResult(oldName, page);

                if (rec != null)
                {
                    // The existing result always takes the security stage of the chosen threshold
                    // set, whatever the validation type.
                    rec.SecurityStageType = config.MatchedResult.TresholdSet.SecurityStage;
                }

                // A new Fuzzy result is created only when neither the target name nor the lookup
                // name exists. If the target name exists but the lookup name does not, neither
                // branch runs and nothing is changed.
                if (!resultSet.ContainsField(name, page) && rec == null)
                {
                    var newRec = resultSet.CreateRecognitionResult(matchResult.DataValue, name, RecognitionType.Fuzzy, null, page);
                    if (matchResult.OcrItem != null)
                    {
                        newRec.Region = matchResult.OcrItem.Region;
                        newRec.LinkedOcrItem = matchResult.OcrItem;
                    }

                    // Only Valid matches mark the new result as valid and set its security stage.
                    if (type == ValidationType.Valid)
                    {
                        newRec.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.Fuzzy,
                            MatchingValidity.Unknown);
                        newRec.SecurityStageType = config.MatchedResult.TresholdSet.SecurityStage;
                    }
                    newRec.AddressType = config.MatchedResult.AddressType;
                    newRec.UpdateOcrItemAndRegionByMatchResult();
                }
                else if (rec != null)
                {
                    rec.TresholdPoints = matchResult.Treshold;
                    rec.AddressType = config.MatchedResult.AddressType;
                    if (type == ValidationType.Valid)
                    {
                        rec.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.Fuzzy,
                            MatchingValidity.Unknown);
                    }
                    rec.UpdateOcrItemAndRegionByMatchResult();
                }
            }
        }

        /// <summary>
        /// Repeats the fuzzy check for every script argument after the first, using address type
        /// TmpPo and no client addresses. Each found SupplierRefId is stored as an alternative on
        /// the existing supplier result.
        /// </summary>
        public void UpdateOtherArguments(FuzzyImprovementConfiguration config, RecognitionResultSetBase resultSet, int page,
            FuzzyImprovementSet set, IDbConnection connection, IFuzzyConfiguration scriptConfig)
        {
            if (config.ValidationType != ValidationType.Bad && set.RunWithAllArguments)
            {
                // Relies on _scriptConfig from a previous RunFuzzyCheck or RunPreQuery call, since
                // the scriptConfig parameter is stored only inside the rerun.
                if (_scriptConfig.Args != null && _scriptConfig.Args.Length > 1)
                {
                    for (int i = 1; i < _scriptConfig.Args.Length; i++)
                    {
                        // Each rerun resets and overwrites config.ValidationType and
                        // config.MatchedResult. After the loop, config reflects the last argument
                        // checked.
                        RunFuzzyCheck(config, connection, set, resultSet, page, i, scriptConfig, null, AddressType.TmpPo);
                        if (config.ValidationType != ValidationType.Bad)
                        {
                            bool existsSid = config.MatchedResult.MatchResultExists("SupplierRefId");
                            FuzzyMatchResult newSidMatch = FuzzyMatchResult.Empty;
                            if (existsSid)
                            {
                                newSidMatch = config.MatchedResult.GetResult("SupplierRefId");
                                // The existing result is looked up under the matched field's
                                // LoadValueFrom name. When it is absent, the alternative is
                                // dropped.
                                var sidResult = resultSet.GetResult(newSidMatch.LoadValueFrom, page);
                                if (sidResult != null)
                                {
                                    sidResult.ArgumentAlternative = newSidMatch.DataValue;
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Maps a field to the key used for preloaded values: Street becomes "Street", SupId
        /// becomes "Name1", and every other type, Custom included, uses the field's own Name.
        /// </summary>
        public string GetInternalFieldname(FuzzyImprovementField field)
        {
            switch (field.Type)
            {
                case FuzzyImprovementType.Custom:
                    return field.Name;
                case FuzzyImprovementType.Email:
                    break;
                case FuzzyImprovementType.Phone:
                    break;
                case FuzzyImprovementType.BankCode:
                    break;
                case FuzzyImprovementType.Accountno:
                    break;
                case FuzzyImprovementType.Street:
                    return "Street";
                case FuzzyImprovementType.CompanyNumber:
                    break;
                case FuzzyImprovementType.SupId:
                    return "Name1";
                case FuzzyImprovementType.City:
                    break;
                case FuzzyImprovementType.Zip:
                    break;
                case FuzzyImprovementType.OrderNo:
                    break;
                case FuzzyImprovementType.FaxNo:
                    break;
                case FuzzyImprovementType.VatId:
                    break;
                case FuzzyImprovementType.TaxNo:
                    break;
            }
            return field.Name;
        }

        /// <summary>
        /// Walks the query's Matches in step with FieldNames by position. It raises
        /// query.PossibleCount to the largest number of multi results found for any BankCode or
        /// Accountno field. For example, 3 bank codes and 2 account numbers give 3.
        /// </summary>
        private int getPossibleCount(FuzzyImprovementQuery query, RecognitionResultSetBase resultSet, int page)
        {
            var index = 0;
            query.PossibleCount = 1;
            foreach (Match match in query.Matches)
            {
                var field = query.ParentConfig.Fields.FirstOrDefault(c => c.Name == query.FieldNames[index]);
                if (field == null)
                {
                    // An unknown field name returns 1 at once, while query.PossibleCount keeps any
                    // larger value already set earlier in the loop.
                    return 1;
                }

                if (field.Type == FuzzyImprovementType.BankCode || field.Type == FuzzyImprovementType.Accountno)
                {
                    var result = resultSet.GetMultiResults(field.Name);
                    if (result != null)
                    {
                        if (query.PossibleCount < result.Count)
                        {
                            query.PossibleCount = result.Count;
                        }
                    }
                }

                index++;
            }

            return query.PossibleCount;
        }
        /// <summary>
        /// Stored procedures and OR queries are always run once, so their possible count is fixed
        /// at 1. Other queries are counted by getPossibleCount.
        /// </summary>
        public int GetPossibleCount(FuzzyImprovementQuery query, RecognitionResultSetBase resultSet, int page)
        {
            int index = 0;
            query.PossibleCount = 1;
            if (query.IsStoredProcedure)
            {
                return 1;
            }

            if (query.IsOrQuery)
            {
                return 1;
            }

            return getPossibleCount(query, resultSet, page);
        }

        /// <summary>
        /// Returns the number of rows the query would return for combination index. Stored
        /// procedures report 1 without running anything so the caller goes on to RunQuery. Inactive
        /// queries and queries that fail validation report 0.
        /// </summary>
        public int RunCountQuery(FuzzyImprovementQuery query, IDbConnection connection, RecognitionResultSetBase resultSet, int page, string arg, int index)
        {
            query.PossibleCount = 1;
            query.Count = 0;
            // Resets the query's per-run state before validation so values from an earlier run do
            // not leak in.
            query.Initialize();

            if (query.IsStoredProcedure)
            {
                return 1;
            }
            if (!query.Active)
                return 0;

            query.PossibleCount = GetPossibleCount(query, resultSet, page);
            var msg = "";
            // Validate returns a non-empty string on failure and otherwise puts the built SQL into
            // msg.
            var validateResult = query.Validate(resultSet, page, arg, index, out msg);
            if (!string.IsNullOrEmpty(validateResult))
            {
                return 0;
            }

            // Marks the query as run, which makes RunPreQuery skip it later.
            query.StartedQuery = true;

            using (DbCommand command = Statics.GetCommand(msg.ExtractCountQuery(), connection))
            {
                // The scalar result is parsed as an int and also stored in query.Count.
                query.Count = int.Parse(command.ExecuteScalarWithRetry().ToString());
                return query.Count;
            }
        }

        /// <summary>
        /// Builds and runs the query for combination index and returns an open reader, which the
        /// caller must dispose. It returns null when the query is inactive or fails validation.
        /// </summary>
        public IDataReader RunQuery(FuzzyImprovementQuery query, IDbConnection connection, RecognitionResultSetBase resultSet, int page, string arg, int index)
        {
            query.TempQuery = null;
            query.Initialize();

            // Combination indices start at 1, so 0 is treated as the first combination.
            if (index == 0)
            {
                index = 1;
            }
            if (!query.Active)
                return null;
            var msg = "";
            var validateResult = query.Validate(resultSet, page, arg, index, out msg);
            if (!string.IsNullOrEmpty(validateResult))
            {
                return null;
            }

            // Keeps the validated SQL before the text rewrites below.
            query.TempQuery = msg;

            // Replaces a quoted lone % with an empty literal and removes an OR left directly after
            // an opening parenthesis. For example, "(  OR a = 1)" with two spaces becomes "( a =
            // 1)".
            var sql = msg.Replace("'%'", "''").Replace("(  OR", "(");
            using (DbCommand command = Statics.GetCommand(sql, connection))
            {
                var reader = command.ExecuteReaderWithRetry();
                return reader;
            }
        }
    }
}

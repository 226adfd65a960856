/*
 * Finds the supplier of an OCR-read page by matching it against stored supplier fingerprints.
 * Initialize loads the fingerprints for a profile and client, applies the profile settings to each
 * one, normalizes their keywords, and builds two parallel sorted arrays that map each keyword to
 * the fingerprints containing it. CheckFingerprints uses those arrays to pick candidate
 * fingerprints from the page's text groups, by exact match and optionally by Levenshtein distance.
 * It then runs the recognition service on each candidate and returns a supplier only when every
 * match points to a single supplier id. CheckMustInitialize tells callers whether Initialize has
 * to run again, and Initialize must run before CheckFingerprints can find anything.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ninject;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Levensthein;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;

namespace valreza.Learning.Core.Services
{
    public class SupplierFingerprintAnalyzer : ServiceBase.ServiceBase, ISupplierFingerprintAnalyzerService
    {
        private readonly ILog _log = LogManager.GetLogger(typeof(SupplierFingerprintAnalyzer));
        /// <summary>
        /// Normalized keywords, sorted, one entry per keyword. Entry i belongs to _fpsToCheck[i].
        /// Stays null until Initialize runs, and CheckFingerprints returns null while it is null.
        /// </summary>
        private string[] _valuesToCheck;
        /// <summary>
        /// Fingerprint lists parallel to _valuesToCheck. Array.Sort in Initialize reorders them
        /// together with the keys, so the index found by the binary search on a keyword also
        /// selects its fingerprints.
        /// </summary>
        private List<SupplierFingerprint>[] _fpsToCheck;
        /// <summary>
        /// Local time of the last Initialize. CheckMustInitialize compares it with the newest
        /// fingerprint date from the service.
        /// </summary>
        private DateTime _lastFingerprintListInitialization;
        /// <summary>
        /// The fuzzy keyword settings are copied from the profile in Initialize and read by
        /// GetPossibleFingerprintsFromOcrItems for every page.
        /// </summary>
        private bool _fuzzyKeywordMatchingEnabled = false;
        private int _fuzzyKeywordMatchingCount = 0;
        private int _fuzzyKeywordMatchingThreshold = 0;

        /// <summary>
        /// Total fingerprint count from the service, taken at Initialize. CheckMustInitialize
        /// compares the cached analyzer's value with the current count to detect added or deleted
        /// fingerprints.
        /// </summary>
        public int FingerprintCount { get; set; }

        /// <summary>
        /// Initialisieren
        /// </summary>
        /// <param name="profile"></param>
        public void Initialize(Profile profile, List<SupplierFingerprint> tempFps, int clientId)
        {
            var fpService = Kernel.Instance.Get<IFingerprintService>();
            var clientApplicationService = Kernel.Instance.Get<IClientService>();

            FingerprintCount = fpService.GetSuppierFingerprintCount();
            // A negative clientId means no client. The custom settings below then get a null
            // external number and use the profile-wide value.
            var client = clientId >= 0 ? clientApplicationService.Get(clientId) : null;
            // Every fingerprint gets a required matching percentage of one, that is 100 percent.
            decimal matchingPercent = decimal.One;

            // The region enlarge factors default to 4 for width and 20 for height and can be
            // overridden per client through the client's ExternalNumber. The fuzzy settings below
            // are read only at profile level.
            double fingerprintEnlargeWidth = profile.GetCustomSettingValueForClientOrGlobal(
                ProfileCustomSettingConstants.SupplierFingerprintAnalyzer_RegionEnlargeFactorWidth, 4d, client?.ExternalNumber);
            double fingerprintEnlargeHeight = profile.GetCustomSettingValueForClientOrGlobal(
                ProfileCustomSettingConstants.SupplierFingerprintAnalyzer_RegionEnlargeFactorHeight,20d, client?.ExternalNumber);
            var fingerprintFuzzyMatching = profile.GetCustomSettingValue(
                ProfileCustomSettingConstants.SupplierFingerprintAnalyzer_FuzzyMatchingEnabled, false);
            decimal fingerprintFuzzyMatchingPercent = profile.GetCustomSettingValue(
                ProfileCustomSettingConstants.SupplierFingerprintAnalyzer_FuzzyMatchingPercent, (decimal) 0.4);
            _fuzzyKeywordMatchingEnabled = profile.GetCustomSettingValue(
                ProfileCustomSettingConstants.SupplierFingerprintAnalyzer_FuzzyKeywordMatchingEnabled, false);
            _fuzzyKeywordMatchingCount = profile.GetCustomSettingValue(
                ProfileCustomSettingConstants.SupplierFingerprintAnalyzer_FuzzyKeywordMatchingCount, 3);
            _fuzzyKeywordMatchingThreshold = profile.GetCustomSettingValue(
                ProfileCustomSettingConstants.SupplierFingerprintAnalyzer_FuzzyKeywordMatchingThreshold, 0);

            // The loaded list is changed in place below: temporary fingerprints replace or extend
            // it, and its keywords are rewritten.
            var allComparers = fpService.GetAllSupplierFingerprintsForProfileAndClient(profile.Id, clientId);

            foreach (var comparer in allComparers)
            {
                var fp = comparer.Data;

                // All profile settings are assigned to the fingerprint data before fp.Initialize()
                // is called on it, so that call sees the values of this run.
                fp.PercentMatching = matchingPercent;
                fp.FuzzyMatching = fingerprintFuzzyMatching;
                fp.MatchingFuzzyPercent = fingerprintFuzzyMatchingPercent;
                fp.FuzzyKeywordMatchingEnabled = _fuzzyKeywordMatchingEnabled;
                fp.FuzzyKeywordMatchingCount = _fuzzyKeywordMatchingCount;
                fp.FuzzyKeywordMatchingThreshold = _fuzzyKeywordMatchingThreshold;

                fp.Width = fingerprintEnlargeWidth;
                fp.Height = fingerprintEnlargeHeight;

                fp.Initialize();
            }

            if (tempFps != null)
            {
                //Prüfen der TempFPs die bereits in der DB gespeichert sind

                //Wenn vorhanden, aus der allComparers Liste entfernen
                //Prüfen der übrigen TempFPs
                foreach (var temp in tempFps)
                {
                    // A temporary fingerprint with a positive Id replaces the loaded entry with
                    // the same Id. Temporary fingerprints with an Id of 0 or less are always
                    // appended. Because earlier appended temporaries are part of the search, a
                    // second temporary with the same positive Id removes the first.
                    var updateFp = allComparers.FirstOrDefault(c => c.Id == temp.Id && c.Id > 0);
                    if (updateFp != null)
                    {
                        allComparers.Remove(updateFp);
                    }

                    var fp = temp.Data;

                    fp.PercentMatching = matchingPercent;
                    fp.FuzzyMatching = fingerprintFuzzyMatching;
                    fp.MatchingFuzzyPercent = fingerprintFuzzyMatchingPercent;

                    fp.Width = fingerprintEnlargeWidth;
                    fp.Height = fingerprintEnlargeHeight;

                    fp.Initialize();
                    allComparers.Add(temp);
                }
            }

            // Keywords are normalized with the same method later applied to OCR text, so both
            // sides compare on equal terms. For example, "Tel.: 12 34" first loses spaces and
            // punctuation and becomes "Tel1234", and then goes through the special-character
            // removal.
            foreach (var comparer in allComparers)
            {
                foreach (var comb in comparer.Data.Combinations)
                {
                    var reduced = NormalizeForTextCompare(comb.Keyword);
                    comb.Keyword = reduced;
                }
            }

            // Groups every pair of fingerprint and combination by normalized keyword, so each
            // keyword appears once with its list of fingerprints. A fingerprint that has the same
            // keyword in two combinations appears twice in that list.
            var valuesToAddQuery = from v in allComparers
                from x in v.Data.Combinations
                group new { v, x } by x.Keyword into grp
                    select new
                    {
                        grp.Key,
                        Values = (from y in grp
                                select y.v).ToList(),
                    };

            var valuesToAdd = new List<string>();
            var fps = new List<List<SupplierFingerprint>>();

            foreach (var values in valuesToAddQuery)
            {
                valuesToAdd.Add(values.Key);

                fps.Add(values.Values.ToList());
            }

            _valuesToCheck = valuesToAdd.ToArray();
            _fpsToCheck = fps.ToArray();

            // Sorts the keys and moves the fingerprint lists along with them. The default string
            // comparer used here is also the one Array.BinarySearch uses later, which keeps that
            // search valid.
            Array.Sort(_valuesToCheck, _fpsToCheck);

            // This check runs only with a debugger attached and breaks once if any keyword occurs
            // more than once in the key array.
            if (Debugger.IsAttached)
            {
                if (_valuesToCheck.Distinct().Count() < _valuesToCheck.Length)
                {
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Schlüsselwörter müssen eindeutig sein");
                }
            }

            // Stored last, so the timestamp reflects a completed initialization.
            _lastFingerprintListInitialization = DateTime.Now;
        }

        /// <summary>
        /// Anhand der Schlüsselwörter in den Fingerprints wird nach einem passenden Fingerprint gesucht
        /// Wenn kein Fingerprint durch die Schlüsselwörter existiert kann es auch keinen geben
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public Supplier CheckFingerprints(SinglePageResultReader reader, out SupplierFingerprintResult matchedSupplierFingerprintResult, 
            WriteLog writeLog = null, Client recognisedClient = null, List<OrganizationvalreZaAddressType> recognitionAddressTypes = null)
        {
            // The out value stays null on every path except a single-supplier match, a conflict,
            // or an exception thrown after one of those assignments.
            matchedSupplierFingerprintResult = null;
            try
            {
                // Without short groups there is nothing to search. Long groups are optional and
                // are handled in GetPossibleFingerprintsByTextMatch.
                if (reader?.ShortGroups == null)
                    return null;

                if (_valuesToCheck == null)
                    //Wird nicht initialisiert => Gibt es evt nicht
                    return null;

                var possibleFingerprintsByTextMatch = GetPossibleFingerprintsByTextMatch(reader);
                if (possibleFingerprintsByTextMatch.Count > 0)
                {
                    var stopper = new Stopwatch();
                    stopper.Start();

                    var fpService = Kernel.Instance.Get<IFingerprintService>();

                    var idsToCheck = new List<int>();
                    var fpTempResults = new List<SupplierFingerprintResult>();
                    var fpRecognizer = ServiceFactory.Get<IFingerprintRecognitionService>();
                    
                    // The same fingerprint can sit in several keyword lists, so checkedFps makes
                    // sure each fingerprint Id is recognized at most once per page. Fingerprints
                    // skipped by the supplier-id or address-type continue are not recorded here
                    // and can be checked again from another list.
                    var checkedFps = new List<SupplierFingerprint>();

                    var supplierApplicationService = Kernel.Instance.Get<ISupplierService>();

                    //check fingerprint/supplier combination not already checked
                    foreach (var possibleFingerprints in possibleFingerprintsByTextMatch)
                    {
                        foreach (var fingerprintToCheck in possibleFingerprints)
                        {
                            if (checkedFps.All(x => x.Id != fingerprintToCheck.Id))
                            {
                                decimal percent;
                                // The recognizer reports whether the fingerprint matches, along
                                // with the reached percentage and a result that holds the matched
                                // combinations.
                                if (fpRecognizer.Check(reader, out percent, fingerprintToCheck.Data, out var fpTempResult))
                                {
                                    // The supplier is resolved through FingerprintId, while
                                    // checkedFps and the result use Id. A non-positive supplier id
                                    // is logged and the candidate is skipped.
                                    var supplierId = fpService.GetSupplierIdByFingerprintId(fingerprintToCheck.FingerprintId);
                                    if (supplierId <= 0)
                                    {
                                        _log.ErrorFormatOrConsole(string.Format("SupplierId does not exist for FingerprintId: {0}", fingerprintToCheck.FingerprintId));
                                        continue;
                                    }

                                    //Check Supplier regarding senderGroup
                                    var supplier = supplierApplicationService.GetSupplier(supplierId);
                                
                                    // checks only if recognition for AddressTypes is set
                                    if (recognitionAddressTypes != null && recognitionAddressTypes.Count > 0)
                                    {
                                        // checks only if AddressType is set
                                        if (OrganizationvalreZaAddressType.TryGetAddressType(supplier.CustomerSupplierNumber,
                                            out var level))
                                        {
                                            // creditor or debitor is not contained in recognitionAddressTypes => skip document
                                            if (!recognitionAddressTypes.Contains(level))
                                            {
                                                continue;
                                            }
                                        }
                                    }

                                    // For a sender-group supplier with a known client, the match
                                    // counts only if some supplier of that group belongs to this
                                    // client. Otherwise the fingerprint is marked as checked and
                                    // ignored.
                                    if (recognisedClient != null && supplier.IsSenderGroup)
                                    {
                                        //Prüfen ob es einen gleichen Sender in einem andere Client bei einer Senderguppe zuordnungen gibt
                                        //Wenn ja, darf er diese Fliter nicht hinzfügen.
                                        //Dadurch kann die komplette Zuordnung durch die Prüfung vom Max und Must gelöcht werden, obwohl das Fingerprint genau zu der Senderguppe zugeordnet worden ist.
                                        var suppliers = supplierApplicationService.GetSuppliersBySenderGroup(supplier.Id);

                                        if (suppliers.All(s => s.ClientId != recognisedClient.Id))
                                        {
                                            //Evt ist der Hinzugefügte Fingerprint auch der falsche Fingerprint
                                            //=> Er kann auf jeden Fall nicht gewählt werden, da er sonst die Must und Maxliste kaputtmacht
                                            checkedFps.Add(fingerprintToCheck);

                                            continue;
                                        }
                                    }

                                    if (supplierId > 0)
                                    {
                                        // Builds a log line with both fingerprint ids, the page,
                                        // the matched keywords and the must/max match counts.
                                        var text = this.GetText(fpTempResult);

                                        var info = string.Format("FingerprintId {0}(->{1}) is matching on Page {2} with:{3}{4}{5}(MustMatchCount:{6}/{7})!",
                                            fingerprintToCheck.Id,
                                            fingerprintToCheck.FingerprintId, reader.Page, Environment.NewLine, text, Environment.NewLine, fingerprintToCheck.Data.MustMatchCount, fingerprintToCheck.Data.MaxMatchCount);
                                        writeLog?.Invoke(info, "Debug");

                                        _log.Info(info);
                                        // idsToCheck and fpTempResults are always appended
                                        // together, so entry i in both belongs to the same match.
                                        // The conflict branch depends on this.
                                        idsToCheck.Add(supplierId);

                                        // Tags the result with the Id of the fingerprint entry,
                                        // not with FingerprintId.
                                        fpTempResult.SupplierFingerprintId = fingerprintToCheck.Id;
                                        fpTempResults.Add(fpTempResult);
                                    }
                                    else
                                    {
                                        var error = string.Format("SupplierId for FingerprintId {0} not found", fingerprintToCheck.FingerprintId);
                                        _log.Error(error);
                                        writeLog?.Invoke(error, "Debug");
                                    }
                                }
                                else
                                {
                                    // A non-matching fingerprint is logged at info level from 50
                                    // percent upward, and otherwise at debug level only if some
                                    // combinations matched.
                                    if (percent >= 0.5M)
                                    {
                                        _log.InfoFormat("FingerprintId {0} is not matching on Page {1}! But has {2:0.00}%",
                                            fingerprintToCheck.Id,
                                            reader.Page,
                                            percent * 100);
                                    }
                                    else if (fpTempResult != null && fpTempResult.Combination != null && fpTempResult.Combination.Any())
                                    {
                                        _log.DebugFormat("FingerprintId {0} is not matching on Page {1}! But has Combinations matched {2}",
                                            fingerprintToCheck.Id,
                                            reader.Page,
                                            fpTempResult.Combination.Count);
                                    }
                                }

                                // Marks the fingerprint as checked whether or not it matched.
                                checkedFps.Add(fingerprintToCheck);
                            }
                        }
                    }

                    var performanceLogger = Kernel.Instance.Get<IPerformanceLogger>();

                    // The decision counts distinct supplier ids. Two matching fingerprints of
                    // supplier 7 give a count of 1 and return supplier 7. Matches for suppliers 7
                    // and 9 give a count of 2 and lead to a conflict.
                    var count = idsToCheck.Distinct().Count();
                    if (count == 1)
                    {
                        // With one supplier, the first match result is passed out, even if several
                        // fingerprints of that supplier matched.
                        matchedSupplierFingerprintResult = fpTempResults[0];

                        supplierApplicationService = Kernel.Instance.Get<ISupplierService>();
                        var supplierId = idsToCheck[0];
                        var supplier = supplierApplicationService.GetSupplier(supplierId);

                        stopper.Stop();
                        
                        if (supplier != null)
                        {
                            performanceLogger.CreateEntry("recognize", "SupplierFingerprintAnalyzer", supplier.CustomerSupplierNumber, stopper.ElapsedMilliseconds);
                            return supplier;
                        }

                        // If the supplier cannot be loaded, the code falls through to the "No
                        // Result!" entry and returns null, while the out value still holds the
                        // first result.
                        var errorSupplier = string.Format("Supplier for Id {0} not found", supplierId);
                        _log.ErrorFormat(errorSupplier);
                        writeLog?.Invoke(errorSupplier, "Debug");
                    }
                    else if (count > 1)
                    {
                        // In a conflict, the distinct fingerprint ids, supplier ids and external
                        // numbers of all matches are collected.
                        var suppliers = new List<Supplier>(idsToCheck.Count);

                        var cr = new ConflictResult();
                        
                        supplierApplicationService = Kernel.Instance.Get<ISupplierService>();
                        var index = 0;
                        foreach (var fingerprintTempResult in fpTempResults)
                        {
                            if (!cr.FingerprintIds.Contains(fingerprintTempResult.SupplierFingerprintId))
                            {
                                cr.FingerprintIds.Add(fingerprintTempResult.SupplierFingerprintId);
                            }

                            // Relies on fpTempResults and idsToCheck having the same order.
                            // Suppliers that cannot be loaded are logged and left out.
                            var supplierId = idsToCheck[index];
                            var supplier = supplierApplicationService.GetSupplier(supplierId);

                            if (supplier != null)
                            {
                                suppliers.Add(supplier);
                            }
                            else
                            {
                                var error = string.Format("Supplier for Id {0} not found", supplierId);
                                _log.Error(error);
                                writeLog?.Invoke(error, "Debug");
                            }
                            
                            index++;
                        }

                        foreach (var sup in suppliers)
                        {
                            var extNumber = sup.CustomerSupplierNumber;
                            // Sender groups are identified by FullName instead of
                            // CustomerSupplierNumber.
                            if (sup.IsSenderGroup)
                            {
                                extNumber = sup.FullName;
                            }

                            if (!cr.SupplierIds.Contains(sup.Id))
                                cr.SupplierIds.Add(sup.Id);
                            
                            if (!cr.ExternalNumbers.Contains(extNumber))
                                cr.ExternalNumbers.Add(extNumber);
                        }

                        // The warning differs by whether a client was recognised. Without a
                        // client, the conflict may still be resolved by filtering by company.
                        if (recognisedClient == null)
                        {
                            _log.Warn("Es existieren möglicherweise Fingerprint Konflikte! -> Muss durch die Firma gefiltert werden");
                        }
                        else
                        {
                            _log.Warn("Es existieren Fingerprint Konflikte!");
                        }
                        
                        // The conflict is returned only through the out value, wrapped in a new
                        // result, and the method itself returns null. Callers have to inspect
                        // ConflictResult.
                        matchedSupplierFingerprintResult = cr.FingerprintIds.Any() ? new SupplierFingerprintResult() { ConflictResult = cr } : null;
                        
                        if(cr.SupplierIds.Any() || cr.ExternalNumbers.Any() || cr.FingerprintIds.Any())
                        {
                            // The message lists the supplier ids followed by the external numbers,
                            // then the fingerprint ids.
                            var supllierNames = string.Join(",", cr.SupplierIds) + "," + string.Join(",", cr.ExternalNumbers);
                            var fpsName = string.Join(",", cr.FingerprintIds);
                            var message = string.Format(TranslationKeys.Absender_Klassifizierung_Konflikte_p0p1, supllierNames, fpsName);
                            _log.Warn(message);
                        }
                    }
                    else 
                    {
                        matchedSupplierFingerprintResult = null;
                    }

                    // This is reached for every outcome except a returned supplier, so each one
                    // gets a performance entry marked "No Result!".
                    stopper.Stop();
                    performanceLogger.CreateEntry("recognize", "SupplierFingerprintAnalyzer", "No Result!", stopper.ElapsedMilliseconds);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, and the method returns null. The out value
                // may already have been assigned.
                _log.Error(ex);
            }

            return null;
        }

        /// <summary>
        /// Joins the keywords of the matched combinations line by line for log output. It returns
        /// "N/A" when there are none, and the exception message instead of throwing.
        /// </summary>
        private string GetText(SupplierFingerprintResult supplierFingerprintTempResult)
        {
            if (supplierFingerprintTempResult == null || supplierFingerprintTempResult.Combination == null || !supplierFingerprintTempResult.Combination.Any())
                return "N/A";
            try
            {
                var t = string.Join(Environment.NewLine, supplierFingerprintTempResult.Combination.Select(x => x.Keyword));

                return t;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Used for both fingerprint keywords and OCR text, so both sides of a comparison go
        /// through identical steps. Null or whitespace input gives an empty string.
        /// </summary>
        public string NormalizeForTextCompare(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return string.Empty;

            // Line breaks and tabs become spaces, and all spaces are then removed, so
            // "Muster\nGmbH" becomes "MusterGmbH". Periods, commas, semicolons and colons are
            // removed before the special-character extension runs.
            var result = text.Replace("\r", " ")
                .Replace("\n", " ")
                .Replace("\t", " ")
                .Replace(" ", "")
                .Replace(".", "")
                .Replace(",", "")
                .Replace(";", "")
                .Replace(":", "")
                .RemoveSpecialCharsAndWhitespaces();

            return result;
        }

        /// <summary>
        /// Searches short groups first and long groups second into the same list, so a keyword list
        /// found in both passes is added only once. The time taken is logged only when debug
        /// logging is on.
        /// </summary>
        private List<List<SupplierFingerprint>> GetPossibleFingerprintsByTextMatch(SinglePageResultReader reader)
        {
            var stopper = new Stopwatch();
            stopper.Start();

            var possibleFingerprintsByTextMatch = new List<List<SupplierFingerprint>>();

            GetPossibleFingerprintsFromOcrItems(reader.ShortGroups, possibleFingerprintsByTextMatch);

            if (reader.LongGroups != null)
            {
                GetPossibleFingerprintsFromOcrItems(reader.LongGroups, possibleFingerprintsByTextMatch);
            }


            stopper.Stop();
            if (_log.IsDebugEnabled)
                _log.DebugFormat("{0} for GetPossibleFingerprintsByTextMatch(Page:{1})", stopper.ElapsedMilliseconds, reader.Page);

            return possibleFingerprintsByTextMatch;
        }

        private void GetPossibleFingerprintsFromOcrItems(OcrItem[] ocrItems, List<List<SupplierFingerprint>> possibleFingerprintsByTextMatch)
        {
            foreach (var group in ocrItems)
            {
                var text = NormalizeForTextCompare(group.Text);
                // BinarySearch returns a negative value when the text is not a keyword, so only
                // exact matches after normalization pass.
                var searchIndex = Array.BinarySearch(_valuesToCheck, text);
                if (searchIndex > -1)
                {//Binary Search
                    var fps = _fpsToCheck[searchIndex];
                    // Contains compares list references. Each keyword owns one list, so several
                    // groups hitting the same keyword add it once.
                    if (!possibleFingerprintsByTextMatch.Contains(fps))
                    {
                        possibleFingerprintsByTextMatch.Add(fps);
                    }
                }
            }

            // The fuzzy pass runs after the exact pass and compares every keyword with every
            // group, so its cost grows with keywords times groups.
            if (_fuzzyKeywordMatchingEnabled)
            {
                var searchValuesIndex = -1;
                foreach (var searchValue in _valuesToCheck)
                {
                    searchValuesIndex++;
                    if (string.IsNullOrWhiteSpace(searchValue))
                    {
                        // skip check when search value is empty
                        continue;
                    }

                    // Computes the allowed edits as a percentage of the keyword length, rounded to
                    // two decimals. With count 3 and a 20-character keyword this is 15.00.
                    var difference = Math.Round(_fuzzyKeywordMatchingCount / (decimal)searchValue.Length * 100, 2);

                    // skip when search value too long 
                    var isThresholdMet = difference <= _fuzzyKeywordMatchingThreshold;
                    if (!isThresholdMet)
                    {
                        continue;
                    }

                    foreach (var group in ocrItems)
                    {
                        if (string.IsNullOrWhiteSpace(group.Text))
                        {
                            // skip check when ocr group text is empty
                            continue;
                        }

                        var text = NormalizeForTextCompare(group.Text);
                        // A distance up to the configured count is a match. For example,
                        // "Mustermann" and "Mustermam" differ by 1 and match with count 3.
                        var distance = new VectorLevenshtein().GetDistance(text, searchValue);
                        var isLevenshteinMatch = !(distance > _fuzzyKeywordMatchingCount);
                        if (isLevenshteinMatch)
                        {
                            var fingerprints = _fpsToCheck[searchValuesIndex];
                            if (!possibleFingerprintsByTextMatch.Contains(fingerprints))
                            {
                                possibleFingerprintsByTextMatch.Add(fingerprints);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when a fingerprint changed after this instance's last Initialize. Otherwise
        /// it returns false only when a cached analyzer exists for the client and profile and its
        /// fingerprint count equals the current one, which also catches deletions that leave the
        /// newest date unchanged.
        /// </summary>
        public bool CheckMustInitialize(int profileId, int clientId)
        {
            var fpService = Kernel.Instance.Get<IFingerprintService>();

            var lastUpdate = fpService.GetMaxDateForFingerprints();

            if (lastUpdate > _lastFingerprintListInitialization)
            {
                return true;
            }

            // The key is built with the client id first and the profile id second.
            var key = new ProfileClientKeyPair(clientId, profileId);

            if (EntityCache.SupplierFingerprintAnalyzer.ContainsKey(key))
            {
                if (EntityCache.SupplierFingerprintAnalyzer[key] is SupplierFingerprintAnalyzer analyzer)
                {
                    var countCache = analyzer.FingerprintCount;
                    var countDb = fpService.GetSuppierFingerprintCount();

                    if (countCache == countDb)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}

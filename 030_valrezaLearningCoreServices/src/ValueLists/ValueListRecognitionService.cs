/*
 * Matches text against value lists, which are tables of rows identified by a key column, and turns
 * the matches into row entries or field recognition results. Exact matching goes through a search
 * cache that the value list service builds for a list: first a lookup by key, then a
 * complete-match search in each recognition column, then retries with normalized or alternative
 * text. Contains-style and word matching instead read search caches already held in EntityCache,
 * and translate the returned row positions back into keys. The document-level passes fill
 * single-value fields and redo wrong results, and full-text recognition delegates to an algorithm
 * and packages its first hit plus alternatives. The static logger is the class's only field, and
 * services are resolved at each call rather than held.
 */
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Core.Services.Recognition;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Profiles;
using Ninject;

namespace valreza.Learning.Core.Services.ValueLists
{
    /// <summary>
    /// Stateless service: each method resolves the services and caches it needs when it is called,
    /// so instances can be created freely and share nothing but the logger.
    /// </summary>
    public class ValueListRecognitionService : valreza.Learning.Core.ServiceBase.ServiceBase, IValueListRecognitionService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ValueListRecognitionService));

        /// <summary>
        /// Asks the value list service to build the search cache for this list; the cache it
        /// returns is not kept here, so the call matters only for what the service does while
        /// building it.
        /// </summary>
        public void LoadValueList(IValueList valueList)
        {
            if (valueList == null)
                throw new ArgumentNullException("valueList");

            var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
            IDatabaseSearchCache valueListCache = valueListService.CreateDatabaseSearchCache(valueList);
        }

        /// <summary>
        /// Strict single-match wrapper around the dictionary overload; recField is not read by this
        /// body.
        /// </summary>
        public bool Recognize(
            Field recField,
            string textToCheck,
            IValueList valueList,
            out string key,
            int clientId,
            out ValueRow valueRow)
        {

            // Null comes back for blank text or a null list, and an empty dictionary when nothing
            // matched, so both count as no match.
            var dictionary = Recognize(textToCheck, valueList, clientId);
            if (dictionary != null && dictionary.Count > 0)
            {
                // Dictionary keys are unique, so grouping by key makes one group per entry; this
                // branch therefore succeeds only when exactly one row matched, e.g. rows "K1" and
                // "K2" both matching gives two groups and a false result.
                var groups = dictionary.GroupBy(x => x.Key).ToList();
                if (groups.Count == 1)
                {
                    var item = dictionary.First();
                    key = item.Key;
                    // The entry is typed as IValueRow; the 'as' cast yields null for any other
                    // implementation, while the method still returns true with the key set.
                    valueRow = item.Value as ValueRow;
                    return true;
                }
            }

            // Out parameters must be assigned on every path, so the failure path sets an empty key
            // and a null row.
            key = "";
            valueRow = null;
            return false;
        }

        /// <summary>
        /// Collects every row whose key or recognition column matches textToCheck exactly, keyed by
        /// the row key. Returns null for blank text or a null list, otherwise a dictionary that may
        /// be empty or hold several rows.
        /// </summary>
        public Dictionary<string, IValueRow> Recognize(
           string textToCheck,
           IValueList valueList,
           int clientId,
           string additionalTextToCheck = null)
        {
            if (string.IsNullOrWhiteSpace(textToCheck))
            {
                return null;
            }
            if (valueList == null)
                return null;

            Stopwatch sw = new Stopwatch();
            sw.Start();
            var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
            // A search cache is requested for the list's id on every call; all lookups below go
            // through it and are filtered to the single client id.
            IDatabaseSearchCache valueListCache = valueListService.CreateDatabaseSearchCache(valueList.Id, true);
            sw.Stop();

            sw = new Stopwatch();
            sw.Start();

            // Keyed by row key, so a row found through several columns is stored once, under the
            // first path that reached it.
            Dictionary<string, IValueRow> dictionary = new Dictionary<string, IValueRow>();

            bool foundAtLeastOneSearchableColumn = false;
            foreach (ValueListColumnDescription column in valueList.ValueListDescription.ValueListColumnDescriptions)
            {
                // Columns not enabled for recognition on this list are never searched, and if no
                // column is enabled the result is empty.
                bool useColumnValueForRecognition = column.UseColumnValueForRecognition(valueList);
                // For an OCR_Data column the text is first treated as a row key; if a row with
                // that key exists it is added and the column search is skipped.
                if (column.ValueListColumnType == ValueListColumnType.OCR_Data)
                {
                    if (!useColumnValueForRecognition) continue;

                    foundAtLeastOneSearchableColumn = true;
                    //match der spalten über das ersten result machen wir in der abfrage nicht!!
                    if (!dictionary.ContainsKey(textToCheck))
                    {
                        var entryByKey = valueListCache.GetEntryByKey(textToCheck, clientId);
                        if (entryByKey != null)
                        {
                            dictionary.Add(textToCheck, entryByKey);
                            // A key hit is final for this column; when no row has this key the
                            // code falls through to the complete-match search below on the same
                            // column.
                            continue;
                        }
                    }
                    else
                    {
                        // The text is already stored as a key from an earlier column, so neither
                        // the key lookup nor the column search is repeated.
                        continue;
                    }
                }
                if (useColumnValueForRecognition)
                {
                    foundAtLeastOneSearchableColumn = true;

                    // The cache search takes a list of client ids; only the caller's client is
                    // searched.
                    List<int> clientIds = new List<int>()
                    {clientId};
                    // Searches this column for values equal to the whole text and returns the
                    // key-column values of those rows, not the matched column values.
                    var resultList = valueListCache.GetColumnValuesForTextCompleteMatch(textToCheck,
                        column.ColumnName, valueListCache.KeyColumnName, clientIds);

                    if (!resultList.Any())
                    {
                        // First fallback: retry with the normalized text, but only when
                        // normalizing changed it and left something non-blank, so the identical
                        // search is not run twice.
                        string normalized = valreza.CaptureThis.Common.SimpleTextNormalizer.Normalize(textToCheck);
                        if (!string.IsNullOrWhiteSpace(normalized) && normalized != textToCheck)
                        {
                            resultList = valueListCache.GetColumnValuesForTextCompleteMatch(normalized,
                                column.ColumnName, valueListCache.KeyColumnName, clientIds);

                            if (resultList.Any())
                            {
                                _log.Info("Found Value " + normalized + " by SimpleTextNormalizer");
                            }
                        }
                    }

                    // Second fallback, tried only when both the raw and the normalized text found
                    // nothing in this column.
                    if (!resultList.Any() && !String.IsNullOrWhiteSpace(additionalTextToCheck))
                    {
                        //Try with second Original text from recognition. Sometimes the double place holeer are not replaced right.
                        //in this cases the field can not be found in ValueList.

                        resultList = valueListCache.GetColumnValuesForTextCompleteMatch(additionalTextToCheck,
                            column.ColumnName, valueListCache.KeyColumnName, clientIds);

                        if (resultList.Any())
                        {
                            _log.Info("Found Value " + additionalTextToCheck + " by original value");
                        }
                    }
                

                    // Each returned key value becomes a string key; a null key value is stored
                    // under the empty string.
                    foreach (var objectValue in resultList)
                    {
                        var key = objectValue != null ? objectValue.ToString() : null;
                        if (key == null)
                        {
                            key = "";
                        }
                        if (!dictionary.ContainsKey(key))
                        {
                            // The entry is fetched by key for this client and added even if the
                            // lookup returned null, so callers can see a key paired with a null
                            // row.
                            var e = valueListCache.GetEntryByKey(key, clientId);
                            dictionary.Add(key, e);
                        }
                    }
                }
            }
            sw.Stop();
            // Development-only hook: on the machine identified by DebugTools it breaks into an
            // attached debugger once when the list has no searchable column, except for lists
            // whose name contains the literal shown.
            if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.ISR2) && !foundAtLeastOneSearchableColumn && !valueList.Name.Contains("Absendergruppe"))
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Keine Spalte für Erkennung vorhanden: {0}", valueList);
            }
            // Several matching rows are only logged at debug level; deciding between them is left
            // to the caller, such as the bool overload or RunSynonymCheck.
            if (dictionary.Count > 1)
            {
                _log.DebugFormat("Es wurden mehrere passende Eintäge der Werteliste gefunden! ({0})", dictionary.Count);
                foreach (var entry in dictionary)
                {
                    _log.DebugFormat("{0}", entry.Value);
                }
            }
            return dictionary;
        }



        /// <summary>
        /// Finds rows whose recognition columns contain a word from textToCheck, reading the search
        /// cache preloaded in EntityCache for valueListId. Returns true when at least one match was
        /// collected; matches is always a fresh list, empty on every early exit.
        /// </summary>
        public bool RecognizeValuesInTextByContains(Field field,
            string textToCheck,
            int valueListId,
            bool fullWordsOnly,
            int clientId,
            out List<ValueListRowMatch> matches)
        {
            matches = new List<ValueListRowMatch>();
            if (string.IsNullOrWhiteSpace(textToCheck))
            {
                return false;
            }

            // Text that holds only special characters and whitespace, e.g. "-- / --", is rejected
            // before any cache access.
            var textWithoutSpecialCharaktersAndWhitespaces = textToCheck.RemoveSpecialCharsAndWhitespaces();
            var isEmpty = string.IsNullOrWhiteSpace(textWithoutSpecialCharaktersAndWhitespaces);
            if (isEmpty)
            {
                return false;
            }

            // This method never builds a cache; without a preloaded entry for the id it logs an
            // error and reports no match.
            if (!EntityCache.ValueListSearchCache.ContainsKey(valueListId))
            {
                _log.ErrorFormat("Cache enthält nicht die ValueListId: {0}", valueListId);
                return false;
            }

            var valueListSearchCache = EntityCache.ValueListSearchCache[valueListId];

            bool foundAtLeastOneSearchableColumn = false;
            // The list is read from EntityCache by the same id and cast to ValueList to reach its
            // column descriptions.
            var valueList = EntityCache.ValueLists[valueListId];
            List<ValueListColumnDescription> valueListColumnDescriptions = ((ValueList)valueList).ValueListDescription
                .ValueListColumnDescriptions;

            var columnValuesForRecognition = new List<string>();

            // First pass only collects the names of columns enabled for recognition on this list.
            foreach (ValueListColumnDescription column in valueListColumnDescriptions)
            {
                bool useColumnValueForRecognition = ValueListExtensions.UseColumnValueForRecognition(column, valueList);
                if (!useColumnValueForRecognition) continue;

                foundAtLeastOneSearchableColumn = true;

                string columnName = column.ColumnName;

                columnValuesForRecognition.Add(columnName);
            }

            // A list with no recognition column is only warned about here; the else branch further
            // down breaks into an attached debugger once.
            if (!foundAtLeastOneSearchableColumn)
                _log.WarnFormat("Es wurde für die Werteliste '{0}' keine Spalte für die Erkennung eingerichtet z.B. Synonym", valueList.Name);

            if (columnValuesForRecognition.Any())
            {
                foreach (var columnName in columnValuesForRecognition)
                {
                    var clientIds = new List<int>() {clientId};
                    List<int> rowIndicies;
                    // Each column is searched separately, so matches are not de-duplicated: a row
                    // found through two columns is added twice.
                    if (valueListSearchCache.CheckColumnForContainingWord(textToCheck,
                        columnName, clientIds, out rowIndicies, true))
                    {
                        for (int index = 0; index < rowIndicies.Count; index++)
                        {
                            // Row indices returned by the cache are positions in that client's
                            // column data; each is mapped to a key through the key column values,
                            // because the cache rows are ordered by the key column.
                            var rowIndex = rowIndicies[index];
                            try
                            {
                                //use KeyColumnName to get row because ha cache is sortet by this column :(
                                var keyColumnValues = valueListSearchCache.GetColumnValues(valueListSearchCache.KeyColumnName, clientIds);
                                var itemKey = keyColumnValues[rowIndex]?.ToString() ?? "";

                                var valueById = valueListSearchCache.GetEntryByKey(itemKey, clientId);
                                if (valueById != null)
                                {
                                    var valueListRowMatch = new ValueListRowMatch(valueById.Key, textToCheck, valueById);
                                    matches.Add(valueListRowMatch);
                                }
                            }
                            catch (Exception e)
                            {
                                // A failure on one row index is logged and that row skipped; the
                                // remaining indices and columns are still processed.
                                _log.ErrorFormat("Can not read index:{0} at position {1} for {2} ERR {3}", rowIndex, index, valueListSearchCache.KeyColumnName, e.Message);
                            }
                        }

                    }
                }
            }
            else
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Keine Erkennungsspalten für {0} definiert", field);
            }


            // Success means at least one row was resolved to an entry; indices whose key lookup
            // returned null add nothing.
            return matches.Count > 0;
        }


        /// <summary>
        /// For the fields named in a profile setting, when the field's value lists yield exactly
        /// one active value, that value becomes the field result (unless one exists) and the
        /// field's result is marked verified by rule.
        /// </summary>
        public void SetFieldValuesIfOnlyOneValueListEntryExists(RecognitionDocument document, Profile profile, int clientId)
        {
            var valueListService = ServiceFactory.Get<IValueListService>();
            var valueListServiceTemp = ServiceFactory.Get<IValueListServiceTemp>();
            var profileService = ServiceFactory.Get<IProfileService>();
            var fieldService = ServiceFactory.Get<IFieldService>();

            // Profiles without the setting, or with an empty value, leave the document unchanged.
            if (!profile.CustomSettings.ContainsKey(ProfileCustomSettingConstants.SetValueInValueListIfOneValueExistsFieldNames))
            {
                //nothing to do
                return;
            }

            var csvFieldNamesString = profile.CustomSettings[ProfileCustomSettingConstants.SetValueInValueListIfOneValueExistsFieldNames];
            if (string.IsNullOrEmpty(csvFieldNamesString))
            {
                return;
            }
            // The setting is a semicolon-separated list of field names, e.g. "Sender;Department";
            // each entry is compared exactly, without trimming, against the field's Name and
            // InternalName.
            var fieldNames = csvFieldNamesString.Split(';');

            var relevantFields = profileService.GetRelevantFieldsForProfile(profile);
            if (relevantFields != null)
            {
                // uns interessieren nur 'Suchen & Auswählen' Felder, von denen die ValueList-Beziehung kennen!
                foreach (var field in relevantFields)
                {
                    // A field is handled when either its display name or its internal name appears
                    // in the setting.
                    if (fieldNames.Contains(field.Name) || fieldNames.Contains(field.InternalName))
                    {
                        // Werte laden
                        foreach (var valueListId in field.ValueListIds)
                        {
                            // Value lists referenced by id but not yet attached to the field are
                            // fetched and attached; ids the service cannot resolve are skipped.
                            if (!field.ValueLists.Any(x => (x.Id == valueListId)))
                            {
                                var valueList = valueListService.GetValueList(valueListId);
                                if (valueList != null)
                                    field.ValueLists.Add(valueList);
                            }
                        }
                        // implizit: komplette descriptions für die Wertelisten!
                        foreach (var valueList in field.ValueLists)
                        {
                            if (valueList != null)
                            {
                                // komplette descriptions für die Wertelisten!
                                valueListService.GetValueListDescription(valueList);
                                if (valueList.ValueListDescription != null)
                                {

                                    // Active values are fetched for the whole field, not for the
                                    // current list, so with several lists this same check runs
                                    // once per list.
                                    var valueListValues = valueListServiceTemp.GetAllActiveValuesForValueLists(field);
                                    // Exactly one value is required; zero or several values leave
                                    // the field as it is.
                                    if (valueListValues != null && valueListValues.Count == 1)
                                    {
                                        // An existing result for the field is kept; a new one is
                                        // created only when none exists, using the single value as
                                        // text, -1 and an empty rectangle, and marked
                                        // user-specific.
                                        if (!document.Results.ContainsKey(field.Name))
                                        {
                                            var value = valueListValues[0]?.ToString() ?? "";

                                            var valueListRecognitionResult = fieldService.CreateRecognitionResultForField(
                                                field,
                                                clientId,
                                                value,
                                                -1,
                                                Rectangle.Empty,
                                                RecognitionSource.UserSpecific,
                                                RecognitionType.UserSpecific);
                                            document.AddFinalResult(field, valueListRecognitionResult);
                                        }
                                        // The lookup that follows expects the result to be stored
                                        // under field.Name; both an existing and a newly added
                                        // result end up verified by rule.
                                        var fieldResult = document.Results[field.Name];
                                        //set validity state to verified!!! because field is valid by this function!
                                        fieldResult.Validity =
                                            new ValidityContainer(ValidityState.Verified, ValiditySource.Rule);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Re-runs exact recognition on the results of value list fields and replaces their text
        /// and internal value with the first matching row. Both arguments must be non-null; a
        /// document without results is left unchanged.
        /// </summary>
        public void RunSynonymCheck(RecognitionDocument document, Profile profile)
        {
            if (document == null) 
                throw new ArgumentNullException("document");
            if (profile == null) 
                throw new ArgumentNullException("profile");

            if (document.Results != null)
            {
                var profileService = ServiceFactory.Get<IProfileService>();
                var relevantFields = profileService.GetRelevantFieldsForProfile(profile);

                if (relevantFields != null)
                {
                    var clientId = document.ClientId;
                    // uns interessieren nur 'Suchen & Auswählen' Felder, von denen die ValueList-Beziehung kennen!
                    foreach (var field in relevantFields)
                    {
                        // The result is fetched once per value list of the field, so when several
                        // lists match, a later list replaces the text and row set by an earlier
                        // one.
                        foreach (var valueList in field.ValueLists)
                        {
                            var result = document.GetFinalResult(field);
                            if (result != null)
                            {
                                // A missing value type is filled from the field before any check.
                                if (result.ValueType == null)
                                    result.ValueType = field.GetValueType();

                                //Skip wenn das Feld nicht fehlerhaft ist oder der Value schon per ComboBox ausgewählt oder manuell gesetzt wurde
                                //Manuelles eintragen des Values wird am Beginn der Schleife als bereits zugewiesen erkannt
                                if (
                                    !(result.Validity.IsWrong()
                                    && result.RecognitionSource != RecognitionSource.ComboBox
                                    && result.RecognitionSource != RecognitionSource.UserManual
                                    && result.RecognitionSource != RecognitionSource.UserSpecific
                                    && result.RecognitionSource != RecognitionSource.UserManualByValueList
                                    && result.RecognitionSource != RecognitionSource.NotSpecified)
                                    || result.RecognitionSource == RecognitionSource.UserManualByDistrictWhileCheckCode)
                                {
                                    // The condition holds for results that are not wrong, or that
                                    // were set by a combo box, by the user, user-specifically, by
                                    // user value list choice, with an unspecified source, or by
                                    // the district check; such results already holding an
                                    // IValueRow are left untouched.
                                    if (result.InternalValue is IValueRow)
                                    {
                                        continue;
                                    }
                                }

                                // Makes the value list service build the list's search cache
                                // before matching.
                                LoadValueList(valueList);

                                // Exact recognition with the document's client id and no
                                // alternative text.
                                var recognized = Recognize(result.Text, valueList, clientId);
                                if (recognized != null && recognized.Count > 0)
                                {
                                    // With several matching rows the first entry in the dictionary
                                    // is taken; no ambiguity check is done here, unlike the bool
                                    // overload.
                                    var kv = recognized.First();

                                    var valueRow = kv.Value;
                                    var key = kv.Key;

                                    //sollte der Key anders geschrieben sein als der Match so setzen und Validierung zurück
                                    result.Text = valueRow != null
                                        ? valueRow.DisplayValue
                                        : key;
                                    result.InternalValue = valueRow;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads every value list referenced by the field and sets ValueListsInitialized only when
        /// all of them loaded without an exception. A field without value list ids is not touched.
        /// </summary>
        public void InitializeValueList(Field field)
        {
            if (field.ValueListIds.Any())
            {
                // Failures do not stop the loop: each is logged, the other lists are still loaded,
                // and only the last exception is kept.
                Exception lastEx = null;
                var valueListService = ServiceFactory.Get<IValueListService>();
                foreach (var valueListId in field.ValueListIds)
                {
                    try
                    {
                        var valueList = valueListService.GetValueList(valueListId);
                        if (valueList != null)
                        {
                            LoadValueList((ValueList) valueList);
                        }
                    }
                    catch (Exception e)
                    {
                        _log.Error(e);
                        lastEx = e;
                    }
                }

                // Rethrowing after the loop means one failing list leaves ValueListsInitialized
                // false, so a later Initialize call tries again.
                if (lastEx != null)
                    throw lastEx;

                field.ValueListsInitialized = true;
            }
        }
        /// <summary>
        /// Prepares value lists for all relevant fields and columns of a profile; a null profile is
        /// replaced by the profile service's default profile.
        /// </summary>
        public void Initialize(Profile currentProfile)
        {
            IProfileService profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            if (currentProfile == null)
            {
                currentProfile = profileService.GetDefaultProfile();
            }
            List<Field> fields = profileService.GetRelevantFieldsAndColumnsForProfile(currentProfile);

            if (fields != null)
            {
                IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                foreach (Field field in fields)
                {
                    try
                    {
                        // DateTime.MinValue in LastValueListLoad marks a field whose lists were
                        // never loaded by the field service, so that initialization runs first.
                        if (field.LastValueListLoad == DateTime.MinValue)
                        {
                            fieldService.InitializeValueListsOnField(field);
                        }

                        // Skipped for fields already marked initialized, so repeated calls do not
                        // reload their lists.
                        if (!field.ValueListsInitialized)
                        {
                            InitializeValueList(field);
                        }
                    }
                    catch (Exception e)
                    {
                        // Errors are logged per field, so one failing field does not stop the
                        // others and Initialize itself does not throw for them.
                        _log.Error(e);
                    }
                }
            }
        }

        /// <summary>
        /// Convenience overload: resolves the search cache and the list from the id, then delegates
        /// to the overload taking both.
        /// </summary>
        public RecognitionResult RunValueListFullTextRecognitionForValueListAndField(
            Field valueListField,
            int valueListId,
            int clientId,
            int page,
            string textToCheck,
            List<valreza.AF.Common.PageOcr.OcrItem> wordCombinationsInTextToCheck)
        {

            var valueListService = ServiceFactory.Get<IValueListService>();
            IDatabaseSearchCache searchCache = valueListService.CreateDatabaseSearchCache(valueListId);
            var valueList = valueListService.GetValueList(valueListId);

            var result = RunValueListFullTextRecognitionForValueListAndField(valueListField, clientId, page, valueList, searchCache, textToCheck, wordCombinationsInTextToCheck);

            return result;
        }

        /// <summary>
        /// Runs the full-text algorithm for one list and field and turns its hits into a
        /// recognition result. Returns null when the algorithm returns no result or an empty result
        /// list.
        /// </summary>
        public RecognitionResult RunValueListFullTextRecognitionForValueListAndField(
            Field valueListField,
            int clientId,
            int page,
            IValueList valueList,
            IDatabaseSearchCache searchCache,
            string textToCheck,
            List<valreza.AF.Common.PageOcr.OcrItem> wordCombinationsInTextToCheck)
        {


            // The algorithm's settings are chosen per value list by the configuration factory.
            FullTextRecognitionConfiguration configuration = FullTextRecognitionConfigurationFactory.GetConfiguration(valueList);

            FullTextRecognitionAlgorithm algo = new FullTextRecognitionAlgorithm();

            _log.InfoFormat("Recognize: {0}", valueList.Name);
            Stopwatch sw = new Stopwatch();
            sw.Start();
            var textValueRecognitionResult = algo.Recognize(valueListField, configuration, searchCache, clientId, textToCheck, wordCombinationsInTextToCheck);
            sw.Stop();

            // Recognition time is written to the log under the list's name.
            sw.WriteToLogger(_log, "Recognize: " + valueList.Name);

            if (textValueRecognitionResult != null 
                && textValueRecognitionResult.Results != null
                && textValueRecognitionResult.Results.Count > 0)
            {
                // The first hit becomes the primary result, with its key as text and its row as
                // internal value.
                FullTextRecognitionResultForKey firstFullTextRecognitionResult = textValueRecognitionResult.Results.ElementAt(0);

                RecognitionResult recognitionResult = CreateRecognitionResult(valueListField, clientId, searchCache,
                    firstFullTextRecognitionResult);

                // With several hits the result carries alternatives; with one hit Alternatives is
                // set to null.
                if (textValueRecognitionResult.Results.Count > 1)
                {
                    recognitionResult.Alternatives = new List<string>();

                    // The loop includes the first hit again, so the primary key also appears among
                    // the alternatives; hits without a cached row are left out of both lists.
                    foreach (var result in textValueRecognitionResult.Results)
                    {
                        if (result.ValueRow != null)
                        {
                            RecognitionResult alternateRecognitionResult = CreateRecognitionResult(valueListField, clientId,
                                searchCache,
                                result);

                            recognitionResult.AlternativeResults.Add(alternateRecognitionResult);
                            recognitionResult.Alternatives.Add(result.MatchedKey);
                        }
                    }

                    // The text is kept only when all hits share one key: keys "A","A" give text
                    // "A", while "A","B" fall back to the input text.
                    var byKey = textValueRecognitionResult.Results.GroupBy(x => x.MatchedKey).ToList();
                    if (byKey.Count == 1)
                    {
                        recognitionResult.Text = byKey.Single().Key;
                    }
                    else
                    {
                        recognitionResult.Text = textToCheck;
                    }

                    IValueRow valueRow = recognitionResult.InternalValue as IValueRow;
                    if (valueRow != null)
                    {
                        // An ambiguous result does not carry a concrete row: any row is replaced
                        // by a dummy row built from the chosen text.
                        recognitionResult.InternalValue =
                            ValueRow.CreateDummy(recognitionResult.Text);
                    }
                }
                else
                {
                    recognitionResult.Alternatives = null;
                }
                return recognitionResult;
            }
            return null;
        }

        /// <summary>
        /// Builds a field result from one full-text hit, taking its key, page, region, OCR item and
        /// match percentage.
        /// </summary>
        private static RecognitionResult CreateRecognitionResult(Field valueListField, int clientId,
            IDatabaseSearchCache searchCache,
            FullTextRecognitionResultForKey firstFullTextRecognitionResult)
        {
            var firstValueRow = firstFullTextRecognitionResult.ValueRow;
            // A hit without a cached row has its row loaded from the search cache by key for this
            // client; that lookup may still return null.
            if (firstValueRow == null)
            {
                //not cached value Row. load it directly!
                firstValueRow = searchCache.GetEntryByKey(firstFullTextRecognitionResult.MatchedKey, clientId);
            }

            var recognitionResult = valueListField.CreateResult(
                firstFullTextRecognitionResult.MatchedKey,
                firstFullTextRecognitionResult.Page,
                firstFullTextRecognitionResult.Region,
                clientId,
                firstValueRow,
                "", firstFullTextRecognitionResult.OcrItem);

            // The match percentage of the hit is stored as the result's threshold points.
            recognitionResult.TresholdPoints = firstFullTextRecognitionResult.PercentMatching;

            return recognitionResult;
        }

        /// <summary>
        /// Like RecognizeValuesInTextByContains, but uses the cache's text-to-column matching and
        /// records for each row the text that matched it. allowMatchOnStartOrEnd is passed on to
        /// the cache; the method returns true when at least one row was resolved.
        /// </summary>
        public bool TryMatchTextToColumnValues(
            Field field,
            string textToCheckForContains,
            int valueListId,
            int clientId,
            out List<ValueListRowMatch> valueRows,
            bool allowMatchOnStartOrEnd = false)
        {
            valueRows = new List<ValueListRowMatch>();
            if (string.IsNullOrWhiteSpace(textToCheckForContains))
            {
                return false;
            }

            // Needs the search cache for the id to be preloaded in EntityCache; otherwise logs an
            // error and reports no match.
            if (!EntityCache.ValueListSearchCache.ContainsKey(valueListId))
            {
                _log.ErrorFormat("Cache enthält nicht die ValueListId: {0}", valueListId);
                return false;
            }

            var valueListSearchCache = EntityCache.ValueListSearchCache[valueListId];

            bool foundAtLeastOneSearchableColumn = false;
            var valueList = EntityCache.ValueLists[valueListId];
            List<ValueListColumnDescription> valueListColumnDescriptions = ((ValueList) valueList).ValueListDescription
                .ValueListColumnDescriptions;

            var columnValuesForRecognition = new List<string>();

            foreach (ValueListColumnDescription column in valueListColumnDescriptions)
            {
                bool useColumnValueForRecognition = ValueListExtensions.UseColumnValueForRecognition(column, valueList);
                if (!useColumnValueForRecognition) continue;

                foundAtLeastOneSearchableColumn = true;

                string columnName = column.ColumnName;

                columnValuesForRecognition.Add(columnName);
            }

            if (!foundAtLeastOneSearchableColumn)
                _log.WarnFormat("Es wurde für die Werteliste '{0}' keine Spalte für die Erkennung eingerichtet z.B. Synonym", valueList.Name);

            if (columnValuesForRecognition.Any())
            {
                // One client list serves all columns; only the caller's client is searched.
                var clientIds = new List<int>() { clientId };
                foreach (var columnName in columnValuesForRecognition)
                {
                    try
                    {
                        List<int> rowIndicies;
                        List<string> textMatchedByList;
                        // rowIndicies and textMatchedByList are read as parallel lists: the entry
                        // at the same position gives the text that matched that row.
                        if (valueListSearchCache.TryMatchTextToColumnValues(textToCheckForContains, columnName, clientIds,
                            out rowIndicies, out textMatchedByList, allowMatchOnStartOrEnd: allowMatchOnStartOrEnd))
                        {
                            for (int index = 0; index < rowIndicies.Count; index++)
                            {
                                var rowIndex = rowIndicies[index];
                                var matchedText = textMatchedByList[index];

                                //use KeyColumnName to get row because ha cache is sortet by this column :(
                                var keyColumnValues = valueListSearchCache.GetColumnValues(valueListSearchCache.KeyColumnName, clientIds);
                                // Row positions are translated to keys through the key column,
                                // because the cache rows are ordered by that column.
                                var itemKey = keyColumnValues[rowIndex]?.ToString() ?? "";

                                var valueById = valueListSearchCache.GetEntryByKey(itemKey, clientId);
                                if (valueById != null)
                                {
                                    var valueListRowMatch = new ValueListRowMatch(valueById.Key, matchedText, valueById);
                                    // Each match is logged with its key and the text that produced
                                    // it; duplicates across columns are kept.
                                    _log.InfoFormat("{0} recognized by {1}", valueById.Key, matchedText);

                                    valueRows.Add(valueListRowMatch);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // An exception ends processing of the current column only; matches already
                        // added stay, and the next column is still searched.
                        _log.Error(e);
                    }
                }
            }
            else
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Keine Erkennungsspalten für {0} definiert", field);
            }
            // Success means at least one resolved row across all recognition columns.
            return valueRows.Count > 0;
        }
    }
}

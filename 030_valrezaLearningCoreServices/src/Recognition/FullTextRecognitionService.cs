/*
 * Searches the OCR text of a document for values of profile fields that use regex lists (special
 * formats) or value lists, and writes the best candidates into the document's final field results
 * and line-item tables. Recognize drives the whole run. It reads three profile switches into
 * instance fields and builds a dictionary of candidate lists keyed by field id. It fills that
 * dictionary page by page through the regex and value-list helpers, then deduplicates it and hands
 * each list to WriteResultsToFieldsAndTables. Candidates come either from the whole OCR lines of a
 * page or from the text of results that other fields already have on that page (in-field search).
 * Writing narrows the candidates by parsing and filtering, merges several into one result with
 * alternatives, and places them into table rows by position.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Core.IServices.RegexLists;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Learning.Core.Services.Addresses.Recognition;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.ServiceBase;
using Ninject;

namespace valreza.Learning.Core.Services.Recognition
{
    /// <summary>
    /// Service for full-text based recognition
    /// </summary>
    public class FullTextRecognitionService : valreza.Learning.Core.ServiceBase.ServiceBase, IFullTextRecognitionService
    {
        #region Fields
        /// <summary>
        /// The logger of this service
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(FullTextRecognitionService));
        #endregion

        #region Fields

        /// <summary>
        /// Switches read from the profile at the start of a Recognize call that has fields to
        /// search, and then read by the matching and writing helpers. Because they are instance
        /// fields, the next call overwrites them. Public helpers called outside Recognize see
        /// whatever the last call left, or these initial values if there was none.
        /// </summary>
        private bool _removeSpecialCharsAndSpaces = true;
        /// <summary>
        /// When true, a regex match is kept only if an OCR item's text equals it exactly. A match
        /// with no locatable OCR item is dropped instead of falling back to the whole line.
        /// </summary>
        private bool _allowOnlyFullWordMatch = false;
        /// <summary>
        /// When true, list-typed fields keep only results that parse to a real, non-dummy value
        /// row, whatever the value lists' AllowNonListValues says.
        /// </summary>
        private bool _allowOnlyListValues = false;

        #endregion

        #region Methods

        /// <summary>
        /// Runs the full-text pass for one document. The order matters: settings, field selection
        /// and filtering, presetting the dictionary (later helpers index it without checks),
        /// loading value lists, the page loop, deduplication and finally writing. If the profile
        /// has no field with full-text or in-field search enabled, nothing happens, not even the
        /// settings update.
        /// </summary>
        public void Recognize(RecognitionContainer recognitionContainer)
        {
            // Each required part of the container is checked up front, because every later stage
            // dereferences the profile, the recognition document and the page reader.
            if (recognitionContainer == null) throw new ArgumentNullException("recognitionContainer");
            if (recognitionContainer.Profile == null) throw new ArgumentNullException("recognitionContainer.Profile");
            if (recognitionContainer.RecognitionDocument == null) throw new ArgumentNullException("recognitionContainer.RecognitionDocument");
            if (recognitionContainer.MultiPageResultReader == null) throw new ArgumentNullException("recognitionContainer.MultiPageResultReader");

            // The profile service supplies the fields and table columns that are relevant to this
            // profile.
            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            // Virtual fields are excluded. A field qualifies when either full-text search or
            // in-field search is on, so a field with only in-field search still takes part.
            var fieldsForFulltextSearch = profileService.GetRelevantFieldsAndColumnsForProfile(recognitionContainer.Profile)
                .Where(c => (c.IsFullTextSearchEnabled || c.IsInFieldSearchEnabled) && !c.IsVirtual).ToList();

            if (fieldsForFulltextSearch.Any())
            {
                // The settings are derived in order. With the defaults true, true and false,
                // only-list-values stays false and full-word match is true. That switches the
                // cleanup pass off, so only raw line text is matched by the regex search.
                _removeSpecialCharsAndSpaces = recognitionContainer.Profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Recognition_RemoveSpecialCharsAndSpacesInFullTextSearch, true);
                _allowOnlyFullWordMatch = recognitionContainer.Profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Recognition_AllowOnlyFullWordMatchInFullTextSearch, true);
                _allowOnlyListValues = recognitionContainer.Profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Recognition_AllowOnlyListValuesInFullTextSearch, false);
                if (_allowOnlyListValues)
                {
                    _allowOnlyFullWordMatch = true;
                }
                // Full-word matching turns the cleanup pass off, so a profile never runs both at
                // once.
                if (_allowOnlyFullWordMatch) {
                    _removeSpecialCharsAndSpaces = false;
                }

                // Holds the candidate results per field id. Every field searched in the page loop
                // needs an entry first, because the regex and value-list line helpers read it with
                // the indexer and would throw KeyNotFoundException otherwise.
                var resultsPerFieldId = new Dictionary<int, List<RecognitionResult>>();

                // A field can land in both lists when it has a special format and value lists.
                // Both searches then add to the same candidate list.
                var regexListFields = GetRegexListFields(fieldsForFulltextSearch);
                var valueListFields = GetValueListFields(fieldsForFulltextSearch);

                // Fields whose final result already comes from learning or from FullTextForked are
                // dropped here, so the page loop does not search them.
                valueListFields = FilterFieldsWithTrainingResults(valueListFields, recognitionContainer);
                regexListFields = FilterFieldsWithTrainingResults(regexListFields, recognitionContainer);

                // Presetting creates one empty list per field id. A field that is in both lists
                // still gets only one.
                PresetResultList(resultsPerFieldId, valueListFields);
                PresetResultList(resultsPerFieldId, regexListFields);

              

                var clientId = recognitionContainer.ClientId;

                // Both recognition services are resolved once and shared by all pages.
                var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListRecognitionService>();
                var regexListService = IoC_Kernel.Kernel.Instance.Get<IRegexListRecognitionService>();
                // The two receiver fields are looked up by internal name and searched in the text
                // that the ReceiverRegion field recognized on each page. This runs before the page
                // loop, so it ignores the page-skip rules and the document timeout. Its candidates
                // are written later only if the field is also among the full-text fields.
                RecFieldInReceiverRegion(recognitionContainer, resultsPerFieldId, valueListService, "ContactAtReceiver");
                RecFieldInReceiverRegion(recognitionContainer, resultsPerFieldId, valueListService, "DepartmentAtReceiver");


                // Value lists are loaded into the recognition service once, before any page is
                // searched, so every page lookup can use them.
                foreach (var valueListField in valueListFields)
                {
                    foreach (var valueList in valueListField.ValueLists)
                    {
                        valueListService.LoadValueList((ValueList)valueList);
                    }
                }

                var sw = new Stopwatch();
                sw.Start();
                // There are two time limits. A fixed 15 minutes covers the whole page loop and is
                // checked after each page. A per-page limit (profile setting, default 30000 ms) is
                // checked only inside the value-list line search, per field and page, after each
                // OCR line.
                int maxMinutesPerDocument = 15;
                int maxMilliSecondsPerPage = recognitionContainer.Profile.GetCustomSettingValue<int>("FullTextRecognitionMaxMilliSecondsPerPage", 30000);

                var settings = new RecognitionSettings(recognitionContainer.Profile);
                // PageSkipChecker is built from the profile's counts of top and bottom pages to
                // use. MustSkip receives the page number and the number of OCR pages.
                var checker = new PageSkipChecker(settings.CountOfTopPagesTosUse, settings.CountOfBottomPagesTosUse);

                var logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();

                // On each page, regex-list fields are searched before value-list fields. An
                // exception on one page is logged and the loop goes on with the next page, keeping
                // any candidates added before the failure.
                foreach (var page in recognitionContainer.MultiPageResultReader)
                {
                    if (checker.MustSkip(page.Page, recognitionContainer.MultiPageResultReader.OcrPages.Count))
                    {
                        continue;
                    }
                    try
                    {
                        // Each pass is wrapped in a SimpleAutoStopwatch labelled with the page
                        // number, which is disposed when the block ends.
                        using (new SimpleAutoStopwatch("Fulltext RecRegexListFields for Page: " + page.Page))
                        {
                            RecRegexListFields(recognitionContainer, resultsPerFieldId, regexListFields, page, regexListService, clientId);
                        }
                        using (new SimpleAutoStopwatch("Fulltext RecValueListFields for Page: " + page.Page))
                        {
                            RecValueListFields(recognitionContainer, resultsPerFieldId, valueListFields, page, valueListService, clientId, maxMilliSecondsPerPage);
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }

                    // The document limit is checked only after a page completes, so one slow page
                    // can push the total past 15 minutes. With a debugger attached, the limit is
                    // logged and ignored.
                    if (sw.Elapsed.TotalMinutes > maxMinutesPerDocument)
                    {
                        if (!Debugger.IsAttached)
                        {
                            _log.WarnFormat("Timeout: Break after Page {0}/{1} after {2}ms", page.Page, recognitionContainer.MultiPageResultReader.PageCount, sw.ElapsedMilliseconds);
                            break;
                        }
                        _log.WarnFormat("Timeout: Break after Page {0}{1} after {2}ms (Ignored Debugger is Attached)", page.Page, recognitionContainer.MultiPageResultReader.PageCount, sw.ElapsedMilliseconds);
                    }
                }
                sw.Stop();
                // The elapsed time goes both to the document's recognition log and to the class
                // logger.
                logService.WriteLog(recognitionContainer, "Rec[Value/Regex]ListFields in {0}ms", "Debug", sw.ElapsedMilliseconds.ToString()); 
                _log.InfoFormat("Rec[Value/Regex]ListFields in {0}ms", sw.ElapsedMilliseconds);

                // Duplicates are removed and each list is capped before writing. Empty lists,
                // meaning fields with nothing found, are skipped. A failure while writing one
                // field is logged without stopping the others.
                DistinctData(resultsPerFieldId);
                foreach (KeyValuePair<int, List<RecognitionResult>> recResultsPerFieldId in resultsPerFieldId)
                {
                    if (recResultsPerFieldId.Value.Count > 0)
                    {
                        try
                        {
                            WriteResultsToFieldsAndTables(recognitionContainer, recResultsPerFieldId, fieldsForFulltextSearch);
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Replaces each field's list with its distinct results, using RecognitionResult's own
        /// equality, and caps it at 100. Example: 250 distinct candidates for one field are ordered
        /// by page, then line, and the first 100 are kept after a warning. With a debugger
        /// attached, DebugCTTools breaks once.
        /// </summary>
        private static void DistinctData(Dictionary<int, List<RecognitionResult>> resultsPerFieldId)
        {
            // Keys are copied to an array first, because the loop assigns new lists into the
            // dictionary while iterating.
            var keys = resultsPerFieldId.Keys.ToArray();
            foreach (var key in keys)
            {
                List<RecognitionResult> list = resultsPerFieldId[key];
                int oldCount = list.Count;
                if (oldCount > 0)
                {
                    List<RecognitionResult> tempList = list.Distinct().ToList();
                    resultsPerFieldId[key] = tempList;

                    var newCount = resultsPerFieldId[key].Count;

                    //Rate limit regel: 100
                    if (newCount > 100)
                    {
                        var errorMsg = string.Format("Für FieldId:{0} sind {1} Ergebnisse vorhanden! Ergebnisse werden aus Performancegründen gelöscht!", key, list.Count);
                        tempList = tempList.OrderBy(x => x.Page).ThenBy(x => x.Line).Take(100).ToList();
                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(errorMsg);
                        _log.WarnFormat(errorMsg);
                        resultsPerFieldId[key] = tempList;
                    }
                }
            }
        }

        /// <summary>
        /// Removes the results from the given fields that have any result for synonym or valuelist search with source learning
        /// </summary>
        /// <param name="fieldsForFulltextSearch"></param>
        /// <param name="recognitionContainer"></param>
        /// <returns></returns>
        private List<Field> FilterFieldsWithTrainingResults(List<Field> fieldsForFulltextSearch, RecognitionContainer recognitionContainer)
        {
            // Returns a new list holding the fields that have no final result yet, or whose final
            // result came from a source other than learning or FullTextForked. Each skipped field
            // is logged with its existing value. The input list is left unchanged.
            if (recognitionContainer == null) throw new ArgumentNullException("recognitionContainer");

            var fields = new List<Field>(fieldsForFulltextSearch.Count);
            foreach (var field in fieldsForFulltextSearch)
            {
                // GetFinalResult reads the field's current final result from the recognition
                // document.
                var finalResult = recognitionContainer.RecognitionDocument.GetFinalResult(field);

                if ((finalResult != null) &&
                    ((finalResult.RecognitionSource.IsLearning() ||
                      (finalResult.RecognitionSource == RecognitionSource.FullTextForked))))
                {
                    _log.InfoFormat("Für '{0}' wird die Volltexterkennung nicht ausgeführt da bereits ein trainierter Wert '{1}' vorhanden ist!", field.Name, finalResult.Text);
                    continue;
                }

                fields.Add(field);
            }

            return fields;
        }

        /// <summary>
        /// Searches one field, given by internal name, inside the results of the ReceiverRegion
        /// field on every page of the reader. If either field is not defined, nothing is searched.
        /// Results go to the field's own dictionary entry, which RunValueListRecognitionInFieldText
        /// creates when it is missing.
        /// </summary>
        private void RecFieldInReceiverRegion(RecognitionContainer recognitionContainer, Dictionary<int, List<RecognitionResult>> resultsPerFieldId, IValueListRecognitionService valueListService, string internalNameOfField)
        {
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var fieldToSearchFor = fieldService.GetFieldByInternalName(internalNameOfField);
            if (fieldToSearchFor != null)
            {
                var fieldRegionReceiverRegion = fieldService.GetFieldByInternalName("ReceiverRegion");
                if (fieldRegionReceiverRegion != null)
                {
                    foreach (var singlePageResultReader in recognitionContainer.MultiPageResultReader)
                    {
                        var fieldsToSearchIn = new List<Field>() {fieldRegionReceiverRegion};
                        RunValueListRecognitionInFieldText(fieldToSearchFor, singlePageResultReader, recognitionContainer, valueListService, resultsPerFieldId, fieldsToSearchIn);
                    }
                }
            }
        }

        /// <summary>
        /// Put empty list for each field to the Dictionary
        /// </summary>
        /// <param name="resultsPerFieldId"></param>
        /// <param name="fields"></param>
        private static void PresetResultList(Dictionary<int, List<RecognitionResult>> resultsPerFieldId, List<Field> fields)
        {
            foreach (var field in fields)
            {
                // The ContainsKey guard lets the same field arrive through both the value-list and
                // the regex-list call without Add throwing on a duplicate key.
                if (!resultsPerFieldId.ContainsKey(field.Id))
                    resultsPerFieldId.Add(field.Id, new List<RecognitionResult>());
            }
        }

        /// <summary>
        /// Runs the recognition for all regexList fields and fills the resultsPerFieldId
        /// Note: resultsPerFieldId must be prepared with empty results for the fields
        /// </summary>
        /// <param name="recognitionContainer"></param>
        /// <param name="resultsPerFieldId"></param>
        /// <param name="regexListFields"></param>
        /// <param name="page"></param>
        /// <param name="regexListService"></param>
        /// <param name="clientId"></param>
        private void RecRegexListFields(RecognitionContainer recognitionContainer, Dictionary<int, List<RecognitionResult>> resultsPerFieldId,
            List<Field> regexListFields, SinglePageResultReader page, IRegexListRecognitionService regexListService, int clientId)
        {
            // A page without ShortGroups is skipped by returning early. The same guard sits in
            // each per-page helper.
            if (page.ShortGroups == null) return;

            var logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();

            foreach (var field in regexListFields)
            {
                if (field.IsVirtual)
                    continue;

                // Writes one debug line per field and page to the document's recognition log.
                logService.WriteLog(recognitionContainer, "Search for '{0}' in Fulltext on Page {1}", "Debug", field.DisplayName, page.Page.ToString());

                // Only SpecialFormatFieldType entries carry special formats. Each assigned format
                // is loaded and searched separately, so a field with two formats is matched twice
                // per line and can collect candidates from both.
                foreach (var specialFormatScanFieldType in field.FieldTypes.OfType<SpecialFormatFieldType>())
                {
                    foreach (var specialFormat in specialFormatScanFieldType.AssignedSpecialFormats)
                    {
                        // Specialformat aufgebaut aus Liste
                        InitSpecialFormat(regexListService, specialFormat, out int regexListId);

                        bool fold;
                        // Infield Recognition
                        if (field.IsInFieldSearchEnabled)
                        {
                            // The in-field ids are parsed again for every special format of the
                            // field. The text to search comes from the existing results of those
                            // fields on this page.
                            List<Field> fieldsToSearchIn = GetFields(field.InFieldSearchFieldIds);

                            RunRegexListRecognitionInFieldText(recognitionContainer, resultsPerFieldId, page, regexListService, 
                                                               regexListId, field, fieldsToSearchIn);
                        }

                        // A field whose name ends with "_Suchfeld" is searched line by line even
                        // when full-text search is off for it.
                        fold = field.Name.EndsWith("_Suchfeld");

                        if (field.IsFullTextSearchEnabled | fold)
                        {
                            RunRegexListRecognitionOnFullTextByLine(recognitionContainer, resultsPerFieldId, page, 
                                                                    regexListService, regexListId, field);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the format's RegexListId to the out parameter. When the id is positive, it also
        /// loads that regex list into the recognition service and attaches it to the format. For a
        /// format with RegexListId 0 nothing is loaded, and the per-text helpers later return early
        /// because they reject ids below 1.
        /// </summary>
        private static void InitSpecialFormat(IRegexListRecognitionService regexListService, SpecialFormat specialFormat, out int regexListId)
        {
            // Specialformat aufgebaut aus Liste
            regexListId = specialFormat.RegexListId;
            if (regexListId > 0)
            {
                var regexListEntityService = IoC_Kernel.Kernel.Instance.Get<IRegexListService>();
                var regexList = regexListEntityService.GetRegexList(regexListId);
                regexListService.LoadRegexList(regexList, false);
                specialFormat.RegexList = regexList;
            }
        }

        /// <summary>
        /// Tries every OCR line of the page. An exception on one line is logged and the next line
        /// is still tried.
        /// </summary>
        private void RunRegexListRecognitionOnFullTextByLine(RecognitionContainer recognitionContainer, Dictionary<int, List<RecognitionResult>> resultsPerFieldId, SinglePageResultReader page, IRegexListRecognitionService regexListService, int regexListId, Field regexListField)
        {
            if (page.ShortGroups == null) return;

            foreach (var ocrLine in page.OcrLines)
            {
                try
                {
                    RunRegexListRecognition(recognitionContainer, resultsPerFieldId, page, regexListService, regexListField, ocrLine, regexListId);
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Matches the raw OCR text of a line. When cleanup is enabled, it matches a second time
        /// against the text with special characters and spaces removed and foreign characters
        /// replaced. The second pass is skipped when cleanup changes nothing. Both passes add to
        /// the same candidate list, and DistinctData removes duplicates later.
        /// </summary>
        private void RunRegexListRecognition(RecognitionContainer recognitionContainer, Dictionary<int, List<RecognitionResult>> resultsPerFieldId,
            SinglePageResultReader page, IRegexListRecognitionService regexListService, Field regexListField, OcrLine line, int formatOrRegexListId)
        {
            if (page.ShortGroups == null) return;

            // Achung in .Text Feld befinden sich die Rohwerte des OCRS. RecognitionText enthält den Wert der dann jeweils auch
            // in die Tabellen / Felder landen sollte. Daher hier immer .Text
            string text = line.Text;

            // An id below 1 means InitSpecialFormat loaded no regex list, so there is nothing to
            // match.
            if (formatOrRegexListId < 1) return;

            if (!string.IsNullOrWhiteSpace(text))
            {
                RunRegexListRecognitionForText(recognitionContainer, resultsPerFieldId, page, regexListService, regexListField, line, formatOrRegexListId, text);

                //if RemoveSpecialCharsAndSpaces Enabled, Run recreognition again for string with removed Spaces and SpecialChars
                if (_removeSpecialCharsAndSpaces)
                {
                    try
                    {
                        // A failure in the cleanup or in the second pass is logged and does not
                        // undo the candidates from the first pass.
                        text = line.Text.RemoveSpecialChars(true).Replace(" ", "").ReplaceForeignCharacters();
                        if (text != line.Text)
                        {
                            if (!string.IsNullOrWhiteSpace(text))
                            {
                                RunRegexListRecognitionForText(recognitionContainer, resultsPerFieldId, page, regexListService, regexListField, line, formatOrRegexListId, text);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Turns the regex matches in one text into candidates with page positions. For each
        /// distinct match it looks for OCR items of the line whose text matches. Without any item,
        /// the candidate takes the whole line's region, unless full-word matching is on. With
        /// items, one candidate is added per item. Under full-word matching an item counts only if
        /// its text equals the match exactly, so match "12345" and item text "12345," give nothing.
        /// </summary>
        private void RunRegexListRecognitionForText(RecognitionContainer recognitionContainer, Dictionary<int, List<RecognitionResult>> resultsPerFieldId,
            SinglePageResultReader page, IRegexListRecognitionService regexListService, Field regexListField, OcrLine line, int regexListId, string normalizedText)
        {
            List<string> matches;
            if (regexListService.RecognizeIndexOf(normalizedText, regexListId, out matches))
            {
                if (matches.Any())
                {
                    matches = matches.Distinct().ToList();

                    // Candidates carry the client id of the container's client, or
                    // Client.NonClientId when there is none.
                    var clientId = (recognitionContainer != null && recognitionContainer.Client != null) ? recognitionContainer.Client.Id : Client.NonClientId;

                    // Built once per line and reused as the linked OCR item for every match that
                    // finds no items of its own.
                    var wholeLine = line.InnerItems.ConnectItem();

                    foreach (var match in matches)
                    {
                        // GetItemsForText returns the OCR items of this line that correspond to
                        // the match text.
                        List<OcrItem> itemsWithRegion = line.GetItemsForText(match);

                        // The retry passes a selector that applies the same cleanup to item text
                        // when that switch is on, and leaves the text unchanged otherwise.
                        if (!itemsWithRegion.Any())
                        {
                            itemsWithRegion = line.GetItemsForText(match, s => _removeSpecialCharsAndSpaces ? s.RemoveSpecialChars(true).Replace(" ", "").ReplaceForeignCharacters() : s);
                        }

                        // Indexes the dictionary directly, so the field's entry must have been
                        // preset.
                        var results = resultsPerFieldId[regexListField.Id];
                        if (itemsWithRegion.Count == 0)
                        {
                            if (_allowOnlyFullWordMatch)
                            {
                                continue;
                            }
                            // In this fallback candidate, the line's region and the connected
                            // whole-line item replace a missing item. An empty string is passed
                            // where value-list candidates pass their joined match texts.
                            var recognitionResult = regexListField.CreateResult(match, page.Page, line.Region, clientId, null, string.Empty, wholeLine);
                            results.Add(recognitionResult);
                        }
                        else
                        {
                            foreach (var itemWithRegion in itemsWithRegion)
                            {
                                if (_allowOnlyFullWordMatch && match != itemWithRegion.Text)
                                {
                                    continue;
                                }

                                var recognitionResult = regexListField.CreateResult(match, page.Page, itemWithRegion.Region, clientId, null, string.Empty, itemWithRegion);
                                results.Add(recognitionResult);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks one of two searches per value-list field. The full-text algorithm is used when the
        /// profile enables it for the field. Otherwise the value and synonym check runs, except for
        /// fields that have any special format.
        /// </summary>
        private void RecValueListFields(RecognitionContainer container, Dictionary<int, List<RecognitionResult>> resultsPerFieldId,
                                        List<Field> valueListFields, SinglePageResultReader page, 
                                        IValueListRecognitionService valueListRecognitionService, int clientId, int maxMilliSecondsPerPage = 30000)
        {
            if (page.ShortGroups == null) return;

            var logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();

            foreach (var field in valueListFields)
            {
                if (field.IsVirtual)
                    continue;

                bool hasLearning = UseFullTextAlgorithm(container.Profile, field);
                if (hasLearning)
                {
                    logService.WriteLog(container, "Use FullTextAlgorithm for '{0}' in Fulltext on Page {1}", "Debug", field.DisplayName, page.Page.ToString());

                    _log.DebugFormat("Use FullTextAlgorithm for {0}", field.Name);
                    List<RecognitionResult> recognitionResultsForField = resultsPerFieldId[field.Id];
                    RunRecognitionWithFullTextAlgorithm(recognitionResultsForField, field, page, valueListRecognitionService, clientId);
                }
                else
                {
                    if (field.FieldTypes.Any(x => x.HasSpecialFormats))
                    {
                        //keine Synonyme ausführen wenn es bereits specialformat angelegt hat
                        continue;
                    }
                    logService.WriteLog(container, "Use ValueAndSynonymCheck for '{0}' in Fulltext on Page {1}", "Debug", field.DisplayName, page.Page.ToString());
                    
                    _log.DebugFormat("Use ValueAndSynonymCheck for {0}", field.Name);
                    RunSafeValueAndSynonymCheck(field, page, container, valueListRecognitionService, resultsPerFieldId, maxMilliSecondsPerPage);
                }
            }
        }

        /// <summary>
        /// Returns true if the UseFullTextAlgorithm option is enabled for the given field
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        public static bool UseFullTextAlgorithm(Profile profile, Field field)
        {
            // Looks up a per-field profile setting whose key is FullTextAlgorithmEnabled followed
            // by the field's Name, defaulting to false. For a field named "Total", the key is that
            // constant with "Total" appended.
            if (profile == null) throw new ArgumentNullException("profile");
            if (field == null) throw new ArgumentNullException("field");

            var fieldName = ProfileCustomSettingConstants.FullTextAlgorithmEnabled + field.Name;
            bool fieldHasEnabledOption = profile.GetCustomSettingValue<bool>(fieldName, false);
            return fieldHasEnabledOption;
        }

        /// <summary>
        /// Runs the in-field search and the line-by-line value-list search for one field and page.
        /// Both may run, and both add to the field's candidates. Fields without value list ids are
        /// left alone. The line search adds through the indexer, so the field's entry must exist. A
        /// limit of 0 means no per-page time limit.
        /// </summary>
        public void RunSafeValueAndSynonymCheck(Field valueListField, SinglePageResultReader page, RecognitionContainer container,
            IValueListRecognitionService valueListService, Dictionary<int, List<RecognitionResult>> resultsPerFieldId, int maxMilliSecondsPerPage = 0)
        {
            if (page.ShortGroups == null) return;

            if (valueListField.ValueListIds.Count > 0)
            {
                if (valueListField.IsInFieldSearchEnabled)
                {
                    _log.DebugFormat("Use IsInFieldSearch for {0}", valueListField.Name);
                    var fieldsToSearchIn = GetFields(valueListField.InFieldSearchFieldIds);
                    // An in-field search with no target fields only logs a warning.
                    if (fieldsToSearchIn.Any())
                    {
                        RunValueListRecognitionInFieldText(valueListField, page, container, valueListService, resultsPerFieldId, fieldsToSearchIn);
                    }
                    else
                    {
                        _log.WarnFormat("Kein Feld für {0} in dem gesucht werden soll definiert!", valueListField.Name);
                    }
                }
                if (valueListField.IsFullTextSearchEnabled)
                {
                    var recognitionResults = resultsPerFieldId[valueListField.Id];
                    var clientId = container.ClientId;
                    _log.DebugFormat("Use FullTextSearch for {0}", valueListField.Name);
                    var results = RunValueListRecognitionInFullTextByLines(valueListField, page, clientId, valueListService, maxMilliSecondsPerPage);

                    if (results != null)
                        recognitionResults.AddRange(results);
                }
            }
        }

        /// <summary>
        /// Runs the valuelist (and synonym) recognition in the full text (by running through the lines of the fulltext)
        /// </summary>
        /// <param name="field"></param>
        /// <param name="page"></param>
        /// <param name="clientId"></param>
        /// <param name="valueListService"></param>
        /// <param name="maxMilliSecondsPerPage">Optional timeout</param>
        /// <returns></returns>
        public List<RecognitionResult> RunValueListRecognitionInFullTextByLines(Field field, SinglePageResultReader page, int clientId, 
            IValueListRecognitionService valueListService, int maxMilliSecondsPerPage = 0)
        {
            // Searches every OCR line of a page against each of the field's value lists and
            // returns new candidates. It does not touch the shared dictionary. One stopwatch
            // covers all value lists of the call. With a limit of 30000 ms, a call that passes 30
            // s while on its second list returns what it has so far. A limit of 0 or less disables
            // the check, and with a debugger attached the timeout is only logged.
            var results = new List<RecognitionResult>();

            if (page.ShortGroups == null) return results;

            if (field.ValueListIds.Count == 0) return results;

            var sw = new Stopwatch();
            sw.Start();

            foreach (var valueListId in field.ValueListIds)
            {
                // A value list missing from EntityCache.ValueListSearchCache is skipped with an
                // error, and the other lists are still searched.
                if (!this.EntityCache.ValueListSearchCache.ContainsKey(valueListId))
                {
                    _log.ErrorFormat("Cache enthält nicht die ValueListId: {0}", valueListId);
                    continue;
                }

                foreach (var ocrLine in page.OcrLines)
                {
                    // The limit is checked before each line, so one slow
                    // CheckIfTextContainsColumnValue call can overrun it.
                    if (maxMilliSecondsPerPage > 0 && sw.ElapsedMilliseconds > maxMilliSecondsPerPage)
                    {
                        if (!Debugger.IsAttached)
                        {
                            _log.WarnFormat("Timeout: Break Page {0} after {1}ms", page.Page, sw.ElapsedMilliseconds);
                            return results;
                        }
                        _log.WarnFormat("Timeout: Break Page {0} after {1}ms (Ignored Debugger is Attached)", page.Page, sw.ElapsedMilliseconds);
                    }

                    List<ValueListRowMatch> matches;
                    // Returns true when the line text contains a column value of the list. The
                    // found rows come back in matches.
                    bool valueListContainsTextInIt = valueListService.CheckIfTextContainsColumnValue(field, ocrLine.Text, valueListId, clientId, out matches);

                    if (valueListContainsTextInIt)
                    {
                        //Texte mit langen länge bevorzugen
                        matches = matches.OrderByDescending(x => x.Text.Length).ToList();
                        // All match texts of the line are joined with commas, longest first, and
                        // the result is stored on every candidate from this line.
                        string matchesText = matches.Select(x => x.Text).Aggregate((i, j) => i + "," + j);

                        //Falls mehrere Treffer mit gleichem Key vorhanden
                        //sind nimm den Treffer mit dem längsten Treffer
                        var distinctKeeys = matches.Select(x => x.Key).Distinct().ToList();
                        // Different keys on one line are all kept as separate candidates; the
                        // warning only reports the conflict. Example: "Red Box" (key 7), "Blue"
                        // (key 9) and "Red" (key 7), sorted by length, give keys 7 and 9, and key
                        // 7 uses "Red Box".
                        if (distinctKeeys.Count > 1)
                        {
                            string msg = string.Format("{2} Konflikte bei {0}: {1}", field.DisplayName, string.Join(";", matches), distinctKeeys.Count);
                            _log.WarnFormat(msg);
                        }

                        foreach (var key in distinctKeeys)
                        {
                            // The match's Key, not its text, becomes the candidate's value.
                            var match = matches.First(x => x.Key == key);
                            var valueRow = match.ValueRow;
                            if (valueRow == null)
                            {
                                continue;
                            }

                            // A null item list produces no candidate for this key. An empty list
                            // falls back to the line's region and connected item, unless full-word
                            // matching is on. Items that are found are used without an exact-text
                            // check.
                            List<OcrItem> itemsWithRegion = ocrLine.GetItemsForText(match.Text);

                            if (itemsWithRegion != null)
                            {
                                if (itemsWithRegion.Count == 0)
                                {
                                    if (_allowOnlyFullWordMatch)
                                    {
                                        continue;
                                    }
                                    var connectedOcrItem = ocrLine.InnerItems.ConnectItem();
                                    var recognitionResult = field.CreateResult(key, page.Page, ocrLine.Region, clientId, valueRow, matchesText, connectedOcrItem);
                                    // Line-search candidates get TresholdPoints 0, while in-field
                                    // candidates get 100.
                                    recognitionResult.TresholdPoints = 0;
                                    lock (results)
                                    {
                                        results.Add(recognitionResult);
                                    }
                                }
                                else
                                {
                                    foreach (var itemWithRegion in itemsWithRegion)
                                    {
                                        var recognitionResult = field.CreateResult(key, page.Page, itemWithRegion.Region, clientId, valueRow, matchesText, itemWithRegion);
                                        recognitionResult.TresholdPoints = 0;
                                        lock (results)
                                        {
                                            results.Add(recognitionResult);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            sw.Stop();
            // WriteToLogger receives the stopwatch together with the threshold values listed here.
            sw.WriteToLogger(_log, "RunValueListRecognitionInFullTextByLines", 60000, 15000, 10000, 1000);
            return results;
        }

        /// <summary>
        /// For each value list of the field, asks the recognition service for a single result from
        /// the page's full text and its long OCR groups, and skips null answers. Candidates go
        /// straight into the field's list, which must already exist.
        /// </summary>
        private void RunRecognitionWithFullTextAlgorithm(List<RecognitionResult> recognitionResultsForField, Field valueListField, SinglePageResultReader page, IValueListRecognitionService valueListRecognitionService, int clientId)
        {
            if (page.ShortGroups == null) return;

            var ocrItems = page.LongGroups.ToList();
            foreach (var valueListId in valueListField.ValueListIds)
            {
                // ocrItems is built once from LongGroups and reused for every value list.
                var recognitionResult = valueListRecognitionService.RunValueListFullTextRecognitionForValueListAndField(valueListField, valueListId, clientId, page.Page, page.FullText, ocrItems);

                if (recognitionResult != null)
                {
                    recognitionResultsForField.Add(recognitionResult);
                }
            }
           
        }

        /// <summary>
        /// Returns the fields of the given fieldList that has any regexList enabled
        /// </summary>
        /// <param name="fields"></param>
        /// <returns></returns>
        private static List<Field> GetRegexListFields(List<Field> fields)
        {
            var regexListFields = fields.Where(c => c.IsSpecialFormatField()).ToList();

            return regexListFields;
        }

        /// <summary>
        /// Returns the fields of the given fieldList that has any valueList enabled
        /// </summary>
        /// <param name="fields"></param>
        /// <returns></returns>
        private static List<Field> GetValueListFields(List<Field> fields)
        {
            var valueListFields = fields.Where(c => c.ValueListIds.Any()).ToList();

            return valueListFields;
        }

        /// <summary>
        /// Writes the recognition results to the fields with the given id
        /// </summary>
        /// <param name="recognitionContainer"></param>
        /// <param name="recResultsPerFieldId"></param>
        /// <param name="fields"></param>
        private void WriteResultsToFieldsAndTables(RecognitionContainer recognitionContainer,
            KeyValuePair<int, List<RecognitionResult>> recResultsPerFieldId, List<Field> fields)
        {
            // Looks the field up among the full-text fields by id. Candidates for a field outside
            // that list, for example a receiver field that is not enabled for search, are logged
            // as an error and discarded.
            var field = fields.FirstOrDefault(c => c.Id == recResultsPerFieldId.Key);

            if (field == null)
            {
                _log.ErrorFormat("Das Feld mit der Id '{0}' ist nicht für IsFullTextSearchEnabled aktiviert!", recResultsPerFieldId.Key);
                return;
            }
            var logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();

            //can be empty because Dictionary was prepared
            var recognitionResults = recResultsPerFieldId.Value;
            if (!recognitionResults.Any())
            {
                _log.InfoFormat("Es ist kein Wert für {0}/{1} vorhanden!", field.DisplayName, field.InternalName);
                return;
            }

            // For plain text fields, the raw text is first stored as InternalValue. Any IValueRow
            // held there is replaced, so parsing below uses the text rather than a row key.
            if(!field.IsAmountType() &&
                    !field.IsDateType() &&
                    (field.ValueType.ValueType == FieldValueType.Value.Text))
            {
                foreach (var result in recognitionResults)
                {
                    result.InternalValue = result.Text;
                }
            }

            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldFormatParser>();

            var resultsToRemove = new List<RecognitionResult>();
             // Example: for a list-typed field whose only value list has AllowNonListValues false,
             // results are restricted to list entries even with the profile switch off. If any of
             // its lists allows non-list values, only the switch can restrict it.
             bool allowOnlyListEntries = field.ValueType.ValueType == FieldValueType.Value.List && (_allowOnlyListValues ||
                                                              !field.ValueLists.Any(x => x.AllowNonListValues));
            // Each candidate is normalized, then parsed from its text, or from the row key when
            // InternalValue is an IValueRow. Candidates that fail to parse, are not list entries
            // when that is required, or are blank are collected and removed after the loop,
            // because the list cannot change during the foreach.
            foreach (var recognitionResult in recognitionResults)
            {
                var normalizationService = this.ServiceFactory.Get<INormalizationService>();
                var normalizationHelperForTraining = new NormalizationHelperForTraining(normalizationService);
                // NormalizationHelperForTraining rewrites Text before parsing, so the parser sees
                // the normalized form.
                recognitionResult.Text = normalizationHelperForTraining.ApplyNormalization(field, recognitionResult.Text);
                var parseText = recognitionResult.Text;
                var anyValueRow = recognitionResult.InternalValue as IValueRow;
                if (anyValueRow != null)
                {
                    parseText = anyValueRow.Key;
                }
                var parsed = fieldService.Parse(field, parseText, recognitionContainer.ClientId);
                if (!parsed.Matched)
                {
                    resultsToRemove.Add(recognitionResult);
                    continue;
                }

                // The parsed value and text replace the candidate's own values.
                if (recognitionResult.InternalValue != parsed.ParsedValue)
                {
                    recognitionResult.InternalValue = parsed.ParsedValue;
                }

                if (recognitionResult.Text != parsed.ParsedText)
                {
                    recognitionResult.Text = parsed.ParsedText;
                }

                // This is checked after parsing, so it is the parsed value, not the original one,
                // that must be a real value row.
                if (allowOnlyListEntries)
                {
                    anyValueRow = recognitionResult.InternalValue as IValueRow;
                    if (anyValueRow == null || anyValueRow.IsDummy)
                    {
                        resultsToRemove.Add(recognitionResult);
                        continue;
                    }
                }
                if (string.IsNullOrWhiteSpace(recognitionResult.Text))
                {
                    resultsToRemove.Add(recognitionResult);
                }
            }

            // Each removed candidate is written to both logs together with the field name.
            foreach (var recognitionResult in resultsToRemove)
            {
                recognitionResults.Remove(recognitionResult);
                _log.WarnFormat("Removed: {0} as possible Result for {1}", recognitionResult.Text, field.Name);
                logService.WriteLog(recognitionContainer, "Removed: {0} as possible Result for {1}", "Debug", recognitionResult.Text, field.Name);
            }

            // With nothing left after parsing, the field and its tables stay untouched.
            if (!recognitionResults.Any())
            {
                _log.InfoFormat("Es ist kein Wert vorhanden!");
                return;
            }

            // Logged after removal, so the count covers parsed candidates only, and at most 10 are
            // listed.
            WriteDebugLog(recognitionContainer, logService, recognitionResults, field, 10);

            // Two narrowing filters follow, and each is applied only when it keeps some but not
            // all candidates, so neither can empty the list. Example: of 5 candidates, 2 with a
            // real value row leave 2; none with a row leave all 5. A failure in either filter
            // keeps the list as it was at that point.
            try
            {  
                if (field.ValueType.ValueType == FieldValueType.Value.List)
                {
                    var matchedRecognitionResults = recognitionResults.Where(x =>
                    {
                        var valueRow = x.InternalValue as IValueRow;
                        return !valueRow.IsNullOrDummy();
                    }).ToList();

                    if(matchedRecognitionResults.Any() && matchedRecognitionResults.Count != recognitionResults.Count)
                    {
                        logService.WriteLog(recognitionContainer, "Filter '{0}' possible Results from Fulltext {1} to {2} existing List-Entries", "Debug",
                                            recognitionResults.Count.ToString(), field.DisplayName, matchedRecognitionResults.Count.ToString());
                        recognitionResults = matchedRecognitionResults;
                    }
                }
                
                // select only possible candidates 
                var matchedOcrItemRecResults = recognitionResults.Where(x => x.LinkedOcrItem != null &&
                                                                 ((x.LinkedOcrItem.InnerItems.Count == 1) ||
                                                                 x.LinkedOcrItem.Text == x.Text)).ToList();
                // A candidate counts here when it is linked to an OCR item that has a single inner
                // item, or whose text equals the candidate's text.
                if (matchedOcrItemRecResults.Any() && matchedOcrItemRecResults.Count != recognitionResults.Count)
                {
                    logService.WriteLog(recognitionContainer, "Filter '{0}' possible Results from Fulltext {1} to {2} existing OCR-Entries", "Debug",
                                        recognitionResults.Count.ToString(), field.DisplayName, matchedOcrItemRecResults.Count.ToString());
                    recognitionResults = matchedOcrItemRecResults;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            // Because the filters never empty the list, exactly one of the two branches runs and a
            // result is always selected.
            RecognitionResult selectedRecognitionResult = null;
            if (recognitionResults.Count > 1)
            {
                selectedRecognitionResult = CreateRecognitionResultWithAlternatives(recognitionContainer, logService, field, ref recognitionResults);
            }
            else if (recognitionResults.Count == 1)
            {
                // A single candidate is used as it is, without alternatives.
                selectedRecognitionResult = recognitionResults.First();
                _log.InfoFormat("Es ist nur ein Wert vorhanden:");
                _log.InfoFormat("Recognized: {0}", selectedRecognitionResult);
                logService.WriteLog(recognitionContainer, "Found '{0}' in Fulltext '{1}' (Page: {2} {3}) ", "Debug",
                                         selectedRecognitionResult.Text, field.DisplayName, selectedRecognitionResult.Page.ToString(),
                                         selectedRecognitionResult.Region.ToString());
            }

            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            // The selected result goes into every table of the profile that relates to the field.
            // It also goes into the field itself when the profile's relevant fields include it,
            // and both can happen.
            var tables = profileService.GetRelevantTablesForField(recognitionContainer.Profile, field);
            if (tables.Count > 0)
            {
                foreach (var table in tables)
                {
                    WriteToTable(recognitionContainer, selectedRecognitionResult, field, table);
                }
            }

            var isListField = profileService.GetRelevantFieldsForProfile(recognitionContainer.Profile).Any(x => x.Id == field.Id);

            if (isListField)
            {
                WriteToField(recognitionContainer, selectedRecognitionResult, field);
            }
            
        }

        /// <summary>
        /// Writes the candidate count, then up to maxCount candidates numbered from 1 with their
        /// page and region. Example: 14 candidates with maxCount 10 give #1 to #10, followed by
        /// "Break after 10 Results...".
        /// </summary>
        private static void WriteDebugLog(RecognitionContainer recognitionContainer, ILogService logService, List<RecognitionResult> recognitionResults, 
            Field field, int maxCount = 10)
        {

                logService.WriteLog(recognitionContainer, "Found '{0}' possible Results in Fulltext {1}", "Debug", recognitionResults.Count.ToString(), field.DisplayName);
                if (recognitionResults.Any())
                {
                    var sb = new StringBuilder();
                    sb.AppendLine("Found possible Results in Fulltext for '" + field.DisplayName + "/" + field.InternalName + "':");
                    var take = recognitionResults.Take(maxCount).ToList();
                    for (int i = 0; i < take.Count; i++)
                    {
                        RecognitionResult recognitionResult = take[i];
                        sb.Append(string.Format("#{0} '{1}' (Page: {2} {3}) ", i + 1, recognitionResult.Text
                                                                     , recognitionResult.Page, recognitionResult.Region));
                        sb.AppendLine();
                    }
                    if (recognitionResults.Count > maxCount)
                    {
                        sb.AppendLine(string.Format("Break after {0} Results...", maxCount));
                    }

                    logService.WriteLog(recognitionContainer, sb.ToString(), "Debug");
                }
        }

        /// <summary>
        /// Merges all candidates into one result through CreateRecognitonResultWithAlternatives.
        /// Through ref, it replaces the caller's list with a list holding only that result.
        /// AdjustResultIfAlternativesExist then receives the profile's DISABLE_ALTERNATIVES
        /// setting, which defaults to false. What gets logged depends on whether alternatives
        /// remain.
        /// </summary>
        private static RecognitionResult CreateRecognitionResultWithAlternatives(RecognitionContainer recognitionContainer, ILogService logService,
                                                                                  Field field, ref List<RecognitionResult> recognitionResults)
        {
            RecognitionResult selectedRecognitionResult;
            recognitionResults = new List<RecognitionResult>() { recognitionResults.CreateRecognitonResultWithAlternatives() };
            selectedRecognitionResult = recognitionResults.First();

            var disableAlternatives = recognitionContainer.Profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.DISABLE_ALTERNATIVES, false);

            selectedRecognitionResult.AdjustResultIfAlternativesExist(disableAlternatives);

            if (selectedRecognitionResult.AlternativeResults.Any())
            {
                _log.InfoFormat("Es sind mehrere Alternativen vorhanden:");
                foreach (var innerRecognitionResult in selectedRecognitionResult.AlternativeResults)
                {
                    logService.WriteLog(recognitionContainer, "Found '{0}' in Fulltext '{1}' (Page: {2} {3}) ", "Debug",
                                             innerRecognitionResult.Text, field.DisplayName, selectedRecognitionResult.Page.ToString(), selectedRecognitionResult.Region.ToString());
                    _log.InfoFormat("Recognized: {0}", innerRecognitionResult);
                }
            }
            else
            {
                logService.WriteLog(recognitionContainer, "Found '{0}' in Fulltext '{1}' (Page: {2} {3}) ", "Debug", selectedRecognitionResult.Text,
                                    field.DisplayName, selectedRecognitionResult.Page.ToString(), selectedRecognitionResult.Region.ToString());
            }
            return selectedRecognitionResult;
        }

        /// <summary>
        /// Sets the field's final result unless the result is null or empty. An existing final
        /// result from learning or from the Dictionary source is kept.
        /// </summary>
        private void WriteToField(RecognitionContainer recognitionContainer, RecognitionResult selectedRecognitionResult, Field field)
        {
            if (selectedRecognitionResult == null || selectedRecognitionResult.IsEmpty) return;

            var finalResult = recognitionContainer.RecognitionDocument.GetFinalResult(field);
            if ((finalResult != null) &&
                (finalResult.RecognitionSource.IsLearning() ||
                    (finalResult.RecognitionSource == RecognitionSource.Dictionary)))
            {
                _log.DebugFormat("Vorhandener Wert {0} wird nicht überschrieben", finalResult);
                return;
            }

            var logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
            logService.WriteLog(recognitionContainer, "Found '{0}' in Fulltext '{1}' (Page: {2} {3}) ", "Debug",
                                     selectedRecognitionResult.Text, field.DisplayName,
                                     selectedRecognitionResult.Page.ToString(), selectedRecognitionResult.Region.ToString());

            recognitionContainer.RecognitionDocument.AddFinalResult(field, selectedRecognitionResult);
        }

        /// <summary>
        /// Writes the selected result into the field's column of one line-item table. Both
        /// row-creation switches used here default to whether the profile display name contains
        /// ProfileDisplayNameConstants.Because_Software. With no table, or a table without rows,
        /// rows are created only when CanCreateEmptyRowsInTableForFields allows it.
        /// </summary>
        private void WriteToTable(RecognitionContainer recognitionContainer, RecognitionResult result, Field field, LineItemTable table)
        {
            // Tables without a column for this field are left alone.
            if (!table.GetColumns().Any(x => x.Id == field.Id)) return;


            var display = recognitionContainer.Profile.DisplayName;
            var isSytelix = display.Contains(ProfileDisplayNameConstants.Because_Software);

            var canCreateRow = recognitionContainer.Profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.CanCreateEmptyRowsInTableForFields, isSytelix);
            var dataTable = recognitionContainer.RecognitionDocument.DataTables.FirstOrDefault(c => c.TableId == table.Id);
            if ((dataTable == null || dataTable.Rows.Count <= 0) && !canCreateRow)
            {
                return;
            }

            if (dataTable == null)
            {
                // A new table is marked as coming from full text. It is added to the document only
                // at the end, and only if it received rows.
                dataTable = new LineItemDataTableFactory().CreateTable(table);
                dataTable.RecognitionSource = RecognitionSource.FullText;
            }

            var tableFields = table.GetFields();

            // A missing column for the field is added with the field's type names and id.
            if (!dataTable.Columns.Any(x => x.ColumnName == field.Name))
            {
                var typeNames = field.FieldTypes.Select(x => x.InternalName);
                dataTable.Columns.Add(field.Name, field.InternalName, typeNames, field.Id);
            }

            var hasMissingRows = recognitionContainer.Profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.CreateMissingRowsByFulltext, isSytelix);

            // at the end insert synonym column (this is important, do not change it)
            var synField = tableFields.FirstOrDefault(c => c.Name == "Synonym");
            if (synField != null)
            {
                dataTable.Columns.Add("Synonym", "Custom", null, -1);
            }

            // The sum check runs before any row changes and decides whether leftover alternatives
            // may create new rows.
            bool tableIsComplete = IsTableCompleteBySum(recognitionContainer, dataTable);

            bool hasAlternativeResults = result.AlternativeResults.Any();
            // For an empty table, with CreateMissingRowsByFulltext on and alternatives present,
            // one row is made per alternative. Otherwise one row is made with the selected result.
            if (dataTable.Rows.Count == 0)
            {
                if (hasMissingRows && hasAlternativeResults)
                {
                    foreach (var alternativeResult in result.AlternativeResults)
                    {
                        CreateAndFillRow(dataTable, alternativeResult, field, synField);
                    }
                }
                else
                {
                    CreateAndFillRow(dataTable, result, field, synField);
                }
            }
            else
            {
                if (hasAlternativeResults) // add new
                {
                    
                    // Alternatives are ordered by page, then by top edge, so that index i pairs
                    // with row i below.
                    var alterantiveResults = result.AlternativeResults.OrderBy(x=> x.Page).ThenBy(x => x.Region.Top).ToList();
                    // With equal counts, row i receives alternative i. Rows whose cell for the
                    // field is already filled are skipped, and their alternative is not used
                    // anywhere else. Example: with 3 rows, 3 alternatives and row 1 filled, rows 0
                    // and 2 get alternatives 0 and 2.
                    if (dataTable.Rows.Count == alterantiveResults.Count)
                    {
                        for (int i = 0; i < alterantiveResults.Count; i++)
                        {
                            var row = dataTable.Rows[i];
                            var cell = row.GetCellByColumnName(field.Name);
                            if (cell != null && !cell.IsEmpty) continue;
                            var alternativeResult = alterantiveResults[i];
                            FillRow(row, alternativeResult, field, synField);
                        }
                    }
                    else
                    {
                        // With different counts, each empty row first takes the first remaining
                        // candidate whose region, or one of whose alternatives, passes
                        // HasRegionMatch with the row. The chosen result is removed from the
                        // remaining candidates.
                        var candidates = new List<RecognitionResult>();
                        candidates.AddRange(alterantiveResults);

                        for (int j = 0; j < dataTable.Rows.Count; j++)
                        {
                            try
                            {
                                var row = dataTable.Rows[j];
                                var cell = row.GetCellByColumnName(field.Name);
                                if (cell != null && !cell.IsEmpty) continue;

                                var alternativeResults = candidates.ToList();
                                bool rowHasBeenFilled = false;
                                foreach (var alternativeResult in alternativeResults)
                                {
                                    // searchOutOfRowRegion is passed as false.
                                    var selectResult = SelectResultByRowRegion(row, alternativeResult, false);
                                    if (selectResult != null)
                                    {
                                        FillRow(row, selectResult, field, synField);
                                        candidates.Remove(selectResult);
                                        rowHasBeenFilled = true;
                                        break;
                                    }
                                }
                                // The fallback takes bounds from the neighbouring rows on the same
                                // page. A candidate on the row's page qualifies when its Top is
                                // greater than the upper row's Bottom and its Bottom is less than
                                // the lower row's Top. Example: upper Bottom 400, lower Top 520,
                                // candidates spanning 410–430 and 600–620; only the first
                                // qualifies.
                                if(!rowHasBeenFilled)
                                {
                                    alternativeResults = candidates.ToList();
                                    var upperRow = j - 1 >= 0 ? dataTable.Rows[j - 1] : null;
                                    var lowerRow = (dataTable.Rows.Count > j + 1) ? dataTable.Rows[j + 1] : null;
                                    if (upperRow != null && upperRow.Page != row.Page)
                                        upperRow = null;
                                    if (lowerRow != null && lowerRow.Page != row.Page)
                                        lowerRow = null;
                                    // A missing neighbour, or one on another page, leaves that
                                    // side open at 0 or int.MaxValue.
                                    var topLimit = (upperRow != null) ? upperRow.Region(row.Page).Bottom : 0;
                                    var bottomLimit = (lowerRow != null) ? lowerRow.Region(row.Page).Top : int.MaxValue;

                                    var regionOfCurrentRow = row.Region(row.Page);

                                    var alternativeResultAllowedForCurrentRow = alternativeResults.Where(x => x.Page == row.Page && x.Region.Top > topLimit && x.Region.Bottom < bottomLimit)
                                                                                    .OrderBy(x => x.Region.GetMinVerticalDiff(regionOfCurrentRow)).ToList();

                                    // Two or more qualifying candidates leave the row unfilled.
                                    if (alternativeResultAllowedForCurrentRow.Count == 1)
                                    {
                                        var selectResult = alternativeResultAllowedForCurrentRow.First();
                                        if (selectResult != null)
                                        {
                                            FillRow(row, selectResult, field, synField);
                                            candidates.Remove(selectResult);
                                            rowHasBeenFilled = true;
                                            // This continue moves on to the next row, so later
                                            // empty rows can still be matched.
                                            continue;
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // An error on one row is logged and the next row is still
                                // processed.
                                _log.Error(ex);
                            }
                        }
                        // Leftover candidates become new rows only when the table does not already
                        // add up to the net total and CreateMissingRowsByFulltext is on.
                        if (candidates.Any())
                        {
                            if (!tableIsComplete && hasMissingRows)
                            {
                                foreach (var remainingAlternativeResult in candidates)
                                {
                                    CreateAndFillRow(dataTable, remainingAlternativeResult, field, synField);
                                }
                            }
                        }
                    }
                }
                else // fill empty cells
                {
                    // FillRow is called for every existing row with the same result. Whether an
                    // already filled cell is replaced depends on AddDataCell.
                    foreach (var dataRow in dataTable.Rows)
                    {
                        FillRow(dataRow, result, field, synField);
                    }
                }
            }
            if (dataTable.Rows.Count > 0)
            {
                // A table that is already in the document is not added twice.
                if (!recognitionContainer.RecognitionDocument.DataTables.Contains(dataTable))
                    recognitionContainer.RecognitionDocument.DataTables.Add(dataTable);
            }
        }

        /// <summary>
        /// The row is added to the table before it is filled.
        /// </summary>
        private static void CreateAndFillRow(LineItemDataTable dataTable, RecognitionResult result, Field field, Field synField = null)
        {
            var row = new LineItemDataRow();
            dataTable.Rows.Add(row);
            FillRow(row, result, field, synField);
        }

        /// <summary>
        /// Returns the result itself when its region passes HasRegionMatch for the row, else the
        /// first of its alternatives that does, else null.
        /// </summary>
        private static RecognitionResult SelectResultByRowRegion(LineItemDataRow row, RecognitionResult recognitionResult, bool searchOutOfRowRegion)
        {
            if (HasRegionMatch(row, recognitionResult, searchOutOfRowRegion))
                return recognitionResult;

                            var selecteResult = recognitionResult.AlternativeResults.FirstOrDefault(x => HasRegionMatch(row,x,searchOutOfRowRegion));

                            return selecteResult;
            }

        /// <summary>
        /// Takes the row's region on the result's page and tests it with IntersectHorizontal
        /// against the result's region.
        /// </summary>
        private static bool HasRegionMatch(LineItemDataRow row, RecognitionResult recognitionResult, bool searchOutOfRowRegion)
        {
            var rowRegionOnPage = row.Region(recognitionResult.Page);
            bool hasRegionMatch = rowRegionOnPage.IntersectHorizontal(recognitionResult.Region);
            return hasRegionMatch;
        }

        /// <summary>
        /// Stores the result under the field's column name. When a synonym column exists and the
        /// result has a synonym, a clone carrying the synonym text and the synonym field's id and
        /// name goes into that column. Both cells are marked as not being line-item results.
        /// </summary>
        private static void FillRow(LineItemDataRow row, RecognitionResult recognitionResult, Field field, Field synField = null)
        {
            recognitionResult.IsLineItemResult = false;
            var cell = new LineItemDataCell(recognitionResult);
            row.AddDataCell(field.Name, cell, true);

            if (synField != null && !string.IsNullOrWhiteSpace(recognitionResult.Synonym))
            {
                var synonymResult = (RecognitionResult)recognitionResult.Clone();
                synonymResult.Text = recognitionResult.Synonym;
                synonymResult.FieldId = synField.Id;
                synonymResult.FieldName = synField.Name;
                synonymResult.IsLineItemResult = false;
                var synColumn = new LineItemDataCell(synonymResult);
                row.AddDataCell(synField.Name, synColumn, true);
            }
        }


        /// <summary>
        /// Returns true only when the table has rows and a column for PostingNet or TotalPrice, and
        /// that column's sum IsSimilar to the document's NetTotal final value with a tolerance of
        /// 0.05. Any exception counts as not complete.
        /// </summary>
        private bool IsTableCompleteBySum(RecognitionContainer recognitionContainer, LineItemDataTable dataTable)
        {
            bool tableIsComplete = false;
            try
            {
            if (dataTable.Rows.Count == 0) return false;

            var posNetCell = dataTable.GetColumnByInternalNameOfField("PostingNet", "TotalPrice");
            if (posNetCell == null) return false;

            var netPrice = posNetCell.ColumnName;
            var totalCalcNet = dataTable.GetSumForColumnByName(netPrice, true);

            var fieldService = ServiceFactory.Get<IFieldService>();
            var netTotalField = fieldService.GetFieldByInternalName("NetTotal");

            var totalProfile = recognitionContainer.RecognitionDocument.GetFinalResult(netTotalField);
            if (totalProfile != null && totalProfile.InternalValue != null && totalCalcNet.IsSimilar(((decimal?)totalProfile.InternalValue).Value, 0.05M))
            {
                tableIsComplete = true;
            }
        }
            catch (Exception ex)
            {
            _log.Error(ex);
        }
            return tableIsComplete;
        }

        /// <summary>
        /// Gets the fields for the given id string (seperated by ';') 
        /// </summary>
        /// <param name="fieldIdsAsString"></param>
        /// <returns></returns>
        private List<Field> GetFields(string fieldIdsAsString)
        {
            // Ids may be separated by commas, spaces or semicolons, and empty parts are dropped,
            // so "12; 15,,20" gives 12, 15 and 20. A non-numeric part makes int.Parse throw
            // FormatException.
            var ids = fieldIdsAsString.Split(new char[] { ',', ' ', ';' }, StringSplitOptions.RemoveEmptyEntries);
            var fields = new List<Field>();
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            foreach (var id in ids)
            {
                var field = fieldService.GetField(int.Parse(id));
                fields.Add(field);
            }
            return fields;
        }

        /// <summary>
        /// Matches the field's value lists against the text of results that other fields already
        /// have on this page, skipping pages or searched fields without results. Unlike the line
        /// search, every match with a value row becomes a candidate, with TresholdPoints 100. Each
        /// candidate is placed on the matching inner OCR items of the source result, or else on the
        /// source result's region.
        /// </summary>
        private void RunValueListRecognitionInFieldText(Field valueListField, SinglePageResultReader page, RecognitionContainer container,
                                                   IValueListRecognitionService valueListRecognitionService, Dictionary<int, List<RecognitionResult>> resultsPerFieldId,
                                                   List<Field> fieldsToSearchIn)
        {
            if (valueListField.ValueListIds.Count == 0) return;

            var recognitionDocument = container.RecognitionDocument;
            var clientId = container.ClientId;

            // InitSearchCache runs on every call, before any matching.
            InitSearchCache(valueListField);

            foreach (var fieldToSearchIn in fieldsToSearchIn)
            {
                // A page missing from the document's Pages means there are no field results on it
                // to search.
                if (recognitionDocument.Pages == null || !recognitionDocument.Pages.ContainsKey(page.Page))
                {
                    continue;
                }

                var recPage = recognitionDocument.Pages[page.Page];

                if (recPage == null || recPage.Results == null || !recPage.Results.ContainsKey(fieldToSearchIn.Id))
                {
                    continue;
                }

                var recognitionFieldResults = recPage.Results[fieldToSearchIn.Id];
                foreach (var valueListId in valueListField.ValueListIds)
                {
                    foreach (var recognitionResult in recognitionFieldResults)
                    {
                        if (string.IsNullOrWhiteSpace(recognitionResult.Text))
                        {
                            continue;
                        }

                        //Prüfe ob der Text des Masterfeldes im recognitionResult des Child Feldes enthalten ist
                        List<ValueListRowMatch> matches;
                        bool valueListContainsTextInIt = valueListRecognitionService.RecognizeValuesInTextByContains(valueListField,
                                                                                                  recognitionResult.Text, valueListId, true, clientId, out matches);

                        if (valueListContainsTextInIt)
                        {
                            if (matches.Any())
                            {
                                var matchesText = matches.Select(yy => yy.Text).Aggregate((i, j) => i + "," + j);

                                foreach (var match in matches)
                                {
                                    var valueRow = match.ValueRow;
                                    if (valueRow == null)
                                    {
                                        continue;
                                    }

                                    //Einzelnen OcrItem in der OcrLine suchen dessen Text dem gesuchten Text für den Speziellen Match
                                    //entspricht um die genaue Region zu ermitteln
                                    List<OcrItem> itemsWithRegion = null;
                                    // The inner items of the source result's linked OCR item are
                                    // used to locate the match within it.
                                    if (recognitionResult.LinkedOcrItem != null && recognitionResult.LinkedOcrItem.InnerItems != null)
                                    {
                                        itemsWithRegion = recognitionResult.LinkedOcrItem.InnerItems.GetItemsForText(match.Text);
                                    }

                                    // Unlike the other helpers, this one creates the field's entry
                                    // when it is missing, so it also works for fields outside the
                                    // preset lists, as in the receiver-region search.
                                    if (!resultsPerFieldId.ContainsKey(valueListField.Id))
                                        resultsPerFieldId[valueListField.Id] = new List<RecognitionResult>();

                                    var results = resultsPerFieldId[valueListField.Id];
                                    if (itemsWithRegion == null || itemsWithRegion.Count == 0)
                                    {
                                        var recognitionResultEntry = valueListField.CreateResult(match.Key, page.Page, recognitionResult.Region, clientId, valueRow, matchesText);
                                        recognitionResultEntry.TresholdPoints = 100;
                                        results.Add(recognitionResultEntry);
                                    }
                                    else
                                    {
                                        foreach (var itemWithRegion in itemsWithRegion)
                                        {
                                            var recognitionResultEntry = valueListField.CreateResult(match.Key, page.Page, itemWithRegion.Region, clientId, valueRow, matchesText);
                                            recognitionResultEntry.TresholdPoints = 100;
                                            results.Add(recognitionResultEntry);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Initializes the search caches of the value lists of the given field
        /// and logs an error for each value list that is not in the entity cache afterwards.
        /// </summary>
        /// <param name="valueListField"></param>
        private void InitSearchCache(Field valueListField)
        {
            var valueListService = ServiceFactory.Get<IValueListService>();

            foreach (var id in valueListField.ValueListIds)
            {
                IDatabaseSearchCache cache = valueListService.CreateDatabaseSearchCache(id, true);
                var tmpValueListId = id;
                if (!EntityCache.ValueListSearchCache.ContainsKey(tmpValueListId))
                {
                    _log.ErrorFormat("Cache enthält nicht die ValueListId: {0}", id);
                }
            }
        }

        /// <summary>
        /// For each searched field, runs the regex list over every result that field has on this
        /// page. Pages or fields without results are skipped.
        /// </summary>
        private void RunRegexListRecognitionInFieldText(RecognitionContainer recognitionContainer, Dictionary<int, List<RecognitionResult>> resultsPerFieldId,
            SinglePageResultReader page, IRegexListRecognitionService regexListService, int regexListId, Field regexListField, List<Field> fieldsToSearchIn)
        {
            foreach (var fieldToSearchIn in fieldsToSearchIn)
            {
                var recognitionDocument = recognitionContainer.RecognitionDocument;

                if (recognitionDocument.Pages == null || !recognitionDocument.Pages.ContainsKey(page.Page))
                {
                    continue;
                }

                var recPage = recognitionDocument.Pages[page.Page];

                if (recPage == null || recPage.Results == null || !recPage.Results.ContainsKey(fieldToSearchIn.Id))
                {
                    continue;
                }

                var recRes = recPage.Results[fieldToSearchIn.Id];

                foreach (var recognitionResult in recRes)
                {
                    RunRegexListRecognitionForRecognitionResult(recognitionContainer, resultsPerFieldId, page, regexListService, regexListField, recognitionResult, regexListId);
                }

            }
        }

        /// <summary>
        /// Matches the regex list against the text of one existing result. Each distinct match
        /// becomes a candidate on the matching inner OCR items of the source result, or on its
        /// region when none are found. No full-word check or cleanup pass applies here, and the
        /// client id falls back to -1. Candidates go into the preset dictionary entry through the
        /// indexer.
        /// </summary>
        private void RunRegexListRecognitionForRecognitionResult(RecognitionContainer recognitionContainer, Dictionary<int, List<RecognitionResult>> resultsPerFieldId,
            SinglePageResultReader page, IRegexListRecognitionService regexListService, Field regexListField, RecognitionResult recognitionResult, int regexListId)
        {
            if (regexListId < 1) return;
            List<string> matches;
            var textToRecognize = recognitionResult.Text;
            if (regexListService.RecognizeIndexOf(textToRecognize, regexListId, out matches))
            {
                foreach (var match in matches.Distinct())
                {
                    List<OcrItem> itemsWithRegion = null;
                    if (recognitionResult.LinkedOcrItem != null && recognitionResult.LinkedOcrItem.InnerItems != null)
                    {
                        itemsWithRegion = recognitionResult.LinkedOcrItem.InnerItems.GetItemsForText(match);
                    }

                    var clientId = recognitionContainer != null && recognitionContainer.Client != null ? recognitionContainer.Client.Id : -1;
                    if (itemsWithRegion == null || itemsWithRegion.Count == 0)
                    {
                        var newRecognitionResult = regexListField.CreateResult(match, page.Page, recognitionResult.Region, clientId, null);
                        resultsPerFieldId[regexListField.Id].Add(newRecognitionResult);
                    }
                    else
                    {
                        foreach (var itemWithRegion in itemsWithRegion)
                        {
                            var newRecognitionResult = regexListField.CreateResult(match, page.Page, itemWithRegion.Region, clientId, null);
                            resultsPerFieldId[regexListField.Id].Add(newRecognitionResult);
                        }
                    }
                }
            }
        }

        #endregion
    }
}

/*
 * Recognizes a client by finding a known object address on the first OCR page and mapping the
 * matched object row to its client. Recognize checks the profile switches and whether a user-set
 * object value already exists. It then tries search areas in a fixed order: trained object
 * regions, trained receiver regions, the profile search region, and in Scan mode the whole page.
 * Each stage runs only when the stages before it left no results after ignore filtering. Matches
 * come from SearchForRowValues, which compares normalized OCR text against street values from the
 * object field's database cache and scores postcode and city hits on the same line. The chosen
 * object result is written into the recognition document, and client number results reach the
 * returned container only when they all agree on one client.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Fuzzy;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Addresses;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Addresses.Recognition;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.Services.ValueLists;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Translation;
using valreza.Recognition.ImproveAndNormalize;
using Ninject;

namespace valreza.Learning.Core.Services.Addresses.Recognition
{
    /// <summary>
    /// Keeps no per-call instance state; every service it needs is resolved from the IoC kernel at
    /// the moment of use, so each Recognize call is self-contained apart from the field definitions
    /// it may persist.
    /// </summary>
    public class ReceiverObjectRecognitionService : ServiceBase.ServiceBase, IReceiverFreeformRecognitionService
    {
        /// <summary>
        /// One logger shared by all instances and by the static helpers; it gets technical traces,
        /// while user-facing messages go through ILogService.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ReceiverObjectRecognitionService));

        /// <summary>
        /// Returns an empty container whenever a precondition fails or no unambiguous client is
        /// found. As a side effect it may store a final object result in RecognitionDocument and
        /// may persist AllowMultiLine on region fields. clientIdCandidates is used only when the
        /// client resolves to NonClientId and may be null (the two-argument overload passes null).
        /// </summary>
        public AddressResultContainer Recognize(RecognitionContainer recognitionContainer, IList<int> clientIdCandidates, List<OrganizationvalreZaAddressType> recognitionAddressTypes)
        {
            AddressResultContainer container = new AddressResultContainer();
            Profile profile = recognitionContainer.Profile;
            // Both profile switches default to false, so this recognition stays off unless a
            // profile enables both explicitly.
            if (!profile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableClientRecognition, false))
                return container;

            if (!profile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableClientRecognitionThroughObjectAddress, false)) return container;

            if (recognitionContainer.RecognitionDocument == null) return container;

            IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            Field objectField = fieldService.GetFieldByInternalName("ObjectNumber");
            Field extClientField = fieldService.GetFieldByInternalName("ExternalClientNumber");

            // The object field is required because its value list feeds the database search and
            // its result slot receives the outcome.
            if (objectField == null) return container;

            // GetOrCreateFinalResult is called before the check, so the object field always has a
            // final result slot from here on.
            var objectResult = recognitionContainer.RecognitionDocument.GetOrCreateFinalResult(objectField);
            // A non-blank object value from a user-drawn area (UserArea or UserAreaTreshold) takes
            // precedence: it is only logged and an empty container is returned, so no automatic
            // search or client derivation runs over it.
            if (objectResult != null && !string.IsNullOrWhiteSpace(objectResult.Text) && (objectResult.RecognitionSource == RecognitionSource.UserArea || objectResult.RecognitionSource == RecognitionSource.UserAreaTreshold))
            {
                var manualKey = LogServiceStationNames.GetStationNameByManagerMode(recognitionContainer.Mode);
                string barcode = recognitionContainer.RecognitionDocument.GetBarcode();
                var logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
                logService.Insert(recognitionContainer.RecognitionDocument.ArchiveId, TranslationKeys.Objekt_durch_p0_p1, barcode, LogStates.Info, EnvironmentTools.UserName, manualKey, new[] { objectResult.RecognitionSource.ToString(), objectResult.Text }, TranslationKeys.Empfaengererkennung, null);
                return container;
            }

            IClientService clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
            // Falls back to Client.ValbeNorlientId when the container has no positive ClientId;
            // ScanWEF mode then overrides either value with NonClientId.
            int clientId = recognitionContainer.ClientId > 0 ? recognitionContainer.ClientId : Client.ValbeNorlientId;
            if (recognitionContainer.Mode == ManagerMode.ScanWEF)
            {
                clientId = Client.NonClientId;
            }

            IList<int> clientIds;
            // With NonClientId the candidate list (possibly null) becomes the client filter;
            // otherwise the search is restricted to one client. Example: ClientId 42 in Scan mode
            // gives clientIds {42}; ScanWEF mode gives clientIdCandidates.
            if (clientId == Client.NonClientId)
            {
                clientIds = clientIdCandidates;
            }
            else
            {
                clientIds = new List<int>() { clientId };
            }

            Field objectRegionField = fieldService.GetFieldByInternalName("ObjectRegion");
            IFieldRegionRecognition fieldRegionRecognition = IoC_Kernel.Kernel.Instance.Get<IFieldRegionRecognition>();
            List<RecognitionResult> objectRecognitionResultsFromRegion;
            if (objectRegionField != null)
            {
                // The field definition is switched to AllowMultiLine and saved through
                // fieldService before its trained regions are read, so this changes the stored
                // field settings, not only this run.
                if (!objectRegionField.AllowMultiLine)
                {
                    _log.InfoFormat("Objektregion ist nicht auf Multiline eingestellt. Feld wird aktualisiert!");
                    objectRegionField.AllowMultiLine = true;
                    fieldService.Update(objectRegionField);
                }

                // The returned results supply both the search rectangle and the source and keyword
                // data later copied onto matches by UpdateByRegion.
                objectRecognitionResultsFromRegion = fieldRegionRecognition.GetTrainedRegionsForField(recognitionContainer, objectRegionField);
            }
            else
            {
                objectRecognitionResultsFromRegion = new List<RecognitionResult>();
            }

            Field receiverRegionField = fieldService.GetFieldByInternalName("ReceiverRegion");
            // Receiver regions get the same persisted multi-line switch before they are read.
            if (!receiverRegionField.AllowMultiLine)
            {
                _log.InfoFormat("Empfängerregion ist nicht auf Multiline eingestellt. Feld wird aktualisiert!");
                receiverRegionField.AllowMultiLine = true;
                fieldService.Update(receiverRegionField);
            }
            
            List<RecognitionResult> objectRecognitionResultsFromReceiverRegion;
            // Receiver regions are searched only when ObjectRecognitionSearchReceiverRegion allows
            // it; the default is true.
            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.ObjectRecognitionSearchReceiverRegion, true))
            {
                objectRecognitionResultsFromReceiverRegion = fieldRegionRecognition.GetTrainedRegionsForField(recognitionContainer, receiverRegionField);
            }
            else
            {
                objectRecognitionResultsFromReceiverRegion = new List<RecognitionResult>();
            }

            // Only the first OCR page is searched, so the parallel search handles at most one page
            // and PageSkipChecker always sees a page count of 0 or 1.
            List<SinglePageResultReader> ocrPages = recognitionContainer.MultiPageResultReader.OcrPages.Take(1).ToList();

            if (ocrPages.Any())
            {
                _log.InfoFormat("Start Recognition of Object for Client!");

                ValueListRecognitionService recognitionHelper = new ValueListRecognitionService();

                foreach (var objectValueList in objectField.ValueLists)
                {
                    recognitionHelper.LoadValueList((ValueList)objectValueList);
                }

                var logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();

                RecognitionSettings recognitionSettings = new RecognitionSettings(profile);
                // The checker is built from the top and bottom page counts in the profile settings
                // and is consulted per page in the inner SearchForObject.
                var pageSkipChecker = new Services.Recognition.PageSkipChecker(recognitionSettings.CountOfTopPagesTosUse, recognitionSettings.CountOfBottomPagesTosUse);

                // The default is a single empty string, which the whitespace filter removes, so an
                // unset setting yields an empty array and FilterByIgnoredObjects then keeps every
                // result.
                var objectNamesToIgnore = profile.GetCustomSettingValues(ProfileCustomSettingConstants.ClientRecognitionThroughObject_ObjectsToIgnore, new[] { "" }).Where(x => !string.IsNullOrWhiteSpace(x)).ToArray();
                if (objectNamesToIgnore.Any())
                {
                    logService.WriteLog(recognitionContainer, $"Nachfolgende Objekte werden bei der Erkennung ignoriert: {string.Join(";", objectNamesToIgnore)}");
                }

                // When true, ignored objects are removed only if the results hold more than one
                // distinct Text.
                bool checkOnlyWhenMoreThanOneObjectMatches = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ClientRecognitionThroughObject_ObjectsToIgnoreOnlyIfMoreThanOneMatch, false);
                // Null means no stage has produced a list yet; every fallback stage therefore
                // tests for null as well as for empty.
                List<RecognitionResult> searchForObjectResult = null;
                // Stage 1: trained object regions.
                if (objectRecognitionResultsFromRegion.Any())
                {
                    searchForObjectResult = new List<RecognitionResult>();
                    foreach (var recognitionResult in objectRecognitionResultsFromRegion)
                    {
                        // Empty regions are skipped because Rectangle.Empty would switch off the
                        // region filter and search the whole page.
                        Rectangle searchRegion = recognitionResult.Region;
                        if (searchRegion.IsEmpty)
                            continue;

                        // The matches of every non-empty region are collected, as in the
                        // receiver-region loop below.
                        var searchForObjectResultFromRegion = SearchForObject(recognitionContainer, ocrPages, pageSkipChecker, objectField, clientIds, profile, logService, searchRegion);
                        // Overwrites the AddressLookUp source set in SearchForRowValues with the
                        // trained region's source and keyword data.
                        UpdateByRegion(searchForObjectResultFromRegion, recognitionResult);
                        searchForObjectResult.AddRange(searchForObjectResultFromRegion);
                        
                    }
                    searchForObjectResult = FilterByIgnoredObjects(recognitionContainer, objectNamesToIgnore, searchForObjectResult, logService, checkOnlyWhenMoreThanOneObjectMatches);

                    if (searchForObjectResult.Any())
                    {
                        logService.WriteLog(recognitionContainer, $"{searchForObjectResult.Count} Objekte wurden über Objektregion erkannt");
                    }
                }

                // Stage 2 runs only if stage 1 found nothing or everything it found was ignored.
                if (searchForObjectResult == null || !searchForObjectResult.Any())
                {
                    if (objectRecognitionResultsFromReceiverRegion.Any())
                    {
                        searchForObjectResult = new List<RecognitionResult>();
                        foreach (var recognitionResult in objectRecognitionResultsFromReceiverRegion)
                        {
                            Rectangle searchRegion = recognitionResult.Region;
                            if (searchRegion.IsEmpty)
                                continue;

                            var searchForObjectResultFromRegion = SearchForObject(recognitionContainer, ocrPages, pageSkipChecker, objectField, clientIds, profile, logService, searchRegion);
                            // A null check guards this loop; the stage-1 loop above adds its lists
                            // without one.
                            if (searchForObjectResultFromRegion != null)
                            {
                                UpdateByRegion(searchForObjectResultFromRegion, recognitionResult);
                                searchForObjectResult.AddRange(searchForObjectResultFromRegion);
                            }
                        }

                        searchForObjectResult = FilterByIgnoredObjects(recognitionContainer, objectNamesToIgnore, searchForObjectResult, logService, checkOnlyWhenMoreThanOneObjectMatches);

                        if (searchForObjectResult.Any())
                        {
                            logService.WriteLog(recognitionContainer, $"{searchForObjectResult.Count} Objekte wurden über Empfängerregion erkannt");
                        }
                    }
                }

                if (searchForObjectResult == null || !searchForObjectResult.Any())
                {
                    // The default value is the text of Rectangle.Empty, so this stage runs only
                    // when the profile configures a region that parses to a non-empty rectangle.
                    Rectangle searchRegion = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ObjectRecogntionSearchRegion, Rectangle.Empty.ToString()).ToRectangle();
                    if (!searchRegion.IsEmpty)
                    {
                        searchForObjectResult = SearchForObject(recognitionContainer, ocrPages, pageSkipChecker, objectField, clientIds, profile, logService, searchRegion);
                        searchForObjectResult = FilterByIgnoredObjects(recognitionContainer, objectNamesToIgnore, searchForObjectResult, logService, checkOnlyWhenMoreThanOneObjectMatches);
                        if (searchForObjectResult.Any())
                        {
                            // Results found this way keep the AddressLookUp source because there
                            // is no trained region to copy from.
                            UpdateByRecognitionSource(searchForObjectResult, RecognitionSource.AddressLookUp);
                            logService.WriteLog(recognitionContainer, $"{searchForObjectResult.Count} Objekte wurden über Profilsuchregion erkannt");
                        }
                    }
                }

                // Stage 4, full-page search, runs only in Scan mode; Rectangle.Empty tells
                // SearchForRowValues to skip the region filter. Its results are not filtered here
                // but go through the ignore filter after parsing below.
                if (recognitionContainer.Mode == ManagerMode.Scan)
                {
                    if (searchForObjectResult == null || !searchForObjectResult.Any())
                    {
                        searchForObjectResult = SearchForObject(recognitionContainer, ocrPages, pageSkipChecker, objectField, clientIds, profile, logService, Rectangle.Empty);
                        if (searchForObjectResult != null && searchForObjectResult.Any())
                        {
                            logService.WriteLog(recognitionContainer, $"{searchForObjectResult.Count} Objekte wurden über Volltext erkannt");
                        }
                    }
                }

                if (searchForObjectResult != null && searchForObjectResult.Any())
                {
                    IFieldFormatParser fieldFormatParser = IoC_Kernel.Kernel.Instance.Get<IFieldFormatParser>();
                    // Every match from SearchForRowValues already has a row as InternalValue; this
                    // loop fills one in only for results that lack it, by parsing their Text with
                    // the field's format parser.
                    foreach (var recognitionResult in searchForObjectResult)
                    {
                        _log.InfoFormat("{0}", recognitionResult);
                        IValueRow row = recognitionResult.InternalValue as IValueRow;
                        if (row == null)
                        {
                            var result = fieldFormatParser.Parse(objectField, recognitionResult.Text, clientId);
                            recognitionResult.InternalValue = result.ParsedValue as IValueRow;
                        }
                    }

                    // Results whose text could not be parsed into a value row are dropped here, so
                    // the client lookup below always works on rows.
                    searchForObjectResult = searchForObjectResult.Where(x => x.InternalValue != null).ToList();
                    // The ignore filter runs again to cover the full-page stage and any rows that
                    // parsing just produced.
                    searchForObjectResult = FilterByIgnoredObjects(recognitionContainer, objectNamesToIgnore, searchForObjectResult, logService, checkOnlyWhenMoreThanOneObjectMatches);
                    
                    if (searchForObjectResult != null && searchForObjectResult.Any())
                    {
                        // Collapses the list to the best-scoring result per distinct
                        // InternalValue, so each group below holds exactly one result and the
                        // group count equals the number of distinct objects.
                        searchForObjectResult = GetGroupedResultsWithTopTreshold(searchForObjectResult);
                        List<IGrouping<object, RecognitionResult>> groupResultsByObject = searchForObjectResult.GroupBy(x => x.InternalValue).ToList();
                        if (groupResultsByObject.Count == 1)
                        {
                            // object value not ambigous
                            var group = groupResultsByObject.Single();
                            // With one group this result is also the best of all matches; it
                            // becomes the document's final object result.
                            var object_result = group.OrderByDescending(x => x.TresholdPoints).First();
                            recognitionContainer.RecognitionDocument.AddFinalResult(objectField, object_result);
                            String text = $"Objekt {group.Key} wurde eindeutig mit {object_result.TresholdPoints}% erkannt!";
                            logService.WriteLog(recognitionContainer, text, LogStates.Success);
                        }
                        else if (groupResultsByObject.Count > 1)
                        {
                            // multiple object value have been reognized for the picture
                            var resultOfSingleObject = searchForObjectResult.SingleOrDefaultSilent(x => x.TresholdPoints == 100);
                            if ( resultOfSingleObject != null )
                            {
                                logService.WriteLog(recognitionContainer, $"Einzelnes Objekt wurde mit 100% eindeutig erkannt: {resultOfSingleObject}", LogStates.Success);
                                searchForObjectResult = new List<RecognitionResult>();
                                searchForObjectResult.Add(resultOfSingleObject);
                                recognitionContainer.RecognitionDocument.AddFinalResult(objectField, resultOfSingleObject);
                            }
                            else
                            {
                                var log = $"Objekt wurde nicht eindeutig erkannt! Mögliche Kandidaten: {Environment.NewLine + FormatResults(searchForObjectResult)}";
                                logService.WriteLog(recognitionContainer, log, LogStates.Warning);
                                // The stored final result carries all candidates as alternatives.
                                // The list keeps every candidate, so the client step below still
                                // runs for each of them.
                                RecognitionResult object_result = searchForObjectResult.CreateRecognitonResultWithAlternatives();
                                recognitionContainer.RecognitionDocument.AddFinalResult(objectField, object_result);
                            }
                        }

                        foreach (var recognitionResult in searchForObjectResult)
                        {
                            _log.InfoFormat("{0}", recognitionResult);
                            IValueRow row = recognitionResult.InternalValue as IValueRow;
                            if (row != null)
                            {
                                // The row's own ClientId is tried first; otherwise the row's
                                // "Mandant" value is looked up as an external client number, using
                                // an empty string when it is missing.
                                Client client = null;
                                if (row.ClientId > 0)
                                {
                                    client = clientService.Get(row.ClientId);
                                }

                                if (client == null)
                                {
                                    string mandant = row.TryGetRowData("Mandant")?.ToString() ?? "";
                                    client = clientService.GetByExternalNumber(mandant);
                                }
                                if (client != null)
                                {
                                    // The external client number result is placed at the object's
                                    // page, region and OCR item, so it points at the same spot on
                                    // the page as the object match.
                                    var result = extClientField.CreateResult(client.ExternalNumber, recognitionResult.Page, recognitionResult.Region, 
                                        client.Id, client.ExternalNumber, "", recognitionResult.LinkedOcrItem);
                                    result.RecognitionSource = recognitionResult.RecognitionSource;
                                    // Keeps the object's source when it has one, otherwise marks
                                    // the result as AddressLookUp.
                                    if (result.RecognitionSource.IsNoSource())
                                        result.RecognitionSource = RecognitionSource.AddressLookUp;
                                    result.Set(client.ExternalNumber);
                                    // Score and receiver synonym are copied from the object match,
                                    // so the client result has the object's confidence.
                                    result.TresholdPoints = recognitionResult.TresholdPoints;
                                    result.RecognizedReceiverSynynom = recognitionResult.RecognizedReceiverSynynom;
                                    container.NumberResults.Add(result);

                                    _log.InfoFormat("Mandant {0} ggf. über Objekt {1} erkannt!", client.ExternalNumber, row.Key);
                                }
                                else
                                {
                                    _log.WarnFormat("Client für {0} nicht gefunden!", row);
                                }
                            }
                        }
                        if (container.NumberResults.Any())
                        {
                            // search for multiple results
                            var groupedResults = container.NumberResults.GroupBy(x => x.Text).ToList();
                            if (groupedResults.Count > 1)
                            {
                                var log = $"Mandant nicht eindeutig über Objekt erkannt! Mögliche Kandidaten: {Environment.NewLine + FormatResults(container.NumberResults)}";
                                _log.WarnFormat(log);
                                // Clearing the list means the caller gets an empty container
                                // instead of a guess.
                                container.NumberResults.Clear();
                                logService.WriteLog(recognitionContainer, log, LogStates.Warning);
                            }
                            else
                            {
                                var group = groupedResults.Single();
                                String text = $"Mandant {group.Key} wurde eindeutig über Objekt erkannt!";
                                logService.WriteLog(recognitionContainer, text, LogStates.Success);
                            }
                        }
                    }
                    else
                    {
                        // Reached when parsing or ignore filtering removed every candidate.
                        string log = "Mandant nicht über Objekt erkannt!";
                        logService.WriteLog(recognitionContainer, log, LogStates.Error);
                        _log.WarnFormat(log);
                    }
                }
                else
                {
                    string log = "Objekt nicht erkannt!";
                    logService.WriteLog(recognitionContainer, log, LogStates.Error);
                    _log.WarnFormat(log);
                }
            }

            return container;
        }

        /// <summary>
        /// Overwrites the source on every result in place; used only for matches from the profile
        /// search region.
        /// </summary>
        private static void UpdateByRecognitionSource(List<RecognitionResult> searchForObjectResult, RecognitionSource recognitionSource)
        {
            foreach (var recognitionResult in searchForObjectResult)
            {
                recognitionResult.RecognitionSource = recognitionSource;
            }
        }

        /// <summary>
        /// Copies the trained region's source and keyword data onto each match found inside that
        /// region. LinkedKeywordItem is cloned, so matches do not share one keyword item instance.
        /// </summary>
        private static void UpdateByRegion(List<RecognitionResult> searchForObjectResult, RecognitionResult recognitionResult)
        {
            foreach (var result in searchForObjectResult)
            {
                result.RecognitionSource = recognitionResult.RecognitionSource;
                result.LinkedKeywordItem = recognitionResult.LinkedKeywordItem?.Clone(false);
                result.Keyword = recognitionResult.Keyword;
                result.KeywordRegion = recognitionResult.KeywordRegion;
            }
        }

        /// <summary>
        /// Returns the input list unchanged when the ignore array is empty. Otherwise each result
        /// is compared by its row Key, or by Text when it has no row, using exact string equality.
        /// Example: ignore {"O1"} with results keyed "O1" and "O2" keeps only "O2". With
        /// removeOnlyIfMoreThanOneObjectMatches set and every result sharing one Text, nothing is
        /// removed, even an ignored object.
        /// </summary>
        private static List<RecognitionResult> FilterByIgnoredObjects(RecognitionContainer recognitionContainer, string[] objectsToIgnore, List<RecognitionResult> resultForObjects, ILogService logService, bool removeOnlyIfMoreThanOneObjectMatches)
        {
            if (objectsToIgnore.Any())
            {
                // The "more than one match" test groups by Text, while the comparison below uses
                // the row Key.
                if (!removeOnlyIfMoreThanOneObjectMatches || resultForObjects.GroupBy(x => x.Text).Count() > 1)
                {
                    resultForObjects = resultForObjects.Where(x =>
                    {
                        IValueRow row = x.InternalValue as IValueRow;
                        string objectText = row?.Key ?? x.Text;
                        var result = objectsToIgnore.Contains(objectText);
                        if (result == true)
                        {
                            string log = $"Objekt {x.Text} wird aus den Ergebnissen entfernt da über das Profil ignoriert!";
                            // Every removed result writes its own warning to the document log.
                            logService.WriteLog(recognitionContainer, log, LogStates.Warning);
                        }

                        return !result;
                    }).ToList();
                }
            }

            return resultForObjects;
        }

        /// <summary>
        /// Searches the given pages with at most four parallel workers; each worker appends to the
        /// shared resultForObjects list under a lock in the per-page overload. The order of results
        /// across pages is not fixed. Total elapsed time is written to the document log.
        /// </summary>
        private List<RecognitionResult> SearchForObject(RecognitionContainer recognitionContainer,
                                                       List<SinglePageResultReader> ocrPages,
                                                       Services.Recognition.PageSkipChecker pageSkipChecker,
                                                       Field objectField,
                                                       IList<int> clientIds,
                                                       Profile profile,
                                                       ILogService logService,
                                                       Rectangle searchRegion) {

            var timeStamper = new System.Diagnostics.Stopwatch();
            timeStamper.Start();

            ParallelOptions options = new ParallelOptions();
            options.MaxDegreeOfParallelism = 4;

            List<RecognitionResult> resultForObjects = new List<RecognitionResult>();

            Parallel.ForEach(ocrPages, options, ocrPage => {
                SearchForObject(recognitionContainer, pageSkipChecker, ocrPage, ocrPages, objectField, clientIds, profile, resultForObjects, logService, searchRegion);
            });

            timeStamper.Stop();

            string log = $"Search on {ocrPages.Count} Page(s) in {timeStamper.ElapsedMilliseconds} ms";
            logService.WriteLog(recognitionContainer, log);

            return resultForObjects;
        }


        /// <summary>
        /// Handles one page: returns at once if PageSkipChecker excludes it, otherwise searches it
        /// and appends any matches to the shared list.
        /// </summary>
        private void SearchForObject(RecognitionContainer recognitionContainer, Services.Recognition.PageSkipChecker pageSkipChecker, SinglePageResultReader ocrPage, List<SinglePageResultReader> ocrPages, Field objectField, IList<int> clientIds, Profile profile, List<RecognitionResult> resultForObjects, ILogService logService, Rectangle searchRegion)
        {
            if (pageSkipChecker.MustSkip(ocrPage.Page, ocrPages.Count)) return;

            var timeStamper = new System.Diagnostics.Stopwatch();
            timeStamper.Start();
            List<RecognitionResult> searchForObjectResult = null;
            // Only the object field's first value list is searched; a new database search cache is
            // created for each page call.
            var valueList = objectField.ValueLists.FirstOrDefault();
            IValueListService valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
            var databaseCache = valueListService.CreateDatabaseSearchCache(valueList);
            searchForObjectResult = SearchForRowValues(objectField, ocrPage, clientIds, profile, searchRegion, databaseCache);
            if (searchForObjectResult != null && searchForObjectResult.Any())
            {
                // The lock is needed because several Parallel.ForEach workers may append to the
                // same list at once.
                lock (resultForObjects)
                {
                    resultForObjects.AddRange(searchForObjectResult);
                }
            }

            timeStamper.Stop();

            string log = $"Search on Page {ocrPage.Page} for {timeStamper.ElapsedMilliseconds} ms";
            logService.WriteLog(recognitionContainer, log);
        }

        /// <summary>
        /// Walks every OCR word on the page, builds same-line text combinations, and scores each
        /// combination against every street in the cache. Matches need the street threshold, or the
        /// full threshold when postcode or city also appear on the line. Each column list is read
        /// by the same index i, so the code relies on the cache returning all columns in the same
        /// row order.
        /// </summary>
        protected List<RecognitionResult> SearchForRowValues(Field objectField, SinglePageResultReader page, IList<int> clientIds, Profile profile, Rectangle searchRegion, IDatabaseSearchCache cache)
        {
            List<RecognitionResult> result = new List<RecognitionResult>();

            // Without client ids the cache ignores the client filter when the field does (or when
            // no field is given); with client ids the cache's setting is left as it is.
            if (clientIds == null || !clientIds.Any())
            {
                cache.IgnoreClientFilter = objectField == null || objectField.IgnoreClientFilter;
            }

            List<object> dbStreets = cache.GetColumnValues("Straße", clientIds);
            // With no streets there is nothing to compare against, and the length window below
            // could not be computed.
            if (!dbStreets.Any())
            {
                _log.WarnFormat("No streets for object recognition available");
                return result;
            }

            // The normalized copy is built before blank values are replaced, so blank streets
            // normalize to empty strings and are skipped in the comparison loop.
            List<string> streetsToCompare = dbStreets.Select(x => NormalizeAddress(x?.ToString() ?? "")).ToList();
            for (int i = 0; i < dbStreets.Count; i++)
            {
                if (string.IsNullOrWhiteSpace(dbStreets[i]?.ToString() ?? ""))
                {
                    dbStreets[i] = "!ISNULLOREMPTY";
                }
            }

            var dbCity = cache.GetColumnValues("PLZ", clientIds);
            var dbCity2 = cache.GetColumnValues("Ort", clientIds);
            var dbClient = cache.GetColumnValues("ClientId", clientIds);
            var dbKeys = cache.GetColumnValues("Schlüssel", clientIds);

            // Both thresholds default to 90; fuzzy matching is disabled by default only when both
            // are 100, since then only exact or containing matches can pass.
            int tresholdStreet = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ClientRecognitionThroughStreetObjectAddress_Treshold, 90);
            int tresholdFull = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ClientRecognitionThroughFullObjectAddress_Treshold, 90);
            bool disableFuzzyLogic = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ClientRecognitionThroughObjectAddress_DisableFuzzy, tresholdStreet == 100 && tresholdFull == 100);

            // Length window for candidate text. Example: shortest normalized street 10, longest
            // 30, street threshold 90 gives minLength (int)(10×0.9)=9 and maxLength
            // (int)(30×1.1)=33. An empty normalized street makes minLength 0.
            int minLength = (int)(streetsToCompare.Min(x => x.Length) * ((decimal)tresholdStreet / 100.0m));
            int maxLength = (int)(streetsToCompare.Max(x => x.Length) * (decimal.One + Math.Abs((decimal)(100 - tresholdStreet) / 100.0m)));

            FuzzySearch fuzzySearch = new FuzzySearch();
            List<int> foundLines = new List<int>();

            Stopwatch timeStamper = new Stopwatch();
            timeStamper.Start();
            // A 30-second budget per page; it is checked before each word, so the current word is
            // always finished, and it does not apply while a debugger is attached.
            int maxExecutionTimeInSec = 30;

            var words = page.Words.ToList();
            foreach (OcrItem each in words)
            {
                if (timeStamper.Elapsed.TotalSeconds > maxExecutionTimeInSec && !Debugger.IsAttached)
                {
                    _log.WarnFormat("Objekt wurde nicht in {0} Sekunden gefunden! Suche wird abgebrochen!", maxExecutionTimeInSec);
                    break;
                }

                // Once a word on a line produced a match, later words on that line are skipped;
                // one word can still add several matches for different streets.
                if (foundLines.Contains(each.Line))
                {
                    continue;
                }

                if (!searchRegion.IsEmpty)
                {
                    // The region filter tests only the word's top-left corner, so a word that
                    // starts inside the region is searched even if it extends beyond it.
                    if (!searchRegion.Contains(each.Region.Location))
                    {
                        continue;
                    }
                }
                try
                {
                    // big assumption: street is contained in same line! or one line before/one line after line
                    // get all lines together that should be checked
                    OcrLine currentLine = page.GetLine(each.Line);
                    // Candidates are combinations of the current word with its neighbours on the
                    // same line, each checked as one text.
                    var checkOcrItemCombinations = CheckMatchingWordHelper.BuildOcrItemCombinations(each, page, CheckMatchingWordHelper.LineToCheck.SameLine, currentLine);
                    foreach (OcrItem ocrItem in checkOcrItemCombinations)
                    {
                        // now get OcrItems word by word
                        var ocrValueToCheck = NormalizeAddress(ocrItem.Text);
                        // Texts outside the length window cannot reach the threshold cheaply and
                        // are skipped before any fuzzy comparison.
                        if (ocrValueToCheck.Length < minLength || ocrValueToCheck.Length > maxLength) continue;

                        // check against all dbValues and get the max treshold
                        for (int i = 0; i < streetsToCompare.Count; i++)
                        {
                            string streetFromDatabase = streetsToCompare[i];
                            if (string.IsNullOrWhiteSpace(streetFromDatabase)) continue;

                            int tresholdStreetForItem = CheckStreet(fuzzySearch, streetFromDatabase, ocrValueToCheck, disableFuzzyLogic);
                            // Scores of 50 or less are dropped at once. Below 100, the separate
                            // street and house number check can veto the match with 0 or raise the
                            // score, but it never lowers a non-zero score.
                            if (tresholdStreetForItem <= 50) continue;
                            if (tresholdStreetForItem != 100)
                            {
                                int checkStreetResult = CheckStreetAndHouseNoSeparatly(streetFromDatabase, ocrValueToCheck, fuzzySearch, disableFuzzyLogic);
                                if (checkStreetResult == 0)
                                {
                                    tresholdStreetForItem = 0;
                                }
                                else if (checkStreetResult > tresholdStreetForItem)
                                {
                                    tresholdStreetForItem = checkStreetResult;
                                }
                            }

                            // The score must reach at least one of the two thresholds to go on.
                            // Which threshold finally applies depends on whether postcode or city
                            // appears in the line.
                            if (tresholdStreetForItem < tresholdStreet && tresholdStreetForItem < tresholdFull) continue;

                            // The match set starts with the street score; postcode and city
                            // entries added below count as 100 when the raw line text contains
                            // them exactly.
                            var matchResultSet = new FuzzyMatchResultSet();
                            matchResultSet.Results.Add(new FuzzyMatchResult()
                            {
                                Name = "Straße",
                                DataValue = streetFromDatabase,
                                ExtractFromField = ocrValueToCheck,
                                Treshold = tresholdStreetForItem
                            });

                            string city1 = dbCity[i]?.ToString() ?? "";
                            bool forceFullForObjectRecognition = false;
                            if (!string.IsNullOrWhiteSpace(city1))
                            {
                                // The test is a plain case-sensitive substring search on the
                                // unnormalized line text.
                                if (currentLine.Text.Contains(city1))
                                {
                                    matchResultSet.Results.Add(new FuzzyMatchResult()
                                    {
                                        Name = "PLZ",
                                        DataValue = city1,
                                        ExtractFromField = currentLine.Text,
                                        Treshold = 100
                                    });

                                    forceFullForObjectRecognition = true;
                                }
                            }
                            
                            string city2 = dbCity2[i]?.ToString() ?? "";
                            if (!string.IsNullOrWhiteSpace(city2))
                            {
                                if (currentLine.Text.Contains(city2))
                                {
                                    matchResultSet.Results.Add(new FuzzyMatchResult()
                                    {
                                        Name = "Ort",
                                        DataValue = city2,
                                        ExtractFromField = currentLine.Text,
                                        Treshold = 100
                                    });

                                    forceFullForObjectRecognition = true;
                                }
                            }

                            // A postcode or city hit switches the check to the full threshold;
                            // otherwise the set's combined Treshold must reach the street
                            // threshold.
                            if (forceFullForObjectRecognition)
                            {
                                if (matchResultSet.Treshold < tresholdFull) continue;
                            }
                            else
                            {
                                if (matchResultSet.Treshold < tresholdStreet) continue;
                            }

                            foundLines.Add(each.Line);

                            string dbKey = dbKeys[i]?.ToString() ?? "";

                            int dbClientId = Client.NonClientId;
                            string clientIdAsString = dbClient[i]?.ToString() ?? "";
                            if (!string.IsNullOrEmpty(clientIdAsString))
                            {
                                // An empty client column gives NonClientId; non-numeric text makes
                                // int.Parse throw, which the catch below logs, and the search
                                // moves on to the next word.
                                dbClientId = int.Parse(clientIdAsString);
                            }
                            // The row found by key and client becomes the result's InternalValue;
                            // Recognize later reads it as an IValueRow for the client lookup.
                            var multipleResults = cache.GetEntryByKey(dbKey, dbClientId);

                            var resultResult = objectField.CreateRecognitionResult();
                            resultResult.Page = each.Page;
                            resultResult.Region = each.Region;
                            resultResult.LinkedOcrItem = ocrItem;
                            resultResult.MatchResult = matchResultSet;
                            resultResult.RecognitionSource = RecognitionSource.AddressLookUp;
                            resultResult.Text = multipleResults.DisplayValue;
                            resultResult.InternalValue = multipleResults;
                            // Runs only on developer machines: breaks into an attached debugger
                            // once when the matched row has an empty street.
                            if (DebugTools.IsDeveloperPC(null))
                            {
                                string objectStreet = multipleResults.RowData["Straße"]?.ToString() ?? "";
                                if (string.IsNullOrWhiteSpace(objectStreet))
                                {
                                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("ObjectStreet is empty!");
                                }
                            }
                            // The stored score is the match set's combined Treshold, not just the
                            // street score.
                            resultResult.TresholdPoints = matchResultSet.Treshold;
                            resultResult.ClientId = multipleResults.ClientId;
                            lock (result)
                            {
                                result.Add(resultResult);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    _log.Error(e);
                }
            }

            timeStamper.Stop();

            return result;
        }

        /// <summary>
        /// Returns 0 when either text cannot be split into street and house number, or when no
        /// house number from the text equals one from the database (comma-separated, exact string
        /// compare). Otherwise it weights the street text score by the text part's share of the
        /// database value and the house number score of 100 by the rest. Example: a 10-character
        /// value with an 8-character text part gives factor 0.8; street score 80 gives
        /// 0.8×80+0.2×100=84.
        /// </summary>
        private static int CheckStreetAndHouseNoSeparatly(string dbStreet, string ocrValueToCheck, FuzzySearch fuzzySearch, bool disableFuzzyLogic)
        {
            try
            {
                StreetHouseNoSplitter streetHouseNoSplitter = new StreetHouseNoSplitter();
                if (!streetHouseNoSplitter.Split(dbStreet, out var dbStreetTextOnly, out var dbHouseNo))
                    return 0;


                if (!streetHouseNoSplitter.Split(ocrValueToCheck, out var textToCheckTextOnly, out var textToCheckHouseNo))
                    return 0;


                int tresholdStreet = CheckStreet(fuzzySearch, dbStreetTextOnly, textToCheckTextOnly, disableFuzzyLogic);

                var dbHouseNos = dbHouseNo.Split(',');
                var inputHouseNos = textToCheckHouseNo.Split(',');

                int resultHouseNo = 0;
                if (inputHouseNos.Any() && dbHouseNos.Any())
                {
                    bool found = false;
                    foreach (var houseNo in inputHouseNos)
                    {
                        if (dbHouseNos.Contains(houseNo))
                        {
                            found = true;
                            break;
                        }
                    }

                    if (found)
                    {
                        resultHouseNo = 100;
                    }
                    else
                    {
                        return 0;
                    }
                }

                decimal partFactorStreet = (decimal)dbStreetTextOnly.Length / dbStreet.Length;

                var totalAddition = ((decimal)tresholdStreet * partFactorStreet) + ((decimal)resultHouseNo * (1 - partFactorStreet));

                // The cast to int truncates, so 83.9 becomes 83.
                return (int)totalAddition;
            }
            catch (Exception e)
            {
                // Any exception counts as a veto (0) for the caller.
                _log.Error(e);
                return 0;
            }
        }

        /// <summary>
        /// Exact equality and containment both give 100; containment means the document text holds
        /// the whole database street. Example: "musterstr12a" contains "musterstr12". Otherwise the
        /// fuzzy street percentage is returned, or 0 when fuzzy logic is disabled.
        /// </summary>
        private static int CheckStreet(FuzzySearch fuzzySearch, string streetFromDatabase, string textToCheckFromDocument, bool disableFuzzy)
        {
            if (textToCheckFromDocument == streetFromDatabase) return 100;
            if (textToCheckFromDocument.Contains(streetFromDatabase)) return 100;
            if (!disableFuzzy)
            {
                return fuzzySearch.GetPercentMatching(streetFromDatabase, textToCheckFromDocument, AF.Common.Recognition.FieldType.Street);
            }
            return 0;
        }

        /// <summary>
        /// Builds one line per distinct object with its best score, such as "value=95%"; on an
        /// exception it returns the exception text, so the calling log entry is still written.
        /// </summary>
        private static string FormatResults(List<RecognitionResult> recognitionResults)
        {
            try
            {
                var grouped = GetGroupedResultsWithTopTreshold(recognitionResults);
                StringBuilder stringBuilder = new StringBuilder();
                foreach (var item in grouped)
                {
                    stringBuilder.AppendLine(item.InternalValue + "=" + item.TresholdPoints + "%");
                }

                return stringBuilder.ToString();
            }
            catch (Exception e)
            {
                _log.Error(e);
                return e.ToString();
            }
        }

        /// <summary>
        /// Groups by the default equality of InternalValue, orders groups by their best score, and
        /// keeps the top result of each. Example: A at 80, A at 95 and B at 90 give [A 95, B 90].
        /// </summary>
        private static List<RecognitionResult> GetGroupedResultsWithTopTreshold(List<RecognitionResult> recognitionResults)
        {
            List<RecognitionResult> result = new List<RecognitionResult>();
            var grouped = recognitionResults.GroupBy(x => x.InternalValue).OrderByDescending(x => x.Max(y => y.TresholdPoints));
            foreach (var group in grouped)
            {
                var maxTreshold = group.OrderByDescending(x => x.TresholdPoints).FirstOrDefault();
                if (maxTreshold != null)
                    result.Add(maxTreshold);
            }

            return result;
        }

        /// <summary>
        /// Normlizes an input string
        /// </summary>
        private string NormalizeAddress(string orignialText)
        {
            // Lowercases, removes spaces, turns "u." into "+", removes the remaining periods,
            // applies the address normalizer, then strips parentheses and trims commas and
            // hyphens. The "u." replacement has to run before periods are removed, or it could
            // never match. Example: "Haupt Str. 5" becomes "hauptstr5" before the normalizer.
            // Blank input gives an empty string.
            if (string.IsNullOrWhiteSpace(orignialText)) return string.Empty;

            bool isStreet = false;
            bool isAddress = true;

            string result = NormalizerForAddressUstg14Check.NormalizeForAddressCheck(
                orignialText.ToLowerInvariant().Replace(" ", "").Replace("u.", "+").Replace(".", ""), isStreet, isAddress)
                                                            .Replace("(", "")
                                                            .Replace(")", "")
                                                            .Trim(new char[] { ',', '-' });
            return result;
        }

        /// <summary>
        /// Runs the full recognition without client candidates, so in NonClientId cases the search
        /// gets a null client list.
        /// </summary>
        public AddressResultContainer Recognize(RecognitionContainer recognitionContainer, List<OrganizationvalreZaAddressType> recognitionAddressTypes)
        {
            return Recognize(recognitionContainer, null, recognitionAddressTypes);
        }
    }
}

/*
 * Finds the organizational units (OEs) on a recognition document for one target, such as receiver,
 * sender, goods receiver or invoice receiver, and writes the best candidates back to the document.
 * Recognize is the main entry point. It resolves the regions to search, classifies the address
 * data found in them, builds candidate units from that data and the target's field configurations,
 * and passes the results to a document writer. If a pass finds no regions, or finds nothing in
 * file-sourced regions, a profile setting can make the first pass return empty and set
 * _doFreeFormFallback. Recognize then repeats the pass once over free-form regions. Every public
 * method stores its container and related state in instance fields, so calls for different
 * documents must not overlap on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Recognition;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Core.IServices.Reports;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.CaptureThis.Common.Enums;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.CaptureThis.Common.Profiles;
using valreza.Translation;
using Client = valreza.Learning.Domain.Entities.Addresses.Clients.Client;

namespace valreza.Learning.Core.Services.OrganizationLevel
{
    public partial class OrganizationvalreZaRecognitionService : IOrganizationvalreZaRecognitionService
    {
        private readonly ILogService _logService;
        private readonly IFieldValueTimeSeriesDataService _fieldValueTimeSeriesDataService;
        private readonly IRecognitionNormalizationService _recognitionNormalizationService;
        private readonly IRecognitionConfigurationFactory _recognitionConfigurationFactory;
        private readonly ICategorizedOcrItemValidator _categorizedOcrItemValidator;
        private readonly IOcrItemCategorizer _ocrItemCategorizer;
        private readonly IFieldRegionRecognition _fieldRegionRecognition;
        private readonly IOrganizationvalreZaMatcherService _companyOrganizationvalreZaMatcherService;
        private readonly IResultsToDocumentWriterFactory _resultsToDocumentWriterFactory;
        private readonly IAddressDataInRegionExtractor _addressDataInRegionExtractor;
        private readonly IFieldService _fieldService;
        private readonly IValueListService _valueListService;

        /// <summary>
        /// Holds the document currently being processed. Every public entry point assigns it, and
        /// the private helpers and logging read it from here.
        /// </summary>
        private RecognitionContainer _container;
        /// <summary>
        /// Created per document in Recognize. The other public entry points create it only when it
        /// is still null, so a direct call after an earlier Recognize reuses the writer built for
        /// that earlier container.
        /// </summary>
        private IResultsToDocumentWriter _resultsToDocumentWriter;

        /// <summary>
        /// Set by SetLoggingInfos from the target. An unknown target keeps the values left by the
        /// previous call.
        /// </summary>
        private string _messagePrefix;
        private string _logIssueClass;
        /// <summary>
        /// Set only by ActivateFreeformFallback and cleared only at the start of Recognize. It
        /// tells Recognize to run a second pass over free-form regions.
        /// </summary>
        private bool _doFreeFormFallback;
        private const int MinOeDepth = 2;
        /// <summary>
        /// Upper bound of the level loop in FillOeReferences. Reference levels are filled up to and
        /// including 7.
        /// </summary>
        private const int MaxOeDepth = 7;
        /// <summary>
        /// Read from the profile on each Recognize call. When true in the recognition station,
        /// time-series data is exported after the results are written.
        /// </summary>
        private bool _writeAnalyseData = false;
        private bool _writeAnalyseDataToExportPath = false;

        /// <summary>
        /// Each dependency is required. A null argument throws ArgumentNullException during
        /// construction rather than failing later inside a recognition pass.
        /// </summary>
        public OrganizationvalreZaRecognitionService(ILogService logService, IFieldRegionRecognition fieldRegionRecognition, IFieldValueTimeSeriesDataService fieldValueTimeSeriesDataService, IRecognitionConfigurationFactory recognitionConfigurationFactory, IRecognitionNormalizationService recognitionNormalizationService, IOcrItemCategorizer ocrItemCategorizer, ICategorizedOcrItemValidator categorizedOcrItemValidator, IOrganizationvalreZaMatcherService companyOrganizationvalreZaMatcherService, IResultsToDocumentWriterFactory resultsToDocumentWriterFactory, IAddressDataInRegionExtractor addressDataInRegionExtractor, IFieldService fieldService, IValueListService valueListService)
        {
            _logService = logService ?? throw new ArgumentNullException(nameof(logService));
            _fieldRegionRecognition = fieldRegionRecognition ?? throw new ArgumentNullException(nameof(fieldRegionRecognition));
            _fieldValueTimeSeriesDataService = fieldValueTimeSeriesDataService ?? throw new ArgumentNullException(nameof(fieldValueTimeSeriesDataService));
            _recognitionConfigurationFactory = recognitionConfigurationFactory ?? throw new ArgumentNullException(nameof(recognitionConfigurationFactory));
            _recognitionNormalizationService = recognitionNormalizationService ?? throw new ArgumentNullException(nameof(recognitionNormalizationService));
            _ocrItemCategorizer = ocrItemCategorizer ?? throw new ArgumentNullException(nameof(ocrItemCategorizer));
            _categorizedOcrItemValidator = categorizedOcrItemValidator ?? throw new ArgumentNullException(nameof(categorizedOcrItemValidator));
            _companyOrganizationvalreZaMatcherService = companyOrganizationvalreZaMatcherService ?? throw new ArgumentNullException(nameof(companyOrganizationvalreZaMatcherService));
            _resultsToDocumentWriterFactory = resultsToDocumentWriterFactory ?? throw new ArgumentNullException(nameof(resultsToDocumentWriterFactory));
            _addressDataInRegionExtractor = addressDataInRegionExtractor ?? throw new ArgumentNullException(nameof(addressDataInRegionExtractor));
            _fieldService = fieldService ?? throw new ArgumentNullException(nameof(fieldService));
            _valueListService = valueListService ?? throw new ArgumentNullException(nameof(valueListService));
        }

        /// <summary>
        /// Recognizes organizational units from the given data.
        /// </summary>
        /// <param name="container">A <see cref="RecognitionContainer"/> containing the default mapping data to be processed.</param>
        /// <param name="recognitionTarget">The <see cref="OrganizationvalreZaRecognitionTarget"/> to use for recognition.</param>
        /// <param name="recognitionTargetAddressTypes">A list of target <see cref="OrganizationvalreZaAddressType"/> to limit possible recognition results.</param>
        /// <param name="regions">A list of recognition results containing region information (optional; determined when null or empty).</param>
        public void Recognize(RecognitionContainer container, OrganizationvalreZaRecognitionTarget recognitionTarget, List<OrganizationvalreZaAddressType> recognitionTargetAddressTypes, List<RecognitionResult> regions = null)
        {
            // A null container throws here, outside the try block, so this one error reaches the
            // caller instead of being logged and swallowed.
            _container = container ?? throw new ArgumentNullException(nameof(container));

            try
            {
                // A new writer is created on every Recognize call so that results go to this
                // container and not to the document of an earlier call.
                _resultsToDocumentWriter = _resultsToDocumentWriterFactory.CreateWriter(_container);
                _writeAnalyseData = ProfileExtension.GetCustomSettingValue<bool>(_container.Profile, ProfileCustomSettingConstants.WRITEANALYSEDATA);

                // Must run before any logging below, because WriteLog messages and issue entries
                // use the prefix and issue class it sets.
                SetLoggingInfos(recognitionTarget);

                // The regions argument is passed to GetRegions, which keeps supplied regions and
                // determines them for the target only when none are given.
                regions = GetRegions(_container, recognitionTarget, regions) ?? new List<RecognitionResult>();

                // The flag is stored on the instance and may still be set from an earlier
                // document, so it is cleared before the first pass.
                _doFreeFormFallback = false;
                var matchResultList = RecognizeOrganizationalUnits(_container, recognitionTarget, recognitionTargetAddressTypes, regions);

                // The flag is set only when the first pass returned early with an empty list
                // because the free-form profile setting was on.
                if (_doFreeFormFallback)
                {
                    // The second pass runs only in recognition mode. In other modes the empty
                    // first-pass result is kept and, below, replaced by a default match result.
                    if (_container.Mode == ManagerMode.Recognition)
                    {
                        WriteLog($"{_messagePrefix}: Führe FF-Fallback Suche aus.", "Info");

                        regions = GetFreeformRegions(container);
                        // This second pass may set the flag again, but the flag is not checked
                        // afterwards, so there are at most two passes.
                        matchResultList = RecognizeOrganizationalUnits(_container, recognitionTarget, recognitionTargetAddressTypes, regions);
                    }
                }

                if (matchResultList.Count == 0)
                {
                    // An empty list is replaced by one default-constructed match result, so the
                    // writer always receives at least one entry for the target.
                    matchResultList.Add(new OrganizationvalreZaMatchResult());
                }

                _resultsToDocumentWriter.Write(matchResultList, recognitionTarget);

                // Export CSV wenn _writeAnalyseData  ist und in Phase 4 ist --> csv-Auswertung
                if (LogServiceStationNames.GetStationNameByManagerMode(_container.RecognitionDocument.Mode).Equals("Erkennung"))
                {
                    if (_writeAnalyseData)
                    {
                        // wenn in profile
                        _fieldValueTimeSeriesDataService.WriteFieldValueTimeSeriesData(container, $@"{_container.RecognitionDocument.Mode}/Phase4_Combination", true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure inside the pass is logged here and not rethrown. Results written to
                // the document before the failure stay in place.
                Log.Fatal(ex.Message + " for " + _container.DocumentName, ex);
                WriteLog(ex.ToString(), "Error");
            }
        }

        /// <summary>
        /// Collects free-form regions for the receiver-region field, whatever the target. It first
        /// takes every free-form page result whose key starts with that field's internal name, so
        /// several numbered entries per page are all picked up, and then adds the receiver results
        /// stored under the field's id in the XML default mapping data. The method is static, so it
        /// resolves the field service from the global kernel instead of the injected one.
        /// </summary>
        private static List<RecognitionResult> GetFreeformRegions(RecognitionContainer container)
        {
            var regions = new List<RecognitionResult>();

            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var receiverRegionField = fieldService.GetFieldByInternalName("ReceiverRegion");

            foreach (var pageFreeFormResults in container.RecognitionDocument.FreeFormResults.PageResults.Values)
            {
                var allFreeFormResults = pageFreeFormResults.Where(res => res.Key.StartsWith(receiverRegionField.InternalName))
                                                            .Select(res => res.Value);
                regions.AddRange(allFreeFormResults);
            }

            foreach (var fileFormRegion in container.RecognitionDocument.XmlDefaultMappingData.ReceiverData.GetAllRecognitionResultsByFieldId(receiverRegionField.Id))
            {
                regions.Add(fileFormRegion);
            }

            return regions;
        }

        /// <summary>
        /// Recognizes organizational units from the given data.
        /// </summary>
        /// <param name="container">A <see cref="RecognitionContainer"/> containing the default mapping data to be processed.</param>
        /// <param name="recognitionTarget">The <see cref="OrganizationvalreZaRecognitionTarget"/> to use for recognition.</param>
        /// <param name="recognitionTargetAddressTypes">A list of target <see cref="OrganizationvalreZaAddressType"/> to limit possible recognition results.</param>
        /// <param name="regions">A list of <see cref="RecognitionResult"/> containing region information.</param>
        public OrganizationvalreZaMatchResultList RecognizeOrganizationalUnits(RecognitionContainer container, OrganizationvalreZaRecognitionTarget recognitionTarget,
                                                                               List<OrganizationvalreZaAddressType> recognitionTargetAddressTypes, List<RecognitionResult> regions)
        {
            // Can be called without Recognize, so it sets the container itself and creates the
            // writer if none exists yet.
            _container = container ?? throw new ArgumentNullException(nameof(container));

            if (_resultsToDocumentWriter == null)
            {
                _resultsToDocumentWriter = _resultsToDocumentWriterFactory.CreateWriter(_container);
            }

            SetLoggingInfos(recognitionTarget);

            // Alle vorhandenen Field Konfigs holen
            var fieldRecognitionConfigurations = _recognitionConfigurationFactory.GetConfiguration(container.Profile, recognitionTarget);

            // Vorbereitung für Fehler ins Log
            var barcode = _container.RecognitionDocument.GetBarcode();
            // The barcode and station name are only used for the log entries written below.
            var stationName = LogServiceStationNames.GetStationNameByManagerMode(_container.RecognitionDocument.Mode);

            // Gibt es überhaupt Regionen? Wenn nein Fehler ins Log und ggf. Abbruch
            if (regions.Count == 0)
            {
                // With no regions, an error issue is written for the target. The attribute list
                // carries the translated name of the target's role, and targets not in the switch
                // get no attribute.
                var issueClass = DocumentIssueConstants.OrganizationvalreZaRecognition_NoRegions;
                var resolveAction = GetResolveAction(fieldRecognitionConfigurations, recognitionTarget);

                var attributes = new List<string>();
                switch (recognitionTarget)
                {
                    case OrganizationvalreZaRecognitionTarget.Receiver:
                        attributes.Add(TranslationKeys.Empfänger);
                        break;
                    case OrganizationvalreZaRecognitionTarget.Sender:
                        attributes.Add(TranslationKeys.Absender);
                        break;
                    case OrganizationvalreZaRecognitionTarget.ReceiverWareneingang:
                    case OrganizationvalreZaRecognitionTarget.ReceiverOfGoods:
                        attributes.Add(TranslationKeys.Warenempfaenger);
                        break;
                    case OrganizationvalreZaRecognitionTarget.SenderWareneingang:
                    case OrganizationvalreZaRecognitionTarget.SenderOfGoods:
                        attributes.Add(TranslationKeys.Warenabsender);
                        break;
                    case OrganizationvalreZaRecognitionTarget.ReceiverInvoice:
                    case OrganizationvalreZaRecognitionTarget.ReceiverOfInvoice:
                        attributes.Add(TranslationKeys.Rechnungsempfaenger);
                        break;
                    default:
                        break;
                }

                _logService.Insert(_container.RecognitionDocument.ArchiveId, issueClass, barcode, "Error", EnvironmentTools.UserName, stationName, attributesForMessage: attributes.ToArray(), logClass: _logIssueClass, resolveAction: resolveAction);

                // If the profile setting allows it, the pass stops here with an empty list and the
                // instance flag set, so Recognize repeats the pass over free-form regions.
                // Otherwise it continues with the empty region list.
                if (ActivateFreeformFallback(barcode, stationName))
                {
                    return new OrganizationvalreZaMatchResultList();
                }
            }

            // Adressdaten anhand von Feldkonfiguration und Regionen auf die gegebenen Datenobjekte schreiben
            var possibleAddressDataFields = RecognizeAddressDataFields(container, recognitionTarget, regions, fieldRecognitionConfigurations);

            // Wenn keine Feldkonfigurationen vorhanden sind, muss nicht weiter ausgewertet werden
            if (fieldRecognitionConfigurations.Count == 0)
            {
                // This check comes after RecognizeAddressDataFields, so address data is still
                // written to the document when the target has no field configurations.
                return new OrganizationvalreZaMatchResultList();
            }

            // Berechne aus den möglichen Kombinationen alle in Frage kommenden OEs
            var possibleOrgUnits = GetPossibleOrganisationalUnits(possibleAddressDataFields, fieldRecognitionConfigurations, recognitionTarget, recognitionTargetAddressTypes, regions);

            // OE Referenzen ergänzen
            if (ProfileExtension.GetCustomSettingValue<bool>(_container.Profile, ProfileCustomSettingConstants.Recognition_AddressRecognition_FillOeReferences, true))
            {
                // The setting defaults to true when the profile does not define it, so references
                // are filled unless it is turned off explicitly.
                FillOeReferences(possibleOrgUnits, recognitionTarget);
            }

            // All returns true for an empty list. With no regions and the setting off at the first
            // check, this calls ActivateFreeformFallback a second time, and it writes a second
            // debug entry before returning false again.
            if (possibleOrgUnits.Count == 0 && regions.All(r => r.RecognitionSource == RecognitionSource.File))
            {
                if (ActivateFreeformFallback(barcode, stationName))
                {
                    return new OrganizationvalreZaMatchResultList();
                }
            }

            // Bewertung anpassen
            possibleOrgUnits = RateAndFilterResults(possibleOrgUnits, fieldRecognitionConfigurations, recognitionTarget);

            // Logge Regionen, wenn nicht gefunden wird.
            if (possibleOrgUnits.Count == 0 && regions.Any())
            {
                // Only regions whose source counts as learning are logged, numbered from 1 with
                // the total count, for example 1 of 3, 2 of 3, 3 of 3.
                var learningRegions = regions.Where(x => x.RecognitionSource.IsLearning()).ToArray();
                for (var i = 0; i < learningRegions.Length; i++)
                {
                    var regiongroup = learningRegions[i];
                    LogRegion(regiongroup, i + 1, learningRegions.Length, "Error");
                }
            }

            // Read on every call, so a profile change takes effect for the next document.
            _writeAnalyseDataToExportPath = ProfileExtension.GetCustomSettingValue<bool>(_container.Profile, ProfileCustomSettingConstants.WRITEANALYSEDATATOEXPORTPATH);

            // Wenn WriteAnalyseDataToExportPath true ist in phase 4
            if (_writeAnalyseDataToExportPath)
            {
                // CSV export runs only in the recognition station and uses the profile's export
                // path and the document barcode. The "P4.2" label is passed through as given.
                if (LogServiceStationNames.GetStationNameByManagerMode(_container.RecognitionDocument.Mode).Equals("Erkennung"))
                {
                    // Erstelle CSV nur im Erkennungsmodus
                    MatchOeResultListToCsv.Export(possibleOrgUnits, _container.RecognitionDocument.GetBarcode(), ProfileWorkflowExtensions.GetExportPath(_container.Profile), possibleAddressDataFields, "P4.2");
                }
            }

            // The list may be empty. Recognize handles that by writing a default result.
            return possibleOrgUnits;
        }

        /// <summary>
        /// Writes a debug entry of the form "SettingName=True" or "SettingName=False" every time it
        /// is called, whatever the outcome. When the setting is on, it sets the instance flag and
        /// returns true. It never clears the flag.
        /// </summary>
        private bool ActivateFreeformFallback(string barcode, string stationName)
        {
            var ffFallbackEnabled = ProfileExtension.GetCustomSettingValue<bool>(_container.Profile, ProfileCustomSettingConstants.Recognition_AddressRecognition_FreeFormFallbackEnabled);
            var customSettingText = $"{ProfileCustomSettingConstants.Recognition_AddressRecognition_FreeFormFallbackEnabled}={ffFallbackEnabled}";
            _logService.Insert(_container.RecognitionDocument.ArchiveId, customSettingText, barcode, "Debug", EnvironmentTools.UserName, stationName);
            if (ffFallbackEnabled)
            {
                _doFreeFormFallback = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Acts only for the Receiver target; other targets return unchanged. For each match result
        /// at level L with key K, it filters on K in the level-L column and checks every deeper
        /// level from L+1 up to MaxOeDepth. For example, a match at level 3 checks levels 4, 5, 6
        /// and 7. A match at level 7 or deeper checks none.
        /// </summary>
        private void FillOeReferences(OrganizationvalreZaMatchResultList matchResultList, OrganizationvalreZaRecognitionTarget recognitionTarget)
        {
            switch (recognitionTarget)
            {
                case OrganizationvalreZaRecognitionTarget.Receiver:
                    foreach (var oeMatchResult in matchResultList)
                    {
                        var lastSetBaseLevel = oeMatchResult.OrganizationvalreZa + 1;
                        // The filter is built once from the match's original level and key. Keys
                        // set by SetOrganizationalUnitKey inside the loop do not change it, so
                        // every deeper level is looked up against the same starting key.
                        var filterColumn = new DatabaseSearchCacheFilterColumn(InternalNameValueListColumnMapper.GetReceiverOrganizationalColumnNameByLevel(oeMatchResult.OrganizationvalreZa), oeMatchResult.OrganizationalUnitKey);
                        var searchFilter = new DatabaseSearchCacheFilter();
                        searchFilter.FilterColumns.Add(filterColumn);

                        for (var level = lastSetBaseLevel; level <= MaxOeDepth; level++)
                        {
                            var fieldInternalName = InternalNameFieldMapper.GetReceiverOrganizationvalreZaFieldNameByLevel(level);
                            var field = _fieldService.GetFieldByInternalName(fieldInternalName);
                            var receiverOeValueList = field.ValueLists.FirstOrDefault();

                            // A level whose field has no value list is skipped, and later levels
                            // are still checked.
                            if(receiverOeValueList is null)
                            {
                                continue;
                            }

                            // A new search cache is built for every level of every match result,
                            // so the work grows with the number of matches times the remaining
                            // levels.
                            var cache = _valueListService.CreateDatabaseSearchCache(receiverOeValueList, false);
                            var matchingRow = cache.GetValueRowIfUnique(Client.ValbeNorlientId, searchFilter, true);

                            // Only a row returned by the cache sets the key for that level. A null
                            // result leaves the level as it was.
                            if (matchingRow != null)
                            {
                                oeMatchResult.SetOrganizationalUnitKey(matchingRow.Key, level);
                            }
                        }
                    }
                    break;

                default:
                    break;

            }
        }

        /// <summary>
        /// Sets the log message prefix and the issue class used in log entries. The goods and
        /// invoice targets each share a pair of enum values. Any other target keeps the previous
        /// values.
        /// </summary>
        private void SetLoggingInfos(OrganizationvalreZaRecognitionTarget recognitionTarget)
        {
            switch (recognitionTarget)
            {
                case OrganizationvalreZaRecognitionTarget.Receiver:
                    _messagePrefix = "Empfänger Organisationseinheiten";
                    _logIssueClass = "EMP";
                    break;
                case OrganizationvalreZaRecognitionTarget.Sender:
                    _messagePrefix = "Absender Organisationseinheiten";
                    _logIssueClass = "ABS";
                    break;
                case OrganizationvalreZaRecognitionTarget.ReceiverWareneingang:
                case OrganizationvalreZaRecognitionTarget.ReceiverOfGoods:
                    _messagePrefix = "Warenempfänger";
                    _logIssueClass = "WEMP";
                    break;
                case OrganizationvalreZaRecognitionTarget.SenderWareneingang:
                case OrganizationvalreZaRecognitionTarget.SenderOfGoods:
                    _messagePrefix = "Warenabsender";
                    _logIssueClass = "WABS";
                    break;
                case OrganizationvalreZaRecognitionTarget.ReceiverInvoice:
                case OrganizationvalreZaRecognitionTarget.ReceiverOfInvoice:
                    _messagePrefix = "Rechnungsempfänger";
                    _logIssueClass = "REMP";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Finds possible address data field matches.
        /// </summary>
        /// <param name="container">A <see cref="RecognitionContainer"/>.</param>
        /// <param name="recognitionTarget">The <see cref="OrganizationvalreZaRecognitionTarget"/> to use for recognition.</param>
        /// <param name="regions">The list of <see cref="RecognitionResult"/>.</param>
        /// <param name="fieldRecognitionConfigurations">The <see cref="FieldRecognitionConfigurationList"/>.</param>
        /// <returns>A <see cref="ClassificationItemList"/>.</returns>
        public ClassificationItemList RecognizeAddressDataFields(RecognitionContainer container, OrganizationvalreZaRecognitionTarget recognitionTarget, List<RecognitionResult> regions, FieldRecognitionConfigurationList fieldRecognitionConfigurations)
        {
            // The container and writer are set up the same way as in RecognizeOrganizationalUnits,
            // so this method can also be called on its own. A null region list is treated as
            // empty.
            _container = container ?? throw new ArgumentNullException(nameof(container));

            if (_resultsToDocumentWriter == null)
            {
                _resultsToDocumentWriter = _resultsToDocumentWriterFactory.CreateWriter(_container);
            }

            if (regions == null)
            {
                regions = new List<RecognitionResult>();
            }

            var validClassificationItemList = GetValidClassificationItemList(regions, fieldRecognitionConfigurations, true);

            // Logge möglichen Adressdaten
            var stringBuilder = new StringBuilder();
            // The log lists every valid classification item found, or one line saying none were
            // found.
            stringBuilder.AppendLine("Mögliche Adressdaten, die via Format erkannt wurden:");
            if (validClassificationItemList.Count > 0)
            {
                foreach (var possibleAddressData in validClassificationItemList)
                {
                    stringBuilder.AppendLine(possibleAddressData.ToString());
                }
            }
            else
            {
                stringBuilder.AppendLine(" Es wurden keine Adressdaten ermittelt.");
            }

            WriteLog(stringBuilder.ToString(), "Info");

            // The classified items are written through the writer first. The extractor then sets
            // address data on the document from the regions, including when the item list is
            // empty.
            _resultsToDocumentWriter.Write(validClassificationItemList, recognitionTarget);
            _addressDataInRegionExtractor.SetAddressDataByRegion(container.RecognitionDocument, recognitionTarget, regions);

            return validClassificationItemList;
        }

        /// <summary>
        /// Holt Regionen für Empfänger Organisationeinheiten.
        /// </summary>
        /// <param name="container">A <see cref="RecognitionContainer"/>.</param>
        /// <param name="recognitionTarget">The <see cref="OrganizationvalreZaRecognitionTarget"/> to use for recognition.</param>
        /// <param name="regions">The list of <see cref="RecognitionResult"/> (optional).</param>
        /// <returns>A list of recognition results with region information</returns>
        public List<RecognitionResult> GetRegions(RecognitionContainer container, OrganizationvalreZaRecognitionTarget recognitionTarget, List<RecognitionResult> regions = null)
        {
            // Regions that are passed in are returned unchanged. Only a null or empty list
            // triggers a lookup, and only for receiver-type targets. For any other target the
            // input is returned as is, which may be null.
            Stopwatch stopwatch = Stopwatch.StartNew();
            _container = container ?? throw new ArgumentNullException(nameof(container));

            if (regions == null || regions.Count == 0)
            {
                if (recognitionTarget == OrganizationvalreZaRecognitionTarget.Receiver)
                {
                    WriteLog("Regionen ermittlen.", "Info");
                    // Trained receiver-address regions are used first. The free-form search runs
                    // only when none are found and the document is not an XML file type, so XML
                    // documents never get it.
                    regions = GetRegions(RegionName.ReceiverAddress);
                    if (regions.Count == 0 && !container.RecognitionDocument.FileType.IsXmlFileType())
                    {
                        // Fallback for receiver address
                        WriteLog("Keine Region erkannt.", "Info");
                        // Outside recognition mode, regions stay empty and no region log is
                        // written.
                        if (_container.Mode == ManagerMode.Recognition)
                        {
                            // The default free-form region name depends on the CAN_USE_QUANETRO
                            // setting, and a profile setting can replace it. The resolved name is
                            // only used to label the region log, because the regions themselves
                            // come from GetFreeformRegions.
                            var defaultFfRegion = ProfileExtension.GetCustomSettingValue<bool>(_container.Profile, ProfileCustomSettingConstants.CAN_USE_QUANETRO) ? RegionName.Page1 : RegionName.WordGroupsForPage1;
                            var ffRegionName = GetFreeFormRegionName(container.Profile, defaultFfRegion);
                            regions = GetFreeformRegions(container);
                            LogRegions(regions, ffRegionName);
                        }
                    }
                    else
                    {
                        LogRegions(regions, RegionName.ReceiverAddress);
                    }
                }
                else if (recognitionTarget == OrganizationvalreZaRecognitionTarget.ReceiverWareneingang || recognitionTarget == OrganizationvalreZaRecognitionTarget.ReceiverOfGoods)
                {
                    WriteLog("Trainierte Warenempfängerregionen ermittlen.", "Info");

                    // Get trained goods receiver regions
                    regions = GetRegions(RegionName.ReceiverGoodsReceiptAddress);
                    // Goods and invoice targets have no free-form search here. An empty result is
                    // only logged.
                    if (regions.Count == 0)
                    {
                        WriteLog("Keine Warenempfängerregionen trainiert.", "Info");
                    }
                    else
                    {
                        LogRegions(regions, RegionName.ReceiverGoodsReceiptAddress);
                    }
                }
                else if (recognitionTarget == OrganizationvalreZaRecognitionTarget.SenderWareneingang || recognitionTarget == OrganizationvalreZaRecognitionTarget.SenderOfGoods)
                {
                    WriteLog("Trainierte Warenabsenderregionen ermittlen.", "Info");

                    // Get trained goods expeditor regions
                    regions = GetRegions(RegionName.SenderGoodsReceiptAddress);
                    if (regions.Count == 0)
                    {
                        WriteLog("Keine Warenabsenderregionen trainiert.", "Info");
                    }
                    else
                    {
                        LogRegions(regions, RegionName.SenderGoodsReceiptAddress);
                    }
                }
                else if (recognitionTarget == OrganizationvalreZaRecognitionTarget.ReceiverInvoice || recognitionTarget == OrganizationvalreZaRecognitionTarget.ReceiverOfInvoice)
                {
                    WriteLog("Trainierte Rechnungsempfängerregionen ermittlen.", "Info");

                    // Get trained invoice receiver regions
                    regions = GetRegions(RegionName.ReceiverInvoiceAddress);
                    if (regions.Count == 0)
                    {
                        WriteLog("Keine Rechnungsempfängerregionen trainiert.", "Info");
                    }
                    else
                    {
                        LogRegions(regions, RegionName.ReceiverInvoiceAddress);
                    }
                }
            }

            stopwatch.Stop();
            // Logs the elapsed time under the "Phase 1" label, also when supplied regions were
            // returned unchanged.
            WriteLog("Benötigte Zeit: {0} in {1}ms", new string[] { _messagePrefix + ": Regionen ermitteln (Phase 1)", stopwatch.ElapsedMilliseconds.ToString() }, "Debug");

            return regions;
        }

        /// <summary>
        /// Maps the free-form region profile text to a region name. Matching is exact and
        /// case-sensitive, because C# string switches compare ordinally. For example, "Page1" gives
        /// Page1, while "page1", an unknown text or a blank setting returns the default passed in.
        /// </summary>
        private RegionName GetFreeFormRegionName(Profile profile, RegionName defaultRegionName)
        {
            const string FreeFormReceiverAddress = "FreeFormReceiverAddress";
            const string Page1 = "Page1";
            const string Page1_ReceiverOrganizationvalreZa5 = "Page1_ReceiverOrganizationvalreZa5";
            const string WordGroupsForPage1 = "WordGroupsForPage1";
            const string FullDocument = "FullDocument";

            var freeFormRegionProfileSetting = ProfileExtension.GetCustomSettingText(profile, ProfileCustomSettingConstants.Recognition_ReceiverRecognition_FreeFormRegion);

            if (string.IsNullOrWhiteSpace(freeFormRegionProfileSetting))
            {
                return defaultRegionName;
            }

            switch (freeFormRegionProfileSetting)
            {
                case FreeFormReceiverAddress:
                    WriteLog($"Felder der Freiformerkennung als Freiformregion ermittlen.", "Info");
                    return RegionName.FreeFormReceiverAddress;
                case Page1:
                    WriteLog($"Seite 1 als Freiformregion ermittlen.", "Info");
                    return RegionName.Page1;
                case Page1_ReceiverOrganizationvalreZa5:
                    WriteLog($"Daten aus Organisationsebene 5 auf Seite 1 als Freiformregion ermittlen.", "Info");
                    return RegionName.Page1_ReceiverOrganizationvalreZa5;
                case WordGroupsForPage1:
                    WriteLog($"Wortgruppen auf Seite 1 als Freiformregion ermittlen.", "Info");
                    return RegionName.WordGroupsForPage1;
                case FullDocument:
                    WriteLog($"Ganzes Dokument als Freiformregion ermittlen.", "Info");
                    return RegionName.FullDocument;
                default:
                    break;
            }

            return defaultRegionName;
        }
    }
}

/*
 * Holds the recognition state of one document: final per-field results keyed by field name,
 * per-page candidate results keyed by field id, line-item tables, free-form results, XML-derived
 * data and workflow flags. The AddFinalResult overloads are the gatekeepers for final results:
 * they decide whether a new value may replace an existing one, clear the Exported flag on
 * competing candidates and mirror the accepted result into its page's candidate list. The Import
 * methods merge a source document into this one as master, using the profile's ordered
 * recognition-source list to choose between conflicting final results and tables. Clone builds a
 * partial copy, and the remaining getters flatten or look up results for callers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Classification;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Workflow.Core;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    /// <summary>
    /// Members marked [NonSerialized] are left out of runtime serialization, so they do not survive
    /// a serialize/deserialize round trip; the lazily initialising getters below recreate only some
    /// of the collections on demand.
    /// </summary>
    [Serializable]
    public class RecognitionDocument : IRecognitionContainer, IGetRecognitionResult, ICloneable
    {
        [NonSerialized]
        private static readonly ILog _log = LogManager.GetLogger(typeof(RecognitionDocument));

        private IClassificationResult doctypeClassificationResult;

        /// <summary>
        /// Final results keyed by field name. AddFinalResult writes here and, when the result has a
        /// FieldId, also adds it to the page's candidate list, so one instance can sit in both
        /// places.
        /// </summary>
        private Dictionary<string, RecognitionResult> _results = new Dictionary<string, RecognitionResult>();

        [NonSerialized]
        private List<SupplierFingerprintMatchResult> _supplierFingerprintMatchResults;
        [NonSerialized]
        private bool _isFinal;

        /// <summary>
        /// Pages keyed by page number; each page holds candidate result lists keyed by FieldId.
        /// </summary>
        private Dictionary<int, RecognitionPage> pages = new Dictionary<int, RecognitionPage>();
        private List<LineItemDataTable> dataTables = new List<LineItemDataTable>();

        private Dictionary<int, List<LineItemDataTable>> possibleDataTables = new Dictionary<int, List<LineItemDataTable>>();

        [NonSerialized]
        private FileType _fileType;
        [NonSerialized] 
        private RecognitionDocumentResultDataContainer _xmlDefaultMappingData  = new RecognitionDocumentResultDataContainer();
        [NonSerialized]
        private RecognitionDocumentResultDataContainer _xmlTrainingData = new RecognitionDocumentResultDataContainer();

        /// <example>
        /// [1].
        /// An XML file that contains data read from the Scanflow.
        /// </example>
        /// <example>
        ///[2] 
        ///An XML file that contains data that is required for synchronous indexing.
        /// </example>
        public IList<string> XmlValues { get; set; } = new List<string>();

        /// <summary>
        /// Serialized, unlike most of the flags around it, so it is kept through a serialization
        /// round trip.
        /// </summary>
        private bool _canProcessDark;
        [NonSerialized]
        private Learning.Domain.Entities.Statistic.StatisticServiceQueueDocument _statisticServiceQueueDocument;
        [NonSerialized]
        private BookingTableToUse _bookingTableToUse;
        [NonSerialized]
        private bool _customSettingsExecuted;
        [NonSerialized]
        private DocumentValues _documentValues = new DocumentValues();
        /// <summary>
        /// Starts at 0 rather than null, so the ClientId getter returns 0 for a fresh document and
        /// only returns -1 once the backing value has been set to null.
        /// </summary>
        private int? _clientId = 0;
        private ValueRowsByInternalNameOfField _valueRowsByInternalNameOfField;
        private List<OcrItem> _freeformProposalsForSupplier = new List<OcrItem>();
        private ManagerMode _mode;

        /// <summary>
        /// Both result sets are created here because ImportFreeFormPageResults and
        /// ImportFreeFormFields read their collections without null checks.
        /// </summary>
        public RecognitionDocument()
        {
            SupplierResults = new RecognitionResultSetBase();
            FreeFormResults = new RecognitionResultSetBase();
        }

        /// <example>
        /// An XML file that contains data read from the Scanflow.
        /// </example>
        public RecognitionDocumentResultDataContainer XmlDefaultMappingData
        {
            get
            {
                return _xmlDefaultMappingData;
            }
            set
            {
                _xmlDefaultMappingData = value;
            }
        }

        /// <example>
        ///An XML file that contains data that is required for synchronous indexing.
        /// </example>
        public RecognitionDocumentResultDataContainer XmlTrainingData
        {
            get
            {
                return _xmlTrainingData;
            }
            set
            {
                _xmlTrainingData = value;
            }
        }

        #region Erkennung

        /// <summary>
        /// Read-only lookup: returns null for a page number that is unknown or when the page map is
        /// null, and never creates a page.
        /// </summary>
        public RecognitionPage GetPage(int page)
        {
            if (pages != null && pages.ContainsKey(page))
            {
                return pages[page];
            }
            return null;
        }

        /// <summary>
        /// Erstellt bei Bedarf die Seite.
        /// </summary>
        /// <param name="pageNo"><see cref="PageNo"/></param>
        /// <returns></returns>
        public RecognitionPage GetOrCreatePage(int pageNo)
        {
            // Returns the existing page when it is present; otherwise CreatePage builds and
            // registers a new one. ImportPageResults relies on this so every source page number
            // exists on the master.
            if (pages != null && pages.ContainsKey(pageNo))
            {
                return pages[pageNo];
            }
            else
            {
                var recognitionPage = CreatePage(pageNo);
                return recognitionPage;
            }
        }

        public RecognitionPage CreatePage(int pageNo)
        {
            var recognitionPage = new RecognitionPage();
            recognitionPage.Page = pageNo;
            // Dictionary.Add throws ArgumentException if the page number already exists, so
            // callers that are not sure should use GetOrCreatePage instead.
            Pages.Add(recognitionPage.Page, recognitionPage);
            return recognitionPage;
        }

        #region Title

        public IClassificationResult DoctypeClassificationResult
        {
            get { return doctypeClassificationResult; }
            set
            {
                doctypeClassificationResult = value;
            }
        }

        #endregion

        #region Regions

        #endregion

        #region properties

        /// <remarks>
        /// an der Seite
        /// </remarks>
        public Dictionary<string, RecognitionResult> Results
        {
            get
            {
                // Recreates an empty dictionary when the field is null, so callers of the property
                // never see null. The methods that read _results directly do not get this guard.
                return _results ?? (_results = new Dictionary<string, RecognitionResult>());
            }

            private set
            {
                _results = value;
            }
        }

        public Dictionary<int, RecognitionPage> Pages
        {
            get { return pages ?? (pages = new Dictionary<int, RecognitionPage>()); }
            set
            {
                pages = value;
            }
        }

        public List<LineItemDataTable> DataTables
        {
            get
            {
                return dataTables ?? (dataTables = new List<LineItemDataTable>());
            }
            set
            {
                dataTables = value;
            }
        }

        /// <remarks>
        /// TableId, list
        /// </remarks>
        public Dictionary<int, List<LineItemDataTable>> PossibleDataTables
        {
            get
            {
                return possibleDataTables ?? (possibleDataTables = new Dictionary<int, List<LineItemDataTable>>());
            }
            set
            {
                possibleDataTables = value;
            }
        }

        public List<SupplierFingerprintMatchResult> SupplierFingerprintMatchResults
        {
            // Lazily created and excluded from serialization, so after deserialization the list
            // starts empty again.
            get { return _supplierFingerprintMatchResults ?? (_supplierFingerprintMatchResults = new List<SupplierFingerprintMatchResult>()); }
            set
            {
                _supplierFingerprintMatchResults = value;
            }
        }

        public SupplierFingerprintResult ConflictResultFromFingerprintSender { get; set; }

        public RecognitionResultSetBase FreeFormResults { get; set; }
        public DocumentValues DocumentValues
        {
            get { return _documentValues; }
            set
            {
                _documentValues = value;
            }
        }

        public int FormId { get; set; }

        public long TimeForDocument { get; set; }

        public long TimeForFields { get; set; }

        public long TimeForTables { get; set; }

        public Type OcrPluginType { get; set; }
        public MultiPageResultReader OcrResults { get; set; }

        /// <summary>
        /// IOService only
        /// </summary>
        public string ArchiveId { get; set; }

        /// <summary>
        /// Für den IOService
        /// </summary>
        /// <returns></returns>
        public string GetBarcode()
        {
            // SingleOrDefault throws InvalidOperationException when more than one final result has
            // the FieldName "Barcode", which can happen because results are keyed by the fieldName
            // argument and not by their own FieldName.
            RecognitionResult barcode = Results.Values.SingleOrDefault(x => x.FieldName == "Barcode");
            if(barcode != null)
                return barcode.Text;

            return string.Empty;
        }

        /// <summary>
        /// IOService only
        /// </summary>
        public string OriginalFileName { get; set; }

        public List<int> GetFingerprintIds(FieldtableType tableType)
        {
            List<int> ret = new List<int>();
            // The switch sits inside the loop, so a document without pages returns an empty list
            // even for an unsupported table type. Otherwise the first page makes an unsupported
            // type throw.
            foreach (RecognitionPage page in Pages.Values)
            {
                switch (tableType)
                {
                    case FieldtableType.Supplier:
                        if (page.FingerprintByVariantFingerprint != null)
                        {
                            ret.Add(page.FingerprintByVariantFingerprint.Id);
                        }
                        break;
                    case FieldtableType.Cloud:
                        if (page.DmsFingerprint != null)
                        {
                            ret.Add(page.DmsFingerprint.FingerprintId);
                        }
                        break;
                    default:
                        throw new NotSupportedException(tableType.ToString());
                }
            }
            // Several pages can carry the same fingerprint; Distinct reduces, for example, ids 7,
            // 7, 9 from three pages to 7, 9.
            return ret.Distinct().ToList();
        }

        #endregion

        public RecognitionResultSetBase SupplierResults { get; set; }

        /// <summary>
        /// True wenn Erkennungsprozess abgeschlossen ist.
        /// </summary>
        public bool IsFinal { get => _isFinal; set => _isFinal = value; }

        /// <remarks>
        /// not NULL safe for profiles with doctypes 
        /// </remarks>
        public FileType FileType { get => _fileType; set => _fileType = value; }

        public void RemoveFinalResult(Field field)
        {
            if (field != null)
            {
                RemoveFinalResult(field.Name);
            }
        }

        public void RemoveFinalResult(string fieldName)
        {
            // Null or blank names are ignored silently. Only the final entry is removed; the page
            // candidate lists still hold the result.
            if (!String.IsNullOrWhiteSpace(fieldName))
            {
                Results.Remove(fieldName);
            }
        }

        /// <summary>
        /// Returns false both when the field has no final result and when its final result is
        /// marked empty.
        /// </summary>
        public bool HasNonEmptyResult(string fieldName)
        {
            if (_results.ContainsKey(fieldName))
            {
                var value = _results[fieldName];
                return !value.IsEmpty;
            }
            return false;
        }

        /// <summary>
        /// Setzt das finale Ergebnis an der Seite 1
        /// included AlternativeResults
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool AddFinalResult(RecognitionResult finalResult)
        {
            if (finalResult == null)
                throw new ArgumentNullException("finalResult");

            // Uses the result's own FieldName as the dictionary key, so a result without a name
            // ends in the ArgumentNullException of the overload it calls.
            return AddFinalResult(finalResult.FieldName, finalResult);
        }

        /// <summary>
        /// Setzt das finale Ergebnis an der Seite 1
        /// included AlternativeResults
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool AddFinalResult(string fieldName, RecognitionResult finalResult)
        {
            if (String.IsNullOrEmpty(fieldName))
                throw new ArgumentNullException("fieldName");
            if (finalResult == null)
                throw new ArgumentNullException("finalResult");

            // A name mismatch is only logged; the result is still stored under fieldName, which
            // lets the key and the result's FieldName differ.
            if (finalResult.FieldName != fieldName)
            {
                _log.WarnFormat("finalResult.FieldName != fieldName ({0} != {1})", finalResult.FieldName, fieldName);
            }

            // Replacement rules apply only when a final result already exists for the key; a first
            // value is always accepted.
            if (_results.ContainsKey(fieldName))
            {
                var existingFinalResult = _results[fieldName];

                // Input-screen and user-validation values bypass the import guard, so a user can
                // overwrite an imported value while every other source cannot.
                if (finalResult.RecognitionSource != RecognitionSource.InputScreen && finalResult.RecognitionSource != RecognitionSource.UserInputValidation)
                {
                    if (existingFinalResult.RecognitionSource == RecognitionSource.Import)
                    {
                        var warning = $"Wert aus dem Import wird nicht durch {finalResult.RecognitionSource} überschrieben!";
                        _log.Info(warning);
                        // An import replacing an import is also refused, but only other sources
                        // trigger the debugger break.
                        if (finalResult.RecognitionSource != RecognitionSource.Import)
                        {
                            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(warning);
                        }
                        return false;
                    }
                }

                // A learned value is not replaced by free-form user input. For example, an
                // existing XmlTraining-style learning result with Text "4711" stays when a
                // UserInputFreeform "4712" arrives, and the method returns false.
                if (existingFinalResult.RecognitionSource.IsLearning() && finalResult.RecognitionSource == RecognitionSource.UserInputFreeform)
                {
                    var warning = $"Es wurde der Trainingswert '{existingFinalResult.Text}' für {existingFinalResult.FieldName} durch einen Freiformwert '{finalResult.Text}' überschrieben!";
                    _log.Warn(warning);
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(warning);
                    return false;
                    
                    
                }
                // The superseded final result stays reachable through its page list, so it is
                // marked as not exported.
                existingFinalResult.Exported = false;
            }

            // Clears Exported on every page candidate for the same field, matched by name or by a
            // positive FieldId, so at most the new final result carries the flag afterwards.
            if (pages != null)
            {
                foreach (RecognitionPage page in pages.Values)
                {
                    foreach (List<RecognitionResult> list in page.Results.Values)
                    {
                        foreach (RecognitionResult result in list)
                        {
                            if (result.FieldName == finalResult.FieldName
                                || ( finalResult.FieldId > 0 && result.FieldId == finalResult.FieldId ))
                            {
                                result.Exported = false;
                            }
                        }
                    }
                }
            }
            _results[fieldName] = finalResult;
            // Set after the loop above, so if finalResult is already in a page list and was just
            // cleared there, it still ends up exported.
            finalResult.Exported = true;

            if (finalResult.FieldId <= 0)
            {
                var logInfo = $"Try to add an FinalResult without FieldId: {finalResult}";
                _log.Debug(logInfo);
            }

            // A final result with no page is assigned to page 1, which is what makes the page
            // mirroring below run for page-less results.
            if (finalResult.Page <= 0)
            {
                _log.Debug($"Set Page for FinalResult {finalResult} to 1");
                finalResult.Page = 1;
            }


            // Results without a positive FieldId are kept only in the final dictionary, because
            // page lists are keyed by FieldId.
            if (finalResult.FieldId > 0 && finalResult.Page > 0)
            {
                if (Pages == null)
                    Pages = new Dictionary<int, RecognitionPage>();

                if (!Pages.ContainsKey(finalResult.Page))
                {
                    var pageResult = new RecognitionPage { Page = finalResult.Page };
                    // A page created here takes the document's current ProfileId and Mode, so
                    // values set later are not reflected on it.
                    pageResult.ProfileId = ProfileId;//RecognitionDocuments hat ggf. noch keine ProfileId, da es von Statistikmanager verwendet wird
                    pageResult.RecFromLearningTool = Mode == ManagerMode.LearningPlugin;
                    Pages[finalResult.Page] = pageResult;
                }

                var pageResults = Pages[finalResult.Page];
                if (!pageResults.Results.ContainsKey(finalResult.FieldId))
                {
                    pageResults.Results.Add(finalResult.FieldId, new List<RecognitionResult>());
                }

                var resultList = pageResults.Results[finalResult.FieldId];
                // List.Contains uses the result's Equals, so an equal result already on the page
                // is not added twice.
                if (!resultList.Contains(finalResult))
                {
                    resultList.Add(finalResult);
                }
            }
            return true;
        }

        /// <summary>
        /// Weißt dem übergebenen Field ein Ergebnis zu und setzt es als FinalResult
        /// included AlternativeResults
        /// </summary>
        /// <param name="page"></param>
        /// <param name="fieldResult"></param>
        public bool AddFinalResult(Field field, RecognitionResult finalResult)
        {
            // A null result returns false before the field is checked, so a null field with a null
            // result does not throw.
            if (finalResult == null)
                return false;

            if (field == null)
                throw new ArgumentNullException("field");

            // Doctype results also need a FieldId of at least 1 even though their field name is
            // replaced below.
            if (finalResult.FieldId < 1)
                throw new ArgumentException("Bitte Feld mit FieldId übergeben");

            // Doctype fields are normalised to the fixed key "Dokumenttyp" and the internal name
            // "Doctype", which GetDoctypeId and GetDoctypeResult read back.
            if (field.IsDoctypeField)
            {
                finalResult.FieldName = "Dokumenttyp";
                finalResult.InternalNameOfField = "Doctype";
                finalResult.DoctypeId = field.DoctypeId;
                finalResult.InternalValue = field.DoctypeId;
                finalResult.Text = field.Name;

                if (_results.ContainsKey(finalResult.FieldName))
                {
                    var old = _results[finalResult.FieldName];
                    // A learned doctype is kept unless the new result is a training field.
                    if (old.RecognitionSource.IsLearning() && !finalResult.IsTrainingField)
                    {
                        return false;
                    }

                    // Among keyword-based doctype hits the longer keyword wins: an existing
                    // keyword of 8 characters blocks a new one of 5, while equal lengths let the
                    // new result through to the general rules.
                    if (finalResult.Keyword != null)
                    {
                        if (old.Keyword != null && old.Keyword.Length > finalResult.Keyword.Length)
                        {
                            return false;
                        }
                    }
                }
            }
            else
            {
                // For ordinary fields the Field must describe the same FieldId, and its Name
                // becomes the dictionary key, replacing whatever FieldName the result carried.
                if (field.Id != finalResult.FieldId)
                    throw new ArgumentException($"field.Id != finalResult.FieldId {field.Id}!={finalResult.FieldId}");
                finalResult.FieldName = field.Name;
            }

            // The general overload still applies the import, learning and Exported rules, so a
            // result that passed the doctype checks here can still be rejected there.
            return AddFinalResult(finalResult.FieldName, finalResult);
        }

        public void AddFinalTable(LineItemDataTable lineItemDataTable)
        {
            if(lineItemDataTable == null)
                return;

            // Replaces every table with the same TableId, so at most one table per id is kept. A
            // null table is ignored.
            dataTables.RemoveAll(x => x.TableId == lineItemDataTable.TableId);
            dataTables.Add(lineItemDataTable);
        }



        #region tmp

        /// <summary>
        /// <see cref="RecognitionSource.KnownSupplier"/> <see cref="RecognitionSource.SupplierFingerprint"/>
        /// </summary>
        public DocumentInputType DocumentInputType { get; set; }

        /// <summary>
        /// set by <see cref="ClassificationWorker"/> <see cref="KnownSupplierDetectionWorker"/> <see cref="DataProcessingWorker"/> <see cref="FileQueueController.detectionFinishedCallBackDelegate"/>
        /// </summary>
        public bool AllSafe { get; set; }

        /// <summary>
        /// set by <see cref="ClassificationWorker"/>
        /// </summary>
        public bool CanProcessDark
        {
            get
            {
                return _canProcessDark;
            }

            set
            {
                _canProcessDark = value;
            }
        }

        /// <summary>
        /// set by <see cref="valreza.CaptureThis.Manager.RecognitionProcess.Worker.ClassificationWorker"/>
        /// </summary>
        public List<string> AllClassificationDoctypes { get; set; }

        //Wird vom Server abgefragt nur anhand <see cref="RecognitionDocument.Results">Results</see>
        public Dictionary<int, string> GetClassificationResults()
        {
            var retVal = new Dictionary<int, string>();
            // Reads the pages field directly and takes only the first classifier entry of each
            // page; pages without classifier results are left out of the map.
            foreach (var page in pages)
            {
                if (page.Value.ClassifierResults != null && page.Value.ClassifierResults.Count > 0)
                {
                    retVal.Add(page.Key, page.Value.ClassifierResults.ElementAt(0));
                }
            }
            return retVal;
        }

        /// <summary>
        /// Container for StatisticManager
        /// </summary>
        public object DocumentContainer { get; set; }

        public DateTime CreationDate { get; set; }


        /// <summary>
        ///  set by <see cref="valreza.CaptureThis.Manager.RecognitionProcess.Worker.ClassificationWorker"/> using source
        ///  set by <see cref="valreza.CaptureThis.Manager.RecognitionProcess.Worker.KnownSupplierDetectionWorker"/> using source
        ///  set by <see cref="valreza.CaptureThis.Plugin.DmsExistingDocumentsChecker.DmsExistingDocumentsCheckerPlugin"/> using value from base config
        /// </summary>
        public int ClientId
        {
            get
            {
                // A null backing value is reported as -1; callers such as ImportClientId treat any
                // value of 0 or below as unset.
                return _clientId.HasValue ? (int)_clientId : -1;
            }
            set
            {
                // The int is lifted to int? for the comparison, so assigning the current value
                // again neither logs nor changes anything.
                if(_clientId != value)
                {
                    _log.InfoFormatOrConsole($"Set ClientId from {_clientId} to {value}");
                    _clientId = value;
                }
            }
        }
        /// <summary>
        /// set by <see cref="RecognitionDocumentFactory.CreateRecognitionDocument(RecognitionDocumentCreationParameters, bool, SimpleMemoryDocument)"/>
        /// </summary>
        public int ProfileId { get; set; }
        #endregion

        #region Convenience Methods

        /// <summary>
        /// Gibt für die Seite die DokumentTypId zurück.
        /// </summary>
        /// <returns>Doctypeid oder -1 wenn Doctype nicht gefunden wurde</returns>
        public int GetDoctypeId()
        {
            int retVal = -1;
            try
            {
                // Only the doctype stored under "Dokumenttyp" is read; page candidates are not
                // consulted here.
                if (Results.ContainsKey("Dokumenttyp"))
                {
                    RecognitionResult dokumenttypResult = Results["Dokumenttyp"];
                    retVal = dokumenttypResult.DoctypeId;
                    if (retVal <= 0)
                    {
                        // The InternalValue fallback is used only when DoctypeId is not positive
                        // and the result has non-blank text. For example, DoctypeId 0 with
                        // InternalValue 12 and Text "Invoice" returns 12.
                        if (dokumenttypResult.InternalValue != null && !String.IsNullOrWhiteSpace(dokumenttypResult.Text))
                        {
                            retVal = (int)dokumenttypResult.InternalValue;
                            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("DoctypeId muss immer gesetzt sein!");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // If the cast fails, the value already read from DoctypeId (for example 0) is
                // returned, not -1.
                _log.Warn(ex);
            }


            return retVal;
        }

        public IList<int> GetPossibleDoctypeIds()
        {
            List<int> retVal = new List<int>();

            foreach (var page in Pages.Values)
            {
                foreach (var resultsForField in page.Results.Values)
                {
                    foreach (var result in resultsForField)
                    {
                        if (result.IsDoctypeResult)
                        {
                            var doctypeId = result.DoctypeId;
                            // Only a negative DoctypeId falls back to InternalValue; a DoctypeId
                            // of 0 is skipped by the positive check below.
                            if(doctypeId < 0)
                            {
                                doctypeId = (int)result.InternalValue;
                            }
                            if (doctypeId > 0)
                            {
                                retVal.Add(doctypeId);
                            }
                        }
                    }
                }
            }

            // The same doctype suggested on several pages or by several fields is returned once.
            return retVal.Distinct().ToList();
        }

        public IList<RecognitionResult> GetPossibleDoctypeResults()
        {
            return GetAllPossibleResults(true, false);
        }

        public IList<RecognitionResult> GetAllPossibleFieldResults()
        {
            return GetAllPossibleResults(false, true);
        }

        public IList<RecognitionResult> GetAllPossibleResults(bool doctypeResults, bool fieldResults)
        {
            List<RecognitionResult> retVal = new List<RecognitionResult>();
            foreach (var page in Pages.Values)
            {
                foreach (var resultsForField in page.Results.Values)
                {
                    foreach (var result in resultsForField)
                    {
                        // Empty results are never returned. With both flags true every non-empty
                        // result is returned; with both false the list is empty.
                        if (!result.IsEmpty)
                        {
                            if (doctypeResults && result.IsDoctypeResult)
                            {
                                retVal.Add(result);
                            }
                            else if (fieldResults && (!result.IsDoctypeResult))
                            {
                                retVal.Add(result);
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Gibt einen Doctype aus Xml zurück
        /// </summary>
        /// <param name="recognitionSource"></param>
        /// <returns></returns>
        public RecognitionResult GetDoctypeByRecognitionSource(RecognitionSource recognitionSource)
        {
            try
            {
                // Only the two XML sources are handled; any other source returns null, as does an
                // exception while reading the head data.
                switch (recognitionSource)
                {

                    case RecognitionSource.XmlDefaultMapping:
                        return XmlDefaultMappingData.HeadData.GetFirstOrDefaultRecognitionResultByInternalName("Doctype");

                    case RecognitionSource.XmlTraining:
                        return XmlTrainingData.HeadData.GetFirstOrDefaultRecognitionResultByInternalName("Doctype");
                }
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }
            return null;
        }

        /// <remarks>
        /// At Profile Learning / Td5GeneratorForm ist das Ergebnis des Doctype nicht TRAINING.
        /// </remarks>
        public RecognitionResult GetDoctypeResult()
        {
            try
            {
                // Returns the same instance held in Results, so changes made by the caller affect
                // the stored final result.
                if (Results.ContainsKey("Dokumenttyp"))
                {
                    return Results["Dokumenttyp"];
                }
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }
            return null;
        }

        /// <summary>
        /// <see cref="ManagerMode"/>
        /// </summary>
        public valreza.CaptureThis.Common.ManagerMode Mode
        {
            get
            {
                return _mode;
            }

            set
            {
                _mode = value;
            }
        }

        /// <summary>
        /// Nur für <see cref="SystemManager.StatisticManager"/> verwendet.
        /// Darf <see cref="BookingTable.Table"/> enthalten o. nicht.
        /// </summary>
        public StatisticServiceQueueDocument StatisticServiceQueueDocument
        {
            get
            {
                return _statisticServiceQueueDocument;
            }
            set
            {
                _statisticServiceQueueDocument = value;
            }
        }

        public List<OcrItem> FreeformProposalsForSupplier
        {
            get
            {
                return _freeformProposalsForSupplier;
            }

            set
            {
                _freeformProposalsForSupplier = value;
            }
        }

        /// <summary>
        /// Kopie der Tabelle für das Managementstudio
        /// </summary>
        public BookingTableToUse BookingTableToUse
        {
            get
            {
                return _bookingTableToUse;
            }

            set
            {
                _bookingTableToUse = value;
            }
        }

        /// <summary>
        /// <see cref="SystemManager.FileQueueController"/> kann es während der Indizierung einmalig ausführen.
        /// evtl. kann es gleich beim Transferoder beim loading in die Runtime eingebettet werden.
        /// </summary>
        public bool CustomSettingsExecuted
        {
            get
            {
                return _customSettingsExecuted;
            }
            set
            {
                _customSettingsExecuted = value;
            }
        }

        #region RecognitionResult

        [Obsolete("use RecognitionDocumentHelperExtension.GetFinalResult")]
        public RecognitionResult GetResult(string fieldName)
        {
            // Lookup by field name through the extension method; the interface implementation
            // below looks up by internal name instead.
            return this.GetFinalResult(fieldName);
        }
        #region DistinctsToInterface
        RecognitionResult IGetRecognitionResult.GetResult(string internalName)
        {
            // Callers holding the document as IGetRecognitionResult get an internal-name lookup,
            // while the public GetResult uses the field name.
            return this.GetFinalResultByInternalName(internalName);
        }
        public string GetResultText(string fieldName)
        {
            RecognitionResult result = this.GetFinalResult(fieldName);
            if(result != null)
            {
                return result.Text;
            }
            return null;
        }
        #endregion


        public object GetResultInternalValue(string fieldName)
        {
            // Returns null both when no final result exists and when the result's InternalValue is
            // null.
            RecognitionResult result = this.GetFinalResult(fieldName);
            if(result != null)
            {
                return result.InternalValue;
            }
            return null;
        }

        /// <summary>Sets the finale result. If there is no finale result it will be created.
        /// </summary>
        /// <param name="value">The value of the result.</param>
        /// <param name="internalValue">The internal value of the result. Use this if the real value of the result is not the same as text.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="fieldId">The field identifier.</param>
        public void SetResultTextAndInternalValue(string value, object internalValue, string fieldName, int fieldId)
        {
            // Goes through the obsolete field-name lookup, so an existing final result is updated
            // in place instead of being replaced.
            RecognitionResult result = this.GetResult(fieldName);
            if(result == null)
            {
                // A missing result is created as UserInputFreeform. Under the AddFinalResult rules
                // this source cannot replace a learned value.
                result = new RecognitionResult(RecognitionSource.UserInputFreeform, fieldId, fieldName);
                this.AddFinalResult(result);
            }

            // Assigned after registration; the dictionary holds the result by reference, so the
            // stored final result reflects these values.
            result.Text = value;
            result.InternalValue = internalValue;
        }

        /// <summary>
        /// Alle Ergebnisse einer Dokument basierenden Felder enthalten die Gültigkeit, also auch Dokumentenbasierende Felder werden einfach gesetzt.
        /// </summary>
        /// <param name="fieldId"></param>
        /// <param name="validity"></param>
        public void SetValidity(int fieldId, ValidityContainer validity)
        {
            // Only the first final result with this FieldId is updated; an unknown id is a no-op.
            RecognitionResult result = _results.Values.FirstOrDefault(c => c.FieldId == fieldId);

            if (result != null)
            {
                result.Validity = validity;
            }
        }

        #region Tables

        public LineItemDataTable GetTable(string tableName)
        {
            // Matches on TableName and reads the dataTables field directly, so a null field is not
            // replaced here.
            return dataTables.FirstOrDefault(c => c.TableName == tableName);
        }

        #endregion

        #endregion

        public List<DocumentField> FieldsFromInput { get; set; }
        public Dictionary<int, LineItemDataTable> LineItemsFromInput { get; set; }

        #endregion Convenience Methods

        #region IValidity - Methods

        public ValidityContainer GetValidity(int fieldId)
        {
            // When no final result has the FieldId this returns ValidityContainer.Default, whereas
            // the name-based overload returns null.
            RecognitionResult result = _results.Values.FirstOrDefault(c => c.FieldId == fieldId);
            if(result != null)
            {
                return result.Validity;
            }
            return ValidityContainer.Default;
        }

        public Rectangle GetRegion(string fieldName)
        {
            // A missing final result yields Rectangle.Empty, so callers can test with IsEmpty
            // instead of checking for null.
            RecognitionResult result = GetResult(fieldName);

            if(result != null)
                return result.Region;

            return Rectangle.Empty;
        }

        public ValidityContainer GetValidity(string fieldName)
        {
            RecognitionResult result = GetResult(fieldName);
            if(result != null)
            {
                return result.Validity;
            }
            // Returns null for an unknown field name, unlike the FieldId overload.
            return null;
        }

        public LineItemDataTable GetTable(int tableId)
        {
            // The first table with this TableId; AddFinalTable keeps at most one per id.
            return dataTables.FirstOrDefault(c => c.TableId == tableId);
        }

        #endregion IValidity - Methods

        #region Public Properties

        public ValueRowsByInternalNameOfField ValueRowsByInternalNameOfField
        {
            // Created on first access; the setter is private, so outside code can only fill the
            // instance returned here.
            get { return _valueRowsByInternalNameOfField ?? (_valueRowsByInternalNameOfField = new ValueRowsByInternalNameOfField()); }
            private set
            {
                _valueRowsByInternalNameOfField = value;
            }
        }

        #endregion
        public bool TrainingAlreadyExecuted { get; set; }

        /// <summary>
        /// Wird verwendet für die WorkflowInstanzen die an die InputQueue gesendet werden.
        /// </summary>
        /// <returns></returns>
        public LineItemDataTable GetBookingTable()
        {
            // Looks the booking table up by TableName "AccountingTable".
            return GetTable("AccountingTable");
        }

        public void RemoveBookingTable()
        {
            // Removes every table whose InternalName is "AccountingTable", going through
            // DataTables so a null list is recreated first.
            DataTables.RemoveAll(dataTable => dataTable.InternalName == "AccountingTable");
        }

        public object Clone()
        {
            // Only the members listed in this initializer are carried over. Results, Pages,
            // PossibleDataTables, FreeFormResults, OcrResults, XmlValues and the XML containers
            // start from the constructor and field initializers. Members assigned without a Clone
            // call, such as SupplierResults and StatisticServiceQueueDocument, share the same
            // instance with the original. ClientId goes through the getter, so a null backing
            // value becomes -1 in the clone.
            var clone = new RecognitionDocument()
            {
                AllClassificationDoctypes = this.AllClassificationDoctypes?.Clone(),
                AllSafe = this.AllSafe,
                ArchiveId = this.ArchiveId,
                BookingTableToUse = BookingTableToUse,
                CanProcessDark = this.CanProcessDark,
                ClientId = this.ClientId,
                ConflictResultFromFingerprintSender = this.ConflictResultFromFingerprintSender,
                CreationDate = this.CreationDate,
                CustomSettingsExecuted = this.CustomSettingsExecuted,
                dataTables = this.dataTables?.Clone<LineItemDataTable>(),
                DoctypeClassificationResult = this.DoctypeClassificationResult,
                DocumentInputType = this.DocumentInputType,
                FieldsFromInput = this.FieldsFromInput?.Clone<DocumentField>(),
                FormId = this.FormId,
                Mode = this.Mode,
                OcrPluginType = this.OcrPluginType,
                OriginalFileName = this.OriginalFileName,
                ProfileId = this.ProfileId,
                StatisticServiceQueueDocument = this.StatisticServiceQueueDocument,
                SupplierResults = this.SupplierResults,
                TimeForDocument = this.TimeForDocument,
                TimeForFields = this.TimeForFields,
                TimeForTables = this.TimeForTables,
            };
            // The clone's DocumentValues comes from the field initializer; the source entries are
            // appended into its collections.
            clone.DocumentValues.Companies.AddRange(this.DocumentValues.Companies);
            clone.DocumentValues.Ibans.AddRange(this.DocumentValues.Ibans);
            clone.DocumentValues.TaxNumbers.AddRange(this.DocumentValues.TaxNumbers);
            clone.DocumentValues.ZipCodes.AddRange(this.DocumentValues.ZipCodes);
            clone.DocumentValues.Streets.AddRange(this.DocumentValues.Streets);
            clone.DocumentValues.VatIds.AddRange(this.DocumentValues.VatIds);
            return clone;
        }

        public RecognitionDocument CreateCopy()
        {
            // Same as Clone, typed as RecognitionDocument.
            return (RecognitionDocument)Clone();
        }

      
        #region Import

        /// <summary>
        /// Import necessary for lraing with QueuedDocuments 
        /// </summary>
        public void ImportResultsAndTables(RecognitionDocument sourceRecognitionDocument, Profile profile)
        {
            // One try block covers the whole sequence, so an exception in an early step skips the
            // later ones and is only logged. ImportTables and ImportFinalResults catch their own
            // exceptions, so failures there do not stop the steps after them.
            try
            {
                ImportXmlRecognitionData(sourceRecognitionDocument);

                ImportOcrResults(sourceRecognitionDocument);
                ImportFreeFormPageResults(sourceRecognitionDocument);
                ImportFreeFormFields(sourceRecognitionDocument);
                ImportFreeformProposalsForSupplier(sourceRecognitionDocument);
                ImportDocumentValues(sourceRecognitionDocument);
                // Page candidates are merged before the final results, and nothing here mirrors
                // imported final results into pages.
                ImportPageResults(sourceRecognitionDocument);

              
                ImportFinalResults(sourceRecognitionDocument, profile);
                ImportTables(sourceRecognitionDocument, profile);
                // Runs last and only fills in a client id the master does not have yet.
                ImportClientId(sourceRecognitionDocument);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        private void ImportOcrResults(RecognitionDocument sourceRecognitionDocument)
        {
            // A source without OCR results leaves the master untouched.
            if (sourceRecognitionDocument?.OcrResults == null)
                return;

            // The master takes the source's reader instance itself instead of merging pages into
            // it.
            if (OcrResults == null)
            {
                OcrResults = sourceRecognitionDocument.OcrResults;
                return;
            }

            // Pages already in the master reader are skipped; new pages are appended to its
            // OcrPages list.
            foreach (var ocrPage in sourceRecognitionDocument.OcrResults)
            {
                if (OcrResults.Contains(ocrPage))
                    continue;

                // A master without OcrResults takes the source's reader above, so OcrResults is
                // set here.
                OcrResults.OcrPages.Add(ocrPage);
            }
        }

        private void ImportClientId(RecognitionDocument sourceRecognitionDocument)
        {
            // A ClientId of 0 or -1 counts as unset, so a positive master id is never overwritten.
            if (ClientId <= 0)
            {
                ClientId = sourceRecognitionDocument.ClientId;
            }
        }

        private void ImportFreeformProposalsForSupplier(RecognitionDocument sourceRecognitionDocument)
        {
            foreach (var value in sourceRecognitionDocument.FreeformProposalsForSupplier)
            {
                // Every source proposal is appended through Clone(false) without checking whether
                // the master already holds it.
                FreeformProposalsForSupplier.Add(value.Clone(false));
            }
        }

        private void ImportFreeFormPageResults(RecognitionDocument sourceRecognitionDocument)
        {
            var freeFormPageResults = sourceRecognitionDocument.FreeFormResults;

            // Page buckets are merged by page number; a missing bucket is created before its
            // entries are copied.
            foreach (KeyValuePair<int, Dictionary<string, RecognitionResult>> pageEntry in freeFormPageResults.PageResults)
            {
                if (!FreeFormResults.PageResults.ContainsKey(pageEntry.Key))
                {
                    FreeFormResults.PageResults[pageEntry.Key] = new Dictionary<string, RecognitionResult>();
                }

                //Page
                foreach (KeyValuePair<string, RecognitionResult> resultsEntry in pageEntry.Value)
                {
                    // Existing master entries win; only names missing on the master page are
                    // added, as Clone of the source entry.
                    if (!FreeFormResults.PageResults[pageEntry.Key].ContainsKey(resultsEntry.Key))
                    {
                        FreeFormResults.PageResults[pageEntry.Key][resultsEntry.Key] = (RecognitionResult)resultsEntry.Value.Clone();
                    }
                }
            }
        }

        /// <summary>
        /// Übernimmt die Werte des sourceRecognitionDocument wenn sie im MasterDokument nicht bereits vorhanden sind.
        /// </summary>
        /// <param name="sourceDokument"></param>
        private void ImportFreeFormFields(RecognitionDocument sourceRecognitionDocument)
        {
            var freeFormFieldResults = sourceRecognitionDocument.FreeFormResults;
            foreach (var freefiormEntry in freeFormFieldResults.Fields)
            {
                // Three cases: a key with a null master value takes a clone of the source result,
                // a non-null master keeps its value and gains the clone as an alternative, and an
                // absent key takes the clone.
                if (FreeFormResults.Fields.ContainsKey(freefiormEntry.Key))
                {
                    if (FreeFormResults.Fields[freefiormEntry.Key] == null)
                    {
                        FreeFormResults.Fields[freefiormEntry.Key] = (RecognitionResult)freefiormEntry.Value.Clone();
                    }
                    else if (FreeFormResults.Fields[freefiormEntry.Key] != null)
                    {
                        FreeFormResults.Fields[freefiormEntry.Key].AlternativeResults.Add((RecognitionResult)freefiormEntry.Value.Clone());
                    }
                }
                else
                {
                    FreeFormResults.Fields[freefiormEntry.Key] = (RecognitionResult)freefiormEntry.Value.Clone();
                }
            }
        }



        public void ImportDocumentValues(RecognitionDocument sourceRecognitionDocument)
        {
            // All six value lists are appended in full with no duplicate check, so importing the
            // same source twice doubles the entries.
            foreach (var value in sourceRecognitionDocument.DocumentValues.Companies)
            {
                DocumentValues.Companies.Add(value);
            }

            foreach (var value in sourceRecognitionDocument.DocumentValues.Ibans)
            {
                DocumentValues.Ibans.Add(value);
            }

            foreach (var value in sourceRecognitionDocument.DocumentValues.ZipCodes)
            {
                DocumentValues.ZipCodes.Add(value);
            }

            foreach (var value in sourceRecognitionDocument.DocumentValues.Streets)
            {
                DocumentValues.Streets.Add(value);
            }


            foreach (var value in sourceRecognitionDocument.DocumentValues.TaxNumbers)
            {
                DocumentValues.TaxNumbers.Add(value);
            }


            foreach (var value in sourceRecognitionDocument.DocumentValues.VatIds)
            {
                DocumentValues.VatIds.Add(value);
            }
        }

        public void ImportTables(RecognitionDocument sourceRecognitionDocument, Profile profile)
        {
            try
            {
                // For a page key the master lacks, the source's list instance itself is stored, so
                // later AddRange calls on that key also change the source document's list.
                foreach (KeyValuePair<int, List<LineItemDataTable>> item in sourceRecognitionDocument.possibleDataTables)
                {
                    if (possibleDataTables.ContainsKey(item.Key))
                    {
                        possibleDataTables[item.Key].AddRange(item.Value);
                    }
                    else
                    {
                        possibleDataTables[item.Key] = item.Value;
                    }
                }

                // Priority comes from the profile's custom setting, with the default ordering used
                // when the setting is absent; a lower index means higher priority.
                var sources = profile.GetCustomSettingValues(ProfileCustomSettingConstants.OrderedRecognitionSourcesByPriority, RecognitionSourceExtension.GetDefaultOrderedRecognitionSource());

                foreach (LineItemDataTable sourceDataTable in sourceRecognitionDocument.DataTables)
                {
                    // Tables are paired by InternalName. A source table with a new name is simply
                    // added, and only the first master table with that name is compared.
                    LineItemDataTable existingDataTable = dataTables.FirstOrDefault(x => x.InternalName == sourceDataTable.InternalName);
                    if(existingDataTable != null)
                    {
                        //existing mit der höchsten Priorität wird verwnedet
                        int indexOfExisteng = existingDataTable.RecognitionSource.GetPrioIndex(sources);
                        int indexOfSource = sourceDataTable.RecognitionSource.GetPrioIndex(sources);      
                        
                        // The source table replaces the master table only when its priority index
                        // is strictly lower; on a tie the master table is kept.
                        if(indexOfExisteng > indexOfSource)
                        {
                            string logString = string.Format("Use {0} from Source and Skip Master {1}", sourceDataTable, existingDataTable);
                            _log.InfoFormatOrConsole(logString);
                            dataTables.Remove(existingDataTable);
                            dataTables.Add(sourceDataTable);
                        }
                    }
                    else
                    {
                        // The source table is added as the same instance, not a copy, so both
                        // documents share it.
                        dataTables.Add(sourceDataTable);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Übernimmt die Werte des sourceRecognitionDocument wenn sie im MasterDokument nicht bereits vorhanden sind.
        /// </summary>
        /// <param name="sourceDokument"></param>
        public void ImportFinalResults(RecognitionDocument sourceRecognitionDocument, Profile profile)
        {
            try
            {
                // The same priority list as for tables; positions are looked up by the
                // RecognitionSource name as a string.
                var sources = profile.GetCustomSettingValues(ProfileCustomSettingConstants.OrderedRecognitionSourcesByPriority, RecognitionSourceExtension.GetDefaultOrderedRecognitionSource());

                foreach (var sourceResultEntry in sourceRecognitionDocument.Results)
                {//Fields in Pages

                    var sourceResult = sourceResultEntry.Value;

                    // Master entries that are null or empty fall through to the unconditional
                    // overwrite at the end of the loop; entries equal to the source result are
                    // skipped.
                    if (Results.ContainsKey(sourceResultEntry.Key))
                    {
                        var masterResult = Results[sourceResultEntry.Key];
                        if (masterResult != null)
                        {
                            if (masterResult.IsEmpty)
                            {//Master overwrite always with source
                                //do nothing...
                            }
                            else
                            {
                                //master is not empty
                                if (masterResult.Equals(sourceResult))
                                {
                                    continue;
                                }

                                //ALTERNATE                                
                                var showIndexOfResult = Array.IndexOf(sources, masterResult.RecognitionSource.ToString());
                                // Array.IndexOf gives -1 for a source missing from the list. For
                                // example, a master at index 3 against a source at index 1 makes
                                // the source win, while a master missing from the list (-1) always
                                // beats a listed source.
                                var showIndexOfSourceResult = Array.IndexOf(sources, sourceResult.RecognitionSource.ToString());
                                if(showIndexOfResult > showIndexOfSourceResult)
                                {
                                    //Source Result is prioritised, move master result into alternatives
                                    Results[sourceResultEntry.Key] = sourceResult;
                                    // The source result object is stored directly and receives the
                                    // displaced master result as an alternative, so the master
                                    // value stays available.
                                    Results[sourceResultEntry.Key].AlternativeResults.Add(masterResult);

                                    string logString = string.Format("Use {0} from Source and Skip Master {1}", sourceResult, masterResult);
                                    _log.InfoFormatOrConsole(logString);
                                }
                                else
                                {
                                    //Master result is prioritised, move new result into alternatives
                                    Results[sourceResultEntry.Key].AlternativeResults.Add(sourceResult);

                                    string logString = string.Format("Use {0} from Master and Skip Source {1}", masterResult, sourceResult);
                                    _log.InfoFormatOrConsole(logString);
                                }

                                // Both branches end here so that the overwrite below only runs for
                                // absent, null or empty master entries.
                                continue;
                            }
                        }

                        //if fails then use Source
                    }

                    string logStringInner = string.Format("Use {0} from {1} to MasterDocument", sourceResult, sourceRecognitionDocument);
                    _log.InfoFormatOrConsole(logStringInner);
                    // Reached for keys new to the master, or whose master value is null or empty;
                    // the source instance is stored without priority checks.
                    Results[sourceResultEntry.Key] = sourceResult;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        public void ImportPageResults(RecognitionDocument sourceRecognitionDocument)
        {
            foreach (var sourcePage in sourceRecognitionDocument.Pages.Values)
            {
                // Ensures a master page exists for every source page number before its candidates
                // are merged.
                var masterPage = GetOrCreatePage(sourcePage.Page);

                foreach (var sourceResultEntry in sourcePage.Results.Values)
                {
                    foreach (var sourceResult in sourceResultEntry)
                    {
                        // Candidates are grouped by the source result's FieldId. No duplicate
                        // check is made, so each call appends every source result again.
                        if (masterPage.Results.ContainsKey(sourceResult.FieldId))
                        {
                            masterPage.Results[sourceResult.FieldId].Add(sourceResult);
                        }
                        else
                        {
                            masterPage.Results.Add(sourceResult.FieldId, new List<RecognitionResult>() { sourceResult });
                        }

                    }
                }
            }
        }

        private void ImportXmlRecognitionData(RecognitionDocument sourceRecognitionDocument)
        {
            // Merging is delegated to the containers' Import; both must be non-null on the master.
            XmlDefaultMappingData.Import(sourceRecognitionDocument.XmlDefaultMappingData);
            XmlTrainingData.Import(sourceRecognitionDocument.XmlTrainingData);
        }

        #endregion

        #region Used in xClient response Synchronous Indexing

        public List<LineItemDataTable> GetPossibleDataTables()
        {
            var retVal = new List<LineItemDataTable>();
            // Order of the result: default-mapping tables, then training tables, then every list
            // of possible tables in the dictionary's enumeration order, with no duplicates
            // removed.
            retVal.AddRange(XmlDefaultMappingData.GetAllLineItemDataTables());
            retVal.AddRange(XmlTrainingData.GetAllLineItemDataTables());
            retVal.AddRange(PossibleDataTables.Values.SelectMany(list => list.Select(table => table)));//Flatten List of Lists to single List 

            return retVal;
        }

        public List<LineItemDataTable> GetFinalDataTables()
        {
            // Returns the live list, so changes made by callers change the document's final
            // tables.
            return DataTables;
        }

        #endregion
        #endregion

    }
}

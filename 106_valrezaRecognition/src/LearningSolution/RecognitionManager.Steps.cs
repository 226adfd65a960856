using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using valreza.CaptureThis.Common.Enums;
using valreza.Learning.Core.Services.Addresses.Recognition;
using valreza.Workflow.Core.Document;
using valreza.AF.Common.PageOcr;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services.Licensing;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition.Recognition.FreeFormService;
using valreza.Recognition.Recognition.FreeFormService.FindAmounts;
using valreza.Workflow.Core;

namespace valreza.Recognition.LearningSolution
{
    /// <summary>
    /// The steps of a recognition run that RecognitionAdapter calls one after another for each
    /// document file. Each step is the part of the former single run (recognizeOld) of the same
    /// name, working on the document, client, profile and supplier handed in.
    /// </summary>
    public partial class RecognitionManager
    {
        public IUnitOfWork GetNewUnitOfWork()
        {
            return CreateUnitOfWork();
        }

        /// <summary>
        /// A new, empty recognition document for the archive id, under the client's id (or
        /// Client.NonClientId) and the profile, with the creation date of the stored document.
        /// </summary>
        public RecognitionDocument NewCreateNewRecognitioDocument(string archiveId, Client client, Profile profile, string originalFileName,
            StatisticServiceQueueDocument statisticServiceQueueDocument, ManagerMode mode)
        {
            var recognitionDocument = new RecognitionDocument
            {
                ArchiveId = archiveId,
                ClientId = client?.Id ?? Client.NonClientId,
                ProfileId = profile.Id,
                OriginalFileName = string.IsNullOrEmpty(originalFileName) ? OriginalFileName : originalFileName,
                StatisticServiceQueueDocument = statisticServiceQueueDocument,
                Mode = mode
            };
            var documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
            var storedDocument = documentService.GetById(archiveId);
            if (storedDocument != null)
            {
                recognitionDocument.CreationDate = storedDocument.CreationTime;
            }
            return recognitionDocument;
        }

        /// <summary>
        /// Makes profile, client and document the current ones of the manager and gives the
        /// document the manager's OCR reader (a new one for the profile's OCR plugin when none is
        /// loaded yet).
        /// </summary>
        public void NewInitializeRecognitionmanager(Profile profile, List<int> fieldIds, Client client, RecognitionDocument recognitionDocument)
        {
            if (profile == null) throw new ArgumentNullException(nameof(profile));
            _currentProfile = profile;
            _currentClient = client;
            _currentDocument = recognitionDocument;
            _mode = recognitionDocument.Mode;
            if (OcrResults == null)
            {
                OcrResults = new MultiPageResultReader();
                OcrResults.OcrPlugin = profile.OcrPlugin;
                OcrResults.LoadPictureZones = false;
            }
            recognitionDocument.OcrResults = OcrResults;
        }

        /// <summary>
        /// The start of a run: the client check, the statistic setting, the licence check of the
        /// direct recognition, and the input fields and line items of the document.
        /// </summary>
        public void MethodenBlock1(RecognitionDocument recognitionDocument, ref Client client, Profile profile, Supplier supplier)
        {
            recognitionDocument.DocumentContainer = recognitionDocument.DocumentContainer ?? Document;
            // Without client recognition the document must already carry a client id of 1 or
            // higher.
            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableClientRecognition, false) == false
                && recognitionDocument.ClientId < 1) throw new OperationCanceledException("Client Recognition is not enabled!");

            InitStatistic();

            if (recognitionDocument.Mode == ManagerMode.DirectRecognition)
            {
                var documentContainer = recognitionDocument.DocumentContainer as DocumentContainer;
                LicensingCounterHelper.CheckBeforeAction(documentContainer, false);

                WriteLog("Check License OK", "Debug");
            }

            recognitionDocument.FieldsFromInput = FieldsFromInput;
            recognitionDocument.LineItemsFromInput = LineItemsFromInput;
            recognitionDocument.ValueRowsByInternalNameOfField.Clear();
            client = client ?? _currentClient;
        }

        /// <summary>
        /// Sets the translation language of the profile and client; a failure is logged and the run
        /// goes on in the language the session has.
        /// </summary>
        public void InitializeTranslation()
        {
            try
            {
                var systemLogTranslationHelper = IoC_Kernel.Kernel.Get<ISystemLogTranslationHelper>();
                var lcid = systemLogTranslationHelper.GetLCID(this._currentProfile, this._currentClient?.ExternalNumber);

                valreza.Translation.Service.TranslationSession.Instance.Initialize(lcid);
                WriteLog($"Set LCID to {lcid}", "Debug");
            }
            catch (Exception e)
            {
                this.WriteLog(e.Message, "Error");
                _log.Error(e);
            }
        }

        /// <summary>
        /// In the direct recognition, when the profile asks for a clean start, the passed supplier,
        /// the container's sender number and (with client recognition) its client are dropped,
        /// and every result that was not imported is removed.
        /// </summary>
        public void ClearNonImportValuesOnStart(RecognitionDocument recognitionDocument, ref Supplier supplier, Profile profile)
        {
            if (recognitionDocument.Mode != ManagerMode.DirectRecognition
                || !profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_ClearNonImportValuesOnStart, false))
            {
                return;
            }
            supplier = null;
            var documentContainer = recognitionDocument.DocumentContainer as DocumentContainer;
            if (documentContainer != null)
            {
                documentContainer.SenderNumber = null;
                if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableClientRecognition, false))
                    documentContainer.Header.ClientId = Client.NonClientId;
            }
            var currentDocument = _currentDocument;
            _currentDocument = recognitionDocument;
            try
            {
                ClearNonImportValues();
            }
            finally
            {
                _currentDocument = currentDocument;
            }
        }

        /// <summary>
        /// Old free-form results are kept only when free-form is enabled and the mode is neither
        /// direct recognition nor reprocessing.
        /// </summary>
        public void ClearFreeFormResults(RecognitionDocument recognitionDocument, RecognitionSettings recognitionSettings)
        {
            if (!recognitionSettings.EnableFreeFormRecognition
                || recognitionDocument.Mode == ManagerMode.DirectRecognition || recognitionDocument.Mode == ManagerMode.Reprocessing)
            {
                ClearAllFreeFormResults(recognitionDocument);
            }
        }

        public void LogOnRecognitionStart(RecognitionDocument recognitionDocument, Supplier supplier)
        {
            var archiveId = recognitionDocument.ArchiveId;
            ConsoleTools.UpdateOrAppendTitle("Barcode", recognitionDocument.GetBarcode());
            _log.InfoFormat("Erkennung wird gestartet: {0} ", archiveId);

            if (string.IsNullOrWhiteSpace(archiveId)) _log.WarnFormat("ArchiveId ist gleich null!");
            else _log.DebugFormat("ArchiveId: {0}", archiveId);

            if (supplier != null) _log.DebugFormat("Supplier ist {0}", supplier.Id);

            var ocrResults = recognitionDocument.OcrResults ?? OcrResults;
            if (ocrResults == null || ocrResults.PageCount <= 0)
            {
                WriteLog("No OCR-RESULTS found!", null, "Error", "OCR", ResolveAction.OCR_Empty);
            }
            else
            {
                _log.InfoFormatOrConsole("OCR Plugin: {0}", ocrResults.OcrPlugin);
                if (!ocrResults.HasAnyWords) WriteLog($"OCR-RESULTS has no Words found!", "Warning");
            }
        }

        /// <summary>
        /// The supplier takes the document's client id, so lookups made through the supplier are
        /// scoped to that client.
        /// </summary>
        public static void SetSupplierClientIdByRecognitionDocument(Supplier supplier, RecognitionDocument recognitionDocument)
        {
            if (supplier != null)
            {
                supplier.ClientId = recognitionDocument.ClientId;
            }
        }

        public RecognitionContainer GetRecognitionContainer(RecognitionDocument recognitionDocument, Client client, Profile profile, Supplier supplier)
        {
            return new RecognitionContainer(recognitionDocument)
            {
                Client = client,
                MultiPageResultReader = recognitionDocument.OcrResults ?? this.OcrResults,
                Profile = profile,
                Supplier = supplier,
                FieldMapper = this._manager?.FreeformFieldMapper,
                FreeformScriptPath = this._scriptProcessor != null ? this._scriptProcessor.Scriptpath : "",
                DocumentFile = this._documentFile,
                AddressType = this.AddressType,
                Mode = recognitionDocument.Mode
            };
        }

        /// <summary>
        /// Fills the full-text fields of the document from the manager's OCR results.
        /// </summary>
        public void NewInitializeFullTextFields(RecognitionDocument recognitionDocument)
        {
            _currentDocument = recognitionDocument;
            InitializeFullTextFields();
        }

        /// <summary>
        /// Supplier recognition and free-form are switched off in the script processor first;
        /// free-form is switched back on only for direct recognition or reprocessing, as the
        /// profile says.
        /// </summary>
        public void ScriptProcessorEnableFreeForm(RecognitionDocument recognitionDocument, RecognitionSettings recognitionSettings)
        {
            if (this._scriptProcessor == null)
                return;
            if (this._scriptProcessor.Configuration == null)
            {
                _log.ErrorFormat("Configuration der FF nicht gesetzt!");
                return;
            }
            this._scriptProcessor.Configuration.EnableSupplierRecognition = false;
            this._scriptProcessor.Configuration.EnableFreeForm = false;
            if (recognitionDocument.Mode == ManagerMode.DirectRecognition || recognitionDocument.Mode == ManagerMode.Reprocessing)
                this._scriptProcessor.Configuration.EnableFreeForm = recognitionSettings.EnableFreeFormRecognition;
        }

        /// <summary>
        /// The training rules of the sender (generic, fuzzy and regular-expression rules) through
        /// the learning processor.
        /// </summary>
        public void ApplayTrainingrulesNew(RecognitionContainer recognitionContainer, RecognitionSettings recognitionSettings, IPerformanceLogger performanceLogger, Profile profile)
        {
            RunRecognitionByTrainingRulesNew(recognitionSettings, performanceLogger, profile, recognitionContainer.RecognitionDocument);
        }

        private void ApplayTrainingrules(string archiveId, RecognitionContainer recognitionContainer, RecognitionSettings recognitionSettings, IPerformanceLogger performanceLogger)
        {
            RunRecognitionByTrainingRules(archiveId, recognitionSettings, performanceLogger);
        }

        /// <summary>
        /// Tidies the free-form results (refresh in free-form-only runs, zero amounts in the direct
        /// recognition, profile rules, field adjustments), then runs the amount-combination
        /// search of the direct recognition.
        /// </summary>
        public void RunFreeFormCleanUpAndAmountRecognition(RecognitionSettings recognitionSettings, RecognitionContainer recognitionContainer, Profile profile)
        {
            var recognitionDocument = recognitionContainer.RecognitionDocument;
            try
            {
                if (recognitionDocument.Mode == ManagerMode.OnlyFreeForm)
                {
                    var resultService = IoC_Kernel.Kernel.Get<IResultService>();
                    resultService.RefreshByScriptResults(recognitionDocument);
                }

                if (recognitionSettings.EnableFreeFormRecognition)
                {
                    var freeformScriptRecognitionService = new FreeformScriptRecognitionService();
                    if (recognitionDocument.Mode == ManagerMode.DirectRecognition)
                    {
                        freeformScriptRecognitionService.DeleteZeroAmounts(recognitionContainer);
                    }

                    freeformScriptRecognitionService.ClearFFResultsByProfileSettings(recognitionContainer);

                    var freeFormFieldValueMapping = new FreeFormFieldValueMapping();
                    freeFormFieldValueMapping.AdjustFFFields(recognitionContainer, profile);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }

            if (recognitionSettings.EnableFreeFormRecognition && recognitionDocument.Mode == ManagerMode.DirectRecognition)
            {
                try
                {
                    bool enableAmountCombinationSearch = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_EnableAmountCombinationSearch, true);
                    WriteLog($"Recognition_EnableAmountCombinationSearch: {enableAmountCombinationSearch}", "Debug");
                    if (enableAmountCombinationSearch)
                    {
                        var findNet19And7Service = new FindNet19And7Service();
                        findNet19And7Service.Recognize(recognitionContainer);
                    }
                }
                catch (Exception e)
                {
                    _log.Warn(e);
                }
            }
        }
        /// <summary>
        /// Sets the document property DocumentFormat from the value list of the field: an
        /// electronic invoice (an XML invoice file or a ZUGFeRD PDF among the files) is
        /// "Electronic_Document", anything else "Other_Document". Without the field nothing is set.
        /// </summary>
        private void SetDocumentFormat(RecognitionDocument recognitionDocument, IList<DocumentContainerFile> documentContainerFiles)
        {
            var documentFormatField = _fieldService.GetFieldByInternalName("DocumentFormat");
            if (documentFormatField == null)
                return;

            var fileTypes = (documentContainerFiles ?? new List<DocumentContainerFile>()).Select(f => f.GetFileType()).ToList();
            fileTypes.Add(recognitionDocument.FileType);
            bool isElectronic = fileTypes.Any(t => (t.IsXmlFileType() && t != FileType.CorruptedXml) || t == FileType.ZugferdPdf);
            string key = isElectronic ? "Electronic_Document" : "Other_Document";

            object internalValue = key;
            if (documentFormatField.ValueLists != null && documentFormatField.ValueLists.Any())
            {
                var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                var databaseSearchCache = valueListService.CreateDatabaseSearchCache(documentFormatField.ValueLists[0], false);
                var valueRow = databaseSearchCache.GetEntryByKey(key, recognitionDocument.ClientId);
                if (valueRow != null)
                    internalValue = valueRow;
            }
            var result = documentFormatField.CreateResult(key, 1, Rectangle.Empty, recognitionDocument.ClientId, internalValue);
            result.InternalNameOfField = documentFormatField.InternalName;
            recognitionDocument.AddFinalResult(documentFormatField, result);
        }

        /// <summary>
        /// Gives every page the supplier found, and with a supplier the variant fingerprint of its
        /// layout, which the training rules of the page read.
        /// </summary>
        private void SetSupplierAndFingerprintForTraining(RecognitionContainer recognitionContainer, RecognitionSettings recognitionSettings, Supplier supplier)
        {
            var recognitionDocument = recognitionContainer.RecognitionDocument;
            foreach (var page in recognitionDocument.Pages.Values)
            {
                page.Supplier = supplier;
            }
            if (supplier == null)
                return;
            var variantFingerprintRecognitionService = new VariantFingerprintRecognitionService();
            variantFingerprintRecognitionService.RunVariantFingerprintRecognition(supplier, recognitionContainer.Profile, recognitionDocument, recognitionSettings);
        }

        /// <summary>
        /// The receiver regions of the document: recognised ones, else those of the training.
        /// </summary>
        private List<RecognitionResult> GetRegions(RecognitionContainer container)
        {
            var fieldRegionRecognition = IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.Addresses.Recognition.IFieldRegionRecognition>();
            return fieldRegionRecognition.GetRegionsForField(container, "ReceiverRegion");
        }

        /// <summary>
        /// True when both addresses are known and equal.
        /// </summary>
        private static bool AreSame(valreza.Learning.Domain.Entities.Addresses.Address address, valreza.Learning.Domain.Entities.Addresses.Address otherAddress)
        {
            return address != null && otherAddress != null && address.CompareTo(otherAddress);
        }
        /// <summary>
        /// The free-form script over the OCR results: head data fields and line items go to the
        /// free-form results of the document. Predefined results replace the script run. Runs only
        /// with free-form recognition on and a configured script processor.
        /// </summary>
        private void RunFreeFormHeaddataFieldsAndPositionData(Profile currentProfile, ScriptProcessor scriptProcessor,
            RecognitionResultSetBase predefinedFreeformScriptResult, RecognitionDocument currentDocument,
            RecognitionContainer container, string ocrFileName, RecognitionSettings recognitionSettings)
        {
            if (!recognitionSettings.EnableFreeFormRecognition || scriptProcessor == null || scriptProcessor.Configuration == null)
                return;

            if (predefinedFreeformScriptResult != null)
            {
                currentDocument.FreeFormResults = predefinedFreeformScriptResult;
                container.RecognitionDocument.FreeFormResults = predefinedFreeformScriptResult;
                return;
            }

            // OcrResults is reinitialised before it is handed to the processor and again after the
            // script, so each stage starts from a fresh state.
            OcrResults.Reinit();
            scriptProcessor.OcrResults = OcrResults;
            scriptProcessor.RecognitionSettings = recognitionSettings;
            scriptProcessor.RecognitionContainer = container;
            scriptProcessor.Configuration.Profile = currentProfile;

            scriptProcessor.ProcessScript(ocrFileName, null, 0, false);

            OcrResults.Reinit();
            currentDocument.FreeFormResults = scriptProcessor.Results;
            container.RecognitionDocument.FreeFormResults = scriptProcessor.Results;
        }
    }
}

/*
 * Turns OCR output from a stream, several streams or a file into the shared OcrResults reader,
 * runs recognition through many Recognize overloads, builds an exported result set from the last
 * document, and raises progress events. Each Recognize overload first calls PreInitialization with
 * the profile, supplier number, archive id and client number, then fills OcrResults through
 * CreateOcr, then calls recognize. State shared across these steps lives in fields: OcrResults,
 * _currentDocument, _currentProfile and the script and supplier processors. The event helpers log
 * each step and raise the matching event only when it has subscribers, and two handlers copy
 * per-page fingerprints into the script processor's configuration.
 */
using Ninject;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.Data;
using valreza.Data.Logging;
using valreza.Data.ScriptDB;
using valreza.HumanReadableRepresentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Core.Services;
using valreza.Learning.Data.Cache;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Learning.Domain.Entities.Release;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Workflow.Core;
using valreza.CaptureThis.Common.Data;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;

namespace valreza.Recognition.LearningSolution
{
    public partial class RecognitionManager : ServiceBase, IRecognitionManager
    {
        #region Create OCR

        /// <summary>
        /// Clears the shared reader and refills it from one stream, at most _maxWordsForOcrPerPage
        /// words per page. It stores the raw OCR when the profile asks for it and attaches the
        /// reader to the document. It then reports the Ocr step and raises the build-completed
        /// event with the elapsed time and page count.
        /// </summary>
        public void CreateOcr(Stream ocrStream, string archiveId, RecognitionDocument recognitionDocument)
        {
            var sw = new Stopwatch();
            sw.Start();
            OnOcrBuildStarted(archiveId);
            // OcrResults is reused for every document, so clearing it first stops pages of the
            // previous document from staying in front of the new ones.
            OcrResults.Clear();
            // Add page by page
            OcrResults.AddPages(ocrStream, _maxWordsForOcrPerPage);
            CheckOCR(OcrResults);
            // Runs after AddPages has read the stream, which works because SaveOCR rewinds the
            // stream to position 0 before it reads.
            SaveOCR(ocrStream, archiveId);
            // With a null document, the pages are held only in OcrResults.
            if (recognitionDocument != null)
            {
                recognitionDocument.OcrResults = OcrResults;
            }
            // The page count is passed as both the progress value and the total, so the Ocr step
            // is reported as finished in a single call.
            EventManager.OnReportRecognitionProgress(OcrResults.PageCount, valreza.Learning.Core.IServices.Events.RecognitionStep.Ocr, OcrResults.PageCount, _currentDocument);
            sw.Stop();
            OnOcrBuildCompleted(archiveId, sw.ElapsedMilliseconds, OcrResults.PageCount);
        }

        /// <summary>
        /// Adds the pages of every stream in array order into one reader. Unlike the single-stream
        /// version, it calls no SaveOCR, so raw OCR is not stored here even when the profile's
        /// StoreOcrFiles is set.
        /// </summary>
        private void CreateOcr(Stream[] ocrStreams, string archiveId, RecognitionDocument recognitionDocument)
        {
            var sw = new Stopwatch();
            sw.Start();
            OnOcrBuildStarted(archiveId);
            OcrResults.Clear();
            // Add page by page
            foreach (var ocrStream in ocrStreams)
            {
                OcrResults.AddPages(ocrStream, _maxWordsForOcrPerPage);
            }
            CheckOCR(OcrResults);
            if (recognitionDocument != null)
            {
                recognitionDocument.OcrResults = OcrResults;
            }
            EventManager.OnReportRecognitionProgress(OcrResults.PageCount, valreza.Learning.Core.IServices.Events.RecognitionStep.Ocr, OcrResults.PageCount, _currentDocument);
            sw.Stop();
            OnOcrBuildCompleted(archiveId, sw.ElapsedMilliseconds, OcrResults.PageCount);
        }

        /// <summary>
        /// Reads pages from a file path rather than a stream, saves the file when the profile asks
        /// for it, and attaches the reader to no document. Callers that use this overload rely on
        /// recognize and _currentDocument to reach the OCR.
        /// </summary>
        private void CreateOcr(string ocrFileName, string archiveId)
        {
            var sw = new Stopwatch();
            sw.Start();
            OnOcrBuildStarted(archiveId);
            OcrResults.Clear();
            // Add page by page
            OcrResults.AddPages(ocrFileName, _maxWordsForOcrPerPage);
            CheckOCR(OcrResults);
            SaveOCR(ocrFileName, archiveId);
            EventManager.OnReportRecognitionProgress(OcrResults.PageCount, valreza.Learning.Core.IServices.Events.RecognitionStep.Ocr, OcrResults.PageCount, _currentDocument);
            sw.Stop();
            OnOcrBuildCompleted(archiveId, sw.ElapsedMilliseconds, OcrResults.PageCount);
        }

        /// <summary>
        /// Logs a warning for each page whose InitializationType is Get2, giving the page and its
        /// word count. Any exception is logged and swallowed, so this diagnostic pass cannot stop
        /// OCR creation.
        /// </summary>
        private void CheckOCR(MultiPageResultReader ocrResults)
        {
            try
            {
                foreach (var singlePageResultReader in ocrResults)
                {
                    if (singlePageResultReader.InitializationType == OcrInitializeationType.Get2)
                        _log.Warn(string.Format("OCR Page {0} is {1} by {2}", singlePageResultReader.Page, singlePageResultReader.InitializationType, singlePageResultReader.Words.Length));
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
            }
        }

        /// <summary>
        /// Saves the file only when the profile's StoreOcrFiles is set. A path that does not exist
        /// is skipped without a log entry. The whole file is read as text and handed, with the
        /// profile's OCR type, to the IOcrFileService resolved from the kernel.
        /// </summary>
        private void SaveOCR(string ocrFileName, string archiveId)
        {
            if (_currentProfile.StoreOcrFiles)
            {
                if (File.Exists(ocrFileName))
                {
                    var ocrFile = File.ReadAllText(ocrFileName);
                    var ocrService = IoC_Kernel.Kernel.Instance.Get<IOcrFileService>();
                    ocrService.SaveOCRFile(archiveId, ocrFile, _currentProfile.GetOcrType());
                }
            }
        }

        /// <summary>
        /// Saves the stream's text only when the profile's StoreOcrFiles is set.
        /// </summary>
        private void SaveOCR(Stream ocrStream, string archiveId)
        {
            if (_currentProfile.StoreOcrFiles)
            {
                // AddPages has already read the stream, so it is rewound here so that the whole
                // content is saved rather than what remains after the current position.
                ocrStream.Position = 0;
                using (var streamReader = new StreamReader(ocrStream))
                {
                    var ocrFile = streamReader.ReadToEnd();
                    var ocrService = IoC_Kernel.Kernel.Instance.Get<IOcrFileService>();
                    ocrService.SaveOCRFile(archiveId, ocrFile, _currentProfile.GetOcrType());
                    streamReader.DiscardBufferedData();
                    // The position is set back to 0 after saving, leaving the stream at its start
                    // as it was before this read.
                    ocrStream.Position = 0;
                }
            }
        }

        #endregion Create OCR

        #region Recognize

        /// <summary>
        /// Returns _currentDocument, which CreateOcr filled with the OCR, rather than the value
        /// recognize returns.
        /// </summary>
        public RecognitionDocument Recognize(Stream xmlFile, int profileId, string archiveId, string customerSupplierNumber)
        {
            var currentSupplier = PreInitialization(profileId, customerSupplierNumber, null, archiveId, string.Empty);
            CreateOcr(xmlFile, archiveId, _currentDocument);
            // Stream overloads pass the fixed text "xmlFile" to recognize, where the file-name
            // overloads pass the path.
            var result = recognize("xmlFile", currentSupplier, archiveId, customerSupplierNumber);
            return _currentDocument;
        }

        public RecognitionDocument Recognize(Stream xmlFile, string profileName, string archiveId)
        {
            var currentSupplier = PreInitialization(profileName, null, null, archiveId, string.Empty);
            CreateOcr(xmlFile, archiveId, _currentDocument);
            // The stopwatch covers only recognize, not PreInitialization or OCR building; the time
            // goes to the debug log.
            var sw = new Stopwatch();
            sw.Start();
            var result = recognize("xmlFile", currentSupplier, archiveId, string.Empty);
            sw.Stop();
            _log.DebugFormat("recognition: {0} ms", sw.ElapsedMilliseconds);
            return _currentDocument;
        }

        /// <summary>
        /// Multi-stream overload by profile name; no supplier number is passed, and the current
        /// document is returned.
        /// </summary>
        public RecognitionDocument Recognize(Stream[] xmlFiles, string profileName, string archiveId)
        {
            var currentSupplier = PreInitialization(profileName, null, null, archiveId, string.Empty);
            CreateOcr(xmlFiles, archiveId, _currentDocument);
            var result = recognize("xmlFile", currentSupplier, archiveId, string.Empty);
            return _currentDocument;
        }

        /// <summary>
        /// Same as the multi-stream overload above, but selects the profile by id.
        /// </summary>
        public RecognitionDocument Recognize(Stream[] xmlFiles, int profileId, string archiveId)
        {
            var currentSupplier = PreInitialization(profileId, null, null, archiveId, string.Empty);
            CreateOcr(xmlFiles, archiveId, _currentDocument);
            var result = recognize("xmlFile", currentSupplier, archiveId, string.Empty);
            return _currentDocument;
        }

        /// <summary>
        /// Unlike most overloads here, returns the value recognize returns, not _currentDocument.
        /// </summary>
        public RecognitionDocument Recognize(Stream xmlFile, string profileName, string archiveId, string customerSupplierNumber)
        {
            var currentSupplier = PreInitialization(profileName, customerSupplierNumber, null, archiveId, string.Empty);
            // Create OCR
            CreateOcr(xmlFile, archiveId, _currentDocument);
            var result = recognize("xmlFile", currentSupplier, archiveId, customerSupplierNumber);
            return result;
        }

        /// <summary>
        /// Passes clientExternalNumber as the last PreInitialization argument; the other overloads
        /// pass an empty string there, or null in RecognizeWithArchiveId.
        /// </summary>
        public RecognitionDocument RecognizeWithClient(Stream xmlFile, string profileName, string clientExternalNumber, string archiveId, string customerSupplierNumber = null)
        {
            var currentSupplier = PreInitialization(profileName, customerSupplierNumber, null, archiveId, clientExternalNumber);
            // Create OCR
            CreateOcr(xmlFile, archiveId, _currentDocument);
            var result = recognize("xmlFile", currentSupplier, archiveId, customerSupplierNumber);
            return result;
        }

        public RecognitionDocument NewRecognize(Stream xmlFile, Profile profile, Client client, string archiveId, Supplier supplier, RecognitionDocument recognitionDocument)
        {
            return recognitionDocument;
        }

        /// <summary>
        /// The archive id is the file name without its extension; for example, "C:\in\4711.xml"
        /// gives "4711", which is used both for PreInitialization and for OCR saving.
        /// </summary>
        public RecognitionDocument Recognize(string xmlFileName, int profileId)
        {
            var currentSupplier = PreInitialization(profileId, null, null, Path.GetFileNameWithoutExtension(xmlFileName), string.Empty);
            var aid = Path.GetFileNameWithoutExtension(xmlFileName);
            CreateOcr(xmlFileName, aid);
            recognize(xmlFileName, currentSupplier, aid, string.Empty);
            return _currentDocument;
        }

        public RecognitionDocument Recognize(string xmlFileName, int profileId, string customerSupplierNumber, string archiveId)
        {
            // A null or empty supplier number is rejected before any initialization or OCR work
            // takes place.
            if (string.IsNullOrEmpty(customerSupplierNumber)) throw new ArgumentNullException("Die übergebene Kreditorennnumer darf nicht leer sein");
            var currentSupplier = PreInitialization(profileId, customerSupplierNumber, null, archiveId, string.Empty);
            CreateOcr(xmlFileName, archiveId);
            recognize(xmlFileName, currentSupplier, archiveId, customerSupplierNumber);
            return _currentDocument;
        }

        /// <summary>
        /// Derives the archive id from the file name before PreInitialization, so both calls use
        /// the same id.
        /// </summary>
        public RecognitionDocument Recognize(string xmlFileName, string profileName, string customerSupplierNumber)
        {
            var aid = Path.GetFileNameWithoutExtension(xmlFileName);
            var currentSupplier = PreInitialization(profileName, customerSupplierNumber, null, aid, string.Empty);
            CreateOcr(xmlFileName, aid);
            recognize(xmlFileName, currentSupplier, aid, customerSupplierNumber);
            return _currentDocument;
        }

        public RecognitionDocument Recognize(string xmlFileName, string profileName, string customerSupplierNumber, string archiveId)
        {
            var currentSupplier = PreInitialization(profileName, customerSupplierNumber, null, archiveId, string.Empty);
            CreateOcr(xmlFileName, archiveId);
            recognize(xmlFileName, currentSupplier, archiveId, customerSupplierNumber);
            return _currentDocument;
        }

        /// <summary>
        /// Passes null as the client number to PreInitialization, where the other overloads without
        /// a client pass an empty string.
        /// </summary>
        public RecognitionDocument RecognizeWithArchiveId(string ocrFileName, string profileName, string archiveId)
        {
            var currentSupplier = PreInitialization(profileName, null, null, archiveId, null);
            CreateOcr(ocrFileName, archiveId);
            recognize(ocrFileName, currentSupplier, archiveId, string.Empty);
            return _currentDocument;
        }

        public RecognitionDocument Recognize(string xmlFileName, string profileName)
        {
            string aid = Path.GetFileNameWithoutExtension(xmlFileName);
            var currentSupplier = PreInitialization(profileName, null, null, aid, string.Empty);
            CreateOcr(xmlFileName, aid);
            recognize(xmlFileName, currentSupplier, aid, string.Empty);
            return _currentDocument;
        }

        /// <summary>
        /// Delegates to the four-argument overload, with the file name without extension as the
        /// archive id.
        /// </summary>
        public RecognitionDocument Recognize(string xmlFileName, int profileId, string customerSupplierNumber)
        {
            return Recognize(xmlFileName, profileId, customerSupplierNumber, Path.GetFileNameWithoutExtension(xmlFileName));
        }

        /// <summary>
        /// Takes an already built reader and skips CreateOcr, so no OCR events are raised, nothing
        /// is stored, and the reader is not attached to the document here; recognize reads it from
        /// OcrResults.
        /// </summary>
        public RecognitionDocument Recognize(MultiPageResultReader ocrResults, int profileId, string customerSupplierNumber, string archiveId)
        {
            var currentSupplier = PreInitialization(profileId, customerSupplierNumber, null, archiveId, string.Empty);
            OcrResults = ocrResults;
            recognize("", currentSupplier, archiveId, customerSupplierNumber);
            return _currentDocument;
        }

        public RecognitionDocument Recognize(string xmlFileName, int profileId, List<int> fieldIds, string archiveId)
        {
            var currentSupplier = PreInitialization(profileId, null, null, archiveId, string.Empty);
            CreateOcr(xmlFileName, archiveId);
            var result = recognize(xmlFileName, currentSupplier, archiveId, string.Empty);
            return result;
        }

        /// <summary>
        /// PreInitialization runs first so that _currentProfile can be checked. Without an archive
        /// id, only profiles with NameEqualsArchiveId are accepted; any other profile throws
        /// InvalidOperationException before OCR is built, and a null archive id is passed on.
        /// </summary>
        public RecognitionDocument Recognize(string xmlFileName, int profileId, List<int> fieldIds)
        {
            var currentSupplier = PreInitialization(profileId, null, null, null, string.Empty);
            if (!_currentProfile.NameEqualsArchiveId)
                throw new InvalidOperationException("Die Archive Id des Dokumentes fehlt");
            CreateOcr(xmlFileName, null);
            var result = recognize(xmlFileName, currentSupplier, null, string.Empty);
            return result;
        }

        /// <summary>
        /// File-path version of RecognizeWithClient; it reads OCR from the path but passes the
        /// fixed text "xmlFile" to recognize.
        /// </summary>
        public RecognitionDocument RecognizeWithClient(string xmlFile, string profileName, string clientExternalNumber, string archiveId, string customerSupplierNumber = null)
        {
            var currentSupplier = PreInitialization(profileName, customerSupplierNumber, null, archiveId, clientExternalNumber);
            // Create OCR
            CreateOcr(xmlFile, archiveId);
            var result = recognize("xmlFile", currentSupplier, archiveId, customerSupplierNumber);
            return result;
        }

        #endregion Recognize

        /// <summary>
        /// Looks a client up by external number. When none is found, or the match is inactive, it
        /// falls back to the single active client if there is exactly one. A blank number goes
        /// straight to that fallback. With three active clients and no match, null is returned. An
        /// inactive match is returned as it is when the fallback finds zero or several active
        /// clients.
        /// </summary>
        public Client GetCurrentClientByNumber(string clientExternalNumber)
        {
            Client client = null;
            var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
            if (!string.IsNullOrWhiteSpace(clientExternalNumber))
            {
                client = clientService.GetByExternalNumber(clientExternalNumber);
                if (client == null || !client.IsActive)
                {
                    var clients = clientService.GetClients().Where(x => x.IsActive).ToArray();
                    if (clients.Length == 1)
                    {
                        client = clients.First();
                        _log.InfoFormatOrConsole("Use " + client.FullName + " as only active Company");
                    }
                }
            }
            else
            {
                var clients = clientService.GetClients().Where(x => x.IsActive).ToArray();
                if (clients.Length == 1)
                {
                    client = clients.First();
                    _log.InfoFormatOrConsole("Use " + client.FullName + " as only active Company");
                }
            }
            return client;
        }

        /// <summary>
        /// Builds an exported result set. It starts from the script processor's results or an empty
        /// set, and the supplier processor writes its data in. The current document's fields and
        /// tables are then merged, and field, column and cell names are renamed to the export names
        /// set for the document's doctype.
        /// </summary>
        public RecognitionResultSet GetRecognitionResultSetFromLastDocument()
        {
            RecognitionResultSet resultSet;
            if (_scriptProcessor != null && _scriptProcessor.Results != null)
            {
                // The set is a clone, so it is a separate object from _scriptProcessor.Results.
                resultSet = (RecognitionResultSet)_scriptProcessor.Results.Clone();
            }
            else
                resultSet = new RecognitionResultSet();
            if (_supplierProcessor != null && _supplierProcessor.Results != null)
            {
                _supplierProcessor.Results.WriteDataTo(resultSet);
            }

            if (_currentDocument != null)
            {
                var doctypeId = GetDoctypeId(_currentDocument);
                var fieldBehaviorService = IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.Completion.ICompletionFieldBehaviorService>();
                if (_currentDocument.Results != null)
                {
                    foreach (var result in _currentDocument.Results.Values)
                    {
                        // Entries with a positive FieldId pass, as do entries whose name starts
                        // with TableText. Others, such as FieldId 0 with any other name, are
                        // skipped.
                        if (result.FieldId > 0 || (result.FieldName != null && result.FieldName.StartsWith("TableText")))
                        {
                            // Entries with a negative id keep their own name and never replace a
                            // key that is already in the set.
                            if (result.FieldId < 0)
                            {
                                if (!resultSet.Fields.ContainsKey(result.FieldName))
                                    resultSet.Fields.Add(result.FieldName, result);
                            }
                            else
                            {
                                var displaySetting =
                                fieldBehaviorService.GetSettingContainer(result.FieldId);
                                // A field is exported only if its behaviour settings list this
                                // doctype. It is then stored under that doctype's export name,
                                // replacing any entry already there, so a later result with the
                                // same export name wins.
                                if (displaySetting != null && displaySetting.DoctypeIds.Contains(doctypeId))
                                {
                                    var exportName = displaySetting[doctypeId].ExportName;

                                    if (resultSet.Fields.ContainsKey(exportName))
                                    {
                                        resultSet.Fields[exportName] = result;
                                    }
                                    else
                                    {
                                        resultSet.Fields.Add(exportName, result);
                                    }
                                }
                            }
                        }
                    }
                }

                if (_currentDocument.DataTables != null)
                {
                    foreach (var rt in _currentDocument.DataTables)
                    {
                        // Each document table replaces the table that GetTable returns for its
                        // name. When that is already the same object, nothing changes.
                        var resTable = resultSet.GetTable(rt.TableName);
                        if (!ReferenceEquals(resTable, rt))
                        {
                            if (resTable != null)
                            {
                                // The old table is dropped by building a new list without it,
                                // rather than removing it from the existing list.
                                resultSet.DataTables = resultSet.DataTables.Where(c => !ReferenceEquals(c, resTable)).ToList();
                            }
                            resultSet.DataTables.Add(rt);
                        }
                    }
                }

                // The renaming below changes the table objects themselves. Tables taken from
                // _currentDocument.DataTables were added by reference, so the document's own
                // columns and cells are renamed too.
                if (resultSet.DataTables != null)
                {
                    foreach (var lineItemDataTable in resultSet.DataTables)
                    {
                        foreach (var col in lineItemDataTable.Columns)
                        {
                            var displaySetting = fieldBehaviorService.GetSettingContainer(col.FieldId);
                            if (displaySetting != null && displaySetting.DoctypeIds.Contains(doctypeId))
                            {
                                // Columns with no setting for this doctype keep their current
                                // names.
                                col.ColumnName = displaySetting[doctypeId].ExportName;
                            }
                        }
                        foreach (var row in lineItemDataTable)
                        {
                            foreach (var cell in row)
                            {
                                // Cell names follow the field id of the cell's recognition result;
                                // cells without a setting for this doctype keep their names.
                                int fieldId = cell.RecognitionResult.FieldId;
                                var displaySetting = fieldBehaviorService.GetSettingContainer(fieldId);
                                if (displaySetting != null && displaySetting.DoctypeIds.Contains(doctypeId))
                                {
                                    DoctypeDisplaySetting ds = displaySetting[doctypeId];
                                    cell.FieldName = ds.ExportName;
                                }
                            }
                        }
                    }
                }
            }
            return resultSet;
        }

        #region Events

        /// <summary>
        /// Logs the image, page count and time, then raises the event with a null result set and
        /// the document itself.
        /// </summary>
        private void OnDocumentRecognitionCompleted(string image, int pageCount, long elapsedMilliseconds, RecognitionDocument document)
        {
            _log.InfoFormat("Rec completed for Image:{0} with {1} Pages in {2}ms", image, pageCount, elapsedMilliseconds);
            if (DocumentRecognitionCompleted != null)
            {
                DocumentRecognitionCompleted(this, new DocumentRecognitionCompletedEventArgs(image, pageCount, elapsedMilliseconds, (RecognitionResultSet)null, document));
            }
        }

        /// <summary>
        /// Per-page helpers log the page as page/pageCount, for example "Page 2/5", before raising
        /// the event.
        /// </summary>
        private void OnPageCompleted(int page, string image, int pageCount, long elapsedMilliseconds)
        {
            _log.InfoFormat("Rec completed for Image:{0} Page {1}/{2} in {3}ms", image, page, pageCount, elapsedMilliseconds);
            if (PageRecognitionCompleted != null)
            {
                PageRecognitionCompleted(this, new valreza.Learning.Core.IServices.Events.PageRecognitionCompletedEventArgs(page, image, pageCount, elapsedMilliseconds));
            }
        }

        private void OnPageStarted(int page, string image, int pageCount)
        {
            _log.InfoFormat("Rec started for Image:{0} Page {1}/{2}", image, page, pageCount);
            if (PageRecognitionStarted != null)
            {
                PageRecognitionStarted(this, new valreza.Learning.Core.IServices.Events.PageRecognitionStartedEventArgs(page, image, pageCount));
            }
        }

        /// <summary>
        /// OCR build helpers are called at the start and end of every CreateOcr overload, using the
        /// archive id as the image name.
        /// </summary>
        private void OnOcrBuildStarted(string image)
        {
            _log.InfoFormat("OCR Build started for Image:{0}", image);
            if (OcrBuildStarted != null)
            {
                OcrBuildStarted(this, new OcrBuildStartedEventArgs(image));
            }
        }

        private void OnOcrBuildCompleted(string image, long elapsedMilliseconds, int pages)
        {
            _log.InfoFormat("OCR Build completed for Image:{0} in {1} ms with {2}Pages", image, elapsedMilliseconds, pages);
            if (OcrBuildCompleted != null)
            {
                OcrBuildCompleted(this, new OcrBuildCompletedEventArgs(image, elapsedMilliseconds, pages));
            }
        }

        /// <summary>
        /// Line-item helpers are reached through scriptProcessor_LineItemsStarted below.
        /// </summary>
        private void OnLineItemsStarted(string image, int pages)
        {
            _log.InfoFormat("LineItem Recognition started");
            if (LineItemsStarted != null)
            {
                LineItemsStarted(this, new LineItemsStartedEventArgs(image, pages));
            }
        }

        private void OnLineItemsCompleted(string image, long elapsedMilliseconds, int pages)
        {
            _log.InfoFormat("LineItem Recognition completed");
            if (LineItemsCompleted != null)
            {
                LineItemsCompleted(this, new LineItemsCompletedEventArgs(image, elapsedMilliseconds, pages));
            }
        }

        private void OnDmsFingerprintRecognitionCompleted(IFingerprintDocumentResults dmsResult)
        {
            _log.InfoFormat("DMS Recognition completed");
            if (DmsFingerprintRecognitionCompleted != null)
            {
                DmsFingerprintRecognitionCompleted(this, new DmsFingerprintRecognitionCompletedEventArgs(dmsResult));
            }
        }

        private void OnDmsFingerprintRecognitionStarted()
        {
            _log.InfoFormat("DMS Recognition started");
            if (DmsFingerprintRecognitionStarted != null)
            {
                DmsFingerprintRecognitionStarted(this, new DmsFingerprintRecognitionStartedEventArgs());
            }
        }

        private void OnSupplierRecognitionStarted()
        {
            _log.InfoFormat("Supplier Recognition started");
            if (SupplierRecognitionStarted != null)
            {
                SupplierRecognitionStarted(this, new SupplierRecognitionStartedEventArgs());
            }
        }

        private void OnSupplierRecognitionCompleted()
        {
            _log.InfoFormat("Supplier Recognition completed");
            if (SupplierRecognitionCompleted != null)
            {
                SupplierRecognitionCompleted(this, new SupplierRecognitionCompletedEventArgs());
            }
        }

        private void OnLearningRecognitionStarted(string image, int pages)
        {
            _log.InfoFormat("Recognition started for Image:{0} with {1}Pages", image, pages);
            if (LearningRecognitionStarted != null)
            {
                LearningRecognitionStarted(this, new LearningRecognitionStartedEventArgs(image, pages));
            }
        }

        private void OnLearningRecognitionCompleted(string image, long elapsedMilliseconds, int pages)
        {
            _log.InfoFormat("Recognition completed for Image:{0} in {1} ms with {2}Pages", image, elapsedMilliseconds, pages);
            if (LearningRecognitionCompleted != null)
            {
                LearningRecognitionCompleted(this, new LearningRecognitionCompletedEventArgs(image, elapsedMilliseconds, pages));
            }
        }

        #endregion Events

        /// <summary>
        /// Reloads caches only when forced checking is on, the latest release is newer than
        /// _currentReleaseDate, and more than 30 seconds have passed since the last initialization.
        /// For example, with the last init at 10:00:00, a call at 10:00:20 is skipped and one at
        /// 10:00:31 reloads. A failed reload sets the timestamp to MinValue, so the next call
        /// passes the 30-second gate at once. The exception itself is swallowed.
        /// </summary>
        private void CheckIfNewRelease()
        {
            if (_forceReleaseCheck)
            {
                var releaseService = IoC_Kernel.Kernel.Instance.Get<IReleaseService>();
                var release = releaseService.GetLastRelease();
                if (release != null && release.ReleaseDate > _currentReleaseDate && _lastInitialisation.AddSeconds(30) < DateTime.Now)
                {
                    _log.InfoFormat("ReloadCacheData because of new release!");
                    try
                    {
                        ReloadCacheData();
                        Initialize();
                        _lastInitialisation = DateTime.Now;
                    }
                    catch (Exception)
                    {
                        _lastInitialisation = DateTime.MinValue;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the recognition entity cache before rebuilding it; when _manager is null, only a
        /// warning is logged and nothing is reloaded.
        /// </summary>
        private void ReloadCacheData()
        {
            try
            {
                if (_manager != null)
                {
                    _manager.ClearEntityCacheFromRecognition();
                    _manager.InitializeCache();
                }
                else
                    _log.WarnFormat("Nicht initialisiert!");
            }
            catch (OutOfMemoryException memoryException)
            {
                // On OutOfMemoryException, a forced collection is tried, with its own errors
                // logged. The method then waits 15 seconds, logs the fatal error, and rethrows
                // with the original stack. CheckIfNewRelease catches the rethrown exception.
                try
                {
                    GarbageCollectorHelper.Collect(true);
                }
                catch (Exception exception)
                {
                    _log.Error(exception);
                }
                Thread.Sleep(TimeSpan.FromSeconds(15));
                _log.Fatal(memoryException);
                throw;
            }
        }

        /// <summary>
        /// Before line items start, clears the variant and DMS fingerprints and then scans every
        /// page. Each fingerprint is set independently, so the last page in iteration order that
        /// has one wins. For example, if pages 1 and 3 have DMS fingerprints, page 3's is used. The
        /// event is then forwarded through OnLineItemsStarted.
        /// </summary>
        private void scriptProcessor_LineItemsStarted(object sender, LineItemsStartedEventArgs e)
        {
            var scriptProcessor = (ScriptProcessor)sender;
            scriptProcessor.Configuration.VariantFingerprint = null;
            scriptProcessor.Configuration.DmsFingerprint = null;
            if (_currentDocument != null)
            {
                foreach (var page in _currentDocument.Pages)
                {
                    if (page.Value.FingerprintByVariantFingerprint != null)
                    {
                        scriptProcessor.Configuration.VariantFingerprint = page.Value.FingerprintByVariantFingerprint.Fingerprint;
                    }

                    if (page.Value.DmsFingerprint != null)
                    {
                        scriptProcessor.Configuration.DmsFingerprint = page.Value.DmsFingerprint;
                    }
                }
            }

            OnLineItemsStarted(e.FilePath, e.PageCount);
        }

        /// <summary>
        /// Clears every per-page setting first, so that the supplier and fingerprints of the
        /// previous page cannot carry over into this one. This handler uses the _scriptProcessor
        /// field rather than the sender.
        /// </summary>
        private void scriptProcessor_PageRecognitionStarted(object sender, valreza.Learning.Core.IServices.Events.PageRecognitionStartedEventArgs e)
        {
            _scriptProcessor.Configuration.LearningIdentifier = null;
            _scriptProcessor.Configuration.LearningIdentifiers = null;
            _scriptProcessor.Configuration.Supplier = null;
            _scriptProcessor.Configuration.VariantFingerprint = null;
            _scriptProcessor.Configuration.DoctypeFingerprint = null;
            _scriptProcessor.Configuration.DmsFingerprint = null;

            var page = _currentDocument.GetPage(e.CurrentPage);
            _scriptProcessor.Configuration.CurrentPage = page;
            // When the page is not found, CurrentPage is null and all the settings stay cleared.
            // The learning identifiers are never refilled here.
            if (page != null)
            {
                _scriptProcessor.Configuration.DmsFingerprint = page.DmsFingerprint;
                _scriptProcessor.Configuration.Supplier = page.Supplier;
                _scriptProcessor.Configuration.VariantFingerprint =
                    page.FingerprintByVariantFingerprint?.Fingerprint;
                _scriptProcessor.Configuration.DoctypeFingerprint = page.DoctypeFingerprint;
            }

            // Forwards the start through OnPageStarted only after the configuration is set.
            OnPageStarted(e.CurrentPage, e.FilePath, e.PageCount);
        }
    }
}

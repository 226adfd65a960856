/*
 * Runs recognition for a single archived document on behalf of a statistics-service queue item and
 * records how long it took per page. Initialize must run first, because it creates and initializes
 * the RecognitionManager that every later call uses, and it subscribes to recognition progress so
 * queue items can be updated or aborted. Recognize loads the file metadata and binaries from the
 * database, the archive and a local file cache. It then seeds the manager's input fields with the
 * database barcode and stored field values, resolves or creates the sender's supplier, and passes
 * everything to RecognitionAdapter.RecognizeDocumentFiles. Per-page timings go into a static queue
 * shared by all instances. RowTextArrays turns per-column text lists into rows.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Files;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition.LearningSolution;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core.Exceptions;
using Field = valreza.Learning.Domain.Entities.Recognition.Field;
using DocumentField = valreza.Workflow.Core.DocumentField;
using File = valreza.Learning.Domain.Entities.Files.File;
using IoCKernel = valreza.AF.Common.IoC_Kernel.Kernel;
using Ninject;

namespace valreza.Recognition.LearningSolution
{
    /// <summary>
    /// Manager class for the recognition component to use with statistics. You can use this class to perform recognition on documents.
    /// </summary>
    public class RecognitionManagerForStatistics
    {
        #region Private statics

        /// <summary>
        /// One logger shared by all instances and by the static helpers below.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(RecognitionManagerForStatistics));

        /// <summary>
        /// Static, so the rolling timing window covers every instance and every call. Recognize
        /// trims it to at most ten values after each enqueue, and a ConcurrentQueue allows enqueues
        /// and dequeues from several threads.
        /// </summary>
        private static readonly ConcurrentQueue<double> _secondsPerPage = new ConcurrentQueue<double>();
         
        #endregion

        #region Private Variables

        /// <summary>
        /// Assigned only in Initialize. Recognize and ReInitializeSupplierFpAnalyzer dereference
        /// it, so calling them before Initialize throws a NullReferenceException.
        /// </summary>
        private RecognitionManager _recognitionManager;

        private Client _currentClient;

        private RecognitionDocument _currentDocument;
         
        #endregion

        #region Public Methods

        /// <summary>
        /// Initialize the recognition manager
        /// </summary>
        /// <param name="mode">Work mode</param>
        /// <remarks>This class should only be used for the manager modes "Learning" or "Completion" (Validation does not make sense, because optimisations there are not persistent).</remarks>
        public void Initialize(ManagerMode mode)
        {
            // Debug.Assert is compiled only into debug builds, so a release build accepts
            // Validation mode without complaint.
            System.Diagnostics.Debug.Assert(mode != ManagerMode.Validation, "Sollte nur im Learning oder Completion verwendet werden.");

            _recognitionManager = new RecognitionManager();

            _recognitionManager.Mode = mode;

            var factory = IoCKernel.Instance.Get<IDBConnectionFactory>();

            // The connection is disposed as soon as _recognitionManager.Initialize returns, so it
            // is only available during that initialization call.
            using (var dbConnection = factory.Create()) // create connection
            {
                _recognitionManager.Initialize(dbConnection);
            }

            // handle events for recognition progress
            var eventManager = IoCKernel.Instance.Get<IEventManager>();
            // The handler is never removed in this class. If the kernel hands out the same event
            // manager, each further call to Initialize adds another subscription, and the handler
            // then runs once per subscription for every report.
            eventManager.ReportRecognitionProgress += this.RecognitionManagerForStatistics_ReportRecognitionProgress;               
        }

        /// <summary>
        /// Acts only on documents linked to a statistics queue item. It reads the queue status,
        /// stops recognition if the item was aborted, and otherwise stores and persists the
        /// reported progress on that item.
        /// </summary>
        void RecognitionManagerForStatistics_ReportRecognitionProgress(object sender, ReportProgressEventArgs e)
        {
            if (e.Document != null && e.Document.StatisticServiceQueueDocument != null)
            {
                var statisticService = IoCKernel.Instance.Get<IStatisticService>();
                var status = statisticService.GetStatusForStatisticServiceQueue(e.Document.StatisticServiceQueueDocument.StatisticQueueId);
                if (status == Status.Aborted)
                {
                    // This is thrown inside the event handler, so it surfaces in whichever code
                    // raised ReportRecognitionProgress and ends the running recognition there.
                    throw new StatisticServiceQueueAbortedException(e.Document.StatisticServiceQueueDocument.StatisticQueueId);
                }
                else
                {
                    e.Document.StatisticServiceQueueDocument.Progress = e.Progress;
                    statisticService.UpdateServiceQueueDocument(e.Document.StatisticServiceQueueDocument);
                }
            }
        }

        /// <summary>
        /// Recognize the document of the current item of the statistic queue
        /// </summary>
        /// <param name="clientId">Id of client</param>
        /// <param name="archiveId">Archive ID for the document</param>
        /// <param name="profileId">Id of profile</param>
        /// <param name="externalSenderNumber">SenderNumber from inputchannel</param>
        /// <param name="archiveConnection">The archive connetion</param>
        /// <param name="addressType">AddressType (typically supplier)</param>
        /// <param name="statisticServiceQueueDocument">the current item of the statistic queue</param>
        /// <returns>The recognized document, or null if the files could not be loaded.</returns>
        public RecognitionDocument Recognize(int clientId, string archiveId, int profileId, string externalSenderNumber, IArchiveConnection archiveConnection, AddressType addressType, StatisticServiceQueueDocument statisticServiceQueueDocument)
        {
            // Validation happens before any service call, so invalid arguments cause no side
            // effects.
            if (string.IsNullOrWhiteSpace(archiveId)) throw new ArgumentOutOfRangeException("archiveId");
            if (profileId <= 0) throw new ArgumentOutOfRangeException("profileId");

            // Timing starts before files are loaded, so the per-page figure includes archive and
            // cache I/O, supplier lookup and logging, not just recognition.
            Stopwatch sw = new Stopwatch();
            sw.Start();

            var profileService = IoCKernel.Instance.Get<IProfileService>();
            var profile = profileService.GetById(profileId);

            var learningFile = new LearningFile { ArchiveId = archiveId };

            // Clears leftovers from the previous document. It is repeated just before returning,
            // so the next call also starts clean.
            _recognitionManager.ResetLastDocumentData();

            var documentContainerFiles = new List<DocumentContainerFile>();

            var documentService = IoCKernel.Instance.Get<IDocumentService>();

            // LoadFiles fills learningFile.Files and documentContainerFiles. It returns false only
            // when the archive fetch failed while a debugger is attached; without a debugger that
            // failure throws instead.
            if (!LoadFiles(clientId, archiveId, profileId, archiveConnection, addressType, profile, learningFile, ref documentContainerFiles, documentService))
            {
                _log.Error("Error on load Files for " + archiveId);
                return null;
            }
            IoCKernel.Instance.Get<ILogService>().SetNextRevision(archiveId, "Statistik");
            // Links the manager to the queue item so progress reports carry it to the event
            // handler above.
            _recognitionManager.StatisticServiceQueueDocument = statisticServiceQueueDocument;

            // Rebuilt on every call. The barcode field is added first, and
            // LoadResultsFromImportAndFreeForm later skips any field name already present, so the
            // database barcode always wins over a stored barcode value.
            _recognitionManager.FieldsFromInput = new List<DocumentField>();

            // IMPORTANT: bevor Abgleich stattfindet: Wenn Fields übergeben wurden, dann füge diese ein!
            var fieldService = IoCKernel.Instance.Get<IFieldService>();

            var translationService = IoCKernel.Instance.Get<ITranslationService>();

            var barcodeFromDB = documentService.GetBarcode(learningFile.ArchiveId);
            // A missing barcode aborts the whole run with OperationCanceledException, even though
            // the files have already been requested at this point.
            if (String.IsNullOrEmpty(barcodeFromDB))
            {
                throw new OperationCanceledException("Barcode not found for " + learningFile.ArchiveId);
            }

            // If no field has the internal name Barcode, the barcode still reaches the adapter
            // through its barcode argument and the document container.
            var barcodeField = fieldService.GetFieldByInternalName("Barcode");
            // für die Queue vom Statistikdienst, Barcode zuweisen
            if (barcodeField != null)
            {
                var documentField = new DocumentField(barcodeField.Id, barcodeField.Name, barcodeField.InternalName);
                // NullRecognition marks the value as supplied from input rather than recognized.
                documentField.RecognitionSource = RecognitionSource.NullRecognition;
                documentField.Set(barcodeFromDB);
                _recognitionManager.FieldsFromInput.Add(documentField);
            }

            WriteLog(string.Format("Start Recognition for {0} ({1})", barcodeFromDB, statisticServiceQueueDocument.ArchiveId));

            Supplier supplierOrSenderGroup = null;
            // The supplier stays null when externalSenderNumber is empty or no sender group is
            // found. It is then passed to the adapter as null.
            CreateSupplierIfNotExists(clientId,
                profileId,
                externalSenderNumber,
                addressType,
                ref supplierOrSenderGroup);

            // Must run after the barcode field has been added, because duplicates are filtered by
            // field name.
            LoadResultsFromImportAndFreeForm(archiveId);

            // Fill DocumentContainer und RecognitionSettings
            _recognitionManager.AddressType = addressType;

            var clientService = IoCKernel.Instance.Get<IClientService>();
            var client = clientService.Get(clientId);
            // archiveId must be a GUID string here. Guid.Parse throws FormatException otherwise,
            // and unlike the earlier storage lookup this call is not guarded.
            var documentContainer = CreateDocumentContainerForTraining(archiveId, client, barcodeFromDB);

            var recognitionSettings = new RecognitionSettings(profile);

            var adapter = new RecognitionAdapter();
            var result = adapter.RecognizeDocumentFiles(
                documentContainerFiles,
                archiveId,
                barcodeFromDB,
                client,
                profile,
                supplierOrSenderGroup,
                true,
                false,
                documentContainer,
                false,
                recognitionSettings,
                fieldService,
                _recognitionManager,
                translationService);

            // Stops the clock before the statistics are computed, so logging is not counted in the
            // measurement.
            sw.Stop();
            var barcode = result.GetBarcode();
            // A null page list or a count of zero both become 1 to avoid dividing by zero. For
            // example, 12 s elapsed over 4 pages gives 3 s per page, and 12 s with no pages gives
            // 12 s.
            var numPages = result.Pages?.Count ?? 1;             
            if (numPages <= 0) numPages = 1;
            var sec = sw.Elapsed.TotalSeconds / numPages;
            _secondsPerPage.Enqueue(sec);
            var duration = HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed);
            DebugCTTools.WriteLine4Debug(string.Format("End Recognition for {0} ({1}) in {2} ({3}s per Page)",
                barcode, statisticServiceQueueDocument.ArchiveId, duration, sec), true);

            // Keeps only the ten most recent values, so the min, average and max below describe a
            // sliding window rather than the whole process lifetime.
            while (_secondsPerPage.Count > 10)
            {
                _secondsPerPage.TryDequeue(out var _);
            }
            var a = _secondsPerPage.Average(x => x);
            var min = _secondsPerPage.Min(x => x);
            var max = _secondsPerPage.Max(x => x);
            // For example, the window [2|4|3] with a current value of 3 gives "3.0 Seconds per
            // Page (Min:2.0s / Avg:3.0s / Max:4.0s [2|4|3])". The raw values are joined
            // unformatted.
            var secstr = $"{sec:N1} Seconds per Page (Min:{min:N1}s / Avg:{a:N1}s / Max:{max:N1}s [{string.Join("|", _secondsPerPage)}])";
            DebugCTTools.WriteLine4Debug(secstr, true);
            _log.InfoFormatOrConsole(secstr);
            DebugCTTools.FillLineWithChar('=');
            // The entity cache analysis runs only on a developer PC.
            if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.Developer))
            {
                _recognitionManager.AnalyseEntityCache();
            }
            _recognitionManager.ResetLastDocumentData();
            return result;
        }

        /// <summary>
        /// Builds a minimal container holding only the document id, the client id and the barcode.
        /// A null client falls back to Client.NonClientId. Guid.Parse throws if archiveId is not a
        /// GUID.
        /// </summary>
        private static DocumentContainer CreateDocumentContainerForTraining(string archiveId, Client client, string barcodeFromDB)
        {
            var result = new DocumentContainer();

            result.Header.DocumentId = Guid.Parse(archiveId);
            result.Header.ClientId = client != null ? client.Id : Client.NonClientId;
            result.Barcode = barcodeFromDB;

            return result;
        }

        /// <summary>
        /// Writes to the info log when that level is enabled, and also echoes to the console when
        /// running interactively, so console runs show progress even with logging off.
        /// </summary>
        private static void WriteLog(string msg)
        {
            if (_log.IsInfoEnabled)
            {
                _log.Info(msg);
            }

            if (Environment.UserInteractive)
            {
                System.Console.WriteLine(msg);
            }
        }

        /// <summary>
        /// Copies values stored with the workflow document into FieldsFromInput. It keeps only
        /// fields whose source is NullRecognition, LastDocument or LearningResult, skips empty
        /// fields, and skips names already present. Any exception is logged and swallowed, so
        /// recognition goes on with whatever fields were added before the failure.
        /// </summary>
        private void LoadResultsFromImportAndFreeForm(string archiveId)
        {
            try
            {
                var documentContainer = GetDocumentContainerFromStorage(archiveId);

                if (documentContainer != null)
                {
                    foreach (var documentField in documentContainer.FieldCollection.Values)
                    {
                        if (documentField.RecognitionSource != RecognitionSource.NullRecognition &&
                            documentField.RecognitionSource != RecognitionSource.LastDocument &&
                            documentField.RecognitionSource != RecognitionSource.LearningResult)
                        {
                            continue;
                        }
                        if (documentField.IsEmpty)
                        {
                            continue;
                        }

                        if (_recognitionManager.FieldsFromInput.Any(x => x.FieldName == documentField.FieldName))
                        {
                            continue; // if we already have a field with higher similarity then use this one instead
                        }

                        _recognitionManager.FieldsFromInput.Add(documentField);
                    }
                }
            }
            catch (Exception ex)
            {

                _log.Error(ex);
            }
        }

        private static DocumentContainer GetDocumentContainerFromStorage(string documentId)
        {
            // A non-GUID archiveId throws FormatException here, which the caller's catch block
            // logs.
            return GetDocumentContainerFromStorage(Guid.Parse(documentId));
        }

        private static DocumentContainer GetDocumentContainerFromStorage(Guid documentId)
        {
            // With no workflow session registered there is no stored document to read, and null
            // means no extra fields are added.
            var workflowSession = IoCKernel.Instance.TryGet<IWorkflowSession>();
            if (workflowSession == null)
            {
                return null;
            }

            var documentContainer = new DocumentContainer();
            documentContainer.Header.DocumentId = documentId;

            // Requests only the RelevantDocumentData.Content members and opens the document with
            // no action.
            documentContainer.Header.ItemizedMemberList = RelevantDocumentData.Content;
            documentContainer.Header.CurrentAction = DocumentControlAction.Nothing;
            var result = workflowSession.WorkflowDocumentManager.OpenDocument(documentContainer, null);

            // A failed open yields null rather than an exception, which the caller treats the same
            // as having no session.
            documentContainer = (result.Success ? result.LinkedDocument : null);
            return documentContainer;
        }

        /// <summary>
        /// erstelle ggf. neuen Supplier
        /// </summary>
        /// <param name="clientId"></param>
        /// <param name="profileId"></param>
        /// <param name="externalSenderNumber"></param>
        /// <param name="addressType"></param>
        /// <param name="supplierOrSenderGroup"></param>
        private static void CreateSupplierIfNotExists(int clientId, int profileId, string externalSenderNumber, AddressType addressType, ref Supplier supplierOrSenderGroup)
        {
            // Leaves the reference unchanged when externalSenderNumber is null or empty. Sender
            // groups are only looked up and never created; other address types are looked up by
            // number, profile and client, and inserted if not found.
            var supplierService = IoCKernel.Instance.Get<ISupplierService>();

            if (!String.IsNullOrEmpty(externalSenderNumber))
            {
                if (addressType == AddressType.SenderGroup)
                {
                    supplierOrSenderGroup = supplierService.GetSenderGroupSupplierByNumber(externalSenderNumber);
                    // oft kommt aber doch nur eine numerische Zahl an. Senderschlüssel sind aber nur Texte, die eine Zahl mit Buchstaben enthalten
                    if (supplierOrSenderGroup == null)
                    {
                        int senderNumber;
                        // For example, "1234" with no sender group of that number parses to 1234
                        // and is looked up through GetSupplier(1234, true). A non-numeric key
                        // skips this lookup and goes straight to the warning.
                        bool isInt = int.TryParse(externalSenderNumber, out senderNumber);
                        if (isInt)
                        {
                            supplierOrSenderGroup = supplierService.GetSupplier(senderNumber, true);
                        }

                        if (supplierOrSenderGroup == null)
                        {
                            string msg = "SenderGroup with ExternalNumber " + externalSenderNumber + " does not exist!";
                            _log.Warn(msg);
                        }
                    }
                }
                else
                {

                    supplierOrSenderGroup = supplierService.TryGetSupplier(externalSenderNumber, profileId, clientId, addressType);

                    if (supplierOrSenderGroup == null)
                    {
                        // Create Supplier
                        supplierOrSenderGroup = new Supplier();
                        supplierOrSenderGroup.CustomerSupplierNumber = externalSenderNumber;
                        // The new supplier carries only CustomerSupplierNumber. Because the same
                        // object is passed to the insert, the caller receives that instance.
                        supplierService.InsertWithExistenceCheck(supplierOrSenderGroup, profileId, clientId, addressType);
                    }
                }             
            }
        }

        /// <summary>
        /// Order matters. File records are read, or built when missing, before binaries are loaded,
        /// and the archive request must come before the cache read so the cache is filled first.
        /// The cache read also runs before the status check, so binaries found in the cache are
        /// loaded even when the request reported a problem.
        /// </summary>
        private bool LoadFiles(int clientId, string archiveId, int profileId, IArchiveConnection archiveConnection, AddressType addressType, Profile profile, LearningFile learningFile, ref List<DocumentContainerFile> documentContainerFiles, IDocumentService documentService)
        {
            var fileService = IoCKernel.Instance.Get<IFileService>();
            var fileCommunication = IoCKernel.Instance.Get<IFileCommunication>();

            // hole Files-Eintrag zum Archive-Eintrag
            learningFile.Files = fileService.GetFilesByArchiveId(archiveId);
            // wenn die nicht gefunden werden, dann erstelle welche aus dem Archive-Eintrag.
            if (!learningFile.Files.Any())
            {
                // CreateFiles also fills documentContainerFiles itself, so the next step does not
                // load them again.
                learningFile.Files = CreateFiles(archiveId, profileId, ref documentContainerFiles);
            }

            // lade die vollen (Binary-Daten) Dokumenten-Dateien
            if (!documentContainerFiles.Any())
            {
                documentContainerFiles.AddRange(documentService.GetDocumentContainerFiles(archiveId));
            }

            // sollen immer Dateien aus dem Archiv abgeholt werden.
            var forceFileRequest = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.FileCommunication_ForceFileRequest, false);

            // nehme die Management-Objekte (Datenbank-Einträge) aus dem Files-Objekt. Es ist nicht nur kleiner zu serilieren, sondern es stehen auch weitere Informationen im File (z.B. ID, OCRXmlId, OCRType, RowGuid)
            var fileStatusInArchive = fileCommunication.RequestFiles(profile, learningFile, archiveConnection, forceFileRequest, true);
            DocumentContainerFilesFillBinaryFromLokalCacheDirectory(documentContainerFiles, learningFile.Files, archiveId);

            if (fileStatusInArchive != FileStatusInArchive.Ok)
            {
                var msg = string.Format("Fehler beim Abholen aus dem Archiv. {0}", fileStatusInArchive);
                _log.ErrorFormat(msg);

                // Attached to a debugger, the failure returns false and Recognize returns null.
                // Otherwise a DocumentException ends the run.
                if (Debugger.IsAttached)
                {
                    return false;
                }
                else
                {
                    throw new DocumentException(msg);
                }
            }

            return true;
        }

        // holen die Dateien aus dem FILE-Cache
        private void DocumentContainerFilesFillBinaryFromLokalCacheDirectory(List<DocumentContainerFile> documentContainerFiles, List<File> files, string archiveId)
        {
            if (!documentContainerFiles.Any() || !files.Any())
            {
                return;
            }

            // Builds the folder path from the cache directory, the archive id and the highest
            // revision among the files.
            var dir = Path.Combine(GetFileCacheDir(), archiveId, files.Max(file => file.Revision).ToString());

            foreach (var documentContainerFile in documentContainerFiles)
            {
                if (documentContainerFile.IsRecognizableFile())
                {
                    var fi = new FileInfo(Path.Combine(dir, documentContainerFile.FileName));
                    if (fi.Exists)
                    {
                        documentContainerFile.FileContent = System.IO.File.ReadAllBytes(fi.FullName);                        
                    }

                    // OCR XML is looked up first under the file's RowId. Its OcrType comes from
                    // the File record with the same DocumentFileRowId, or Unknown when no record
                    // matches.
                    fi = new FileInfo(Path.Combine(dir, documentContainerFile.RowId + ".ocrXml"));
                    if (fi.Exists)
                    {
                        var file = files.FirstOrDefault(f => f.DocumentFileRowId.Equals(documentContainerFile.RowId));
                        documentContainerFile.OcrXmlFiles[file?.OcrType ?? OcrType.Unknown] = System.IO.File.ReadAllBytes(fi.FullName);
                    }
                    else
                    {
                        // Fallback to filename + extension
                        var fallbackFi = new FileInfo(Path.Combine(dir, Path.ChangeExtension(documentContainerFile.FileName, "ocrXml")));
                        if (fallbackFi.Exists)
                        {
                            _log.Warn("Use OCR-File " + fallbackFi.FullName + " as Fallback-File");
                            documentContainerFile.OcrXmlFiles[OcrType.FallbackWhenFileExists] = System.IO.File.ReadAllBytes(fallbackFi.FullName);
                        }
                        else
                        {
                            _log.Warn("OCR-File " + fi.FullName + " and " + fallbackFi.FullName + " not found");
                        }
                    }
                }
                else if (documentContainerFile.IsClassifiedXml())
                {
                    var fi = new FileInfo(Path.Combine(dir, documentContainerFile.FileName));
                    if (fi.Exists)
                    {
                        documentContainerFile.FileContent = System.IO.File.ReadAllBytes(fi.FullName);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the cache directory on first use, so callers can build paths under it without
        /// checking.
        /// </summary>
        protected string GetFileCacheDir()
        {
            var result = CaptureThisPathHelper.GetFileCacheDirectoryForProcess();
            if (!System.IO.Directory.Exists(result))
            {
                System.IO.Directory.CreateDirectory(result);
            }

            return result;
        }

        /// <summary>
        /// Runs the fingerprint analyzer reinitialization first and then the parameterless
        /// Initialize on the same manager. This needs Initialize(ManagerMode) to have run before.
        /// </summary>
        public void ReInitializeSupplierFpAnalyzer()
        {
            _recognitionManager.ReInitializeSupplierFpAnalyzer();
            _recognitionManager.Initialize();
        }

        public event FingerprintAnalysisCompletedEventHandler SupplierFingerprintAnalysisCompleted;
        public event FingerprintRecognitionCompletedEventHandler SupplierFingerprintRecognitionCompleted;
        /// <summary>
        /// Clears the caller's list and refills it from the document service, then builds one File
        /// record per container file with OcrType Unknown and the current time. The records are
        /// only built here; this method does not store them anywhere.
        /// </summary>
        private static List<File> CreateFiles(string archiveId, int profileId, ref List<DocumentContainerFile> documentContainerFiles)
        {
            documentContainerFiles.Clear();

            var documentService = IoCKernel.Instance.Get<IDocumentService>();
            documentContainerFiles.AddRange(documentService.GetDocumentContainerFiles(archiveId));


            var result = new List<File>();
            foreach (var documentContainerFile in documentContainerFiles)
            {
                var file = new File
                {
                    ArchiveId = archiveId,
                    ProfileId = profileId,
                    EntryDate = DateTime.Now,
                    Filename = documentContainerFile.FileName,
                    Originalfilename = documentContainerFile.FileName,
                    DocumentFileRowId = documentContainerFile.RowId,
                    OcrType = OcrType.Unknown
                };
                result.Add(file);
            }

            return result;
        }

        private File CreateFile(string archiveId, int profileId, int clientId, AddressType addressType)
        {
            var file = new File();

            FillFileProperties(file, archiveId, profileId, clientId, addressType);

            return file;
        }

        /// <summary>
        /// Sets only ArchiveId, ProfileId and EntryDate. A null file throws ArgumentNullException.
        /// </summary>
        private void FillFileProperties(File file, string archiveId, int profileId, int clientId, AddressType addressType)
        {
            if (file == null) throw new ArgumentNullException("file");

            file.ArchiveId = archiveId;
            file.ProfileId = profileId;
            file.EntryDate = DateTime.Now;
        }

        #endregion
    }

    /// <summary>
    /// Transposes per-column text lists into rows, one inner list per row index, with columns in
    /// dictionary enumeration order. The row count is the length of the longest list, and shorter
    /// columns are padded with empty strings. For example, {"A":[a1,a2], "B":[b1]} gives
    /// [[a1,b1],[a2,""]].
    /// </summary>
    public class RowTextArrays
    {
        public Dictionary<string, List<string>> CellTexts { get => _cellTexts; set => _cellTexts = value; }
        private Dictionary<string, List<string>> _cellTexts = new Dictionary<string, List<string>>();

        public List<List<string>> GetLists()
        {
            var result = new List<List<string>>();
            // An empty CellTexts makes Max throw InvalidOperationException, so callers must supply
            // at least one column.
            var maxCount = CellTexts.Max(c => c.Value.Count);
            for (var i = 0; i < maxCount; i++)
            {
                var innerlist = new List<string>();
                foreach (var pair in CellTexts)
                {
                    // ElementAtOrDefault returns null past the end of a list, and a null entry
                    // inside a list also becomes an empty string.
                    var formatted = pair.Value.ElementAtOrDefault(i) ?? string.Empty;
                    innerlist.Add(formatted);
                }

                result.Add(innerlist);
            }
            return result;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Security;
using System.Text;
using System.Threading;
using valreza.AF.Common;
using valreza.AF.Common.Lock;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Valreza;
using valreza.AF.Common.Tools;
using valreza.AF.Data.NHibernate;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.App;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.ElectronicDataInterchange.Visualization;
using valreza.Imaging.Tools;
using valreza.Learning;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Mail;
using valreza.Learning.MainManagement;
using valreza.Learning.VersionManagement;
using valreza.OcrRecognition;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using valreza.Workflow.Core.Stations;
using valreza.Data;
using Ninject;


namespace valreza.Workflow.Services.Stations.Ocr
{
    /// <summary>
    /// Ocr-Stationsdienst
    /// </summary>
    public class WorkstationOcrImpl : SharedAutoStationAsAService
    {
        #region Felder

        /// <summary>
        /// Static logger, created once in the static constructor and shared by every instance.
        /// </summary>
        private static readonly ILog _log;

        /// <summary>
        /// Static, so the streak counts across documents and instances. RunOcr adds one for each
        /// engine run whose output has no words and sets it back to 0 as soon as any engine finds
        /// words. For example, a file with three engine tasks that all return empty output adds 3.
        /// </summary>
        private static int _errorCounter;
        /// <summary>
        /// ActionPutDoc ends the process when _errorCounter reaches this value, so ten wordless
        /// engine runs in a row force a restart.
        /// </summary>
        private const int MaxErrorCounter = 10;

        /// <summary>
        /// Reset to false at the start of each RunOcr call and set to true when a recognizable file
        /// ends up with no engine result at all. ActionProcessDoc reads it to decide between Error
        /// and Success.
        /// </summary>
        private bool _ocrTextMissing;

        /// <summary>
        /// Set from the document in ActionProcessDoc and cleared in its finally block. The WriteLog
        /// overload that takes only a message writes to the database only while this holds a value.
        /// </summary>
        private string _barcode;
        /// <summary>
        /// Document id as text, set in ActionProcessDoc and also given to LogManager.ArchiveId. The
        /// finally block clears this field but not LogManager.ArchiveId.
        /// </summary>
        private string _archiveId;
        /// <summary>
        /// Only assigned in Init, and only when the machine is neither a developer PC nor an
        /// automated test server.
        /// </summary>
        private IMainManager _manager;
        /// <summary>
        /// Resolved from the IoC kernel when the instance is constructed. Both WriteLog overloads
        /// use it for database log rows.
        /// </summary>
        private readonly ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
        /// <summary>
        /// Once true, Init returns true at once for any profile name, so its connection setup runs
        /// a single time per instance.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// Starts at DateTime.MinValue, so the first empty-queue pass always runs. It only moves
        /// forward when a pass finds nothing left to update.
        /// </summary>
        private static DateTime _lastFullTextCheck;
        /// <summary>
        /// A single factory shared by all instances. It turns the profile settings into the list of
        /// engine tasks for each file.
        /// </summary>
        private static readonly OcrRecognitionTaskFactory OcrRecognitionTaskFactory;

        /// <summary>
        /// Assigned for each file in RunOcr. MergeOcrEngineResults, CreateTextbasedPDF, the export
        /// helpers and the page event handler read it, so those need RunOcr to have set it first.
        /// </summary>
        private Profile _profile;
        /// <summary>
        /// The document currently being recognized. The page event handler passes it to the
        /// page-skip check.
        /// </summary>
        private DocumentContainer _documentContainer;

        private readonly Dictionary<string, Type> _ocrTypePerProfileName = new Dictionary<string, Type>();

        /// <summary>
        /// Serializes PrepareLearningDb so that two callers do not set up the connection factory at
        /// the same moment.
        /// </summary>
        private readonly object _prepareDocPutLock = new object();

        #endregion

        #region Konstruktoren

        /// <summary>
        /// Sets up the shared logger, streak counter, full-text timestamp and engine task factory
        /// before any instance exists.
        /// </summary>
        static WorkstationOcrImpl()
        {
            _log = LogManager.GetLogger(typeof(WorkstationOcrImpl));
            _errorCounter = 0;
            _lastFullTextCheck = DateTime.MinValue;

            OcrRecognitionTaskFactory = new OcrRecognitionTaskFactory();
        }


        /// <summary>
        /// Instanziiert die Ocr-Stationsdienst
        /// </summary>
        public WorkstationOcrImpl()
        {
            // Makes sure the service's exe.config has the two binding redirects. Any exception is
            // logged and construction carries on.
            try
            {
                const string exeConfigFile = "valreza.Workflow.Services.Station.Ocr.exe.config";
                _log.Debug($"Updateing '{exeConfigFile}'");
                // Passed by ref to both updater calls. Either call can set it to true, so it ends
                // true if at least one redirect was added or changed.
                bool changed = false;
                AppConfigBindingRedirectUpdater.CreateOrUpdateAssemblyBinding(AppConfigBindingRedirectUpdater.BindingRedirects.NewtonsoftJson, exeConfigFile, ref changed);
                AppConfigBindingRedirectUpdater.CreateOrUpdateAssemblyBinding(AppConfigBindingRedirectUpdater.BindingRedirects.SystemMemory, exeConfigFile, ref changed);

                // A changed config only takes effect after a restart, so the process ends here
                // with exit code 0 and the service has to be started again.
                if (changed == true)
                {
                    _log.Info("Update changed 'valreza.Workflow.Services.Station.Ocr.exe.config'.");
                    _log.WarnFormatOrConsole("Service is shutting down, please restart the service.");
                    Environment.Exit(0);
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception.ToString());
            }
        }
        #endregion

        /// <inheritdoc />
        public override void OnEmptyQueue()
        {
            // Runs whenever the base loop finds the queue empty, so full-text filling only happens
            // while no document is waiting.
            base.OnEmptyQueue();

            FillFullTextForDocuments();
        }

        /// <summary>
        /// FullText für die Volltext Suche ausfüllen
        /// </summary>
        private void FillFullTextForDocuments()
        {
            // Fills full-text data for up to 100 documents per pass. The 30-minute pause only
            // begins once a pass finds no more documents to update. Every exception is logged and
            // swallowed, so an empty-queue callback never fails.
            try
            {
                var now = DateTime.Now;

                //Alle 30 Minuten
                if (_lastFullTextCheck.AddMinutes(30) < now)
                {
                    var lockName = "valreza.capturethis.SetFullTextForDocuments.lock";

                    //Lock
                    using (var mutexTaskLock = new MutexTaskLock(lockName))
                    {
                        // If the lock cannot be taken, the pass is skipped without waiting and the
                        // timestamp stays the same, so the next empty-queue call tries again.
                        var locked = mutexTaskLock.TrySetLock();

                        if (locked)
                        {
                            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                            // The on/off setting comes from the default profile, not from the
                            // profile of any document.
                            var profile = profileService.GetDefaultProfile();

                            var documentMonitorFullTextSearchEnabled = profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_FULLTEXTSEARCH_ENABLED, false);

                            if (documentMonitorFullTextSearchEnabled)
                            {
                                var updater = new ArchiveSearchFullTextUpdater(DocumentManager);
                                // The returned count decides below whether the 30-minute pause
                                // starts. A positive count means another batch is tried on the
                                // next empty-queue call.
                                var count = updater.SetFullTextForDocuments(100);

                                //Nur wenn keine Dokumente mehr die Filter passen, wird _lastFullTextCheck aktualisiert.
                                //Sonst wird beim naechsten Durchlauf direkt wieder geprueft (damit keine 30 Minuten Wartezeit besteht)
                                if (count <= 0)
                                    _lastFullTextCheck = now;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        #region Initialisierung

        /// <inheritdoc />
        protected override bool Initialize()
        {
            // The base initialization must succeed first. After it, the CaptureThis database
            // connection is set up and the imaging license is checked.
            if (!base.Initialize())
                return false;

            //Initialisiere die Datenbankverbindung zu CaptureThis
            IDBConnectionFactoryInitializer.Setup();

            try
            {
                // If the license call returns false, initialization fails without raising a
                // station error. Only an exception fires RtStationError.
                if (!GdPictureLicenseHelper.InitializeGdPictureLicense(false))
                {
                    return false;
                }
            }
            catch (Exception exGdPicture)
            {
                // Reported as a missing ImageEngineLicenceKey with an Error state, and
                // initialization returns false.
                if (_log.IsErrorEnabled) _log.Error("Initialisierung von GdPicture Imaging ist fehlgeschlagen.", exGdPicture);
                //Station-Fehler rausschicken
                RtStationError?.FireEvent(
                    new StationRuntimeErrorEventArgs(Identity, new DocumentProcesingState(CommandOrActionResult.Error, new KeyNotFoundException("ImageEngineLicenceKey")), "Initialisation: Image Engine"));

                return false;
            }

            return true;
        }

        /// <inheritdoc />
        protected override void InitializeDocCommands()
        {
            // Changes which document parts each command loads or writes. Open, reopen and create
            // read the files and OCR results, while close and save send the complete files back
            // together with the OCR results and log.
            base.InitializeDocCommands();

            //Standardrequest der einzelnen Kommandos anpassen für Ocr
            cmdDocClose.StandardRequestData = RelevantDocumentData.Header | RelevantDocumentData.DocumentFilesComplete |
                                              RelevantDocumentData.Log | RelevantDocumentData.OcrResults;
            cmdDocCreate.StandardRequestData = RelevantDocumentData.Header | RelevantDocumentData.DocumentFilesRead |
                                               RelevantDocumentData.OcrResults | RelevantDocumentData.Log | RelevantDocumentData.Fields;
            cmdDocDelete.StandardRequestData = RelevantDocumentData.Header;
            cmdDocInvalidate.StandardRequestData = RelevantDocumentData.Header;
            cmdDocOpen.StandardRequestData = RelevantDocumentData.Header | RelevantDocumentData.DocumentFilesRead |
                                             RelevantDocumentData.Log | RelevantDocumentData.OcrResults;
            cmdDocPresave.StandardRequestData = RelevantDocumentData.Header;
            cmdDocRecover.StandardRequestData = RelevantDocumentData.Header;
            cmdDocReopen.StandardRequestData = RelevantDocumentData.Header | RelevantDocumentData.DocumentFilesRead |
                                               RelevantDocumentData.Log | RelevantDocumentData.OcrResults;
            cmdDocSave.StandardRequestData = RelevantDocumentData.Header | RelevantDocumentData.DocumentFilesComplete |
                                             RelevantDocumentData.Log | RelevantDocumentData.OcrResults;
            cmdDocSink.StandardRequestData = RelevantDocumentData.Header;
            cmdDocSuspend.StandardRequestData = RelevantDocumentData.Header;
        }

        /// <summary>
        /// Sets up the database connection for the document's profile and, outside developer and
        /// test machines, creates the main manager. It returns false and raises RtStationError on
        /// failure, and ActionProcessDoc then ends the document with Error.
        /// </summary>
        private bool Init(string profile)
        {
            try
            {
                if (_initialized)
                {
                    return true;
                }

                // A null result means the profile has no ManagerDbConnectionString.
                // GetConnectionString has already logged that case.
                string connectionString = GetConnectionString(profile);
                if (connectionString == null)
                {
                    _log.Error("No ConnectionString set!");
                    return false;
                }

                //Erstellung aller NHibernate-Verbindungsdaten, für alle Events und DatenbankAccess-Klassen
                var connectionFactory = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();
                connectionFactory.Setup(connectionString);

                // NHibernateHelper keeps its own copy of the connection string for lazy loading,
                // so it is set in addition to the factory.
                NHibernateHelper.ConnectionString = connectionString; //wegen LazyLoading

                //LogDatenbankZugriffe wird gedisabled auf dem Service, damit die Datenbank nicht sehr gross wird und die performance bleibt
                var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                // Stops profile-related database logging on the service so the database does not
                // grow and performance holds.
                profileService.DisableDbCommunication();

                // On a developer PC or an automated test server no MainManager is built, and
                // _manager stays null.
                if (!DebugTools.IsCurrentPc(DebugTools.CompanyPc.Entwickler) && !DebugCTTools.IsAutomatedTestServer())
                {
                    var stopwatch = new Stopwatch();
                    stopwatch.Start();

                    var updater = IoC_Kernel.Kernel.Instance.Get<IVersionUpdater>();
                    //Main Management
                    _manager = new MainManager(false, updater);

                    stopwatch.Stop();
                    _log.InfoFormat("Init in {0}ms", stopwatch.ElapsedMilliseconds);
                }

                _initialized = true;

                return _initialized;
            }
            catch (OperationCanceledException ex)
            {
                // The message "NeededUpdateApplicationClose" is reported as Retry instead of
                // Error, and the thread waits 15 seconds before Init returns false.
                if (ex.Message == "NeededUpdateApplicationClose")
                {
                    //Station-Fehler rausschicken
                    RtStationError?.FireEvent(new StationRuntimeErrorEventArgs(Identity, new DocumentProcesingState(CommandOrActionResult.Retry, ex), "Initialisation: Main manager needs Update"));
                    //Retry
                    if (_log.IsInfoEnabled) _log.Info($"{"Initialisation von Main manager ist fehlgeschlagen: "}", ex);
                    Thread.Sleep(TimeSpan.FromSeconds(15));
                }
                else
                {
                    //Station-Fehler rausschicken
                    RtStationError?.FireEvent(new StationRuntimeErrorEventArgs(Identity, new DocumentProcesingState(CommandOrActionResult.Error, ex), "Initialisation: Main manager"));
                    if (_log.IsErrorEnabled) _log.Error($"{"Initialisation von Main manager ist fehlgeschlagen: "}", ex);
                }

                // Both kinds of cancellation return false. _initialized stays false, so the next
                // document tries the whole setup again.
                return false;
            }
            catch (Exception ex)
            {
                //Station-Fehler rausschicken
                RtStationError?.FireEvent(new StationRuntimeErrorEventArgs(Identity, new DocumentProcesingState(CommandOrActionResult.Error, ex), "Initialisation: Main manager"));
                if (_log.IsErrorEnabled) _log.Error($"{"Initialisation von Main manager ist fehlgeschlagen: "}", ex);
                return false;
            }
        }

        /// <summary>
        /// liefert den ConnectionString aus der station configuration
        /// </summary>
        /// <param name="profile">Profilname aus der stationconfiguration</param>
        /// <returns></returns>
        private string GetConnectionString(string profile)
        {
            // Looks up the ManagerDbConnectionString entry of the named profile in ProfileConfigs.
            // It returns null, after logging an error, when ProfileConfigs is null, the profile is
            // missing or the key is absent.
            Dictionary<string, string> profileConfig = null;

            if (ProfileConfigs != null && ProfileConfigs.ContainsKey(profile))
                profileConfig = ProfileConfigs[profile];

            //Kein Keyfeld in der Stationconfiguration
            if (profileConfig == null || !profileConfig.ContainsKey("ManagerDbConnectionString"))
            {
                if (_log.IsErrorEnabled) _log.Error($"{"Initialisation von Main manager ist fehlgeschlagen: "}{"DB Verbindungszeichenfolge wurde nicht in der Konfiguration gefunden."}");
                return null;
            }

            string connectionString = profileConfig["ManagerDbConnectionString"];
            return connectionString;
        }
        #endregion

        #region Arbeitsablauf Ocr

        #region Action-Methoden

        /// <summary>
        /// Arbeitsschritt: Holt ein noch nicht gelesenes Dokument von CaptureThis.
        /// Vorbedingung: keine.
        /// Erfolg : Dokument wurde gelesen
        /// </summary>
        /// <param name="state">Aktueller Bearbeitungsstatus.</param>
        /// <returns>Neuer Bearbeitungsstatus.</returns>
        protected override DocumentProcesingState ActionGetDoc(DocumentProcesingState state)
        {
            // Opens the queued document only if the state is still Success, and turns the command
            // result into the new state.
            _log.Debug("ActionGetDoc");

            //keine vorhandenen documents zu bearbeiten
            if (state.CurrentProcessingState != CommandOrActionResult.Success)
                return state;

            var res = cmdDocOpen.PrepareAndExecute(state.CurrentDocument);
            state = state.ReadExternalCommandResult(res);

            return state;
        }

        /// <summary>
        /// Arbeitsschritt: Speichert ein bearbeites Dokument in CaptureThis.
        /// Vorbedingung: Dokument existiert.
        /// Erfolg : Dokument wurde in CaptureTHis gespeichert
        /// </summary>
        /// <param name="state">Aktueller Bearbeitungsstatus.</param>
        /// <returns>Neuer Bearbeitungsstatus.</returns>
        protected override DocumentProcesingState ActionPutDoc(DocumentProcesingState state)
        {
            // Closes the document when processing succeeded. It invalidates the document if the
            // state is Error, either from before or because the close just failed, and then
            // applies the process-wide streak limit.
            _log.Debug("ActionPutDoc");

            //Dokument manuell abschließen
            if (state.CurrentProcessingState == CommandOrActionResult.Success)
            {
                // The finally block below puts back the mask read here, whatever the close command
                // does to it.
                var temp = cmdDocClose.StandardRequestData;

                try
                {
                    state = state.ReadExternalCommandResult(cmdDocClose.PrepareAndExecute(state.CurrentDocument));
                }
                finally
                {
                    cmdDocClose.StandardRequestData = temp;
                }
            }

            // Checked after the close attempt, so a close that turns Success into Error also leads
            // to invalidation.
            if (state.CurrentProcessingState == CommandOrActionResult.Error)
            {
                //Dokument Ausschleusen
                state = state.ReadExternalCommandResult(cmdDocInvalidate.PrepareAndExecute(state.CurrentDocument));
            }

            // The limit is checked for every document, even one that just succeeded. When
            // _errorCounter is 10 or more, the process exits with code 0.
            if (_errorCounter >= MaxErrorCounter)
            {
                _log.Fatal(
                    $"Es wurden {_errorCounter} Dokumente in Folge fehlerhaft ausgelesen. Die OCR-Station wird neugestartet.");
                Environment.Exit(0);
            }
            return state;
        }

        /// <summary>
        /// Arbeitsschritt: Prüft nach dem Einlesen das Dokument auf Konsistenz
        /// Vorbedingung: kein
        /// Erfolg : Dokument wurde erfolgreich auf Konsistenz geprüft.
        /// </summary>
        /// <param name="state">Aktueller Bearbeitungsstatus.</param>
        /// <returns>Neuer Bearbeitungsstatus.</returns>
        protected override DocumentProcesingState ActionValidateDocAfterGet(DocumentProcesingState state)
        {
            _log.Debug("ActionValidateDocAfterGet");

            //Document gehn nicht, wenn vorher schon was nicht erfolgreich war
            if (state.CurrentProcessingState != CommandOrActionResult.Success)
                return state;

            // Setting Fail here does not stop the file loop, so missing images are still logged
            // for a document whose id is empty.
            if (state.CurrentDocument.Header.DocumentIdIsEmpty)
            {
                //Zurückstellen
                state.CurrentProcessingState = CommandOrActionResult.Fail;

                if (_log.IsErrorEnabled) _log.Error("Geladene Dokumentdaten sind nicht vollständig. ID leer.");
            }

            //DocumentContainerFile Validierung
            foreach (var file in state.CurrentDocument.DocumentFiles)
            {
                switch (file.GetFileType())
                {
                    case FileType.Ocr:
                    case FileType.EmbeddedTxtToOcr:
                    case FileType.EmbeddedXmlToOcr:
                    case FileType.HumanReadableEdiFileRepresentation:
                    case FileType.EmbeddedEDIXRechnungToOcr:
                    case FileType.EmbeddedEDIOrderToOcr:
                        {
                            //Kein Document-Bild.... wird spaeter im OCR generiert
                            break;
                        }
                    default:
                        {
                            //Document-Bild
                            if (file.FileContent == null || file.FileContent.Length == 0)
                            {
                                //Zurückstellen
                                state.CurrentProcessingState = CommandOrActionResult.Fail;
                                var msg = $"Geladene Dokumentdaten sind nicht vollständig. Imagedatei fehlt. (FileName: {file.FileName} FileType: {file.GetFileType()})";
                                _log.Error(msg);
                                WriteLog(state.CurrentDocument, msg, "Error");
                            }
                            break;
                        }
                }
            }

            return state;
        }

        /// <summary>
        /// Arbeitsschritt: Vor dem Speichern wird das Dokument überprüft, ob es vollständig ist.
        /// Vorbedingung: Dokument ist vorhanden.
        /// Erfolg : Das Dokument kann in CaptThis als vollständig gespeichert werden.
        /// </summary>
        /// <param name="state">Aktueller Bearbeitungsstatus.</param>
        /// <returns>Neuer Bearbeitungsstatus.</returns>
        protected override DocumentProcesingState ActionValidateDocBeforPut(DocumentProcesingState state)
        {
            _log.Debug("ActionValidateDocBeforPut");

            //Document gehn nicht, wenn vorher schon was nicht erfolgreich war
            if (state.CurrentProcessingState != CommandOrActionResult.Success)
            {
                return state;
            }

            // Requires every recognizable file to have a non-empty OCR result before the document
            // may be saved. It sets Fail at the first file that lacks one.
            var files = state.CurrentDocument.DocumentFiles.Where(file => file.IsRecognizableFile()).ToList();
            foreach (var file in files)
            {
                //Das PDF könnte nicht von GdPicture geöffnet werden z.B. die forms-xfa-form-test_1.pdf
                if (file.GetFileType() == FileType.Pdf && !GdPictureHelper.CanOpenPdf(file.FileContent))
                {
                    _log.Error($"Unable to open PDF file. DocumentId={state.CurrentDocument.Header.DocumentId}, FileId={file.Id}, FileName={file.FileName}. " +
                        $"The file may be corrupted or in an unsupported format.");
                    continue;
                }

                var ocrXmlFiles = file.OcrXmlFiles;
                // Only the first entry of OcrXmlFiles is checked. A null dictionary, an empty one,
                // or a null or empty first byte array all count as missing.
                if (ocrXmlFiles == null || ocrXmlFiles.Count == 0 || ocrXmlFiles.ElementAt(0).Value == null || ocrXmlFiles.ElementAt(0).Value.Length == 0)
                {
                    //Zurückstellen
                    state.CurrentProcessingState = CommandOrActionResult.Fail;
                    var msg = "Zu speichernde Dokumentdaten sind nicht vollständig. OCR Ergebnis fehlt.";
                    _log.Warn(msg);
                    WriteLog(state.CurrentDocument, msg, "Warning");
                    break;
                }
            }

            return state;
        }

        /// <summary>
        /// Arbeitsschritt: Dokument bearbeiten
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        protected override DocumentProcesingState ActionProcessDoc(DocumentProcesingState state)
        {
            _log.Debug("ActionProcessDoc");

            if (state.CurrentProcessingState != CommandOrActionResult.Success)
                return state;

            //ArchiveId und ProfileName für Log setzen
            EmailProperties.ProfileName = String.Empty;
            _archiveId = state.CurrentDocument.Header.DocumentId.ToString();
            LogManager.ArchiveId = _archiveId;

            // Called outside the try block, so the OperationCanceledException it throws for a
            // missing profile or connection string leaves this method without the Error state or
            // the mail.
            PrepareLearningDb(state.CurrentDocument.Header.AssignedProfileName);

            var doc = state.CurrentDocument;
            _barcode = doc.Barcode;

            try
            {
                //Übersetzungsservice
                var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

                //Profil holen
                var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                var profile = profileService.GetByName(doc.Header.AssignedProfileName);
                // A failed Init returns a new Error state instead of changing the passed-in state.
                // The finally block still clears _archiveId and _barcode.
                var isLearningDbInit = Init(doc.Header.AssignedProfileName);
                if (!isLearningDbInit)
                {
                    return new DocumentProcesingState(CommandOrActionResult.Error, new Exception("Init failed"));
                }

                InitCheck();

                //Logging
                var logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
                // Starts a new log revision for this document, so the log entries of this OCR run
                // are grouped under the OCR step.
                logService.SetNextRevision($"{doc.Header.DocumentId}", "OCR");

                profileService.RunProcessingLog(profile, "Ocr started", state.CurrentDocument.Barcode, state.CurrentDocument);

                int processId = Process.GetCurrentProcess().Id;
                // RunOcr changes state.CurrentProcessingState and LastError through Recognize.
                // Both are overwritten below, so a failed engine alone does not fail the document.
                RunOcr(state, doc, processId, profile, translationService);
                var documentMonitorFullTextSearchEnabled = profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_FULLTEXTSEARCH_ENABLED, false);

                if (documentMonitorFullTextSearchEnabled)
                {
                    WriteLog(doc, "Create Fulltext", "Debug");
                    var archiveSearchService = IoC_Kernel.Kernel.Instance.Get<IArchiveSearch>();
                    archiveSearchService.SetFullTextForDocumentContainer(doc);
                }

                try
                {
                    CreateHumanReadableEdiFileRepresentations(doc);
                }
                catch (NotSupportedException exception)
                {
                    _log.Info(exception.Message);
                }
                catch (Exception exception)
                {
                    _log.Error("Die Ersatzdarstellung der XML Datei konnte nicht erstellt werden. " +
                               "Die Fehlermeldung lautet: " + exception.Message);
                }

                //Ergebnisse zurueckschreiben
                state.CurrentDocument = doc;

                var ignoreProcessOnMissingOcrResults = profile.GetCustomSettingValue(ProfileCustomSettingConstants.OcrFailDocumentsIfResultTextIsEmpty, false);

                // The result is Error only when the setting is on and a recognisable file of this
                // document got no words from any engine.
                var processingState =
                    ignoreProcessOnMissingOcrResults &&
                    _ocrTextMissing ?
                        CommandOrActionResult.Error :
                        CommandOrActionResult.Success;

                // This replaces any Error or Unknown left by the engine retries. For example, an
                // engine that failed twice still ends in Success unless the missing-text setting
                // and _ocrTextMissing are both true.
                state.CurrentProcessingState = processingState;
                state.LastError = null;

                profileService.RunProcessingLog(profile, "Ocr completed", state.CurrentDocument.Barcode, state.CurrentDocument);
            }
            catch (SecurityException ex)
            {
                // Only the message is carried over into the new exception that is stored, logged
                // and mailed.
                var le = new SecurityException(ex.Message);
                state.CurrentProcessingState = CommandOrActionResult.Error;
                state.LastError = le;
                if (_log.IsErrorEnabled) _log.Error(le.Message);

                SendMail(doc, le);
            }
            catch (Exception ex)
            {
                state.CurrentProcessingState = CommandOrActionResult.Error;
                state.LastError = ex;

                if (_log.IsErrorEnabled) _log.Error("Unerwarteter OCR Erkennungsfehler: " + ex?.ToString());

                SendMail(doc, ex);
            }
            finally
            {
                // Clearing these turns off the database writes of the message-only WriteLog
                // overload until the next document sets them again.
                _archiveId = null;
                _barcode = null;
            }

            return state;
        }

        private void CreateHumanReadableEdiFileRepresentations(DocumentContainer currentDocument)
        {
            var filesToAdd = new List<DocumentContainerFile>();
            var xRechnungVisualizer = new XRechnungVisualizer();

            foreach (var documentFile in currentDocument.DocumentFiles.Where(documentContainerFile => documentContainerFile.IsXml()))
            {
                if (documentFile.FileContent == null || documentFile.FileContent.Length == 0)
                {
                    _log.Warn($"DocumentContainerFile ist ohne Inhalt; Id:{documentFile.Id}, RowId:{documentFile.RowId}");
                    continue;
                }

                _log.Debug($"Erstelle Ersatzdarstellung für Id:{documentFile.Id}, RowId:{documentFile.RowId}");
                //Determine Filename
                string filename = GetFileNameForHumanReadableEdiFileRepresentations(currentDocument.DocumentFiles, documentFile);

                // The file type version of the source XML is passed to the visualizer along with
                // the bytes.
                var pdfByteArray = xRechnungVisualizer.ConvertXmlToPdf(documentFile.FileContent, documentFile.GetFileTypeVersion());

                if (pdfByteArray.Length == 0)
                {
                    WriteLog(currentDocument, "Die Ersatzdarstellung konnte nicht erstellt werden.", "Error");
                    continue;
                }

                var humanReadableEdiFileRepresentation =
                    currentDocument.DocumentFiles.FirstOrDefault(
                        documentContainerFile =>
                            (documentContainerFile.GetFileType() == FileType.HumanReadableEdiFileRepresentation
                            || documentContainerFile.GetFileType() == FileType.EmbeddedEDIXRechnungToOcr
                            || documentContainerFile.GetFileType() == FileType.EmbeddedEDIOrderToOcr)
                            && documentContainerFile.FileName == filename);

                if (humanReadableEdiFileRepresentation == null)
                {
                    _log.Debug($"HumanReadableEdiFileRepresentation noch nicht in DocumentFiles vorhanden für Id:{documentFile.Id}, RowId:{documentFile.RowId}");
                    //Create HumanReadableEdiFileRepresentation
                    humanReadableEdiFileRepresentation = new DocumentContainerFile(filename, pdfByteArray, Guid.NewGuid())
                    {
                        OriginHint = documentFile.FileName,
                        ParentRowId = documentFile.RowId
                    };

                    filesToAdd.Add(humanReadableEdiFileRepresentation);
                    _log.Debug($"HumanReadableEdiFileRepresentation erstellt Filenmame:{humanReadableEdiFileRepresentation.FileName}, RowId:{humanReadableEdiFileRepresentation.RowId}");
                }

                DetermineAndSetFileType(currentDocument.DocumentFiles, documentFile, humanReadableEdiFileRepresentation);
                //Set Filecontent, either append or replace

                humanReadableEdiFileRepresentation.FileContent = pdfByteArray;
            }

            if (!filesToAdd.Any())
                return;

            foreach (var documentContainerFile in filesToAdd)
            {
                currentDocument.DocumentFiles.Add(documentContainerFile);
                _log.Debug($"HumanReadableEdiFileRepresentation Filenmame:{documentContainerFile.FileName}, RowId:{documentContainerFile.RowId} dem DocumentFiles hinzugefügt");
            }
        }

        private static void DetermineAndSetFileType(IList<DocumentContainerFile> currentDocumentDocumentFiles, DocumentContainerFile documentFile, DocumentContainerFile humanReadableEdiFileRepresentation)
        {
            bool isEmbeddedEdiIdXRechnung = documentFile.GetFileType() == FileType.EmbeddedEDIXRechnung;
            // An order with an empty ParentRowId skips the parent lookup and falls through to the
            // type chosen below.
            if (documentFile.GetFileType() == FileType.EmbeddedEDIOrder && documentFile.ParentRowId != Guid.Empty)
            {
                DocumentContainerFile parentFile = currentDocumentDocumentFiles.FirstOrDefault(documentContainerFile => documentContainerFile.RowId == documentFile.ParentRowId);
                //XRechnngAsAttachmentInOrder is an XRechnung inside an order
                if (parentFile != null && parentFile.GetFileType() == FileType.EdiXRechnung)
                {
                    humanReadableEdiFileRepresentation.WriteFileType(FileType.EmbeddedEDIXRechnungToOcr);
                    humanReadableEdiFileRepresentation.WriteFileTypeVersion(FileTypeVersion.Human_1);
                    return;
                }
            }
            var type = isEmbeddedEdiIdXRechnung ? FileType.EmbeddedEDIXRechnungToOcr : FileType.EmbeddedEDIOrderToOcr;
            humanReadableEdiFileRepresentation.WriteFileType(type);
            humanReadableEdiFileRepresentation.WriteFileTypeVersion(FileTypeVersion.Human_1);
        }

        private static string GetFileNameForHumanReadableEdiFileRepresentations(IList<DocumentContainerFile> documentContainerFiles, DocumentContainerFile currentDocumentContainerFile)
        {
            var filename = Path.ChangeExtension(currentDocumentContainerFile.FileName, "pdf");
            var containsFilename = documentContainerFiles.Any(file => file.FileName.Equals(filename, StringComparison.InvariantCultureIgnoreCase) &&
                                                                     (file.GetFileType() != FileType.EmbeddedEDIOrderToOcr && file.GetFileType() != FileType.EmbeddedEDIXRechnungToOcr && file.GetFileType() != FileType.HumanReadableEdiFileRepresentation));
            if (!containsFilename)
            {
                return filename;
            }

            return Path.ChangeExtension(currentDocumentContainerFile.FileName, ".alternative.pdf");
        }

        #endregion

        #region Ocr

        /// <summary>
        /// For each recognizable file, writes its bytes to a temp file, runs every engine task from
        /// the factory, and collects the outputs that contain words. It optionally adds a merged
        /// result, then stores the outputs in priority order on file.OcrXmlFiles. A file with no
        /// usable output gets an empty page-only result instead, and the temp file is deleted
        /// afterwards.
        /// </summary>
        private void RunOcr(DocumentProcesingState state, DocumentContainer currentDocument, int currentProcessId, Profile profile, ITranslationService translationService)
        {
            if (profile == null)
                throw new ArgumentNullException("profile");

            // Reset for each document. Any file below that yields no result sets it, and it is
            // never cleared again within this call.
            _ocrTextMissing = false;
            string tempDirectory = GetTempDirectoryForOcr();

            var files = currentDocument.DocumentFiles.Where(documentContainerFile => documentContainerFile.IsRecognizableFile()).ToList();
            foreach (var file in files)
            {
                // Example: document id 42, file id 7, process 1234 and extension ".pdf" give
                // "42_FID7_PID1234.pdf". The process id keeps parallel station processes from
                // writing to the same temp file.
                var tempDocumentFileName = $"{currentDocument.Header.DocumentId}_FID{file.Id}_PID{currentProcessId}{file.Extension}";
                tempDocumentFileName = Path.Combine(tempDirectory, tempDocumentFileName);

                //Das PDF könnte nicht von GdPicture geöffnet werden z.B. die forms-xfa-form-test_1.pdf
                if (file.GetFileType() == FileType.Pdf && !GdPictureHelper.CanOpenPdf(file.FileContent))
                {
                    _log.Error($"Unable to open PDF file. DocumentId={currentDocument.Header.DocumentId}, FileId={file.Id}, FileName={tempDocumentFileName}. " +
                               $"The file may be corrupted or in an unsupported format.");
                    continue;
                }

                // Up to three write attempts, with a 5-second wait after each IOException. If all
                // three fail, the loop ends quietly and recognition runs against whatever is on
                // disk. Exceptions of other types leave RunOcr.
                for (int i = 0; i < 3; i++)
                {
                    try
                    {
                        File.WriteAllBytes(tempDocumentFileName, file.FileContent);
                        break;
                    }
                    catch (IOException ex)
                    {
                        _log.Warn(ex);
                        Thread.Sleep(5000);
                    }
                }

                EmailProperties.ProfileName = profile.DisplayName ?? profile.Name;
                // Example: an extension of ".PDF" or "pdf" counts as PDF, because the dots are
                // trimmed and the comparison ignores case.
                var isPdfFile = file.Extension.Trim('.').Equals("pdf", StringComparison.OrdinalIgnoreCase);
                // Defaults to true. It is passed to the factory and later decides, together with
                // other conditions, whether results are merged.
                var mergeEngineResults = profile.GetCustomSettingValue(ProfileCustomSettingConstants.OCR_MERGE_DIFFERENT_ENGINE_RESULTS, true);
                List<OcrRecognitionTask> ocrRecognitions = OcrRecognitionTaskFactory.GetOcrRecognitionTasks(profile, isPdfFile, mergeEngineResults);
                var keepDifferentEngineResults = profile.GetCustomSettingValue(ProfileCustomSettingConstants.OCR_KEEP_DIFFERENT_ENGINE_RESULTS, false);
                List<OcrRecognitionResult> recognizedOcrFiles = new List<OcrRecognitionResult>();
                // These shared fields must be set before the engines start, because the page event
                // handler and the export helpers read them during recognition.
                _documentContainer = state.CurrentDocument;
                // Clears earlier OCR data, so a file without new results does not keep old
                // results.
                file.OcrXmlFiles = null;
                _profile = profile;

                //für  die Confidence-Berechnung in MergeOcrEngineResults
                foreach (var ocrRecognitionConfig in ocrRecognitions)
                {
                    try
                    {
                        // Refreshed before each engine task, so long recognitions on many engines
                        // do not look like a hung process.
                        RefreshKeepAliveMarker();
                        OcrType ocrType = ocrRecognitionConfig.OcrRecognition.OcrType;
                        string extension = ocrType.GetExtension();
                        string ocrFileName = $"{tempDocumentFileName}{extension}";

                        var stopwatch = new Stopwatch();
                        stopwatch.Start();
                        // Two attempts per engine. Recognize resets and sets
                        // state.CurrentProcessingState and LastError for each engine.
                        Recognize(state, tempDocumentFileName, 2, ocrFileName, ocrRecognitionConfig.OcrRecognition, ocrRecognitionConfig.Config);
                        stopwatch.Stop();

                        if (state.LastError != null)
                        {
                            if (ocrRecognitionConfig.Config.IgnoreOCRFail)
                            {
                                //Ignoriere Fehler bei der OCR-Erstellung
                                state.CurrentProcessingState = CommandOrActionResult.Success;
                            }
                        }

                        // An engine that wrote no output file is skipped without changing the
                        // streak counter.
                        if (!File.Exists(ocrFileName))
                        {
                            _log.ErrorFormat("OCR TMP File does not exist {0}", ocrFileName);
                            continue;
                        }

                        //Die entstandene Datei soll auf Wörter geprüft werden
                        var multiPageResultReader = new MultiPageResultReader(ocrFileName);

                        if (multiPageResultReader.HasAnyWords)
                        {
                            //Wörter gefunden bei der Ocr-Erkennung, dann wird die Result im processingState gespeichert
                            _errorCounter = 0;
                            var result = File.ReadAllBytes(ocrFileName);

                            OcrRecognitionResult recognitionResult = ocrRecognitionConfig.CreateResult(result);
                            recognitionResult.IsTextbased = ocrRecognitionConfig.UseAsTextbased();

                            recognizedOcrFiles.Add(recognitionResult);

                            // The translated text is filled with the task as {0} and the
                            // human-readable duration as {1}.
                            var message = translationService.Translate(TranslationKeys.OCR_Erstellung_Erfolgreich);
                            message = String.Format(message, ocrRecognitionConfig, stopwatch.Elapsed.ConvertToHumanReadableTimeDuration());

                            WriteLog(currentDocument, message, "Success");
                            WriteLog(currentDocument, $"OCR Erstellung für {ocrRecognitionConfig} in {stopwatch.Elapsed.ConvertToHumanReadableTimeDuration()} erfolgreich!", "Debug");
                        }
                        else
                        {
                            // This raises the static streak that ActionPutDoc compares against
                            // MaxErrorCounter.
                            _errorCounter++;
                            //Keine Wörter gefunden bei der Ocr-Erkennung, dann wird dieser Fehler ins Log geschrieben
                            var message = translationService.Translate(TranslationKeys.OCR_Erstellung_keine_Woerter);
                            message = String.Format(message, ocrRecognitionConfig, stopwatch.Elapsed.ConvertToHumanReadableTimeDuration());

                            WriteLog(currentDocument, message, "Warning");
                            WriteLog(currentDocument, $"OCR Erstellung für {ocrRecognitionConfig} in {stopwatch.Elapsed.ConvertToHumanReadableTimeDuration()} fehlgeschlagen!", "Debug");
                        }

                        if(!File.Exists(ocrFileName))
                        {
                            continue;
                        }

                        try
                        {
                            // When enabled, a copy of each engine output is kept. The
                            // PDFProcessingMode setting is placed into the name, or "Unknown" plus
                            // a new GUID when the setting is missing. If the name does not contain
                            // the replaced suffix, Replace returns it unchanged and File.Copy onto
                            // the existing file throws, and the catch below writes that to the
                            // console.
                            if (keepDifferentEngineResults)
                            {
                                string ocrMode;
                                if (!ocrRecognitionConfig.Config.CustomSettings.TryGetValue("PDFProcessingMode", out ocrMode))
                                {
                                    ocrMode = $"Unknown{Guid.NewGuid().ToString()}";
                                }

                                var keepFileName = ocrFileName.Replace(".pdf.nuance", "_OCR-Mode-" + ocrMode + ".pdf.nuance");
                                File.Copy(ocrFileName, keepFileName);
                                WriteLog(currentDocument, $"OCR Ergebnis gespeichert: {keepFileName}", "Debug");
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex);
                        }

                        try
                        {
                            // The engine output has already been read into memory when it had
                            // words, so deleting the temp file only removes the copy on disk.
                            File.Delete(ocrFileName);
                        }
                        catch (Exception ex)
                        {
                            if (_log.IsErrorEnabled)
                            {
                                _log.Error($"Fehler beim Löschen der temporären Datei ({ocrFileName}: {ex}");
                            }
                        }
                    }
                    catch (Exception er)
                    {
                        // An exception in one engine task is written to the document log, and the
                        // next task still runs.
                        WriteLog(currentDocument, er.Message, "Error");
                    }
                }

                RefreshKeepAliveMarker();

                if (recognizedOcrFiles.Any())
                {
                    var isDeveloperPc = DebugTools.IsDeveloperPC();
                    var isFulltextSearchEnabled = profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_FULLTEXTSEARCH_ENABLED, false);
                    //Mergen
                    if (mergeEngineResults || isDeveloperPc || isFulltextSearchEnabled)
                    {
                        try
                        {
                            RefreshKeepAliveMarker();
                            WriteLog(currentDocument, "Start OCR-Result-Merge", "Debug");
                            // Uses _profile, which was set above for this file.
                            MultiPageResultReader multiPageResultReader = MergeOcrEngineResults(currentDocument, recognizedOcrFiles);

                            if (isDeveloperPc)
                            {
                                // Spell-check correction only runs on a developer PC.
                                RunOcrSpellCheckCorretion(multiPageResultReader);
                            }

                            if (multiPageResultReader != null)
                            {
                                // Defaults to true, so duplicate words are removed from the merged
                                // result unless the profile turns this off.
                                var removeDuplicateWords = profile.GetCustomSettingValue(ProfileCustomSettingConstants.OCR_REMOVE_DUPLICATE_WORDS, true);
                                if (removeDuplicateWords)
                                {
                                    WriteLog(currentDocument, "Remove duplicate OCR Words", "Debug");
                                    var corrector = new DuplicateWordRemove();
                                    corrector.RemoveDuplicates(multiPageResultReader);
                                }

                                byte[] result = multiPageResultReader.GetAsByteArray();
                                // The merged result is added after the single engine results. The
                                // dictionary below keeps only the first entry per OcrType, so an
                                // engine result that already has this type comes first and the
                                // merged one is then dropped.
                                OcrRecognitionResult recognitionResult = new OcrRecognitionResult(OcrType.InternalOcrFormat, null, result);
                                // The merged result is added under OcrType.InternalOcrFormat, next to the
                                // single engine results.
                                recognizedOcrFiles.Add(recognitionResult);
                            }
                            else
                            {
                                _log.WarnFormat("Kein OCR Dokument erzeugt!");
                            }
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }
                    }

                    // One entry per OcrType. Example: two engine tasks of the same type keep only
                    // the output of the task that came first.
                    Dictionary<OcrType, byte[]> ocrFiles = new Dictionary<OcrType, byte[]>();
                    foreach (OcrRecognitionResult recognitionResult in recognizedOcrFiles)
                    {
                        if (ocrFiles.ContainsKey(recognitionResult.OcrType))
                        {
                            continue;
                        }
                        ocrFiles.Add(recognitionResult.OcrType, recognitionResult.Result);
                    }

                    var helper = new DocumentContainerBaseOcrHelper();
                    // The helper puts the results in priority order. ActionValidateDocBeforPut
                    // later checks only the first entry of that order.
                    var priorizedOcrFiles = helper.PriorizeOcrFiles(ocrFiles);

                    //OCR-Daten ins Dokument schreiben
                    file.OcrXmlFiles = priorizedOcrFiles;

                    if (!file.OcrXmlFiles.Any())
                    {
                        WriteLog(currentDocument, "OCR Erstellung fehlerhaft! OcrXmlFiles is empty", "Error");
                    }
                    else
                    {
                        WriteLog(currentDocument, "OCR Erstellung erfolgreich", "Info");
                    }

                    // Only files that got OCR results can become text-based PDFs. An exception
                    // thrown there, including the one for a missing builder, leaves RunOcr and
                    // fails the document in ActionProcessDoc.
                    var createTextbasedPDF = profile.GetCustomSettingValue(ProfileCustomSettingConstants.OCR_CREATE_TEXTBASED_PDF, false);
                    if (createTextbasedPDF)
                    {
                        CreateTextbasedPDF(ocrRecognitions, currentDocument, file, tempDocumentFileName);
                    }
                }
                else
                {
                    WriteLog(currentDocument, "OCR failed! OcrXmlFiles are empty", "Error");
                    // Marks the document as having missing OCR text. Whether this fails it depends
                    // on the profile setting read in ActionProcessDoc.
                    _ocrTextMissing = true;

                    // A page-only result is stored so that the file still has an OCR entry and
                    // passes the later check for a non-empty result.
                    CreateDummyOCR(file, tempDocumentFileName);
                }

                try
                {
                    if (File.Exists(tempDocumentFileName))
                    {
                        File.Delete(tempDocumentFileName);
                    }
                }
                catch (Exception ex)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error($"Fehler beim Löschen der temporären Datei ({tempDocumentFileName}: {ex}");
                    }
                }
            }
        }

        /// <summary>
        /// Builds an OCR result with one empty page for each page of the file, numbered from 1. A
        /// PageCount of 0 gives no pages. The file name only goes into the result data, and no file
        /// is written to disk.
        /// </summary>
        private static void CreateDummyOCR(DocumentContainerFile documentContainerFile, string tempDocumentFileName)
        {
            //Leere OCR Datei erstellen
            var ocrPlugIn = new ValrezaOcrPlugin();
            var multiPageResultReader = new MultiPageResultReader(ocrPlugIn);
            var extension = ocrPlugIn.OcrType.GetExtension();

            string ocrFileName = tempDocumentFileName + extension;
            multiPageResultReader.Filename = ocrFileName;
            multiPageResultReader.OcrPages = new List<SinglePageResultReader>();

            for (int i = 0; i < documentContainerFile.PageCount; i++)
            {
                SinglePageResultReader pageReader = new SinglePageResultReader(i + 1);
                multiPageResultReader.OcrPages.Add(pageReader);
            }

            byte[] result = multiPageResultReader.GetAsByteArray();
            documentContainerFile.OcrXmlFiles = new Dictionary<OcrType, byte[]>();
            documentContainerFile.OcrXmlFiles[multiPageResultReader.OcrType] = result;
        }

        /// <summary>
        /// Mails the failure to the administrator category, with the document id, the barcode when
        /// there is one, and the full exception text. A failure to send is logged and swallowed.
        /// </summary>
        private void SendMail(DocumentContainer currentDocument, Exception exception)
        {
            try
            {
                var text = $"OCR für Dokument fehlgeschlagen! DocumentId: {currentDocument.Header.DocumentId}";
                if (!string.IsNullOrWhiteSpace(currentDocument.Barcode))
                {
                    text += $" Barcode: {currentDocument.Barcode}";
                }

                var mailService = IoC_Kernel.Kernel.Instance.Get<IMailService>();
                mailService.SendMail(text, MailCategory.Administrator, exception.ToString());
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        private void RunOcrSpellCheckCorretion(MultiPageResultReader multiPageResultReader)
        {
            OcrSpellCheckCorrector corrector = new OcrSpellCheckCorrector();
            corrector.CorrectOcr(multiPageResultReader);
        }

        /// <summary>Führt die Ergebnisse der OCR-Engines zusammen</summary>
        public MultiPageResultReader MergeOcrEngineResults(DocumentContainer currentDocument, List<OcrRecognitionResult> recognizedOcrFiles)
        {
            // Reads _profile, so RunOcr must have set it first. When it is true, the setting is
            // written to the document log for tracing.
            var priorizeImageBeforeText = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.OCR_MERGE_PRIORIZE_IMAGE_BEFORE_TEXT, false);

            if (priorizeImageBeforeText)
            {
                var logtext = $"OCR_MERGE_PRIORIZE_IMAGE_BEFORE_TEXT={priorizeImageBeforeText}";  //Nur für das use-case !!!
                WriteLog(currentDocument, logtext, "Debug");
            }

            var engineMerger = new OcrEngineResultsMerger();
            MultiPageResultReader multiPageResultReader = engineMerger.MergeOcrEngineResults(recognizedOcrFiles, priorizeImageBeforeText);

            return multiPageResultReader;
        }

        /// <summary>
        /// Creates the OCR subfolder below the CaptureThis temp directory if it does not exist and
        /// returns its path.
        /// </summary>
        private static string GetTempDirectoryForOcr()
        {
            var systemtemp = CaptureThisPathHelper.GetTempDir();
            var tempDirectory = Path.Combine(systemtemp, "OCR");

            if (!Directory.Exists(tempDirectory))
            {
                Directory.CreateDirectory(tempDirectory);
            }
            return tempDirectory;
        }

        /// <summary>
        /// Replaces the file's content with a text-based PDF from the first engine task that
        /// implements ITextbasedPDFBuilder. It can skip the step when the PDF already has a text
        /// layer or already conforms to PDF/A, depending on two profile settings whose default is
        /// true only on a developer PC.
        /// </summary>
        private void CreateTextbasedPDF(List<OcrRecognitionTask> ocrRecognitions, DocumentContainer currentDocument, DocumentContainerFile documentContainerFile, string documentFileName)
        {
            var ocrConfigurationEntry = ocrRecognitions.FirstOrDefault(x => x.OcrRecognition is ITextbasedPDFBuilder);


            // With no builder among the tasks, it throws OperationCanceledException listing each
            // task numbered from 1, for example "1: <engine>".
            if (ocrConfigurationEntry == null)
            {
                StringBuilder builder = new StringBuilder();
                builder.AppendLine("Can not create PDF - no implementation found!");

                for (int i = 0; i < ocrRecognitions.Count; i++)
                {
                    var ocrConfig = ocrRecognitions[i];
                    builder.AppendFormat("{0}: {1}", i + 1, ocrConfig.OcrRecognition);
                    builder.AppendLine();
                }

                throw new OperationCanceledException(builder.ToString());
            }

            var shouldCreate = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.OCR_CREATE_TEXTBASED_PDF_ONLY_FOR_NON_TEXTBASED_PDF, DebugTools.IsCurrentPc(DebugTools.CompanyPc.Entwickler));
            if (shouldCreate)
            {
                // If the chosen engine cannot check for text, the text-layer check is skipped and
                // the PDF is built anyway.
                var pdfChecker = ocrConfigurationEntry.OcrRecognition as ITextbasedPDFChecker;
                if (pdfChecker != null)
                {
                    var result = pdfChecker.CheckIfPdfHasText(documentFileName);
                    if (result == true)
                    {
                        WriteLog(
                            currentDocument,
                            $"Skip PDF/A Creation for {documentFileName} (Has already Textlayer)",
                            "Debug");
                        return;
                    }
                }
            }

            var shouldCreateForPdfA = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.OCR_CREATE_TEXTBASED_PDF_ONLY_FOR_NON_PDF_A, DebugTools.IsCurrentPc(DebugTools.CompanyPc.Entwickler));
            if (shouldCreateForPdfA)
            {
                var isPdfA = GdPictureHelper.IsPDFA(documentFileName);
                if (isPdfA == true)
                {
                    string pdfAConformanceInfo = GdPictureHelper.GetPDFConformance(documentFileName);
                    WriteLog(
                            currentDocument,
                            $"Skip PDF/A Creation for {documentFileName} (Is already PDF/A ({pdfAConformanceInfo}))",
                            "Debug");
                    return;
                }
            }

            WriteLog(currentDocument, $"Start PDF/A Creation for {documentFileName}", "Debug");

            // Example: "42_FID7_PID1234.pdf" is built into "42_FID7_PID1234.pdf_Text.pdf" next to
            // it.
            var tempOutputFile = documentFileName + "_Text.pdf";

            var pdfBuilder = ocrConfigurationEntry.OcrRecognition as ITextbasedPDFBuilder;
            pdfBuilder.CreateTextBasedPDF(documentFileName, tempOutputFile, currentDocument.CompanyOrganizationvalreZa3);

            // If the builder wrote no output, the file keeps its original content and the close
            // mask is left as it was.
            if (!File.Exists(tempOutputFile))
            {
                WriteLog(currentDocument, $"PDF/A for {documentFileName} failed. Original file will be used!", "Debug");
                return;
            }

            // The built PDF takes the temp file's name. RunOcr deletes that name after this file
            // is done, so no separate cleanup of the output is needed.
            File.Delete(documentFileName);
            File.Move(tempOutputFile, documentFileName);

            //Ersetzen der Datei
            var ApdfByte = File.ReadAllBytes(documentFileName);

            // Without this flag the close command would not write the new file content back.
            cmdDocClose.StandardRequestData |= RelevantDocumentData.DocumentFilesReplaceComplete;
            documentContainerFile.FileContent = ApdfByte;
            WriteLog(currentDocument, "Erstellung der Textbasierten PDF erfolgreich!", "Info");
        }

        /// <summary>
        /// Writes the message to the logger, at a level derived from the type, and as a database
        /// row tagged with the document id, barcode, user and "OCR".
        /// </summary>
        private void WriteLog(DocumentContainer documentContainer, string message, string logtype = "Info")
        {
            var id = documentContainer.Header.DocumentId.ToString() ?? "";
            var barcode = documentContainer.Barcode;
            var level = LogEntryType.GetLogLevelForLogType(logtype);
            _log.LogFormatOrConsole(level, message);
            //Log in die Datenbank
            _logService.Insert(id, message, barcode, logtype, EnvironmentTools.UserName, "OCR");
        }

        /// <summary>
        /// Writes only to the database and only while ActionProcessDoc has set a barcode. Otherwise
        /// the message is dropped.
        /// </summary>
        private void WriteLog(string message, string logtype = "Info")
        {
            if (!string.IsNullOrEmpty(_barcode))
            {
                _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, "OCR");
            }
        }
        #endregion

        /// <summary>
        /// Clears the per-profile OCR type map together with the base station state.
        /// </summary>
        protected override void Reset()
        {
            base.Reset();

            _ocrTypePerProfileName.Clear();
        }

        /// <summary>
        /// Runs one engine up to recognitionRetries times and stops at the first attempt that does
        /// not throw. Each attempt starts with Unknown and no error. Example with 2 attempts: first
        /// throws and second succeeds gives Unknown and null; both throw gives Error with the
        /// second exception. If IgnoreOCRFail is set, that becomes Success and null.
        /// </summary>
        private void Recognize(DocumentProcesingState state, string documentFileName, int recognitionRetries, string ocrFileName, IOcrRecognition ocrRecognition, OcrRecognitionConfig ocrRecognitionConfig)
        {
            if (_log.IsInfoEnabled) _log.InfoFormat("Process: {0} with {1}", ocrFileName, ocrRecognition);
            for (int attempts = 0; attempts < recognitionRetries; attempts++)
            {
                state.CurrentProcessingState = CommandOrActionResult.Unknown;
                state.LastError = null;

                try
                {
                    Recognize(ocrFileName, documentFileName, ocrRecognition, ocrRecognitionConfig, state.CurrentDocument, state.CurrentDocument.CompanyOrganizationvalreZa3);
                    break;
                }
                catch (Exception ex)
                {
                    if (_log.IsErrorEnabled) _log.Error("OCR Erkennungsfehler: " + ex?.ToString());
                    if (_log.IsInfoEnabled) _log.InfoFormat("Es wird versucht die OCR-Erkennung noch mal auszuführen. Versuch #{0}",
                      attempts + 1);

                    state.CurrentProcessingState = CommandOrActionResult.Error;
                    state.LastError = ex;
                    Thread.Sleep(500);
                    try
                    {
                        GarbageCollectorHelper.Collect();
                    }
                    catch (Exception e)
                    {
                        _log.Error(e);
                    }
                    // Partial output of a failed attempt is deleted, so the next attempt, or the
                    // File.Exists check in RunOcr, does not pick it up.
                    if (File.Exists(ocrFileName)) File.Delete(ocrFileName);
                }
            }

            if (state.LastError != null)
            {
                if (ocrRecognitionConfig != null && ocrRecognitionConfig.IgnoreOCRFail)
                {
                    //Ignoriere Fehler bei der OCR - Erstellung
                    state.CurrentProcessingState = CommandOrActionResult.Success;
                    state.LastError = null;
                }
            }
        }

        /// <summary>
        /// Hooks the page event for the page-skip check, runs the engine with an optional text
        /// export path and the log delegate, copies the output to the XML export folder if one is
        /// configured, then removes the hook.
        /// </summary>
        private void Recognize(string ocrFileName, string documentFileName, IOcrRecognition ocrRecognition, OcrRecognitionConfig ocrRecognitionConfig, DocumentContainer documentContainer, string companyOrganizationvalreZa3)
        {
            ocrRecognition.PageRecognitionStarted += ocrRecognition_PageRecognitionStarted;

            var exportTxtFilePath = GetTxtFilePathForExport(documentContainer);
            WriteLog writelog = WriteLog;
            ocrRecognition.Recognize(documentFileName, ocrFileName, ocrRecognitionConfig, exportTxtFilePath, writelog, companyOrganizationvalreZa3);

            // Runs after every engine, and all of them use the same export path, so the last
            // engine that produced output decides what the exported file holds.
            ExportXmlFile(documentContainer, ocrFileName);

            ocrRecognition.PageRecognitionStarted -= ocrRecognition_PageRecognitionStarted;
        }

        /// <summary>
        /// Returns null unless the profile has an Ocr_Export_Txt folder. Example: id 42 with
        /// BelegId "B7" and DokumentId "D3" gives "B7_D3.txt". With only DokumentId it gives
        /// "42_D3.txt", and with neither it gives "42.txt".
        /// </summary>
        private string GetTxtFilePathForExport(DocumentContainer documentContainer)
        {
            string exportTxtFilePath = null;

            if (_profile != null && _profile.CustomSettings != null && _profile.CustomSettings.ContainsKey("Ocr_Export_Txt"))
            {
                var outputDirectory = _profile.CustomSettings["Ocr_Export_Txt"];
                if (documentContainer != null)
                {
                    string belegId = documentContainer.Header.DocumentId.ToString();
                    if (documentContainer.FieldCollection.ContainsKey("BelegId"))
                    {
                        var belegFieldId = documentContainer.FieldCollection["BelegId"].Text;
                        belegId = belegFieldId;
                    }
                    if (documentContainer.FieldCollection.ContainsKey("DokumentId"))
                    {
                        var dokumentFieldId = documentContainer.FieldCollection["DokumentId"].Text;
                        belegId = belegId + "_" + dokumentFieldId;
                    }
                    exportTxtFilePath = Path.Combine(outputDirectory, belegId + ".txt");
                }
            }
            return exportTxtFilePath;
        }

        /// <summary>
        /// Copies the engine output to the Ocr_Export_Xml folder as barcode plus
        /// "_FullPageOcr.xml", converting the bytes from UTF-16 to UTF-8 and overwriting an earlier
        /// export. It returns the path, or null when no folder is configured or an error occurs. A
        /// missing source still returns the path without writing anything.
        /// </summary>
        private string ExportXmlFile(DocumentContainer documentContainer, string originalXmlFileName)
        {
            try
            {
                if (_profile?.CustomSettings == null || !_profile.CustomSettings.ContainsKey("Ocr_Export_Xml"))
                {
                    return null;
                }
                var outputDirectory = _profile.CustomSettings["Ocr_Export_Xml"];
                // A null barcode throws here. The catch below logs the error and the method
                // returns null.
                var barcode = documentContainer.Barcode.ToString();
                var exportXmlFilePath = Path.Combine(outputDirectory, barcode + "_FullPageOcr.xml");
                if (!File.Exists(originalXmlFileName))
                {
                    return exportXmlFilePath;
                }
                var bytes = File.ReadAllBytes(originalXmlFileName);

                if (File.Exists(exportXmlFilePath))
                    File.Delete(exportXmlFilePath);

                File.WriteAllBytes(exportXmlFilePath, Encoding.Convert(Encoding.Unicode, Encoding.UTF8, bytes));

                return exportXmlFilePath;
            }
            catch (Exception exception)
            {
                _log.Error(exception);
            }
            return null;
        }

        /// <summary>
        /// Raised by the engine at the start of each page. It writes a watchdog alive sign and lets
        /// ICIService decide, from the page, the current document and the profile, whether the
        /// engine should skip the page. Errors are logged, and the page is then recognized as
        /// usual.
        /// </summary>
        private void ocrRecognition_PageRecognitionStarted(object sender, PageRecognitionStartedEventArgs e)
        {
            try
            {
                //Watchdog signaling that the script is still alive
                AliveSignExtensions.WriteAliveSign();

                var ciService = IoC_Kernel.Kernel.Instance.Get<ICIService>();
                e.SkipPage = ciService.IgnorePageInOcr(e.CurrentPage, _documentContainer, _profile);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }
        #endregion

        #region Init - Learning Db

        /// <summary>
        /// Sets up the connection factory with the profile's ManagerDbConnectionString for each
        /// document. It throws OperationCanceledException when the profile or its connection string
        /// is missing, and ActionProcessDoc does not catch that.
        /// </summary>
        private void PrepareLearningDb(string profileName)
        {
            lock (_prepareDocPutLock)
            {
                //Profile setzen
                //altes Stationsprofile wurde zu einem Manageprofile
                //keynutzung soll dadurch für die datenbankauswahl entfernt werden

                if (!ProfileConfigs.ContainsKey(profileName))
                {
                    var error = $"Profilname: '{profileName}' not found.";
                    throw new OperationCanceledException(error);
                }

                var profileData = ProfileConfigs[profileName];

                if (!profileData.ContainsKey("ManagerDbConnectionString"))
                {
                    if (_log.IsWarnEnabled) _log.Warn("Learning DB Verbindungsdaten leer");
                    throw new OperationCanceledException("STATION_EXPORT_MANAGER_DB_CONNECTION not found.");
                }

                var connect = profileData["ManagerDbConnectionString"];

                //Erstellung aller NHibernate-Verbindungsdaten, für alle Events und DatenbankAccess-Klassen
                var connectionFactory = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();
                connectionFactory.Setup(connect);
            }
        }
        #endregion
    }
}

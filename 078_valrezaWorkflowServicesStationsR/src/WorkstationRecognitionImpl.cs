/*
 * Runs a service-hosted workflow station that opens documents, recognizes their files through one
 * lazily created RecognitionManager, and writes the recognized fields, tables and organization
 * values back into each DocumentContainer. The constructor registers the IoC modules and may
 * rewrite the exe config and end the process. OnEmptyQueue and ActionProcessDoc create the manager
 * on first need, using a database connection string taken from the profile configuration. The
 * Action overrides open, validate, process and put back a document, and they pass the state
 * through untouched once it is no longer Successful. The shared state is the single
 * _recognitionManager instance, which every document reuses, and a static queue of recent
 * seconds-per-page timings.
 */
#region Using Directives

using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.App;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.Imaging.Tools;
using valreza.Learning;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Core.IServices.Reports;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition;
using valreza.Recognition.LearningSolution;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.VersionUpdater;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using valreza.Workflow.Core.Stations;
using valreza.Workflow.Core.Util;
using Ninject;
using System;
using System.ServiceProcess;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using IoC_Kernel = valreza.AF.Common.IoC_Kernel;

#endregion

namespace valreza.Workflow.Services.Stations.Recognition
{
    #region WorkstationRecognitionImpl

    /// <summary>
    ///     Implementation of the recognition station using some kind of service hosting.
    /// </summary>
    public class WorkstationRecognitionImpl : SharedAutoStationAsAService
    {
        #region Fields

        private const bool FOR_EXPORT = true;

        private const bool NOT_FOR_EXPORT = false;

        private const bool FOR_COMPLETION = true;

        private const bool NOT_FOR_COMPLETION = false;

        /// <summary>
        ///     The log.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(WorkstationRecognitionImpl));

        /// <summary>
        /// Holds the seconds-per-page values of recent documents. ActionProcessDoc enqueues one
        /// value per processed document and trims the queue to the ten newest, so the logged
        /// minimum, average and maximum cover at most ten documents. The field is static, so every
        /// instance of the station in the process shares the same figures.
        /// </summary>
        private static readonly ConcurrentQueue<double> _secondsPerPage = new ConcurrentQueue<double>();

        /// <summary>
        ///     The current log service instance.
        /// </summary>
#pragma warning disable CS0169 // The field 'WorkstationRecognitionImpl._logService' is never used
        private readonly ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
#pragma warning restore CS0169 // The field 'WorkstationRecognitionImpl._logService' is never used

        /// <summary>
        ///     The recognition manager is used for recognition.
        /// </summary>
        private RecognitionManager _recognitionManager = null;

        #endregion Fields

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="WorkstationRecognitionImpl" /> class.
        /// </summary>
        public WorkstationRecognitionImpl()
        {
            // This must run before any service is resolved from the kernel. It registers only the
            // modules that are missing, so creating the station more than once does not register a
            // module twice.
            InitKernel();

            // Make sure we get a new binding redirect in the exe.config
            try
            {
                _log.Debug("Updateing 'valreza.Workflow.Services.Station.Recognition.exe.config'");
                // The flag is passed by ref through both updater calls, so a change made by either
                // call triggers the shutdown below.
                var changes = false;

                AppConfigBindingRedirectUpdater.CreateOrUpdateAssemblyBinding(AppConfigBindingRedirectUpdater.BindingRedirects.NetFramework,
                    "valreza.Workflow.Services.Station.Recognition.exe.config", ref changes);

                AppConfigBindingRedirectUpdater.CreateOrUpdateAssemblyBinding(AppConfigBindingRedirectUpdater.BindingRedirects.NewtonsoftJson,
                    "valreza.Workflow.Services.Station.Recognition.exe.config", ref changes);

                if (changes)
                {
                    _log.Info("Update changed 'valreza.Workflow.Services.Station.Recognition.exe.config'.");
                    _log.WarnFormatOrConsole("Service is shutting down, please restart the service.");
                    // The process ends at once with exit code 0. The rewritten binding redirects
                    // in the exe config only apply after the service is started again, which is
                    // why the warning asks for a restart.
                    Environment.Exit(0);
                }
            }
            catch (Exception e)
            {
                // Any failure while updating the config is only logged. Construction then
                // continues with the config file as it was.
                _log.Error(e.ToString());
            }
        }

        #endregion Constructors

        #region AutomaticWorkstationBase override methods

        /// <summary>
        /// Initialization fails if base initialization fails or if the imaging license cannot be
        /// set up. When license setup throws, the original exception is logged, but RtStationError
        /// receives a KeyNotFoundException that names the license key, so listeners always see a
        /// missing-key error whatever the real cause was.
        /// </summary>
        protected override bool Initialize()
        {
            if (!base.Initialize()) return false;

            try
            {
                if (!GdPictureLicenseHelper.InitializeGdPictureLicense())
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("Initialisierung von GdPicture Imaging ist fehlgeschlagen.", ex);

                RtStationError?.FireEvent(new StationRuntimeErrorEventArgs(Identity,
                    new DocumentProcesingState(CommandOrActionResult.Error,
                        new KeyNotFoundException("ImageEngineLicenceKey")), "Initialisation: Image Engine"));

                return false;
            }

            return true;
        }

        #endregion AutomaticWorkstationBase override methods

        #region valreza.Workflow.Core.WorkstationBase override items

        /// <summary>
        ///     Runs the station and resets the documents which have to be moved back to the recognition.
        /// </summary>
        protected override CommandOrActionResult RunWithErrorHandling()
        {
            // The base run comes first, and its result is returned unchanged. After every run,
            // documents that should go back to recognition are reset. A failure in that reset is
            // only logged, so it never changes the returned result.
            var tmpProcessingResult = base.RunWithErrorHandling();

            try
            {
                var resetDocumentsToRecognition = IoC_Kernel.Kernel.Instance.Get<IResetDocumentsToRecognitionService>();
                resetDocumentsToRecognition.ResetDocuments();
            }
            catch (Exception ex)
            {
                _log.Error(
                    "Fehler: Dokumente konnten nicht automatisch in die Erkennung verschoben werden.",
                    ex);
            }

            return tmpProcessingResult;
        }

        #endregion valreza.Workflow.Core.WorkstationBase override items

        #region SharedAutoStationAsAService override methods

        /// <summary>
        ///     Method which is called when FIFO queue is empty.
        /// </summary>
        public override void OnEmptyQueue()
        {
            // Idle time with an empty queue is used to build the recognition manager before the
            // next document arrives. No profile name is passed, so the connection string comes
            // from the first non-Global profile config. base.OnEmptyQueue runs whether or not
            // initialization worked, and every exception is logged rather than thrown, so the idle
            // loop keeps going.
            try
            {
                if (_recognitionManager == null)
                {
                    if (!InitializeRecognitionManager())
                    {
                        // This one-second pause is added to the 15-second wait that
                        // InitializeRecognitionManager already makes for cancelled or
                        // update-needed failures. Without it the idle loop would retry a broken
                        // database connection again and again in a tight loop.
                        Thread.Sleep(1000); //wait if db connection is wrong...
                        _log.Error("Can not initialize recognition manager.");
                    }
                }

                base.OnEmptyQueue();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        #endregion SharedAutoStationAsAService override methods

        #region Index shared methods

        /// <summary>
        /// Initializes the recognition manager.
        /// </summary>
        /// <param name="documentContainer">The document container.</param>
        /// <exception cref="System.OperationCanceledException">
        /// Can not initialize recognition manager.
        /// or
        /// RecognitionManager ist nicht initialisiert!
        /// or
        /// IMainManager is not set on RecognitionManager!
        /// </exception>
        private void InitializeRecognitionManager(DocumentContainer documentContainer)
        {
            // Turns the boolean initialization into exceptions for document processing. The
            // document's assigned profile name is passed, so the connection string is read from
            // that profile's config entry. If the manager already exists, the inner call returns
            // true at once and the checks below only validate the existing instance. Every failure
            // waits five seconds and then rethrows, so the catch in ActionProcessDoc marks the
            // document as Error and the next document is not attempted right away.
            try
            {
                if (!InitializeRecognitionManager(documentContainer.Header.AssignedProfileName))
                {
                    throw new OperationCanceledException("Can not initialize recognition manager.");
                }

                if (_recognitionManager.InitializationState != InitializationState.Initialized)
                {
                    throw new OperationCanceledException("RecognitionManager ist nicht initialisiert!");
                }

                if (_recognitionManager.Manager == null)
                {
                    throw new OperationCanceledException("IMainManager is not set on RecognitionManager!");
                }
            }
            catch (Exception)
            {
                Thread.Sleep(5000);
                throw;
            }
        }

        /// <summary>
        ///     Initializes the recognition manager.
        /// </summary>
        private bool InitializeRecognitionManager(string profileName = null)
        {
            // The call is idempotent and returns true as soon as _recognitionManager is set. The
            // field is assigned only after Initialize, InitCaches and the event wiring have all
            // succeeded. A failed attempt therefore leaves the field null, and the next call
            // builds a completely new manager.
            try
            {
                if (_recognitionManager != null)
                {
                    // Already initialized!
                    return true;
                }

                _log.Info("Starte initialisierung des Recognitionmanagers...");
                var sw = new Stopwatch();
                sw.Start();

                // GetDBConnection throws OperationCanceledException when no connection string is
                // configured. That exception lands in the first catch below, which waits 15
                // seconds and returns false.
                var db = GetDBConnection(profileName);

                IoC_Kernel.Kernel.Instance.Get<IProfileService>().DisableDbCommunication();

                var rm = new RecognitionManager();
                rm.Initialize(db, true); // Started as service => we initialize with the Default-Profile
                rm.InitCaches();
                // Both handlers only write an alive sign. This keeps the service reporting that it
                // is alive during a long document, once when each page starts and once when the
                // document ends.
                rm.DocumentRecognitionCompleted += recognitionManager_DocumentRecognitionCompleted;
                rm.PageRecognitionStarted += recognitionManager_PageRecognitionStarted;

                _recognitionManager = rm;

                sw.Stop();
                // The duration is logged only when initialization took longer than 30 seconds. For
                // example, 45 seconds is logged and 20 seconds is not.
                if (sw.ElapsedMilliseconds > 30000)
                {
                    var msg = "Initialisierung des Recognitionmanagers dauerte: " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed);
                    _log.Info(msg);
                }
            }
            catch (OperationCanceledException ex)
            {
                // OperationCanceledException and UpdateNeededException are handled as expected
                // states. They are only warned about and followed by a 15-second pause before
                // returning false. Any other exception fires RtStationError and logs an error, and
                // then returns false without waiting.
                _log.WarnFormat(ex.Message);
                Thread.Sleep(15000);
                return false;
            }
            catch (UpdateNeededException ex)
            {
                _log.WarnFormat(ex.Message);
                Thread.Sleep(15000);
                return false;
            }
            catch (Exception ex)
            {
                RtStationError?.FireEvent(new StationRuntimeErrorEventArgs(Identity,
                    new DocumentProcesingState(CommandOrActionResult.Error, ex),
                    "Initialisation: Recognition manager"));

                if (_log.IsErrorEnabled)
                {
                    _log.Error(
                        "Initialisation von Recognition manager ist fehlgeschlagen: ",
                        ex);
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds an AccountingPeriod field from the imported "Buchungsmonat" and "Buchungsjahr"
        /// fields and adds it to the manager's FieldsFromInput. Nothing is added unless both
        /// imported fields exist and the field service defines AccountingPeriod. This must run
        /// after AddFieldsFromImportToRecognitionManager, because that method replaces the
        /// FieldsFromInput list and would discard the field.
        /// </summary>
        private static void AddAccountingPeriodFromImportToRecognitionManager(RecognitionManager recognitionManager,
            DocumentContainer documentContainer, IFieldService fieldService)
        {
            if (!documentContainer.FieldCollection.ContainsKey("Buchungsmonat") ||
                !documentContainer.FieldCollection.ContainsKey("Buchungsjahr"))
            {
                return;
            }

            var accountingPeriodField = fieldService.GetFieldByInternalName("AccountingPeriod");

            if (accountingPeriodField == null)
            {
                return;
            }

            var accountingPeriodDocumentField = new DocumentField(accountingPeriodField.Id,
                accountingPeriodField.Name, accountingPeriodField.InternalName);

            // The text is "01." followed by the month text, a dot and the year text, concatenated
            // exactly as imported and with no check that the parts are numeric or in range.
            var accountingPeriodDate = "01." +
                                       documentContainer.FieldCollection["Buchungsmonat"].Text +
                                       "." +
                                       documentContainer.FieldCollection["Buchungsjahr"].Text;

            accountingPeriodDocumentField.Set(accountingPeriodDate);

            recognitionManager.FieldsFromInput.Add(accountingPeriodDocumentField);
        }

        private void recognitionManager_PageRecognitionStarted(object sender,
            PageRecognitionStartedEventArgs e)
        {
            AliveSignExtensions.WriteAliveSign();
        }

        ///<summary>
        ///     Handles the DocumentRecognitionCompleted event.
        ///</summary>
        ///<param name="sender">The sender.</param>
        ///<param name="e">The event argument.</param>
        private void recognitionManager_DocumentRecognitionCompleted(object sender,
            DocumentRecognitionCompletedEventArgs e)
        {
            AliveSignExtensions.WriteAliveSign();
        }

        /// <summary>
        /// The connection factory is set up only once per process. While IsSetup is false, the
        /// connection string is looked up, parsed and handed to Setup, and InitCheck runs. Every
        /// later call skips straight to Create. With a profile name, the string comes from that
        /// profile's config entry. Without one, it comes from the first config entry whose key is
        /// not "Global". A missing string ends in OperationCanceledException.
        /// </summary>
        private IDBConnection GetDBConnection(string profile = null)
        {
            var factory = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();
            if (!factory.IsSetup)
            {
                string conn = null;
                if (!string.IsNullOrWhiteSpace(profile))
                {
                    Dictionary<string, string> pc = null;
                    // An unknown profile name leaves pc null. This leads to the
                    // OperationCanceledException below instead of falling back to another profile.
                    if (ProfileConfigs != null && ProfileConfigs.ContainsKey(profile)) pc = ProfileConfigs[profile];

                    if (pc != null && pc.ContainsKey(SharedAutoStationAsAService_Keys.ManagerDbConnectionString))
                    {
                        conn = pc[SharedAutoStationAsAService_Keys.ManagerDbConnectionString];
                    }
                }
                else
                {
                    string valbeNoronfigKey = "Global";
                    // The first entry is taken in dictionary enumeration order. On a dictionary,
                    // FirstOrDefault returns a default KeyValuePair whose Value is null when no
                    // non-Global entry exists, and that null is what the check below detects.
                    var first = ProfileConfigs.FirstOrDefault(x => x.Key != valbeNoronfigKey);
                    var Dict = first.Value;

                    if (Dict == null)
                    {
                        // This calls the Initialize override above, which re-runs base
                        // initialization and the license check and is expected to reload
                        // ProfileConfigs. Its boolean result is ignored, and the lookup is simply
                        // repeated once.
                        Initialize();
                        first = ProfileConfigs.FirstOrDefault(x => x.Key != valbeNoronfigKey);
                        Dict = first.Value;
                    }

                    if (Dict != null && Dict.ContainsKey(SharedAutoStationAsAService_Keys.ManagerDbConnectionString))
                        conn = Dict[SharedAutoStationAsAService_Keys.ManagerDbConnectionString];
                }

                if (conn == null)
                {
                    throw new OperationCanceledException("Initialisation von Recognition manager ist fehlgeschlagen: DB Verbindungszeichenfolge wurde nicht in der Konfiguration gefunden.");
                }

                var builder = new System.Data.SqlClient.SqlConnectionStringBuilder();
                // Parsing through SqlConnectionStringBuilder throws on a malformed string before
                // the factory is set up. IsSetup then stays false, and the next call tries again.
                builder.ConnectionString = conn;
                factory = factory.Setup(builder);

                InitCheck();
            }

            var db = factory.Create();
            return db;
        }

        /// <summary>
        /// Each module is registered only if the kernel does not already have it. Rebind replaces
        /// any existing ILearningProcessor binding, so every call leaves LearningProcessor bound.
        /// </summary>
        private static void InitKernel()
        {
            if (!IoC_Kernel.Kernel.Instance.HasModule("ServiceModule"))
            {
                IoC_Kernel.Kernel.Instance.Register(new ServiceModule());
            }

            if (!IoC_Kernel.Kernel.Instance.HasModule("RepositoryModule"))
            {
                IoC_Kernel.Kernel.Instance.Register(new RepositoryModule());
            }

            if (!IoC_Kernel.Kernel.Instance.HasModule("VersionUpdaterModule"))
            {
                IoC_Kernel.Kernel.Instance.Register(new VersionUpdaterModule());
            }

            // The recognition manager takes its learning processor from the kernel; no module binds it.
            IoC_Kernel.Kernel.Instance.Rebind<ILearningProcessor>().To<LearningProcessor>();
        }

        /// <summary>
        /// Sets which parts of the document data each document command asks for.
        /// base.InitializeDocCommands runs first and the masks are overwritten afterwards. Open and
        /// Reopen ask for classification, archive, id and export data. Close and Save ask for
        /// classification, export and process log data. The remaining commands ask only for
        /// DocumentIdRead. Changing a mask changes what ActionProcessDoc finds in the container or
        /// what gets handed back.
        /// </summary>
        protected override void InitializeDocCommands()
        {
            base.InitializeDocCommands();

            cmdDocClose.StandardRequestData = RelevantDocumentData.ClassificationCms |
                                              RelevantDocumentData.Export |
                                              RelevantDocumentData.ProcessLog;
            cmdDocCreate.StandardRequestData = RelevantDocumentData.Barcode |
                                               RelevantDocumentData.DocumentArchiveStoreBinding |
                                               RelevantDocumentData.DocumentIdStore |
                                               RelevantDocumentData.DocumentLocationStore |
                                               RelevantDocumentData.DocumentState |
                                               RelevantDocumentData.Header;
            cmdDocDelete.StandardRequestData = RelevantDocumentData.DocumentIdRead;
            cmdDocInvalidate.StandardRequestData = RelevantDocumentData.DocumentIdRead;
            cmdDocOpen.StandardRequestData = RelevantDocumentData.ClassificationCms |
                                             RelevantDocumentData.DocumentArchiveRead |
                                             RelevantDocumentData.DocumentIdRead |
                                             RelevantDocumentData.Export;
            cmdDocPresave.StandardRequestData = RelevantDocumentData.DocumentIdRead;
            cmdDocRecover.StandardRequestData = RelevantDocumentData.DocumentIdRead;
            cmdDocReopen.StandardRequestData = RelevantDocumentData.ClassificationCms |
                                               RelevantDocumentData.DocumentArchiveRead |
                                               RelevantDocumentData.DocumentIdRead |
                                               RelevantDocumentData.Export;
            cmdDocSave.StandardRequestData = RelevantDocumentData.ClassificationCms |
                                             RelevantDocumentData.Export |
                                             RelevantDocumentData.ProcessLog;
            cmdDocSink.StandardRequestData = RelevantDocumentData.DocumentIdRead;
            cmdDocSuspend.StandardRequestData = RelevantDocumentData.DocumentIdRead;
        }

        protected override DocumentProcesingState ActionGetDoc(DocumentProcesingState state)
        {
            // The document is opened with cmdDocOpen, and the command's outcome is merged into the
            // processing state.
            return state.ReadExternalCommandResult(cmdDocOpen.PrepareAndExecute(state.CurrentDocument));
        }

        /// <summary>
        /// Validates the document after get doc (Open from database).
        /// </summary>
        /// <param name="state">The state.</param>
        /// <returns>Processing state.</returns>
        protected override DocumentProcesingState ActionValidateDocAfterGet(DocumentProcesingState state)
        {
            // Only files accepted by IsRecognizableFile are checked. Each one needs an OCR XML
            // dictionary whose first value is not null and not empty, and the header must carry a
            // document id. Otherwise the state becomes Invalid, which makes ActionProcessDoc skip
            // the document and makes ActionPutDoc neither close nor invalidate it. Every failing
            // file logs its own message, and that message can name both the missing id and the
            // empty OCR results.
            if (state.CurrentProcessingState != CommandOrActionResult.Successful)
            {
                return state;
            }

            var containerFilesAccepted = state.CurrentDocument
                                           .DocumentFiles
                                           .Where(doc => doc.IsRecognizableFile()).ToList();

            foreach (var file in containerFilesAccepted)
            {
                var dic = file.OcrXmlFiles;
                // ElementAt(0) takes the first entry in the dictionary's enumeration order. Only
                // that entry's value is checked, so later OCR entries may be empty without the
                // file failing.
                if ((dic == null || dic.Count == 0 || dic.ElementAt(0).Value == null || dic.ElementAt(0).Value.Length == 0) ||
                    state.CurrentDocument.Header.DocumentIdIsEmpty)
                {
                    state.CurrentProcessingState = CommandOrActionResult.Invalid;
                    if (_log.IsErrorEnabled)
                    {
                        var msg = "Dokumentdaten sind nicht vollständig. " +
                                  (state.CurrentDocument.Header.DocumentIdIsEmpty ? "ID leer" : string.Empty) +
                                  (dic == null || dic.Count == 0 || dic.ElementAt(0).Value == null || dic.ElementAt(0).Value.Length == 0
                                      ? "OCR Ergebnisse sind leer"
                                      : string.Empty);
                        _log.Error(msg);
                    }
                }
            }

            return state;
        }

        protected override DocumentProcesingState ActionPutDoc(DocumentProcesingState state)
        {
            // A Successful document is closed, and an Error document is invalidated. Any other
            // state, such as Invalid from validation, leaves the document as it is and returns the
            // state unchanged.
            if (state.CurrentProcessingState == CommandOrActionResult.Successful)
                return state.ReadExternalCommandResult(cmdDocClose.PrepareAndExecute(state.CurrentDocument));
            else if (state.CurrentProcessingState == CommandOrActionResult.Error)
                return state.ReadExternalCommandResult(cmdDocInvalidate.PrepareAndExecute(state.CurrentDocument));
            return state;
        }

        protected override DocumentProcesingState ActionProcessDoc(DocumentProcesingState state)
        {
            // The per-document pipeline. It prepares the shared manager with this document's
            // imported fields, line items, client and supplier, runs RecognitionAdapter over the
            // files, and copies field, header and table results back into the container. It then
            // applies dark processing rules, saves the document issue, decides whether the
            // document waits in recognition, and logs timings. Any exception marks the state
            // Error, mails the administrators and saves the issue from the container.
            if (state == null)
            {
                throw new ArgumentNullException(nameof(state));
            }

            if (state.CurrentProcessingState != CommandOrActionResult.Successful)
            {
                return state;
            }

            try
            {
                var sw = new Stopwatch();
                sw.Start();

                var currentDocumentContainer = state.CurrentDocument;
                // Concatenating with string.Empty turns the id into a string. A null id gives an
                // empty string here instead of throwing.
                LogManager.ArchiveId = currentDocumentContainer.Header.DocumentId + string.Empty;

                var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

                var documentId = currentDocumentContainer.Header.DocumentId.ToString();

                // This has to come first, because the following steps use
                // _recognitionManager.Manager. A failure throws OperationCanceledException after a
                // five-second wait, and the catch below turns it into an Error state.
                InitializeRecognitionManager(currentDocumentContainer);

                InitializeLogService(out var logService, documentId);

                InitializeProfile(out var profile, currentDocumentContainer);

                // Stores the profile's display name, or its name when the display name is null, in
                // the static EmailProperties before anything else can send mail for this document.
                InitializeEmailProperties(profile);

                InitializeWithSupplier(out var withSupplier, profile);

                var profileService = _recognitionManager.Manager.ProfileService;

                var settings = new RecognitionSettings(profile);
                // These date normalization switches are static. They are set again from each
                // document's profile before recognition and stay in effect until the next document
                // sets them. Both default to false when the profile lacks the setting.
                valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider.SimpleDateNormalizationProvider.AllowSeparatorReplacement =
                    profile.GetCustomSettingValue(ProfileCustomSettingConstants.DateTimeFormat_AllowSeparatorReplacement, false);

                valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider.SimpleDateNormalizationProvider.UseLastDayOfMonth =
                    profile.GetCustomSettingValue(ProfileCustomSettingConstants.DateTimeFormat_UseLastDayOfMonth, false);

                // When the profile has no setting for time logs, they default to on only on
                // developer or test machines.
                var writeTimeLogs = profile.GetCustomSettingValue(ProfileCustomSettingConstants.RECOGNITION_WRITE_TIME_LOGS, DebugTools.IsDeveloperPC() || DebugTools.IsTestPC());

                var fieldValueTimeSeriesDataService = IoC_Kernel.Kernel.Instance.Get<IFieldValueTimeSeriesDataService>();
                var writeAnalyseData = profile.GetCustomSettingValue(ProfileCustomSettingConstants.WRITEANALYSEDATA, false) && _recognitionManager.Mode == ManagerMode.Normal;

                var barcode = currentDocumentContainer.Barcode;
                // The start entry is written to the profile's processing log before the container
                // is changed. The matching "Recognition completed" entry is written only on the
                // success path.
                profileService.RunProcessingLog(profile, "Recognition started", barcode, currentDocumentContainer);

                var isClientFieldActive = clientService.IsClientFieldActive(profile.Id);

                // Both helpers change container fields before
                // AddFieldsFromImportToRecognitionManager gathers them. SetAssignedUser marks its
                // field Recognized, which is one of the sources that method accepts, so a changed
                // assigned user reaches FieldsFromInput.
                ResetDocumentExportSource(fieldService, currentDocumentContainer);

                SetAssignedUser(currentDocumentContainer, fieldService);

                // Clears data left by the previous document on the shared manager before this
                // document and profile are assigned. It is reset again at the end of a successful
                // run.
                _recognitionManager.ResetLastDocumentData();
                _recognitionManager.Document = currentDocumentContainer;
                _recognitionManager.CurrentProfile = profile;
                // This replaces FieldsFromInput with a new list. Every later step that adds to
                // FieldsFromInput, namely sender group, client number and accounting period, must
                // therefore run after this line.
                AddFieldsFromImportToRecognitionManager(_recognitionManager, currentDocumentContainer, _log);
                // Reads the organization fields just collected into FieldsFromInput. Level 3 can
                // also set the header's ClientId, which the client resolution below reads.
                AddCompanyOrganizationvalreZaFromImportToDocumentContainer(_recognitionManager, currentDocumentContainer, fieldService);

                // Runs after the fields were copied into FieldsFromInput, so the manager keeps
                // what was collected. Only the container loses its non-import fields, its
                // SenderNumber and possibly its ClientId. When this setting is on, the line-item,
                // sender-group and client helpers that follow return immediately.
                ClearNonImportValuesOnStartIfNecessary(profile, currentDocumentContainer);

                AddLineItemsFromImportToRecognitionManager(_recognitionManager, currentDocumentContainer, profile);

                WriteSenderGroupBySenderNumberFromDocumentToRecognitionManager(currentDocumentContainer, fieldService, profile);
                WriteClientFromDocumentToRecognitionManagerIfNotCompleted(currentDocumentContainer, fieldService, profile);

                // Can throw OperationCanceledException when no client can be fixed and the profile
                // allows neither working without clients nor client recognition. It returns null
                // or an empty string in the cases where the client is left open, and that value is
                // passed on to GetCurrentClientByNumber unchanged.
                var clientExternalNumber = SetAndGetClientExternalNumber(clientService, currentDocumentContainer, profile);

                var currentClient = _recognitionManager.GetCurrentClientByNumber(clientExternalNumber);

                // The supplier is looked up by the container's SenderNumber. ClearNonImportValues
                // may already have emptied it for this document.
                var supplier = _recognitionManager
                    .NewGetSupplierBySupplierNoAndClient(currentDocumentContainer.SenderNumber, currentClient,
                        Learning.Domain.Entities.Addresses.AddressConnections.AddressType.Sender, profile.Id);

                AddAccountingPeriodFromImportToRecognitionManager(_recognitionManager, currentDocumentContainer, fieldService);

                // The adapter collects errors in its Exceptions list instead of throwing. They are
                // only checked after the results have been copied, so partial results still reach
                // the container.
                var recognitionAdapter = new RecognitionAdapter();
                var resultRecognitionDocument = recognitionAdapter.RecognizeDocumentFiles(
                    state.CurrentDocument.DocumentFiles, documentId, barcode, currentClient, profile, supplier,
                    isClientFieldActive, withSupplier, currentDocumentContainer, writeTimeLogs,
                    settings, fieldService, _recognitionManager, translationService);

                // The order matters here. Final field results go into the container first.
                // UpdateDocumentByFieldResults then reads final results into header properties,
                // and the line-item tables are added last.
                AddFinalResultsFromRecognitionDocumentToDocumentContainer(resultRecognitionDocument,
                    currentDocumentContainer, fieldService, profileService, profile);

                UpdateDocumentByFieldResults(resultRecognitionDocument, fieldService, currentDocumentContainer);

                UpdateDocumentByTableResults(currentDocumentContainer, resultRecognitionDocument);

                // On adapter errors the state becomes Error and the first exception becomes
                // LastError. The issue saved here is saved again after the dark processing rules,
                // and the later Successful assignment is skipped, so the state stays Error.
                if (recognitionAdapter.Exceptions.Any())
                {
                    state.CurrentProcessingState = CommandOrActionResult.Error;
                    state.LastError = recognitionAdapter.Exceptions.First();

                    IoC_Kernel.Kernel.Instance.Get<IDocumentService>()
                        .CreateOrUpdateDocumentIssue(resultRecognitionDocument);
                }

                // The dark processing rules decide CanProcessDark on the container. That value is
                // copied onto the recognition document before the document issue is written from
                // it.
                DarkProcessingHelper.RunDarkProcessingRules(profile, resultRecognitionDocument,
                    currentDocumentContainer);
                resultRecognitionDocument.CanProcessDark = currentDocumentContainer.CanProcessDark;

                var documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
                documentService.CreateOrUpdateDocumentIssue(resultRecognitionDocument);

                // The direct cast throws InvalidCastException if DocumentContainer holds another
                // type. A null value passes the cast and only produces the error log below.
                var workingDocument = (DocumentContainer)resultRecognitionDocument.DocumentContainer;

                if (workingDocument != null)
                {
                    // Update DocumentIssue
                    currentDocumentContainer.DocumentIssue = workingDocument.DocumentIssue;
                }
                else
                {
                    _log.ErrorFormatOrConsole(
                        "DocumentContainer from MasterRecognitionDocument is NULL - Can not set DocumentIssue");
                }

                var resetDocumentsToRecognitionService = IoC_Kernel.Kernel.Instance.Get<IResetDocumentsToRecognitionService>();
                // The same service decides here whether this document waits in recognition, and
                // after every station run it moves documents back in RunWithErrorHandling.
                currentDocumentContainer.WaitInRecognition =
                    resetDocumentsToRecognitionService.ShouldDocumentWaitInRecognition(profile,
                        resultRecognitionDocument);

                currentDocumentContainer.ClearEvents();

                sw.Stop();
                var barcodeInfo = resultRecognitionDocument.GetBarcode();
                
                // The page count falls back to 1 when Pages is null or empty, so the division
                // never divides by zero. For example, 12 seconds over 4 pages gives 3 seconds per
                // page, and 5 seconds with no pages gives 5.
                var pageNumberWorker = resultRecognitionDocument.Pages?.Count ?? 1;
                if (pageNumberWorker <= 0)
                    pageNumberWorker = 1;

                double secondsPerPageWorker = sw.Elapsed.TotalSeconds / pageNumberWorker;
                _secondsPerPage.Enqueue(secondsPerPageWorker);

                var recognitionTimeInNotReadableFormat =
                    HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed);

                DebugCTTools.WriteLine4Debug(
                    $"End Recognition for {barcodeInfo} ({currentDocumentContainer.ArchiveId}) in {recognitionTimeInNotReadableFormat} ({secondsPerPageWorker}s per Page)",
                    true);

                // Drops the oldest values until ten remain. For example, an eleventh value pushes
                // out the first one. The value just enqueued keeps the queue non-empty, so
                // Average, Min and Max below have at least one element.
                while (_secondsPerPage.Count > 10)
                {
                    _secondsPerPage.TryDequeue(out _);
                }

                var averageResult = _secondsPerPage.Average(x => x);
                var minResult = _secondsPerPage.Min(x => x);
                var maxResult = _secondsPerPage.Max(x => x);

                // The N1 format rounds to one decimal in the current culture, so 2.345 is shown as
                // 2.3 or 2,3. The bracket lists the queued values from oldest to newest.
                var perfInfo = $"{secondsPerPageWorker:N1} Seconds per Page (Min:{minResult:N1}s / Avg:{averageResult:N1}s / Max:{maxResult:N1}s [{string.Join("|", _secondsPerPage)}])";
                DebugCTTools.WriteLine4Debug(perfInfo, true);
                _log.InfoFormatOrConsole(perfInfo);

                DebugCTTools.FillLineWithChar('=');

                // The entity cache analysis runs only on one specific machine that DebugTools
                // recognizes.
                if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.Polo))
                {
                    _recognitionManager.AnalyseEntityCache();
                }

                // Only the success path resets the manager here. After an exception, the leftover
                // document data is cleared by the reset at the start of the next document.
                _recognitionManager.ResetLastDocumentData();

                state.CurrentDocument = currentDocumentContainer;
                // The state becomes Successful only when the adapter reported no exceptions. This
                // keeps the Error state and LastError that were set above.
                if (!recognitionAdapter.Exceptions.Any())
                    state.CurrentProcessingState = CommandOrActionResult.Successful;

                profileService.RunProcessingLog(profile, "Recognition completed",
                    state.CurrentDocument.Barcode,
                    state.CurrentDocument);
            }
            catch (Exception e)
            {
                // SendMail handles its own failures, but the issue update here is not guarded. An
                // exception from CreateOrUpdateDocumentIssue therefore leaves this method instead
                // of returning the state.
                _log.Error(e);
                state.CurrentProcessingState = CommandOrActionResult.Error;
                state.LastError = e;

                if (state.CurrentDocument != null)
                {
                    SendMail(state.CurrentDocument, e);
                    var documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
                    documentService.CreateOrUpdateDocumentIssue(state.CurrentDocument);
                }
            }

            return state;
        }

        #endregion Index shared methods

        #region Private functions

        private void SendMail(DocumentContainer currentDocument, Exception exception)
        {
            // The subject names the document id, and the barcode as well when it is not blank. The
            // body is the full exception text, sent to the administrator category with normal
            // priority. A failure to send is only logged, so it cannot replace the original
            // processing error.
            try
            {
                var subject = "Erkennung für Dokument fehlgeschlagen! DocumentId: " + currentDocument.Header.DocumentId;
                if (!string.IsNullOrWhiteSpace(currentDocument.Barcode))
                {
                    subject += " Barcode: " + currentDocument.Barcode;
                }

                var mailService = IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IMailService>();

                mailService.SendMail(subject, valreza.Learning.Domain.ValueObjects.Mail.MailCategory.Administrator, exception.ToString(), true, System.Net.Mail.MailPriority.Normal);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        private static void ResetDocumentExportSource(IFieldService fieldService, DocumentContainer document)
        {
            // Empties DocumentExportSource on the container before recognition, creating the field
            // if needed. If the field service does not define the field, nothing changes. Errors
            // are only logged.
            try
            {
                var field = fieldService.GetFieldByInternalName("DocumentExportSource");

                if (field != null)
                {
                    var df = document.GetOrCreateDocumentField(field);
                    df.Set(string.Empty);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        private static void SetAssignedUser(DocumentContainer documentContainer, IFieldService fieldService)
        {
            // Copies the container's AssignedUser into the AssignedUser field only if it is not
            // blank, the field is defined and the value differs. Only a changed value is marked
            // Recognized. When the value already matches, the field keeps its existing recognition
            // source.
            try
            {
                if (string.IsNullOrWhiteSpace(documentContainer.AssignedUser))
                {
                    return;
                }

                var field = fieldService.GetFieldByInternalName("AssignedUser");

                if (field == null)
                {
                    return;
                }

                var df = documentContainer.GetOrCreateDocumentField(field);

                if (df.Text == documentContainer.AssignedUser)
                {
                    return;
                }

                df.Set(documentContainer.AssignedUser);
                df.RecognitionSource = RecognitionSource.Recognized;
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        private static void ClearNonImportValues(DocumentContainer documentContainer, Profile profile)
        {
            // Empties SenderNumber, and it also sets the header's ClientId to -1, but only when
            // client recognition is enabled. The key removal happens in two passes because
            // removing entries from the dictionary while enumerating it with foreach throws
            // InvalidOperationException.
            documentContainer.SenderNumber = string.Empty;

            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableClientRecognition, false))
            {
                documentContainer.Header.ClientId = -1;
            }

            var keysToRemove = new List<string>();
            foreach (var keyValue in documentContainer.FieldCollection)
            {
                if (!RecognitionSourceExtension.IsImport(keyValue.Value.RecognitionSource))
                {
                    keysToRemove.Add(keyValue.Key);
                }
            }

            foreach (var key in keysToRemove)
            {
                documentContainer.FieldCollection.Remove(key);
            }
        }

        private void UpdateFormalCheckResults(RecognitionDocument recognitionDocument)
        {
            // For every container field whose internal name InternalNameFieldMapper treats as a
            // formal check, the container's text, internal value and validity are copied onto the
            // recognition result with the same key, and that result is added again as a final
            // result. Keys missing from Results are skipped. A rejected AddFinalResult is written
            // both to the log and to the log service. Any other exception is only logged.
            if (recognitionDocument == null) return;

            try
            {
                var documentContainer = recognitionDocument.DocumentContainer as DocumentContainer;
                if (documentContainer != null)
                {
                    foreach (KeyValuePair<string, DocumentField> item in documentContainer.FieldCollection)
                    {
                        var documentField = item.Value;
                        if (InternalNameFieldMapper.IsFormalCheck(documentField.InternalNameOfField))
                        {
                            if (recognitionDocument.Results.TryGetValue(item.Key, out var recognitionResult))
                            {
                                recognitionResult.Text = documentField.Text;
                                recognitionResult.InternalValue = documentField.InternalValue;
                                recognitionResult.Validity = documentField.Validity;

                                if (!recognitionDocument.AddFinalResult(recognitionResult))
                                {
                                    var messageParameters = new string[] { documentField.InternalNameOfField };
                                    _log.Error(
                                        string.Format(TranslationKeys.Feld_konnte_nicht_gespeichert_werden,
                                            messageParameters));
                                    IoC_Kernel.Kernel.Instance.Get<ILogService>().WriteLog(documentContainer,
                                        TranslationKeys.Feld_konnte_nicht_gespeichert_werden, "Error",
                                        messageParameters);
                                }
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

        private void WriteClientFromDocumentToRecognitionManagerIfNotCompleted(DocumentContainer document,
            IFieldService fieldService, Profile profile)
        {
            // Fills ExternalClientNumber from a supplier or from the header client, but only when
            // the setting to clear non-import values is off, the field is defined and the document
            // has no text for it yet. The supplier comes from SupplierId first, otherwise from the
            // SupplierRefId text together with the header's ClientId. The supplier's ClientId wins
            // over the header's. The filled field goes into FieldsFromInput and takes its source
            // and validity from SupplierRefId when that field exists.
            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants
                .Recognition_ClearNonImportValuesOnStart, false))
            {
                return;
            }

            var extFieldMandantNr = fieldService.GetFieldByInternalName("ExternalClientNumber");

            if (extFieldMandantNr == null)
                return;

            DocumentField resultMandantNr = document.GetFieldByInternalName("ExternalClientNumber");

            if (!string.IsNullOrEmpty(resultMandantNr?.Text))
            {
                return;
            }

            try
            {
                var resultLieferantenNr = document.GetFieldByInternalName("SupplierRefId");
                Supplier supplier = null;
                var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();

                if (document.SupplierId.HasValue)
                {
                    supplier = supplierService.GetSupplier(document.SupplierId.Value, true);
                }

                if (supplier == null && resultLieferantenNr != null && resultLieferantenNr.IsEmpty == false)
                {
                    var supplierNumber = resultLieferantenNr?.Text;
                    if (!string.IsNullOrEmpty(supplierNumber))
                    {
                        // A supplier number cannot be resolved without a positive header client
                        // id. In that case the method stops and no client number is written, even
                        // if the header could otherwise supply one.
                        if (document.Header.ClientId <= 0d)
                        {
                            return;
                        }

                        supplier = supplierService.GetSupplier(resultLieferantenNr.Text,
                            profile.Id, document.Header.ClientId, Learning.Domain.Entities.Addresses.AddressConnections.AddressType.Sender);
                    }
                }

                // For example, a supplier with ClientId 7 gives 7 even if the header holds 3. With
                // no supplier the header's id is used. Zero or a negative value writes nothing.
                var clientId = supplier?.ClientId ?? document.Header.ClientId;
                if (clientId > 0)
                {
                    var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                    var client = clientService.Get(clientId);

                    if (client != null)
                    {
                        resultMandantNr = document.GetOrCreateDocumentField(extFieldMandantNr);
                        resultMandantNr.Text = client.ExternalNumber;
                        resultMandantNr.InternalValue = client.ExternalNumber;
                        resultMandantNr.Page = 1;
                        resultMandantNr.ClientId = client.Id;

                        // The Contains check keeps the field from being listed twice, for example
                        // when an imported ExternalClientNumber field was present but empty.
                        if (!_recognitionManager.FieldsFromInput.Contains(resultMandantNr))
                        {
                            _recognitionManager.FieldsFromInput.Add(resultMandantNr);
                        }

                        if(resultLieferantenNr != null)
                        {
                            resultMandantNr.RecognitionSource = resultLieferantenNr.RecognitionSource;
                            resultMandantNr.Validity = resultLieferantenNr.Validity;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        private void WriteSenderGroupBySenderNumberFromDocumentToRecognitionManager(DocumentContainer document,
            IFieldService fieldService, Profile profile)
        {
            // Adds a SenderGroup field to FieldsFromInput when the supplier found from the
            // SupplierRefId text has a parent sender group. The value is the group's
            // CustomerSupplierNumber, and the source and validity are copied from SupplierRefId.
            // The field is added only to the manager's list, not to the container. This must run
            // after AddFieldsFromImportToRecognitionManager, which replaces the list.
            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants
                .Recognition_ClearNonImportValuesOnStart, false))
            {
                return;
            }

            var senderGroupField = fieldService.GetFieldByInternalName("SenderGroup");
            if (senderGroupField == null)
                return;

            try
            {
                var resultLieferantenNr = document.GetFieldByInternalName("SupplierRefId");
                Supplier supplier = null;
                var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
                var supplierNumber = resultLieferantenNr?.Text;
                if (!string.IsNullOrEmpty(supplierNumber))
                {
                    supplier = supplierService.TryGetSupplier(resultLieferantenNr.Text, profile.Id, document.Header.ClientId, Learning.Domain.Entities.Addresses.AddressConnections.AddressType.Sender);
                }

                // The lifted comparison yields null for a null supplier, and null > 0 is false, so
                // a missing supplier and a group id of zero or below both return here.
                if (!(supplier?.ParentSendergroupId > 0))
                {
                    return;
                }

                var supplierGroup = supplierService.GetSupplier(supplier.ParentSendergroupId, true);

                if (supplierGroup == null)
                {
                    return;
                }

                var resultSupplierGroup = new DocumentField(senderGroupField.Id,
                    senderGroupField.Name, senderGroupField.InternalName);

                resultSupplierGroup.Set(supplierGroup.CustomerSupplierNumber);

                resultSupplierGroup.RecognitionSource = resultLieferantenNr.RecognitionSource;
                resultSupplierGroup.Validity = resultLieferantenNr.Validity;

                _recognitionManager.FieldsFromInput.Add(resultSupplierGroup);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        private void InitPageCount(DocumentContainerFile documentContainerFile)
        {
            // The page count comes from the manager's OCR results. It falls back to 88 when
            // OcrResults is null or reading it throws.
            try
            {
                documentContainerFile.PageCount = _recognitionManager.OcrResults?.PageCount ?? 88;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                documentContainerFile.PageCount = 88;
            }
        }

        private void InitDocumentPages(DocumentContainerFile documentContainerFile)
        {
            // Makes sure there is a page entry for each OCR page, keyed by page number, and then
            // sets its Page and OcrPage. Pages that already exist keep their other data. Without
            // OCR results, nothing changes.
            if (_recognitionManager.OcrResults == null)
            {
                return;
            }

            foreach (var pageOcr in _recognitionManager.OcrResults)
            {
                if (!documentContainerFile.PageCollection.ContainsKey(pageOcr.Page))
                {
                    documentContainerFile.PageCollection[pageOcr.Page] = new DocumentPage();
                }

                var documentPage = documentContainerFile.PageCollection[pageOcr.Page];

                documentPage.Page = pageOcr.Page;
                documentPage.OcrPage = pageOcr;
            }
        }

        private static void UpdateDocumentByTableResults(DocumentContainer documentContainer,
            RecognitionDocument recognitionDocument)
        {
            // Each result row's Rules is cleared before the table is added, so the container never
            // receives those rule objects. Tables are added in the order the recognition document
            // lists them. A null DataTables list adds nothing.
            if (documentContainer == null ||
                recognitionDocument == null)
            {
                _log.Warn("UpdateDocumentByTableResults - documentContainer == null || recognitionDocument == null");
                return;
            }

            List<LineItemDataTable> resultDataTables = recognitionDocument.DataTables;
            if (resultDataTables != null)
            {
                foreach (LineItemDataTable resultDataTable in resultDataTables)
                {
                    foreach (var resultDataRow in resultDataTable.Rows)
                    {
                        resultDataRow.Rules = null;
                    }

                    // Add to DocumentContainer
                    documentContainer.AddResult(resultDataTable);
                }
            }
        }

        private static void WriteClassificationResults(DocumentContainerFile documentContainerFile,
            RecognitionDocument recognitionDocument)
        {
            // Makes sure there is a page entry for every recognized page and replaces that page's
            // classifier results. The stored list is cleared first, so results from an earlier run
            // do not mix with the new ones.
            if (documentContainerFile == null ||
                recognitionDocument == null)
            {
                _log.Warn("WriteClassificationResults - documentContainerFile == null || recognitionDocument == null");
                return;
            }

            foreach (var recognitionPage in recognitionDocument.Pages.Values)
            {
                if (!documentContainerFile.PageCollection.ContainsKey(recognitionPage.Page))
                {
                    documentContainerFile.PageCollection.Add(recognitionPage.Page, new DocumentPage());
                }

                documentContainerFile.PageCollection[recognitionPage.Page].Page = recognitionPage.Page;

                var documentContainerPageCollection = documentContainerFile.PageCollection[recognitionPage.Page].ClassifierResults;
                documentContainerPageCollection.Clear();

                if (recognitionPage.ClassifierResults.Any())
                {
                    documentContainerPageCollection.AddRange(recognitionPage.ClassifierResults.Take(
                        Math.Max(2, recognitionPage.ClassifierResults.Count)));
                }
            }
        }

        /// <summary>
        /// Updates the document by field results.
        /// </summary>
        /// <param name="recognitionDocument">The recognition document.</param>
        /// <param name="fieldService">The field service.</param>
        /// <param name="documentContainer">The document container.</param>
        private static void UpdateDocumentByFieldResults(RecognitionDocument recognitionDocument, IFieldService fieldService, DocumentContainer documentContainer)
        {
            // Copies selected final results into container properties, and each block is skipped
            // when the field service does not define its field. Supplier number, barcode, assigned
            // user, input type and import batch overwrite the container only when the result has
            // text, so earlier values survive an empty result. The organization levels are always
            // overwritten, and a missing result clears both key and text.
            if (recognitionDocument == null ||
                documentContainer == null)
            {
                _log.Warn(
                    "UpdateDocumentByFieldResults - recognitionDocument == null || documentContainer == null");
                return;
            }

            RecognitionResult result;

            Field field = null;

            #region Legacy -> Only EInvoices

            // A non-empty SupplierRefId result becomes the container's SenderNumber.
            field = fieldService.GetFieldByInternalName("SupplierRefId");

            if (field != null)
            {
                result = recognitionDocument.GetFinalResult(field);
                if (result != null && !string.IsNullOrEmpty(result.Text))
                {
                    documentContainer.SenderNumber = result.Text;
                }
            }

            #endregion Legacy -> Only EInvoices

            field = fieldService.GetFieldByInternalName("Barcode");

            if (field != null)
            {
                result = recognitionDocument.GetFinalResult(field);

                if (result != null && !string.IsNullOrEmpty(result.Text))
                {
                    documentContainer.Barcode = result.Text;
                }
            }

            field = fieldService.GetFieldByInternalName("AssignedUser");

            if (field != null)
            {
                result = recognitionDocument.GetFinalResult(field);

                if (result != null && !string.IsNullOrEmpty(result.Text))
                {
                    documentContainer.AssignedUser = result.Text;
                }
            }

            #region OrganizationvalreZas

            var fieldPersonalAccount = fieldService.GetFieldByInternalName("PersonalAccount");
            if (fieldPersonalAccount != null)
            {
                result = recognitionDocument.GetFinalResult(fieldPersonalAccount);
                if (result != null)
                {
                    // If the internal value is not an IValueRow, for example a plain string, the
                    // key becomes empty while the result text is still copied. The same rule
                    // applies to organization levels 2 to 7 below.
                    documentContainer.PersonalAccount = ((result.InternalValue as IValueRow)?.Key) ?? string.Empty;
                    documentContainer.PersonalAccountText = result.Text;
                }
                else
                {
                    documentContainer.PersonalAccount = string.Empty;
                    documentContainer.PersonalAccountText = string.Empty;
                }
            }

            var fieldDefinitionOrgLevel = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa2");
            if (fieldDefinitionOrgLevel != null)
            {
                result = recognitionDocument.GetFinalResult(fieldDefinitionOrgLevel);
                if (result != null)
                {
                    documentContainer.CompanyOrganizationvalreZa2 = ((result.InternalValue as IValueRow)?.Key) ?? string.Empty;
                    documentContainer.CompanyOrganizationvalreZa2Text = result.Text;
                }
                else
                {
                    documentContainer.CompanyOrganizationvalreZa2 = string.Empty;
                    documentContainer.CompanyOrganizationvalreZa2Text = string.Empty;
                }
            }

            fieldDefinitionOrgLevel = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");
            if (fieldDefinitionOrgLevel != null)
            {
                result = recognitionDocument.GetFinalResult(fieldDefinitionOrgLevel);
                if (result != null)
                {
                    documentContainer.CompanyOrganizationvalreZa3 = ((result.InternalValue as IValueRow)?.Key) ?? string.Empty;
                    documentContainer.CompanyOrganizationvalreZa3Text = result.Text;
                }
                else
                {
                    documentContainer.CompanyOrganizationvalreZa3 = string.Empty;
                    documentContainer.CompanyOrganizationvalreZa3Text = string.Empty;
                }
            }

            fieldDefinitionOrgLevel = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa4");
            if (fieldDefinitionOrgLevel != null)
            {
                result = recognitionDocument.GetFinalResult(fieldDefinitionOrgLevel);
                if (result != null)
                {
                    documentContainer.CompanyOrganizationvalreZa4 = ((result.InternalValue as IValueRow)?.Key) ?? string.Empty;
                    documentContainer.CompanyOrganizationvalreZa4Text = result.Text;
                }
                else
                {
                    documentContainer.CompanyOrganizationvalreZa4 = string.Empty;
                    documentContainer.CompanyOrganizationvalreZa4Text = string.Empty;
                }
            }

            fieldDefinitionOrgLevel = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa5");
            if (fieldDefinitionOrgLevel != null)
            {
                result = recognitionDocument.GetFinalResult(fieldDefinitionOrgLevel);
                if (result != null)
                {
                    documentContainer.CompanyOrganizationvalreZa5 = ((result.InternalValue as IValueRow)?.Key) ?? string.Empty;
                    documentContainer.CompanyOrganizationvalreZa5Text = result.Text;
                }
                else
                {
                    documentContainer.CompanyOrganizationvalreZa5 = string.Empty;
                    documentContainer.CompanyOrganizationvalreZa5Text = string.Empty;
                }
            }

            fieldDefinitionOrgLevel = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa6");
            if (fieldDefinitionOrgLevel != null)
            {
                result = recognitionDocument.GetFinalResult(fieldDefinitionOrgLevel);
                if (result != null)
                {
                    documentContainer.CompanyOrganizationvalreZa6 = ((result.InternalValue as IValueRow)?.Key) ?? string.Empty;
                    documentContainer.CompanyOrganizationvalreZa6Text = result.Text;
                }
                else
                {
                    documentContainer.CompanyOrganizationvalreZa6 = string.Empty;
                    documentContainer.CompanyOrganizationvalreZa6Text = string.Empty;
                }
            }

            fieldDefinitionOrgLevel = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa7");
            if (fieldDefinitionOrgLevel != null)
            {
                result = recognitionDocument.GetFinalResult(fieldDefinitionOrgLevel);
                if (result != null)
                {
                    documentContainer.CompanyOrganizationvalreZa7 = ((result.InternalValue as IValueRow)?.Key) ?? string.Empty;
                    documentContainer.CompanyOrganizationvalreZa7Text = result.Text;
                }
                else
                {
                    documentContainer.CompanyOrganizationvalreZa7 = string.Empty;
                    documentContainer.CompanyOrganizationvalreZa7Text = string.Empty;
                }
            }

            #endregion

            #region Import related fields

            field = fieldService.GetFieldByInternalName("DocumentInputType");

            if (field != null)
            {
                result = recognitionDocument.GetFinalResult(field);

                if (result != null)
                {
                    if (!string.IsNullOrEmpty(result.Text))
                    {
                        documentContainer.DocumentInputType = result.Text;
                    }
                }
            }

            field = fieldService.GetFieldByInternalName("ImportBatchNumber");

            if (field != null)
            {
                result = recognitionDocument.GetFinalResult(field);

                if (result != null)
                {
                    if (!string.IsNullOrEmpty(result.Text))
                    {
                        documentContainer.ImportBatchNumber = result.Text;
                    }
                }
            }

            #endregion

            #region PageNumber

            field = fieldService.GetFieldByInternalName("PageNumber");

            if (field != null)
            {
                result = recognitionDocument.GetFinalResult(field);

                if (result != null)
                {
                    if (result.InternalValue != null)
                    {
                        // Only a decimal internal value that is not zero is written. For example,
                        // decimal 3 gives "3", while an int value or decimal 0 leaves PageNumber
                        // unchanged.
                        if (result.InternalValue is decimal value)
                            if (value != 0)
                                documentContainer.PageNumber = result.InternalValue.ToString();
                    }
                }
            }

            #endregion
        }

        /// <summary>
        ///     Sets the and get client external number.
        /// </summary>
        /// <param name="clientService"></param>
        /// <param name="document">The document.</param>
        /// <param name="profile">The profile.</param>
        /// <returns>The client external.</returns>
        /// <exception cref="System.OperationCanceledException">Client Recognition is not enabled!</exception>
        private static string SetAndGetClientExternalNumber(IClientService clientService, DocumentContainer document,
            Profile profile)
        {
            // All clients of the profile are loaded up front, because the branches below match the
            // number against them or fall back to the only client.
            List<Client> allClientsOfTheProfile = clientService.GetClients();

            // Source order for the client number is MandantNo, then CompanyOrganizationvalreZa3,
            // then ExternalClientNumber. GetOrCreateDocumentField adds the fallback fields to the
            // document even when they stay empty.
            var mandantNoField = document.GetResultByFieldName("MandantNo");
            if (mandantNoField == null || mandantNoField.IsEmpty)
            {
                mandantNoField = document.GetOrCreateDocumentField("CompanyOrganizationvalreZa3");
                if (mandantNoField.IsEmpty)
                {
                    mandantNoField = document.GetOrCreateDocumentField("ExternalClientNumber");
                }
            }

            // Validity and source are read from whichever field was chosen above, and they decide
            // whether the resolution block below runs.
            var validity = mandantNoField.Validity;
            var recognitionSource = mandantNoField.RecognitionSource;

            var enableClientRecognition =
                profile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableClientRecognition, false);

            // With client recognition off, an empty number is fatal, and the method throws before
            // any lookup.
            if (!enableClientRecognition && mandantNoField.IsEmpty)
            {
                throw new OperationCanceledException(
                    "Client Recognition is not enabled!");
            }

            // The block runs when client recognition is off, or when the chosen field came from
            // recognition or completion by source or validity, or when its validity is New and
            // safe. Otherwise the method returns null without touching the document.
            if (!(enableClientRecognition && recognitionSource != RecognitionSource.Recognized &&
                  !validity.IsUserOrCompletion() &&
                  recognitionSource != RecognitionSource.Completion) ||
                validity.Source == ValiditySource.New && validity.IsSafe())
            {
                // Whichever of the three fields was chosen is renamed to ExternalClientNumber, so
                // the number is found under that internal name from now on.
                mandantNoField.InternalNameOfField = "ExternalClientNumber";
                var clientExternalNumber = mandantNoField.Text;

                // A blank number with a positive header ClientId takes that client's external
                // number and writes it into the field.
                if (string.IsNullOrWhiteSpace(clientExternalNumber) && (document.Header.ClientId > 0))
                {
                    //holt mandaten extenal nummer über die clientId vom document
                    var client = allClientsOfTheProfile.FirstOrDefault(x => x.Id == document.Header.ClientId);
                    if (client != null)
                    {
                        clientExternalNumber = client.ExternalNumber;
                        mandantNoField.Set(clientExternalNumber);
                    }
                }

                // This reads the same setting as enableClientRecognition above, so both variables
                // hold the same value.
                var clientRecognitionEnabled = profile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableClientRecognition, false);

                // wenn noch immer leere externe Mandantennummer
                if (string.IsNullOrWhiteSpace(clientExternalNumber))
                {
                    // When the number is still blank and the profile has exactly one client, that
                    // client is used and written to the header. With more clients, or with none,
                    // an empty string is returned if the profile allows working without clients,
                    // which is the default, or if client recognition is on. Otherwise the method
                    // throws.
                    if (allClientsOfTheProfile.Count == 1)
                    {
                        var client = allClientsOfTheProfile[0];
                        clientExternalNumber = client.ExternalNumber;
                        document.Header.ClientId = client.Id;
                        mandantNoField.Set(clientExternalNumber);
                    }
                    else
                    {
                        var canUseOhneMandanten =
                            profile.GetCustomSettingValue(ProfileCustomSettingConstants.CanUseCaptureThisWithoutClients, true);
                        if (canUseOhneMandanten || clientRecognitionEnabled)
                        {
                            return string.Empty;
                        }
                        else
                        {
                            throw new OperationCanceledException(
                                $"Der Mandant muss über den Import mitgegeben werden! Alternativ aktivieren Sie die Mandantenerkennung im Profil!");
                        }
                    }
                }
                else
                {
                    // Matching ignores leading zeros on both sides. For example, "00123" matches a
                    // client stored as "123".
                    var client = allClientsOfTheProfile.FirstOrDefault(x => 
                        x.ExternalNumber.TrimStart(new []{'0'}) == clientExternalNumber.TrimStart(new []{'0'}));

                    if (client == null)
                    {
                        // When no client matches, a profile with a single client still uses it.
                        // With several clients, client recognition on logs the error and returns
                        // an empty string, and with it off the method throws.
                        if (allClientsOfTheProfile.Count == 1)
                        {
                            client = allClientsOfTheProfile[0];
                            document.Header.ClientId = client.Id;
                            clientExternalNumber = client.ExternalNumber;
                            mandantNoField.Set(clientExternalNumber);
                        }
                        else
                        {
                            if (clientRecognitionEnabled)
                            {
                                _log.Error(string.Format("Client with ExternalNo {0} not found!", clientExternalNumber));
                                return string.Empty;
                            }
                            else
                            {
                                throw new OperationCanceledException(
                                    $"Der zugeordnete Mandant mit der externen Nummer '{clientExternalNumber}' exisitert nicht ");
                            }
                        }
                    }
                    else if (client.ExternalNumber != clientExternalNumber)
                    {
                        // The match differed only in leading zeros. The client's stored spelling
                        // replaces the field value, for example "0123" becomes "123", and the
                        // header gets the client's id.
                        clientExternalNumber = client.ExternalNumber;
                        document.Header.ClientId = client.Id;
                        mandantNoField.Set(clientExternalNumber);
                    }
                }

                // Keeps organization level 3 in step with the number. An empty level 3 is looked
                // up by the client number as a key in the first value list of that field. A filled
                // level 3 writes its key into the client field: the IValueRow key, a non-blank
                // string internal value, or otherwise its text. The returned number is not changed
                // by this, and any failure is only logged.
                try
                {
                    var field = document.GetOrCreateDocumentField("CompanyOrganizationvalreZa3");

                    if (field.IsEmpty)
                    {
                        var workingFieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                        var workingField = workingFieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");
                        var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                        var dbsc = valueListService.CreateDatabaseSearchCache(workingField.ValueListIds[0]);

                        var vr = dbsc.GetEntryByKey(clientExternalNumber);

                        if (vr != null)
                        {
                            field.Set(vr);
                        }
                    }
                    else
                    {
                        var textForCompanyOrganizationvalreZa3 = field.Text;
                        if (field.InternalValue != null)
                        {
                            if (field.InternalValue is IValueRow valueRow)
                            {
                                textForCompanyOrganizationvalreZa3 = valueRow.Key;
                            }
                            else if (field.InternalValue is string key && !string.IsNullOrWhiteSpace(key))
                            {
                                textForCompanyOrganizationvalreZa3 = key;
                            }
                        }

                        mandantNoField.Set(textForCompanyOrganizationvalreZa3);
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }

                return clientExternalNumber;
            }

            return null;
        }

        private void InitializeLogService(out ILogService logService, string archiveId)
        {
            // Starts the next log revision for this document id under the recognition step name.
            // The out parameter hands the same service instance back to the caller.
            logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
            logService.SetNextRevision(archiveId, "Erkennung");
        }

        private static void InitializeWithSupplier(out bool withSupplier, Profile profile)
        {
            // The result is true only when the input station has a GetSupplierByFolder setting
            // that is true, or when that setting exists and the profile's GetSupplierByInput is
            // true. The profile setting is never read without the input station setting.
            // Convert.ToBoolean throws on text other than True or False, and the catch then leaves
            // whatever value was already assigned. For example, folder "False" with input "True"
            // gives true.
            withSupplier = false;

            try
            {
                var stationSettings = profile.WorkflowConfig.StationSettings;
                if (stationSettings.ContainsKey("input") &&
                    stationSettings["input"].Settings.ContainsKey("GetSupplierByFolder"))
                {
                    var value = stationSettings["input"].Settings["GetSupplierByFolder"];
                    withSupplier = Convert.ToBoolean(value);

                    if (profile.CustomSettings != null &&
                        profile.CustomSettings.ContainsKey(ProfileCustomSettingConstants.GetSupplierByInput))
                    {
                        withSupplier = withSupplier ||
                                       Convert.ToBoolean(
                                           profile.CustomSettings[ProfileCustomSettingConstants.GetSupplierByInput]);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        private static void AddFieldsFromImportToRecognitionManager(RecognitionManager recognitionManager,
            DocumentContainer documentContainer, ILog log)
        {
            // Starts a fresh list on each call. Fields with source Import, Completion, Recognized
            // or the raw value -1 are added, and all others are skipped with a warning. A warning
            // is also logged for every field that is neither Import nor Completion, so Recognized
            // and -1 fields are both warned about and added.
            recognitionManager.FieldsFromInput = new List<DocumentField>();
            foreach (var importField in documentContainer.FieldCollection.Values)
            {
                if (importField.RecognitionSource != RecognitionSource.Import &&
                    importField.RecognitionSource != RecognitionSource.Completion)
                {
                    log.WarnFormat(
                        "Das Feld {0} kommt nicht aus dem Import sondern aus {1}", importField.FieldName, importField.RecognitionSource);
                }

                if (importField.RecognitionSource == RecognitionSource.Import ||
                    importField.RecognitionSource == RecognitionSource.Completion ||
                    (int)importField.RecognitionSource == -1 ||
                    importField.RecognitionSource == RecognitionSource.Recognized)
                {
                    recognitionManager.FieldsFromInput.Add(importField);
                    log.InfoFormatOrConsole(
                        $"Das Feld {importField.FieldName} wurde mit dem Wert '{importField.Text}' aus {importField.RecognitionSource} übernommen!");
                }
                else
                {
                    log.WarnFormat("Das Feld {0} wurde nicht aus dem Import übernommen!", importField.FieldName);
                }
            }
        }

        private static void AddCompanyOrganizationvalreZaFromImportToDocumentContainer(RecognitionManager recognitionManager,
            DocumentContainer documentContainer, IFieldService fieldService)
        {
            // Handles levels 2 to 7 in turn. A level whose imported field resolves to a value row
            // writes that row's key and display value into the container. A level that does not
            // resolve leaves the container's current values unchanged. Only level 3 with a
            // positive ClientId also sets the header's ClientId.
            const string oe2 = "CompanyOrganizationvalreZa2";
            if (ExtractOrganizationvalreZaRow(recognitionManager, fieldService, oe2, out var v2))
            {
                documentContainer.CompanyOrganizationvalreZa2 = v2.Key;
                documentContainer.CompanyOrganizationvalreZa2Text = v2.DisplayValue;
            }

            const string oe3 = "CompanyOrganizationvalreZa3";
            if (ExtractOrganizationvalreZaRow(recognitionManager, fieldService, oe3, out var v3))
            {
                documentContainer.CompanyOrganizationvalreZa3 = v3.Key;
                documentContainer.CompanyOrganizationvalreZa3Text = v3.DisplayValue;
                if (v3.ClientId > 0)
                {
                    documentContainer.Header.ClientId = v3.ClientId;
                }
            }

            const string oe4 = "CompanyOrganizationvalreZa4";
            if (ExtractOrganizationvalreZaRow(recognitionManager, fieldService, oe4, out var v4))
            {
                documentContainer.CompanyOrganizationvalreZa4 = v4.Key;
                documentContainer.CompanyOrganizationvalreZa4Text = v4.DisplayValue;
            }

            const string oe5 = "CompanyOrganizationvalreZa5";
            if (ExtractOrganizationvalreZaRow(recognitionManager, fieldService, oe5, out var v5))
            {
                documentContainer.CompanyOrganizationvalreZa5 = v5.Key;
                documentContainer.CompanyOrganizationvalreZa5Text = v5.DisplayValue;
            }

            const string oe6 = "CompanyOrganizationvalreZa6";
            if (ExtractOrganizationvalreZaRow(recognitionManager, fieldService, oe6, out var v6))
            {
                documentContainer.CompanyOrganizationvalreZa6 = v6.Key;
                documentContainer.CompanyOrganizationvalreZa6Text = v6.DisplayValue;
            }

            const string oe7 = "CompanyOrganizationvalreZa7";
            if (ExtractOrganizationvalreZaRow(recognitionManager, fieldService, oe7, out var v7))
            {
                documentContainer.CompanyOrganizationvalreZa7 = v7.Key;
                documentContainer.CompanyOrganizationvalreZa7Text = v7.DisplayValue;
            }
        }

        private static bool ExtractOrganizationvalreZaRow(RecognitionManager recognitionManager,
            IFieldService fieldService, string internalFieldNameOfOE, out IValueRow row)
        {
            // SingleOrDefault throws InvalidOperationException when FieldsFromInput holds two
            // fields with the same internal name. A missing field or empty text returns false with
            // a null row.
            var oeField = recognitionManager.FieldsFromInput.SingleOrDefault(f =>
                f.InternalNameOfField == internalFieldNameOfOE);
            if (oeField == null || string.IsNullOrEmpty(oeField.Text))
            {
                row = null;
                return false;
            }

            // When the internal value is not already an IValueRow, the field's text is looked up
            // as a key in the first value list of the field definition. A found row is written
            // back into the field, so later steps see the row. The method returns true only when a
            // row was obtained.
            row = oeField.InternalValue as IValueRow;
            if (row == null)
            {
                var field = fieldService.GetFieldByInternalName(internalFieldNameOfOE);
                var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                var dbsc = valueListService.CreateDatabaseSearchCache(field.ValueLists[0]);

                row = dbsc.GetEntryByKey(oeField.Text);
                if (row != null)
                {
                    oeField.Set(row);
                }
            }

            if (row == null)
            {
                return false;
            }

            return true;
        }

        private static void ClearNonImportValuesOnStartIfNecessary(Profile profile, DocumentContainer documentContainer)
        {
            // Clearing happens only when the profile's Recognition_ClearNonImportValuesOnStart
            // setting is true, and it defaults to false.
            if (!profile.GetCustomSettingValue(ProfileCustomSettingConstants
                .Recognition_ClearNonImportValuesOnStart, false))
            {
                return;
            }

            ClearNonImportValues(documentContainer, profile);
        }

        private void AddLineItemsFromImportToRecognitionManager(RecognitionManager recognitionManager,
            DocumentContainer documentContainer, Profile profile)
        {
            // Skipped when non-import values are cleared on start. Only line items whose source is
            // Import go into a new dictionary. When the container has no line items,
            // LineItemsFromInput is not assigned at all.
            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants
                .Recognition_ClearNonImportValuesOnStart, false))
            {
                return;
            }

            if (documentContainer.LineItemData != null && documentContainer.LineItemData.Any())
            {
                recognitionManager.LineItemsFromInput = documentContainer.LineItemData
                    .Where(x => x.Value.RecognitionSource == RecognitionSource.Import)
                    .ToDictionary(c => c.Key, c => c.Value);
            }
        }

        /// <summary>
        ///     Adds the final results to document container.
        /// </summary>
        /// <param name="workingRecognitionDocument">The recognition document.</param>
        /// <param name="documentContainer">The document container.</param>
        /// <param name="fieldService">The field service.</param>
        /// <param name="profileService"></param>
        /// <param name="profile">The profile.</param>
        private void AddFinalResultsFromRecognitionDocumentToDocumentContainer(RecognitionDocument workingRecognitionDocument, DocumentContainer documentContainer,
            IFieldService fieldService, IProfileService profileService, Profile profile)
        {
            // Chooses the field set from the doctype result. An internal value that parses as a
            // positive integer selects that doctype's fields, so "12" gives the fields of doctype
            // 12, while "0" or "abc" fall back to the profile's relevant fields. The first pass
            // adds each non-doctype field as recognized when a result exists, or as non-recognized
            // when the result is null or missing. The second pass adds results for other fields.
            // Failures in the first pass are logged per field.
            var doctypeResult = workingRecognitionDocument.GetDoctypeResult();
            List<Field> fields;
            var addedFields = new List<Field>();

            if (doctypeResult != null
                && int.TryParse(doctypeResult.InternalValue?.ToString() ?? string.Empty, out var i)
                && i > 0)
            {
                var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
                fields = doctypeService.GetFieldsForDoctype(i);
            }
            else
            {
                fields = profileService.GetRelevantFieldsForProfile(profile);
            }

            foreach (var field in fields)
            {
                try
                {
                    if (field.IsDoctypeField)
                    {
                        continue;
                    }

                    // Results are looked up by field name here, while the second pass below
                    // resolves them by FieldId.
                    if (workingRecognitionDocument != null && workingRecognitionDocument.Results.TryGetValue(field.Name, out RecognitionResult recognitionResult))
                    {
                        if (recognitionResult != null)
                        {
                            // A result without a linked Supplier gets -1 as its supplier id.
                            var supplierId = (recognitionResult.LinkedSupplier as Supplier)?.Id ?? -1;

                            addedFields.Add(field);
                            var df = DocumentContainerUtils.AddRecognizedField(documentContainer, field.Name, field.InternalName, field.Id,
                                recognitionResult.Line, recognitionResult.Page,
                                recognitionResult.Region,
                            recognitionResult.Text, recognitionResult.InternalValue, recognitionResult.Dark,
                                recognitionResult.Validity,
                                true, true, recognitionResult.RecognitionType,
                                recognitionResult.RecognitionSource, supplierId, field.DoctypeId, recognitionResult.SecurityStageType, recognitionResult.Alternatives, recognitionResult.LookupViewResult, recognitionResult.AlternativeResults);

                            df.LearningFieldId = recognitionResult.LearningFieldId;
                        }
                        else
                        {
                            // Feld "leer zurückgeliefert"
                            DocumentContainerUtils.AddNonRecognizedField(documentContainer, field.Name, field.Id, field.DoctypeId,
                                field.InternalName, true, true);
                        }
                    }
                    else
                    {
                        // Feld "gar nicht zurückgeliefert"
                        DocumentContainerUtils.AddNonRecognizedField(documentContainer, field.Name, field.Id, field.DoctypeId, field.InternalName,
                            true, true);
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }

            // The second pass is not guarded per result. A result whose field has a positive id is
            // added only when the container lacks that field name or the result has text, and it
            // is skipped if the first pass already added the field. An empty doctype result is
            // skipped when a doctype field already exists. Results without a resolvable field are
            // added by FieldName only when the container does not have that name yet.
            if (workingRecognitionDocument?.Results != null)
            {
                //each recognition result which belongs to a Field
                foreach (RecognitionResult recResult in workingRecognitionDocument.Results.Values)
                {
                    var field = recResult.FieldId > 0 ? fieldService.GetField(recResult.FieldId) : null;

                    if (field != null)
                    {
                        if (!documentContainer.FieldCollection.ContainsKey(field.Name) ||
                            !string.IsNullOrEmpty(recResult.Text))
                        {
                            if (field.IsDoctypeField && string.IsNullOrEmpty(recResult.Text) &&
                                documentContainer.GetDoctypeField() != null)
                            {
                                //there exist a doctypeField and the field is DoctypeField but is not set to empty
                                continue;
                            }
                            if (addedFields.Contains(field))
                                continue;
                            DocumentContainerUtils.AddRecognizedField(documentContainer, field.Name, field.InternalName, field.Id,
                                recResult.Line, recResult.Page,
                                recResult.Region,
                                recResult.Text, recResult.InternalValue, recResult.Dark, recResult.Validity,
                                false, false, recResult.RecognitionType,
                                recResult.RecognitionSource, -1, field.DoctypeId, recResult.SecurityStageType, recResult.Alternatives, recResult.LookupViewResult);
                        }
                    }
                    else if (!documentContainer.FieldCollection.ContainsKey(recResult.FieldName))
                    {
                        DocumentContainerUtils.AddRecognizedField(documentContainer, recResult.FieldName, null, recResult.FieldId, recResult.Line, recResult.Page, recResult.Region,
                            recResult.Text, recResult.InternalValue, recResult.Dark, recResult.Validity,
                            false, false, recResult.RecognitionType,
                            recResult.RecognitionSource, -1, -1, recResult.SecurityStageType, recResult.Alternatives, recResult.LookupViewResult);
                    }
                }
            }
        }

        public void serializeObject(DocumentContainer documentContainer)
        {
            // Writes the container as XML to a fixed file on the C drive, replacing any earlier
            // content. Any exception is printed to the console and not rethrown.
            try
            {
                var documentSerializer = new XmlSerializer(typeof(DocumentContainer));
                using (var sw = new System.IO.StreamWriter(@"C:\documentContainer.xml"))
                {
                    documentSerializer.Serialize(sw, documentContainer);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        private void InitializeProfile(out Profile profile, DocumentContainer documentContainer)
        {
            // The profile is found by the header's assigned profile name. The header's profile id
            // is filled only when it is zero or below, so an existing positive id is kept even if
            // it differs from the found profile.
            profile = _recognitionManager.Manager.ProfileService
                        .GetByName(documentContainer.Header.AssignedProfileName);

            if (documentContainer.Header.AssignedProfileId <= 0)
            {
                // Set new Profile.Id because profile name was changed!
                documentContainer.Header.AssignedProfileId = profile.Id;
            }
        }

        private void InitializeEmailProperties(Profile profile)
        {
            // A null profile clears the name. An empty DisplayName is not null, so it is used as
            // it is instead of falling back to Name.
            if (profile == null)
                EmailProperties.ProfileName = string.Empty;
            else EmailProperties.ProfileName = profile.DisplayName ?? profile.Name;
        }
        #endregion Private functions
    }

    #endregion WorkstationRecognitionImpl
}

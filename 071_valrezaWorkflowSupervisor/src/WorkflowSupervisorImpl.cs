/*
 * Runs the server side of a document workflow: the constructor registers modules in the shared
 * Kernel, and Initialize, guarded by _initializeLock and _isInitialized, loads station settings,
 * workflow config, storage, routing, logging and learning profiles in a fixed order. Remote calls
 * then use that state. LoadConfigSettings resolves a workstation, reloads profiles when the
 * last-change stamp is newer than _lastProfileLoad, and builds per-profile settings.
 * CreateDocument routes and persists a new document, and the two RecoverDocument overloads return
 * an existing one to InProcessing. Each database operation gets a fresh SupervisorSqlQueries bound
 * to LtDbConnectionString, and most failures come back as Error results.
 */
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Exceptions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.Learning;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.HealthMonitor;
using valreza.Learning.Core.Services.Licensing;
using valreza.Learning.Data.Cache;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.VersionUpdater;
using valreza.VersionUpdater.VersionUpdates;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Data;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core.Logging;
using valreza.Workflow.Core.Supervisor;
using valreza.Workflow.Dispatcher;
using valreza.Workflow.Supervisor.SqlQueries;
using Ninject;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Ninject.Planning.Targets;

namespace valreza.Workflow.Supervisor
{
    public partial class WorkflowSupervisorImpl : WorkflowSupervisorBase
    {
        /// <summary>
        /// Created once per instance in the constructor and written to the debug log, so separate
        /// supervisor instances can be told apart in log output.
        /// </summary>
        public readonly Guid WorkflowSupervisorImplInstanceId;

        /// <summary>
        /// Set true only at the very end of a fully successful Initialize. It is volatile so a read
        /// outside the lock sees the latest value; a later Initialize call then returns true
        /// without repeating startup.
        /// </summary>
        private volatile bool _isInitialized;
        private readonly IProfileService _profileService;
        private readonly object _initializeLock = new object();

        /// <summary>
        /// Replaced with a new list on every LoadLearningProfiles call, and LoadConfigSettings
        /// iterates it to build per-profile settings.
        /// </summary>
        private IList<Profile> _profiles;
        /// <summary>
        /// The default profile from IProfileService; it may be null, and only its logging is
        /// skipped in that case.
        /// </summary>
        private Profile _profile;

        private DateTime _lastLtDbCheck = DateTime.MinValue;
        /// <summary>
        /// MinValue means no profile load has happened yet, so any later last-change stamp compares
        /// as newer and forces a reload in LoadConfigSettings.
        /// </summary>
        private DateTime _lastProfileLoad = DateTime.MinValue;
        private DateTime _lastWfDbCheck = DateTime.MinValue;

        public WorkflowSupervisorImpl()
        {
            WorkflowSupervisorImplInstanceId = Guid.NewGuid();

            if (_log.IsDebugEnabled)
                _log.DebugFormat("WorkflowSupervisorImplInstance with Id: {0} created", WorkflowSupervisorImplInstanceId);

            // The three modules are registered in the shared Kernel before the IProfileService
            // lookup below, which resolves from that same Kernel.
            Kernel.Instance.Register(new RepositoryModule());
            Kernel.Instance.Register(new ServiceModule());
            Kernel.Instance.Register(new VersionUpdaterModule());

            _profileService = Kernel.Instance.Get<IProfileService>();
        }

        /// <summary>
        /// Loads the active profiles and the default profile. On the first load it also runs the
        /// one-time updater hotfixes, then switches the profile service off the database. Any
        /// failure outside the hotfix block is logged and rethrown as OperationCanceledException
        /// with the cause inside. Initialize lets that exception propagate; LoadConfigSettings
        /// turns it into an Error result.
        /// </summary>
        protected void LoadLearningProfiles()
        {
            try
            {
                // The previous list object is emptied before the field is pointed at the freshly
                // loaded list.
                _profiles?.Clear();
                // Only profiles whose IsActive is true are kept, even among those the service
                // returns as active.
                _profiles = _profileService.GetAllActiveProfiles().Where(x => x.IsActive).ToList();

                // An empty result is only a warning. Loading continues, and LoadConfigSettings
                // will then return just the Global section and re-check for changes on every call.
                if (!_profiles.Any())
                {
                    _log.WarnFormat("No Active Profiles Found!");
                }

                _profile = _profileService.GetDefaultProfile();

                if (_profile != null)
                {
                    _log.InfoFormat("Load {0} as default Profile", _profile.DisplayName);
                }

                //First Profile Load -> Run updates
                if (!_updaterHotfixesExecuted)
                {
                    // This block has its own catch, so a failing hotfix is logged without aborting
                    // the profile load. _updaterHotfixesExecuted then stays false and the whole
                    // block runs again on the next load.
                    try
                    {
                        DebugCTTools.WriteLine4Debug("Check to RunCurrentUpdaterHotfixes", true);
                        if (_profile.IsBookingProduct())
                        {
                            // For booking products it runs, in order: the current updater
                            // hotfixes, the completion display-name translation, the default field
                            // types, and the default table-statistics configurations. The last
                            // step receives the four services resolved just above.
                            IServiceFactory serviceFactory = new ServiceFactory();
                            var cacheConfigService = serviceFactory.Get<ITablesStatisticConfigurationService>();
                            var fieldService = Kernel.Instance.Get<IFieldService>();
                            var lineItemService = Kernel.Instance.Get<ILineItemService>();
                            var doctypeService = Kernel.Instance.Get<IDoctypeService>();

                            var standardSettings = new StandardBookingSettings();
                            standardSettings.RunCurrentUpdaterHotfixes();
                            TranslationUpdater.TranslateCompletionDisplayNames(fieldService);
                            standardSettings.SetDefaultFieldtypesIfEmpty();
                            StandardBookingSettings.SetDefaultTablesStatisticConfigurations(cacheConfigService,
                                lineItemService, fieldService, doctypeService);
                        }

                        //Check Licensing Counted Column
                        LicensingCounterHelper.UpdateLicCountedColumnInDatabase();
                        
                        // Reached only after every step above succeeded, including the licensing
                        // counted-column update.
                        _updaterHotfixesExecuted = true;
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }

                    //Disable DB Communication for Profilehandling after first Load
                    _profileService.DisableDbCommunication();
                }

                // Set on every load, so the staleness check in LoadConfigSettings compares against
                // the latest load.
                _lastProfileLoad = DateTime.Now;
            }
            catch (Exception ex)
            {
                // The original exception becomes the inner exception, so callers can still inspect
                // the underlying cause.
                if (_log.IsErrorEnabled)
                    _log.Error("Laden von Profilen fehlgeschlagen", ex);
                throw new OperationCanceledException("LoadLearningProfiles failed", ex);
            }
        }

        /// <summary>
        /// Builds a TrackingRepository on a new SqlServer instance initialized with
        /// LtDbConnectionString; any error is logged and rethrown unchanged.
        /// </summary>
        private ITrackingRepository CreateTrackingRepository()
        {
            try
            {
                var sqlInstance = new SqlServer();
                sqlInstance.Initialize(LtDbConnectionString);

                var trackingrepository = new TrackingRepository(sqlInstance);
                return trackingrepository;
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("Fehler bei der Erstellung des TrackingRepositories", ex);
                throw;
            }
        }

        /// <summary>
        /// The same connection string is used to initialize every SqlServer instance and the
        /// connection factory in this class.
        /// </summary>
        public override string GetUsedDatabase()
        {
            return LtDbConnectionString;
        }

        /// <summary>
        /// Called once per operation that needs SQL, so each caller gets its own SqlServer
        /// instance. Construction or Initialize errors are logged and rethrown with the original
        /// stack.
        /// </summary>
        private ISupervisorSqlQueries CreateSupervisorSqlQueries()
        {
            try
            {
                var sqlInstance = new SqlServer();
                sqlInstance.Initialize(LtDbConnectionString);

                var supervisorQueries = new SupervisorSqlQueries(sqlInstance);
                return supervisorQueries;
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("Fehler bei der Erstellung der SupervisorSqlQueries", ex);
                throw;
            }
        }

        /// <summary>
        /// Performs startup under _initializeLock. WorkflowFullConfigData must be loaded before
        /// InitializeStorage, the routing objects and the dispatcher, since all of them take it as
        /// input. It returns false if the storage logger or the supervisor logger reports failure.
        /// In that case _isInitialized stays false, and a later call repeats the whole sequence.
        /// </summary>
        public override bool Initialize()
        {
            lock (_initializeLock)
            {
                // This runs on every call, before the early return, so the connection factory is
                // set up again even when startup already finished.
                var dbConnectionFactoryService = Kernel.Instance.Get<IDBConnectionFactory>();
                dbConnectionFactoryService.Setup(LtDbConnectionString);
                
                // Doing a safety check
                if (_isInitialized) return true;
                
                // Load the complete config
                var settings = LoadConfigSettings();
                // A missing Workflow app setting yields null, which is passed to
                // GetWorkflowConfigData as is.
                var workFlowName = ConfigurationManager.AppSettings["Workflow"];
                
                var supervisorQueries = CreateSupervisorSqlQueries();
                WorkflowFullConfigData = supervisorQueries.GetWorkflowConfigData(workFlowName);
                
                #region Reset Documents & Locks

                try
                {
                    // Passes a cutoff one minute before now (a start at 10:00 gives 09:59) and
                    // then clears all document locks. A failure here is only logged, so startup
                    // continues.
                    supervisorQueries.ResetInProcessingDocumentsByDateTime(DateTime.Now.AddMinutes(-1));
                    supervisorQueries.ResetDocumentLocks();
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }

                #endregion

                // Exceptions inside storage setup surface from InitializeStorage as
                // OperationCanceledException. A false result stops startup with _isInitialized
                // still false.
                if (!InitializeStorage(settings)) return false;

                CaptureThisPathHelper.CleanUpFileCache();
                
                #region Load of external assemblies

                List<string> loadingErrors;
                // The error list filled by LoadAssemblies is handed to
                // IAssemblyService.LoadAssemblies.
                var assemblyLoadingResult = LoadAssemblies(out loadingErrors);

                var assemblyService = Kernel.Instance.Get<IAssemblyService>();
                assemblyService.LoadAssemblies(loadingErrors);

                #endregion

                #region Initialize Routing-/DecisionMaker Logic

                // Every station with a CustomRouting name gets its own routing object, created and
                // initialized with that station's RoutingConfig. Only the last one found becomes
                // the dispatcher's router. For example, if stations A and B both name custom
                // routing, B's object is passed to the dispatcher. With none, the default
                // RoutingRules is used.
                IRoutingRules foundRoutingModule = null;
                
                // For one the routing rule objects 
                foreach (var stationsList in WorkflowFullConfigData.ProcessingConfigDataByStep.Values)
                {
                    foreach (var station in stationsList)
                    {
                        if (!string.IsNullOrEmpty(station.CustomRouting))
                        {
                            var assemblyManager = Kernel.Instance.Get<IAssemblyService>();
                            station.RoutingObject = assemblyManager.GetInterfaceObject<IRoutingRules>(station.CustomRouting);
                            foundRoutingModule = station.RoutingObject;
                            station.RoutingObject.Initialize(settings, WorkflowFullConfigData, station.RoutingConfig);
                        }
                    }
                }
                
                // Create default routing rule
                if (foundRoutingModule == null)
                    foundRoutingModule = new RoutingRules();
                
                // CreateDocument later calls this dispatcher's DecisionMaker.Decide and then its
                // Router.Evaluate.
                _dispatcher = new WorkflowDispatcherImpl(foundRoutingModule, new DecisionMaker(WorkflowFullConfigData));
                _dispatcher.Initialize(settings, WorkflowFullConfigData);

                #endregion

                #region Initialize Logging

                // If the supervisor logger reports failure, startup stops before error handling,
                // profile loading and the workstation reset.
                _logger = new SimpleSupervisorLogImpl();
                if (!_logger.Initialize(settings))
                {
                    return false;
                }
                InitializeErrorHandling(settings);
                
                #endregion

                // An exception here escapes Initialize as OperationCanceledException and leaves
                // _isInitialized false.
                LoadLearningProfiles();
                
                RunUpdatesWithProfile();

                var healthMonitorService = Kernel.Instance.Get<IHealthMonitorService>();
                // All active workstations are reset through the health monitor just before the
                // supervisor is marked initialized.
                healthMonitorService.ResetAllActiveWorkstations();

                _isInitialized = true;
                
                return _isInitialized;
            }
        }

        /// <summary>
        /// Creates the server file-system storage over WorkflowFullConfigData, so Initialize must
        /// have loaded that data first. If the storage exposes a logger and that logger's
        /// Initialize returns false, this returns false. Any exception is rethrown as
        /// OperationCanceledException with the cause inside.
        /// </summary>
        private bool InitializeStorage(Dictionary<string, string> settings)
        {
            #region Initialize Storage

            try
            {
                _storage = new ServerFileSystemStorage(WorkflowFullConfigData);
                _storage.Initialize(settings, WorkflowFullConfigData);
                if (_storage.Logger != null)
                {
                    if (!_storage.Logger.Initialize(settings))
                    {
                        return false;
                    }
                    _storage.InitializeErrorHandling(settings);
                }
            }
            catch (Exception ex)
            {
                throw new OperationCanceledException("Fehler bei der Storage Initialisierung", ex);
            }

            #endregion

            return true;
        }

        /// <summary>
        /// Initialize passes this same dictionary to the storage, the routing objects, the
        /// dispatcher and the supervisor logger.
        /// </summary>
        private Dictionary<string, string> LoadConfigSettings()
        {
            var stationConfigService = Kernel.Instance.Get<IStationConfigService>();
            var settings = stationConfigService.LoadConfigSettings();
            return settings;
        }

        /// <summary>
        /// Fills profileSettingsOut with a "Global" section plus one entry per profile holding that
        /// station type's settings. It marks the station active first, then resolves the
        /// workstation id; an unknown station ends the call with Error.
        /// </summary>
        public override RemoteCallResult LoadConfigSettings(ref Dictionary<string, Dictionary<string, string>> profileSettingsOut, WorkstationConfigData identityDescIn)
        {
            if (identityDescIn == null) throw new ArgumentNullException(nameof(identityDescIn));

            if (_log.IsDebugEnabled)
                _log.DebugFormat("LoadConfigSettings(settingsOut..., identityDescIn={0}",
                    identityDescIn);

            // The station is marked active before the id lookup, so even a call that ends in Error
            // has already recorded the ping.
            OnStationPing(identityDescIn);

            // Stays -1 only if GetWorkstationId throws, and the catch then returns Error, so -1
            // never reaches the output.
            int workStationId = -1;
            var supervisorQueries = CreateSupervisorSqlQueries();
            try
            {
                supervisorQueries.GetWorkstationId(identityDescIn.Name, "LoadConfigSettings", out workStationId);
            }
            catch (Exception ex)
            {
                if (_log.IsWarnEnabled)
                    _log.Warn("Station Id ist nicht gefunden");
                var message = ex.Message;

                // The lookup failure goes to the supervisor logger at Info level, and the same
                // exception message is returned to the client.
                _logger?.OnLoggingEvent(new LoggingEventArgs(message, LogMessageType.Info,
                    "Read Config settings.", nameof(LoadConfigSettings),
                    "Workstation: " + identityDescIn.Name));

                return new RemoteCallResult(CallReturnValue.Error, message,
                    string.Empty);
            }

            // The resolved id is written back into the caller's identity object.
            identityDescIn.Id = workStationId.ToString();

            // Check for ProfileChanges
            if (_profiles == null || _profiles.Count == 0 || _lastProfileLoad.AddSeconds(1) < DateTime.Now)
            {
                #region Check Profile Changes

                // This check runs when no profiles are loaded, or when the last load is more than
                // one second old. A load at 10:00:00.0 lets calls until 10:00:01.0 skip the
                // last-change query entirely.
                var changeOnService = Kernel.Instance.Get<ILastChangeOnService>();
                var lastChange = changeOnService.GetLastChangeOn();

                // Profiles reload only if something changed after the last load, and IEntityCache
                // is cleared first so the reload starts from an empty cache.
                if (_lastProfileLoad < lastChange)
                {
                    _log.InfoFormat("Reload Profiles");
                    try
                    {
                        var cache = Kernel.Instance.Get<IEntityCache>();
                        cache.Clear();
                        LoadLearningProfiles();
                    }
                    catch (Exception ex)
                    {
                        if (_log.IsWarnEnabled)
                            _log.Warn("Profile können nicht geladen werden.");

                        // _lastProfileLoad is not updated on failure, so the next call tries the
                        // reload again.
                        return new RemoteCallResult(CallReturnValue.Error, "Can not load profiles: " + ex.Message,
                            "Main manager error");
                    }
                }
                #endregion
            }

            try
            {
                // A dictionary passed in by the caller is reused after clearing, so the ref result
                // holds only this call's sections.
                if (profileSettingsOut == null)
                {
                    profileSettingsOut = new Dictionary<string, Dictionary<string, string>>();
                }
                else
                {
                    profileSettingsOut.Clear();
                }

                // The Global section carries the workstation id as a string; id 7 gives
                // Global["WorkstationId"] = "7".
                AppendValbeNoronfig(profileSettingsOut, workStationId);
                
                // An unknown station type throws ArgumentException, which the catch below turns
                // into the general Error result.
                var stationDbConnection = GetStationDBConnection(identityDescIn);
                
                // A single profile without WorkflowConfig or StationSettings ends the call with
                // Error, leaving profileSettingsOut partly filled.
                foreach (var profile in _profiles)
                {
                    if (profile.WorkflowConfig != null && profile.WorkflowConfig.StationSettings != null)
                    {
                        _log.DebugFormat("StationSettings.Count = {0}", profile.WorkflowConfig.StationSettings.Count);

                        UpdateProfileSettings(profileSettingsOut, stationDbConnection, profile);
                    }
                    else
                    {
                        if (_log.IsWarnEnabled)
                            _log.Warn("Workflowkonfiguration bei dem Profil '" + profile.Name + "' ist nicht gefunden.");
                        return new RemoteCallResult(CallReturnValue.Error,
                            "Can not load config for profile " + profile.Name, "Load config settings error");
                    }
                }

                // This is recorded only after every profile was processed without error.
                _lastClientConfigSettingsLoad.SetConfigSettingsLoad(identityDescIn);
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("Allgemeiner Fehler beim Auslesen der Workflowkonfiguration.", ex);

                return new RemoteCallResult(CallReturnValue.Error,
                    "Allgemeiner Fehler beim Auslesen der Workflowkonfiguration.", "");
            }

            return RemoteCallResult.SuccessfulCall;
        }

        /// <summary>
        /// LoadConfigSettings calls this as its first step after the argument checks.
        /// </summary>
        private static void OnStationPing(WorkstationConfigData identityDescIn)
        {
            SetWorkStationActive(identityDescIn);
        }

        /// <summary>
        /// Adds a section only when the profile has settings for the station key, so profiles
        /// without that key get no entry. The connection key is set or overwritten to
        /// LtDbConnectionString; an input station's section therefore holds
        /// ManagerDbConnectionString set to the supervisor's own connection string.
        /// </summary>
        private void UpdateProfileSettings(Dictionary<string, Dictionary<string, string>> profileSettingsOut, StationDBConnection stationDBConnection, Profile profile)
        {
            if (profile.WorkflowConfig.StationSettings.ContainsKey(stationDBConnection.Station))
            {
                StationSettings stationSetting = profile.WorkflowConfig.StationSettings[stationDBConnection.Station];
                // When Settings is not null, this is the profile's own dictionary. The
                // connection-string write changes the stored profile settings, and the output
                // shares that same object.
                Dictionary<string, string> settings = stationSetting.Settings ?? new Dictionary<string, string>();

                if (!settings.ContainsKey(stationDBConnection.Connection))
                {
                    settings.Add(stationDBConnection.Connection, LtDbConnectionString);
                }
                else
                {
                    settings[stationDBConnection.Connection] = LtDbConnectionString;
                }

                // Add-or-overwrite by profile name, so two profiles with the same Name leave only
                // the later one's settings.
                if (!profileSettingsOut.ContainsKey(profile.Name))
                {
                    profileSettingsOut.Add(profile.Name, settings);
                }
                else
                {
                    profileSettingsOut[profile.Name] = settings;
                }
            }
        }

        /// <summary>
        /// Maps each station type to its lower-case station key plus the shared
        /// ManagerDbConnectionString key; StationType2.Ocr gives ("ocr",
        /// "ManagerDbConnectionString"). Any other type throws ArgumentException.
        /// </summary>
        private static StationDBConnection GetStationDBConnection(WorkstationConfigData identityDescIn)
        {
            StationDBConnection stationDBConnection;
            if (identityDescIn.Type == StationType2.Input)
            {
                stationDBConnection = new StationDBConnection("input", "ManagerDbConnectionString");
            }
            else if (identityDescIn.Type == StationType2.Ocr)
            {
                stationDBConnection = new StationDBConnection("ocr", "ManagerDbConnectionString");
            }
            else if (identityDescIn.Type == StationType2.Recognition)
            {
                stationDBConnection = new StationDBConnection("recognition", "ManagerDbConnectionString");
            }
            else if (identityDescIn.Type == StationType2.Completion)
            {
                stationDBConnection = new StationDBConnection("completion", "ManagerDbConnectionString");
            }
            else if (identityDescIn.Type == StationType2.Export)
            {
                stationDBConnection = new StationDBConnection("export", "ManagerDbConnectionString");
            }
            else if (identityDescIn.Type == StationType2.Custom)
            {
                stationDBConnection = new StationDBConnection("custom", "ManagerDbConnectionString");
            }
            else
            {
                throw new ArgumentException("Unbekannter Stationtyp.");
            }

            return stationDBConnection;
        }

        /// <summary>
        /// Creates Global if it is absent, then sets or overwrites its WorkstationId. The
        /// add-or-set branches work on both a fresh and a reused dictionary.
        /// </summary>
        private static void AppendValbeNoronfig(IDictionary<string, Dictionary<string, string>> profileSettingsOut, int workStationId)
        {
            if (!profileSettingsOut.ContainsKey("Global"))
            {
                profileSettingsOut.Add("Global", new Dictionary<string, string>());
            }

            if (!profileSettingsOut["Global"].ContainsKey("WorkstationId"))
            {
                profileSettingsOut["Global"].Add("WorkstationId", workStationId.ToString());
            }
            else
            {
                profileSettingsOut["Global"]["WorkstationId"] = workStationId.ToString();
            }
        }

        /// <summary>
        /// Rejects a document id that already exists. Otherwise it routes the document, saves it to
        /// storage, and writes the permanent log, the database row and the file records. On failure
        /// it calls CleanUp and returns Error.
        /// </summary>
        public override RemoteCallResult CreateDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn)
        {
            if (docIn == null) throw new ArgumentNullException(nameof(docIn));
            if (identityDescIn == null) throw new ArgumentNullException(nameof(identityDescIn));
            if (_log.IsDebugEnabled)
                _log.DebugFormat("CreateDocument");

            // The reset check runs before any database work, so a client that must reset gets
            // ResetClient without a document being created.
            if (CheckForClientReset(docIn))
                if (ShouldClientReset(identityDescIn))
                {
                    return new RemoteCallResult(CallReturnValue.ResetClient, "ResetRequired", "");
                }

            // Declared before the try so the catch can pass it to CleanUp. It stays empty if
            // reading the header throws.
            var docId = string.Empty;
            try
            {
                docId = docIn.Header.DocumentId.ToString();
                _log.InfoFormat("Create Document for Id: {0}", docId);

                // The time log entry is written before the existence check, so a duplicate create
                // also produces one.
                CreateTimeLogEntry(docIn, identityDescIn, "Create");
                
                var supervisorQueries = CreateSupervisorSqlQueries();
                // A duplicate id returns before CleanUp, so the existing document's data is left
                // untouched.
                if (supervisorQueries.DocumentExists(docId, "CreateDocument"))
                {
                    // DocId already exists
                    return new RemoteCallResult(CallReturnValue.Error, "Document already exists.", docId);
                }

                // Decide takes the document and the caller's processing step. Evaluate turns that
                // decision into a routing result whose NextStep is used both for the storage save
                // and for the NextStep column.
                var decision = _dispatcher.DecisionMaker.Decide(docIn, identityDescIn.ProcessingStep);
                var routingResult = _dispatcher.Router.Evaluate(decision, docIn, identityDescIn.ProcessingStep);

                // The storage save happens before any database write, so a save failure only needs
                // CleanUp. The error text includes _storage.LastError's message when one is set.
                if (!_storage.SaveDocument(docIn, routingResult.NextStep))
                {
                    if (_log.IsErrorEnabled)
                        _log.Error("Dokument konnte in den Storage nicht gespeichert werden: " + docId + ", " + docIn.Header.DocumentId);

                    CleanUp(docId);

                    string errorMessage;
                    if (_storage.LastError != null)
                        errorMessage = "Document can not be saved to server side storage because of following error: " + _storage.LastError.Message + ".";
                    else
                        errorMessage = "Document can not be saved to server side storage.";
                    return new RemoteCallResult(CallReturnValue.Error, errorMessage, docId);
                }
                
                SetProcessedDark(docIn, routingResult);
                
                // Collects the requested property columns with the flag true. An empty list is
                // only logged, and creation continues with the fixed columns below.
                var created = docIn.GetListRequestedProperties(out var columnNames, out var columnValues, true);
                if (created == 0)
                {
                    _logger?.OnLoggingEvent(new LoggingEventArgs("No properties to save",
                        LogMessageType.Info, "Document property save.", "CreateDocument", "Docid: " + docId));
                } 

                // the status is always overwritten
                decision = DocumentStatus.InProcessing;
                // Status, Lock and NextStep are appended last. Enums are written with
                // ToString("D") as their numeric value, so a NextStep whose value is 3 is stored
                // as "3". Lock is always "0".
                columnNames.Add("Status");
                columnValues.Add(decision.ToString("D"));
                
                columnNames.Add("Lock");
                columnValues.Add("0");
                
                columnNames.Add("NextStep");
                columnValues.Add(routingResult.NextStep.ToString("D"));

                // Speicher die Permanent Stammdaten
                var permLogService = Kernel.Instance.Get<IPermanentDocumentLogService>();
                // The permanent log row, keyed by the document id with the barcode and import
                // time, is written before the document row itself.
                var permDocLog = new PermanentDocumentLog();
                permDocLog.ArchiveId = docId;
                permDocLog.Barcode = docIn.Barcode;
                permDocLog.Imported = DateTime.Now;
                permLogService.InsertOrUpdate(permDocLog);

                // Inserts the document row from the parallel name and value arrays; the file
                // records follow through IDocumentService.
                supervisorQueries.CreateDocument(columnNames.ToArray(), columnValues.ToArray());

                // Get DocumentService
                var documentService = Kernel.Instance.Get<IDocumentService>();
                documentService.InsertDocumentFiles(docIn);
            }
            catch (Exception ex)
            {
                // Any exception, including one from storage or the insert steps, is stored in
                // LastError. It triggers CleanUp with whatever id was read so far, which is empty
                // if the header read failed.
                if (_log.IsErrorEnabled)
                    _log.Error("Unerwarteter Fehler beim Erstellen eines neuen Dokumentes", ex);
                LastError = ex;

                _logger?.OnLoggingEvent(new LoggingEventArgs("Unexpected error: " + ex.Message, LogMessageType.Error, "", nameof(CreateDocument), ""));
                
                CleanUp(docId);
                return new RemoteCallResult(CallReturnValue.Error,
                    "Document can not be created because of unexpected error.", docId);
            }

            return RemoteCallResult.SuccessfulCall;
        }

        /// <summary>
        /// After the reset check, returns an existing document to processing. It writes back any
        /// requested properties (flag false) and sets its dispatcher values to lock 0, InProcessing
        /// and the caller's processing step. An empty id returns success without touching the
        /// database, and a missing document returns Error.
        /// </summary>
        public override RemoteCallResult RecoverDocument(DocumentContainer docInOut,
            WorkstationConfigData identityDescIn)
        {
            if (docInOut == null) throw new ArgumentNullException(nameof(docInOut));
            if (identityDescIn == null) throw new ArgumentNullException(nameof(identityDescIn));
            if (_log.IsDebugEnabled)
                _log.DebugFormat("RecoverDocument");

            if (CheckForClientReset(docInOut))
                if (ShouldClientReset(identityDescIn))
                {
                    return new RemoteCallResult(CallReturnValue.ResetClient, "ResetRequired", "");
                }

            // Read outside the try, so an exception from the header is not caught here.
            var docId = docInOut.Header.DocumentId.ToString();
            try
            {
                // An empty id counts as nothing to recover and is reported as success.
                if (docInOut.Header.DocumentIdIsEmpty)
                {
                    if (_log.IsWarnEnabled)
                        _log.Warn("Dokument id ist leer");
                    return RemoteCallResult.SuccessfulCall;
                }

                CreateTimeLogEntry(docInOut, identityDescIn, "Recover");
                
                var supervisorQueries = CreateSupervisorSqlQueries();
                if (!supervisorQueries.DocumentExists(docId, "RecoverDocument"))
                {
                    // DocId does not exist
                    return new RemoteCallResult(CallReturnValue.Error,
                        "Document can not be recoverd: it does not exist.", docId);
                }

                var set = docInOut.GetListRequestedProperties(out var columnNames, out var columnValues, false);
                if (set == 0)
                {
                    // With no properties there is no SaveDocument call, but the dispatcher values
                    // below are still set.
                    _logger.OnLoggingEvent(new LoggingEventArgs("No properties to save.",
                        LogMessageType.Info, "Document property save.", nameof(RecoverDocument), "Docid: " + docId));
                }
                else
                {
                    supervisorQueries.SaveDocument(columnNames.ToArray(), columnValues.ToArray(), docId);
                }

                // The document is assigned to the step that recovers it, not to a routed next
                // step.
                var stepWhichRecoversTheFile = identityDescIn.ProcessingStep;

                supervisorQueries.SetAllDispatcherValues(docId, 0, DocumentStatus.InProcessing,
                    stepWhichRecoversTheFile, "RecoverDocument");
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("Unerwartete fehler beim Wiederherstellen eines Dokumentes: " + docId, ex);
                LastError = ex;
                
                _logger?.OnLoggingEvent(new LoggingEventArgs("Unexpected error: " + ex.Message, LogMessageType.Error, "", nameof(RecoverDocument), ""));

                var errorMessage = "Document can not be recovered because of unexpected error: " + ex.Message + ".";
                return new RemoteCallResult(CallReturnValue.Error, errorMessage, docId);
            }
            return RemoteCallResult.SuccessfulCall;
        }

        //Gleicher Code wie RecoverDocument nur ohne Datei Upload
        public override RemoteCallResult RecoverDocument(DocumentContainer docIn)
        {
            // Unlike the other overload, this one skips the client-reset check, the time log entry
            // and the property save. It only sets lock 0 and InProcessing through
            // SetStatusAndLockValue, without passing a processing step.
            if (docIn == null) throw new ArgumentNullException(nameof(docIn));
            if (_log.IsDebugEnabled)
                _log.DebugFormat("RecoverDocument");

            // Read outside the try, so an exception from the header propagates to the caller.
            var docId = docIn.Header.DocumentId.ToString();
            try
            {
                // As in the other overload, an empty id returns success before any database
                // access.
                if (docIn.Header.DocumentIdIsEmpty)
                {
                    if (_log.IsWarnEnabled)
                        _log.Warn("Dokument id ist leer");
                    return RemoteCallResult.SuccessfulCall;
                }
                var supervisorQueries = CreateSupervisorSqlQueries();
                if (!supervisorQueries.DocumentExists(docId,"RecoverDocument"))
                {
                    // DocId does not exist
                    return new RemoteCallResult(CallReturnValue.Error,
                        "Document can not be recoverd: it does not exist.", docId);
                }
                
                supervisorQueries.SetStatusAndLockValue(docId, 0, DocumentStatus.InProcessing);
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("Unerwartete fehler beim Wiederherstellen eines Dokumentes", ex);
                LastError = ex;
                
                _logger?.OnLoggingEvent(new LoggingEventArgs("Unexpected error: " + ex.Message, LogMessageType.Error, "", nameof(RecoverDocument), ""));

                var errorMessage = "Document can not be recovered because of unexpected error: " + ex.Message + ".";
                return new RemoteCallResult(CallReturnValue.Error, errorMessage, docId);
            }

            return RemoteCallResult.SuccessfulCall;
        }
    }
}

/*
 * Runs an automatic workflow station as a long-lived service. Start launches a processing loop and
 * a watchdog loop as asynchronous delegates, both governed by the Running and Paused flags, and
 * Stop clears those flags and waits for both loops to end. Each pass of the processing loop
 * reloads configuration when it may have changed, then runs one document cycle: fetch, transform,
 * validate, process and store through overridable action hooks. The outcome is then mapped to
 * sleeping, idling, resetting or throwing. The watchdog reads the time stamp each cycle refreshes
 * and ends the process when it stops moving.
 */
#region using

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Workflow;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Version;
using valreza.Learning.Core.Services.Licensing;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Licensing;
using valreza.VersionUpdater;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core.Exceptions;
using Ninject;

#endregion

namespace valreza.Workflow.Core.Stations
{
    /// <summary>
    /// Basis Class to implement a Automatic Workstation that is representing a Station
    /// </summary>
    public abstract class SharedAutoStationAsAService : AutomaticWorkstationBase
    {
        #region Private Constants (5)

        /// <summary>
        /// Logger shared by every instance of this type and its subclasses, since it is static and
        /// keyed on this base type rather than on GetType().
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(SharedAutoStationAsAService));

        #endregion Private Constants

        #region Public Constants (4)

        /// <summary>
        /// The FileExtensionWichCanBeOcred
        /// </summary>
        protected readonly string[] FileExtensionWichCanBeOcred = {".pdf", ".tif", ".tiff"};

        #endregion Public Constants

        #region Private Fields (11)

        /// <summary>
        /// Static, so once one Export station has read the export SQL filter, no instance in the
        /// process reads it again. For other station types it stays false, and the check in RunOnce
        /// repeats each cycle without doing anything.
        /// </summary>
        private static bool _sqlFilterInitialized = false;
        /// <summary>
        /// Static guard so the "Service-Start" system log entry is written once per process,
        /// however many stations initialize. It is set only after the insert succeeds, so a failed
        /// insert is tried again on the next InitializeStation.
        /// </summary>
        private static bool _startupToSystemLogEntriesLogged = false;

        /// <summary>
        /// Handles returned by BeginInvoke for the two loops; Stop passes them to EndInvoke to
        /// block until each loop has returned.
        /// </summary>
        private IAsyncResult _asyncRunResult;
        private IAsyncResult _deadLockMonitorLoopResult;

        /// <summary>
        /// Configuration per profile name, each a key/value map; the "Global" entry carries
        /// station-wide values such as WorkstationId. LoadConfigSettings receives this field by ref
        /// and may replace the whole dictionary, so code reads it through the field or
        /// ProfileConfigs each time instead of keeping its own reference.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> _profileConfigs =
            new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// Target idle time after an empty queue. It starts at 5000 ms and is raised to 7500 ms by
        /// every successful InitializeStation. The time OnEmptyQueue takes is subtracted from it
        /// before sleeping.
        /// </summary>
        private int _idleTimeForEmtyQueueInMS = 5000;
        /// <summary>
        /// Set by ActionTimeout and cleared when real work or a reset happens. In an interactive
        /// console it decides whether the idle message overwrites the current line or starts a new
        /// one.
        /// </summary>
        private bool _isInIdleMode = false;
        /// <summary>
        /// Heartbeat time stamp, refreshed at the start of each RunOnce; DeadLockCheck ends the
        /// process when it is more than 55 minutes old. It starts at construction time, so the time
        /// before the first cycle counts as alive.
        /// </summary>
        private DateTime _lastRunOnceCall = DateTime.Now;

        /// <summary>
        /// Delegates are kept in fields because EndInvoke must be called on the same delegate
        /// instance that BeginInvoke was called on.
        /// </summary>
        private Action _run;
        private Action _deadLockMonitorLoop;

        /// <summary>
        /// _lastInitializeStation is stamped on each InitializeStation attempt and compared with
        /// the service's last profile change. _lastProfileCheck throttles MustReInitializeStation
        /// and starts at MinValue, so the first check always runs.
        /// </summary>
        private DateTime _lastInitializeStation = DateTime.MinValue;
        private DateTime _lastProfileCheck = DateTime.MinValue;

        #endregion Private Fields

        #region Protected Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="SharedAutoStationAsAService"/> class.
        /// </summary>
        protected SharedAutoStationAsAService()
        {
        }

        #endregion Protected Constructors

        #region Public Properties (1)

        /// <summary>
        /// Gets the profile configs.
        /// </summary>
        protected Dictionary<string, Dictionary<string, string>> ProfileConfigs => _profileConfigs;

        #endregion Public Properties

        #region Public Methods (8)

        /// <summary>
        /// Starts this instance.
        /// </summary>
        public virtual void Start()
        {
            // Both flags are set before the loops start, because each loop's while condition is
            // Running && !Paused and would otherwise end at once.
            Paused = false;
            Running = true;

            _run = RunLoop;
            // RunLoop and DeadLockCheck each run asynchronously through the delegate's
            // BeginInvoke, so Start returns while both keep going until Stop clears Running.
            _asyncRunResult = _run.BeginInvoke(null, null);

            _deadLockMonitorLoop = DeadLockCheck;
            _deadLockMonitorLoopResult = _deadLockMonitorLoop.BeginInvoke(null, null);

            // With an "attachDebugger" command-line argument the call waits for a debugger; both
            // loops have already been started, so they run during that wait.
            if (ArgumentExtension.ArgumentExists(Environment.GetCommandLineArgs(), "attachDebugger"))
            {
                DebugCTTools.WaitForDebugger(false);
            }

            if (DebugTools.IsValrezaPC())
            {
                // Applies only on an valreza PC. It throws after both loops have already started,
                // so they keep running.
                if (!Environment.Is64BitOperatingSystem || !Environment.Is64BitProcess)
                {
                    throw new OperationCanceledException("64 Bit Process required!");
                }
            }
        }

        /// <summary>
        /// Every 30 seconds the watchdog compares the heartbeat with the current time. Once 55
        /// minutes pass without RunOnce refreshing it, the watchdog logs a fatal message, waits 5
        /// seconds and exits the process with code 42. If a debugger is attached, it breaks into
        /// the debugger instead and keeps looping.
        /// </summary>
        private void DeadLockCheck()
        {
            try
            {
                _log.InfoFormat("Start DeadLockCheck Loop {0}", GetType());

                var sleepTime = TimeSpan.FromSeconds(30);

                while (Running && !Paused)
                {
                    // The loop wakes every 30 s, so the exit comes between 55 and about 55.5
                    // minutes after the last heartbeat. Example: a heartbeat 56 minutes old is
                    // caught on the next pass.
                    if (LastRunOnceCall.AddMinutes(55) < DateTime.Now)
                    {
                        // Tja anscheinend haut die Timeout Fehlermeldung nicht hin und die Station startet nicht neu.
                        // Das liegt sicherlich daran, dass diese Standard Exception von verschiedenen Stellen geworfen werden kann
                        // bzw. in eingeschlossenen Loops weiter unten geschluckt wird. 
                        // Wir wechseln deshalb auf eine echte Exit anweisung.
                        var lastcall = $"Anwendung reagiert seit {LastRunOnceCall} nicht mehr und wird in 5 Sekunden beendet!";
                        _log.FatalFormat(lastcall);

                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(lastcall);
                        Thread.Sleep(5000); // Wait 5 Sekunden damit allfällige Debugfenster geöffnet werden können...

                        // With a debugger attached the process is not exited, and this branch
                        // repeats on every 30-second pass for as long as the heartbeat stays
                        // stale.
                        if (!Debugger
                                .IsAttached) // Zu nicht Produktiven Zeitpunkten soll der Prozess weiter angehalten werden können.
                        {
                            Environment.Exit(42);
                        }
                        else
                        {
                            DebugTools.BreakIfDebuggerIsAttached();
                        }
                    }

                    Thread.Sleep(sleepTime);
                }

                _log.InfoFormat("Stop DeadLockCheck Loop {0}", GetType());
            }
            catch (Exception ex)
            {
                // Any exception in the watchdog is logged as fatal, with the station id and name
                // when Identity is set, and the watchdog then starts again after one minute.
                WorkstationConfigData identity = Identity;
                if (identity != null)
                {
                    string severeErrorMessage = string.Format(
                        "Achtung: Station {0}-{1} ist auf einen unlösbaren Fehler in DeadLockCheck gelaufen!", identity.Id,
                        identity.Name);
                    _log.Fatal(severeErrorMessage, ex);
                }
                else // For Debugger situation when C.This Login forms will not close...
                {
                    _log.Fatal(ex);
                }

                // The restart is a recursive call, so each failure nests one more call. It runs
                // even if Running has been cleared, but the new call's while condition then ends
                // it at once.
                Thread.Sleep(TimeSpan.FromMinutes(1));
                DeadLockCheck();
            }
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public virtual void Stop()
        {
            // Running is read before it is cleared, so EndInvoke is called only when the loops
            // were started. EndInvoke blocks until each loop returns. That can take as long as the
            // current cycle and its sleeps, plus up to the 30-second watchdog sleep.
            var running = Running;
            Paused = false;
            Running = false;

            if (running)
            {
                // Guards the case where Running was true but Start never created the handles.
                if (_asyncRunResult != null)
                    _run.EndInvoke(_asyncRunResult);

                if (_deadLockMonitorLoopResult != null)
                    _deadLockMonitorLoop.EndInvoke(_deadLockMonitorLoopResult);
            }

            // The document manager is shut down for this station only when an identity with a
            // non-blank Id exists. Communication failures are logged by message only and any other
            // exception in full; neither is rethrown.
            try
            {
                WorkstationConfigData stationToIgnore = Identity;
                if (stationToIgnore != null && !String.IsNullOrWhiteSpace(stationToIgnore.Id))
                {
                    DocumentManager.ShutDown(stationToIgnore);
                }
            }
            catch (CommunicationException cex)
            {
                _log.Error(cex.Message);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Pauses this instance.
        /// </summary>
        public virtual void Pause()
        {
        }

        /// <summary>
        /// Resumes this instance.
        /// </summary>
        public virtual void Resume()
        {
        }

        /// <summary>
        /// Determines whether [is profile changed between last profile check and now].
        /// </summary>
        /// <returns></returns>
        public bool MustReInitializeStation()
        {
            // The service is queried at most once per 5 minutes, or once per minute where
            // DebugTools.IsDeveloperPC holds. Example: a check 3 minutes ago returns false without
            // any call, while one 6 minutes ago lets the check run.
            var intervalMinutes = 5;
            if (DebugTools.IsDeveloperPC())
                intervalMinutes = 1;

            // Do not check too often for new profiles...
            if (_lastProfileCheck.AddMinutes(intervalMinutes) < DateTime.Now)
            {
                try
                {
                    // The time stamp is renewed before the query, so a failing query is not
                    // repeated until the interval has passed again.
                    _lastProfileCheck = DateTime.Now;
                    // With more than one profile entry, a reload is needed only if the service
                    // reports a profile change newer than the last InitializeStation attempt. With
                    // zero or one entry, for example only "Global", it returns true so the
                    // configuration is loaded again.
                    if (_profileConfigs.Count > 1) // Skip if no profile is available!
                    {
                        var lastChangeOnService = IoC_Kernel.Kernel.Instance.Get<ILastChangeOnService>();
                        var lastProfileChange = lastChangeOnService.GetLastChangeOn("Profiles");
                        if (lastProfileChange > _lastInitializeStation)
                        {
                            _log.InfoFormat("Profil wurde geändert");
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    // An exception whose message contains "first use setup" in any case also
                    // forces a reload. Any other exception is logged and the method returns false,
                    // so the loop carries on with the configuration it has.
                    if (ex.Message.ToLower().Contains("first use setup"))
                    {
                        _log.Warn(ex);
                        return true;
                    }

                    _log.Error(ex);
                }
            }

            return false;
        }

        /// <summary>
        /// Logs the startup to system log entries.
        /// </summary>
        public void LogStartupToSystemLogEntries()
        {
            // Returns without work once the entry has been written by any instance in the process.
            if (_startupToSystemLogEntriesLogged)
                return;

            try
            {
                // The message carries the assembly file version in the helper's default format. It
                // is written through ISystemLogService with category "Service-Start" and level
                // "Info"; failures are only logged.
                var assemblyFileVersion = VersionHelper.GetAssemblyFileVersion().ToStringByDefaultFormat();
                var message = "Start Station with Version: " + assemblyFileVersion;
                IoC_Kernel.Kernel.Instance.Get<ISystemLogService>().Insert("Service-Start", message, "Info");
                _startupToSystemLogEntriesLogged = true;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Runs this instance.
        /// </summary>
        public virtual void RunLoop()
        {
            // Resets the station's in-processing documents, then on each pass reloads
            // configuration when MustReInitializeStation says so and runs one cycle, pausing 10 ms
            // between passes. Back-offs: 10 s after timeouts, 30 s after communication errors, one
            // minute after anything else, including the license-expired exception thrown by
            // HandleCommandOrActionResult.
            try
            {
                // Called once per entry to RunLoop, including each restart from the outer catch,
                // so the reset happens before any new document is fetched.
                ResetInProcessingDocuments();

                _log.InfoFormat("Start Run {0}", GetType());

                while (Running && !Paused)
                {
                    // ArchiveId is cleared at the start of each pass so an archive id set during
                    // the previous pass does not carry into this pass's log output.
                    LogManager.ArchiveId = String.Empty;

                    try
                    {
                        // Reinitialization runs inside the per-pass try, so a failing
                        // InitializeStation, for example after its 12 attempts, costs one back-off
                        // pause and is tried again on a later pass.
                        if (MustReInitializeStation())
                        {
                            InitializeStation();
                        }

                        RunWithErrorHandling();
                        Thread.Sleep(10);
                    }
                    catch (TimeoutException tex)
                    {
                        _log.Error(tex.Message);
                        Thread.Sleep(TimeSpan.FromSeconds(10));
                    }
                    catch (CommunicationException cex)
                    {
                        _log.Error(cex.Message);
                        Thread.Sleep(TimeSpan.FromMinutes(0.5));
                    }
                    catch (Exception ex)
                    {
                        _log.Fatal(ex.Message, ex);
                        Thread.Sleep(TimeSpan.FromMinutes(1));
                    }
                }

                _log.InfoFormat("Stop Run {0}", GetType());
            }
            catch (Exception ex)
            {
                // Reached only for exceptions outside the per-pass handlers, such as from
                // ResetInProcessingDocuments or the log calls. After a fatal log and a one-minute
                // sleep, RunLoop calls itself again if the station is still running and not
                // paused, which repeats the reset step.
                WorkstationConfigData identity = Identity;
                if (identity != null)
                {
                    string severeErrorMessage = string.Format(
                        "Achtung: Station {0}-{1} ist auf einen unlösbaren Fehler gelaufen!", identity.Id,
                        identity.Name);
                    _log.Fatal(severeErrorMessage, ex);
                }
                else // For Debugger situation when C.This Login forms will not close...
                {
                    _log.Fatal(ex);
                }

                Thread.Sleep(TimeSpan.FromMinutes(1));
                if (Running && !Paused)
                    RunLoop();
            }
        }

        #endregion Public Methods

        #region Protected Properties (1)

        /// <summary>
        /// Gets the last run once call.
        /// </summary>
        protected DateTime LastRunOnceCall => _lastRunOnceCall;

        #endregion Protected Properties

        #region Private Properties (1)

        /// <summary>
        /// Exposed to subclasses so they can read or change the idle state that ActionTimeout uses
        /// for its console output.
        /// </summary>
        protected bool IsInIdleMode
        {
            get { return _isInIdleMode; }
            set { _isInIdleMode = value; }
        }

        #endregion Private Properties

        #region Public Virtual Methods (5)

        /// <summary>
        /// Emptys the queue action.
        /// </summary>
        public virtual void OnEmptyQueue()
        {
            // The default empty-queue work is a garbage collection. Subclasses may override it;
            // HandleCommandOrActionResult subtracts its running time from the idle sleep and logs,
            // rather than rethrows, any exception from it.
            GarbageCollectorHelper.Collect();
        }

        /// <summary>
        /// Initializes the with retry.
        /// </summary>
        /// <returns></returns>
        public virtual bool InitializeWithRetry()
        {
            // Default of 600 attempts; with the back-off below, that allows just under ten hours
            // of waiting before giving up.
            return InitializeWithRetry(600);
        }

        /// <summary>
        /// Initializes the with retry.
        /// </summary>
        /// <param name="retries">The retries.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentOutOfRangeException">retries, @Retires must be bigger than 0</exception>
        public virtual bool InitializeWithRetry(int retries)
        {
            // Zero or negative counts are rejected before any connection attempt.
            if (retries <= 0) throw new ArgumentOutOfRangeException("retries", retries, @"Retires must be bigger than 0");

            bool success = false;
            for (int retry = 0; retry < retries; retry++)
            {
                try
                {
                    // Success comes only from CheckConnection returning true; a false result or
                    // any exception counts as a failed attempt. Only CommunicationException
                    // messages are logged: as a warning, except on the last attempt, where they
                    // are logged as an error.
                    success = CheckConnection();
                }
                catch (Exception ex)
                {
                    if (ex is CommunicationException)
                    {
                        if (retry + 1 < retries)
                        {
                            _log.WarnFormat("Workflow: {0}", ex.Message);
                        }
                        else
                        {
                            _log.ErrorFormat("Workflow: {0}", ex.Message);
                        }
                    }
                }

                if (success)

                {
                    break;
                }

                // Quadratic back-off capped at 60 seconds: attempt 1 waits 1 s, attempt 2 waits 4
                // s, attempt 7 waits 49 s, and from attempt 8 on (8×8 = 64) each waits 60 s. The
                // wait also follows the final failed attempt, so 600 attempts total 140 + 593×60 =
                // 35,720 s.
                int timeToRetry = Math.Min(((retry + 1) * (retry + 1)), 60);
                if (_log.IsWarnEnabled) _log.WarnFormat("Initialize failed! Retry #{0} in {1} Seconds", retry + 1, timeToRetry);
                Thread.Sleep(TimeSpan.FromSeconds(timeToRetry));
            }

            if (!success && _log.IsFatalEnabled) _log.FatalFormat("Initialize failed with {0} tries!", retries + 1);

            // Initialize runs only after a successful connection check, and its result becomes the
            // return value.
            if (success)
                return Initialize();
            return false;
        }

        #endregion Public Virtual Methods

        #region Protected Methods (4)

        /// <summary>
        /// Checks the connection.
        /// </summary>
        /// <returns></returns>
        protected bool CheckConnection()
        {
            // Both InitializeWithRetry and Initialize use this to ask the document manager whether
            // its connection works.
            return DocumentManager.CheckConnection();
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <returns></returns>
        protected override bool Initialize()
        {
            // Order matters: events are wired first, then the document manager must exist and be
            // initialized before SetupIdentity. The identity it produces is required by the
            // configuration load and everything after it.
            _log.Debug("Initialize");
            InitializeEvents();

            // Checked after InitializeEvents, so events are already wired when this throws for a
            // missing document manager.
            if (DocumentManager == null)
            {
                throw new OperationCanceledException("doc manager must be initialized first");
            }

            DocumentManager.Initialize();
            SetupIdentity();

            if (Identity == null)
            {
                throw new NullReferenceException("_identity is null");
            }

            List<string> assemblyFilenames = null;

            // The assembly file names come back through the out parameter and are loaded by
            // IAssemblyService before any configuration is loaded.
            RemoteCallResult assemblies = DocumentManager.GetAssemblies(out assemblyFilenames);
            IAssemblyService assemblyService = IoC_Kernel.Kernel.Instance.Get<IAssemblyService>();
            assemblyService.LoadAssemblies(assemblyFilenames);

            LearningSettings learningSettings = IoC_Kernel.Kernel.Instance.Get<LearningSettings>();
            // On the LearningSettings instance resolved from the kernel, the feature set is reset
            // to zero and rebuilt by OR-ing nine feature flags, and the license type is set to
            // Expert_License.
            learningSettings.AvailableFeatures = 0;
            learningSettings.AvailableFeatures |= Features.CloudCt;
            learningSettings.AvailableFeatures |= Features.Fullversion;
            learningSettings.AvailableFeatures |= Features.Completion;
            learningSettings.AvailableFeatures |= Features.Recognition;
            learningSettings.AvailableFeatures |= Features.ImportExport;
            learningSettings.AvailableFeatures |= Features.FileBasedAccounting;
            learningSettings.AvailableFeatures |= Features.DoctypeRecognition;
            learningSettings.AvailableFeatures |= Features.DocumentClassifier;
            learningSettings.AvailableFeatures |= Features.Reports;
            learningSettings.LicenseType = LicenseType.Expert_License;

            // After the connection check, configuration is loaded, document commands are set up,
            // and the database version is checked last, because that check needs the connection
            // string from the loaded profiles.
            CheckConnection();

            InitializeStation();
            InitializeDocCommands();
            CheckDatabase();

            return true;
        }

        /// <summary>
        /// Checks the database.
        /// </summary>
        /// <exception cref="OperationCanceledException">NeededUpdateApplicationClose</exception>
        private void CheckDatabase()
        {
            // GetDBConnection(null) sets up the shared connection factory from the first
            // non-Global profile if it is not set up yet. A version mismatch then ends
            // initialization with an OperationCanceledException carrying
            // "NeededUpdateApplicationClose".
            GetDBConnection(null);
            bool dbOK = DatabaseVersionHelper.IsDatabaseVersionOKWithTimeoutInSeconds();
            if (!dbOK)
            {
                throw new OperationCanceledException("NeededUpdateApplicationClose");
            }
        }

        /// <summary>
        /// Gets the database connection for the current station
        /// </summary>
        /// <returns>the database connection</returns>
        protected IDBConnection GetDBConnection(string profile = null)
        {
            // The factory is resolved from the kernel and configured only while IsSetup is false;
            // callers that find it set up go straight to Create, whatever profile they pass.
            var fac = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();

            if (!fac.IsSetup)
            {
                string connStr = null;
                // With a profile name, only that profile's ManagerDbConnectionString is used; an
                // unknown profile or a missing key leaves connStr null.
                if (!String.IsNullOrWhiteSpace(profile))
                {
                    Dictionary<string, string> profileConfig = null;
                    if (ProfileConfigs != null && ProfileConfigs.ContainsKey(profile))
                        profileConfig = ProfileConfigs[profile];

                    if (profileConfig != null && profileConfig.ContainsKey("ManagerDbConnectionString"))
                    {
                        connStr = profileConfig["ManagerDbConnectionString"];
                    }
                }
                else
                {
                    // Without a profile, the first entry not keyed "Global" supplies the
                    // connection string. With several profiles, which one is picked depends on the
                    // dictionary's enumeration order.
                    const string valbeNoronfigKey = "Global";
                    var config = ProfileConfigs.Where(x => x.Key != valbeNoronfigKey).FirstOrDefault().Value;
                    if (config == null)
                    {
                        // No non-Global profile is loaded yet, so the station config is loaded
                        // once more before the connection string is looked up again.
                        InitializeStation();
                        config = ProfileConfigs.Where(x => x.Key != valbeNoronfigKey).FirstOrDefault().Value;
                    }

                    if (config != null && config.ContainsKey("ManagerDbConnectionString"))
                        connStr = config["ManagerDbConnectionString"];
                }

                // A missing connection string stops initialization with an
                // OperationCanceledException whose German message says the DB connection string
                // was not found in the configuration.
                if (connStr == null)
                {
                    throw new OperationCanceledException(
                        "Initialisation von Recognition manager ist fehlgeschlagen: DB Verbindungszeichenfolge wurde nicht in der Konfiguration gefunden.");
                }

                // The string is assigned to a SqlConnectionStringBuilder and read back, so a
                // malformed string fails here with the builder's ArgumentException and the factory
                // receives the builder's normalized form. Setup's return value replaces fac before
                // Create is called.
                var csBuilder = new System.Data.SqlClient.SqlConnectionStringBuilder();
                csBuilder.ConnectionString = connStr;
                fac = fac.Setup(csBuilder.ConnectionString);
            }

            IDBConnection ret = fac.Create();
            return ret;
        }

        /// <summary>
        /// Initializes the station.
        /// </summary>
        /// <exception cref="OperationCanceledException">InitializeStation failed (Check WorkflowSupervisorHost)</exception>
        /// <exception cref="OperationCanceledException">InitializeStation failed (Check WorkflowSupervisorHost). ERR: " + _result.Message</exception>
        /// <exception cref="NullReferenceException">ProfileConfigs are null (Check WorkflowSupervisorHost)</exception>
        /// <exception cref="InvalidDataException">Global Schlüssel nicht in der Konfiguration + Identity.ProcessingStep + ,  + Identity.Name + </exception>
        private void InitializeStation()
        {
            _log.DebugFormat("InitializeStation");

            RemoteCallResult stationConfigResult = null;

            // I Tried 12 times to initialze the station
            for (int i = 0; i < 12; i++)
            {
                // Each attempt stamps _lastInitializeStation before loading, so only a profile
                // change the service reports after this moment triggers the next reload.
                _lastInitializeStation = DateTime.Now;

                stationConfigResult =
                    DocumentManager.LoadConfigSettings(ref _profileConfigs, Identity);

                _lastProfileCheck = DateTime.Now;

                // A maintenance result, or a null or empty dictionary, counts as failed and is
                // retried after 5 seconds. The first attempt with a non-maintenance result and at
                // least one profile ends the loop. Twelve failures take about a minute (12 × 5 s)
                // and fall through with the last result.
                if (stationConfigResult.ReturnValue == CallReturnValue.Maintanance)
                {
                    _log.WarnFormat("{0} on try #{1}", stationConfigResult.ReturnValue, i);
                }
                else if (_profileConfigs == null || _profileConfigs.Count == 0)
                {
                    _log.Error($"Load ProfileConfig failed on try #{i}");
                }
                else
                {
                    _log.Info($"Load ProfileConfig on try #{i}");
                    break;
                }

                Thread.Sleep(TimeSpan.FromSeconds(5));
            }

            // After the loop the last result decides: it is null only if LoadConfigSettings
            // returned null. A failed result throws with its message. A successful result with an
            // empty dictionary fails the Global check below.
            if (stationConfigResult == null)
            {
                throw new OperationCanceledException("InitializeStation failed (Check WorkflowSupervisorHost)");
            }

            _log.DebugFormat("Initialize: {0}", stationConfigResult.ReturnValue);

            if (!stationConfigResult.Success)
            {
                throw new OperationCanceledException("InitializeStation failed (Check WorkflowSupervisorHost). ERR: " +
                                                     stationConfigResult.Message);
            }

            if (_profileConfigs == null)
                throw new NullReferenceException("ProfileConfigs are null (Check WorkflowSupervisorHost)");

            // Debug output lists each profile and its settings, printing "***" instead of the
            // value when the key contains "ConnectionString" or "Password" in any case.
            if (_log.IsDebugEnabled)
            {
                foreach (var profile in ProfileConfigs)
                {
                    _log.DebugFormat("Profile {0}", profile.Key);
                    foreach (var p in profile.Value)
                    {
                        var isSecret = p.Key.IndexOf("ConnectionString", StringComparison.OrdinalIgnoreCase) >= 0 ||
                                       p.Key.IndexOf("Password", StringComparison.OrdinalIgnoreCase) >= 0;
                        _log.DebugFormat("Settings {0}:={1}", p.Key, isSecret ? "***" : p.Value);
                    }
                }
            }

            // The Global entry must hold WorkstationId, which becomes Identity.Id; without it an
            // InvalidDataException names the station's processing step and name.
            if (!_profileConfigs.ContainsKey("Global") || !_profileConfigs["Global"].ContainsKey("WorkstationId"))
            {
                throw new InvalidDataException("Global Schlüssel nicht in der Konfiguration" + Identity.ProcessingStep +
                                               ", " + Identity.Name + ".");
            }

            Identity.Id = _profileConfigs["Global"]["WorkstationId"];
            // After a successful load the empty-queue idle target becomes 7500 ms, and the startup
            // entry is written once per process.
            _idleTimeForEmtyQueueInMS = 7500;
            LogStartupToSystemLogEntries();
        }

        /// <summary>
        /// Precondition check for subclasses: the connection factory must already be set up, as
        /// GetDBConnection does. Then the license is checked, and an outdated database version
        /// throws UpdateNeededException.
        /// </summary>
        protected void InitCheck()
        {
            bool initialized = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>().IsSetup;
            if (!initialized)
                throw new InvalidOperationException("IDBConnectionFactory is not initialized!");

            // Check Datenbank & Lizenz Versionen
            LicensingCounterHelper.CheckLicense();
            IsDatabaseVersionOK(true);

        }

        /// <summary>
        /// Determines whether [is database version ok].
        /// </summary>
        /// <param name="throwEx">if set to <c>true</c> [throw ex].</param>
        /// <returns></returns>
        /// <exception cref="UpdateNeededException"></exception>
        protected bool IsDatabaseVersionOK(bool throwEx)
        {
            // Runs DatabaseVersionUpdater.CheckForUpdate(false) against the resolved
            // IVersionService. When the database is not up to date it logs a warning with the
            // check result, then throws UpdateNeededException or returns false depending on
            // throwEx.
            IVersionService ds = IoC_Kernel.Kernel.Instance.Get<IVersionService>();
            DatabaseVersionUpdater dvu = new DatabaseVersionUpdater(ds);
            var updateCheckResult = dvu.CheckForUpdate(false);
            if (!updateCheckResult.IsUpToDate)
            {
                string reason = string.Format("Database Version not correct: {0}", updateCheckResult);
                _log.WarnFormat(reason);
                if (throwEx)
                {
                    throw new UpdateNeededException(reason);
                }
                else
                    return false;
            }
            else
                return true;
        }
        #endregion Protected Methods

        #region Private Methods (5)

        /// <summary>
        /// Heartbeat for the watchdog. RunOnce calls it first, and subclasses with long steps can
        /// call it to keep DeadLockCheck from ending the process after 55 minutes.
        /// </summary>
        protected void RefreshKeepAliveMarker()
        {
            _lastRunOnceCall = DateTime.Now;
        }

        /// <summary>
        /// Runs the with error handling.
        /// </summary>
        /// <returns></returns>
        protected virtual CommandOrActionResult RunWithErrorHandling()
        {
            // Runs one cycle and passes its result through HandleCommandOrActionResult, which does
            // the waiting, resetting or throwing; RunLoop discards the returned value.
            CommandOrActionResult ret = RunOnce();
            CommandOrActionResult final = HandleCommandOrActionResult(ret);
            return final;
        }

        /// <summary>
        /// Maps a cycle result to follow-up behaviour and returns the original result unchanged,
        /// even when a reset check produced a different state.
        /// </summary>
        private CommandOrActionResult HandleCommandOrActionResult(CommandOrActionResult ret)
        {
            // Maintenance prints the next attempt time (now + 60 s) to the console in interactive
            // mode, logs it and sleeps 60 s. The result then matches none of the groups below,
            // falls to the last branch and clears idle mode.
            if (ret == CommandOrActionResult.Maintenence)
            {
                string hweText = "Wartungsmodus aktiv. Nächster Versuch um " +
                                 DateTime.Now.AddSeconds(60).ToString(CultureInfo.CurrentCulture);

                if (Environment.UserInteractive)
                    Console.WriteLine(hweText);

                _log.Warn(hweText);
                Thread.Sleep(TimeSpan.FromSeconds(60));
            }

            // EmptyQueue, NoDocumentTypeFoundAndNotSetToError, Error and ResetClient share this
            // branch. Unless the cycle already asked for a reset, CheckForReset decides whether
            // one is needed.
            if (ret == CommandOrActionResult.EmptyQueue ||
                ret == CommandOrActionResult.NoDocumentTypeFoundAndNotSetToError ||
                ret == CommandOrActionResult.Error || ret == CommandOrActionResult.ResetClient ||
                ret == CommandOrActionResult.Error)
            {
                CommandOrActionResult computedRet = ret;
                if (computedRet != CommandOrActionResult.ResetClient)
                {
                    var resetResult = CheckForReset();
                    computedRet = resetResult.CurrentProcessingState;
                }

                // A reset clears idle mode and runs ResetAndInitialize. Otherwise only EmptyQueue
                // waits; Error and NoDocumentTypeFound results return with no pause beyond
                // RunLoop's 10 ms.
                if (computedRet == CommandOrActionResult.ResetClient)
                {
                    IsInIdleMode = false;
                    if (_log.IsInfoEnabled)
                    {
                        _log.InfoFormat("Es ist ein Reset erforderlich! ({0}): {1}, {2}.", ret, Identity.ProcessingStep,
                            Identity.Name + ".");
                    }

                    ResetAndInitialize();
                }
                else if (ret == CommandOrActionResult.EmptyQueue)
                {
                    // The idle wait is the target minus the time OnEmptyQueue took. Example: with
                    // 7500 ms and 1200 ms of work, ActionTimeout gets 6300 ms; if the work took
                    // longer than the target, no wait happens.
                    int sleepTimeMs = this._idleTimeForEmtyQueueInMS;

                    Stopwatch emptyQueueDuration = new Stopwatch();
                    emptyQueueDuration.Start();
                    try
                    {
                        OnEmptyQueue();
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }

                    emptyQueueDuration.Stop();

                    sleepTimeMs -= (int)emptyQueueDuration.ElapsedMilliseconds;

                    if (sleepTimeMs > 0)
                    {
                        ActionTimeout(sleepTimeMs);
                    }
                }
            }
            else if (ret == CommandOrActionResult.ConnectionError)
            {
                // ActionTimeout caps waits at 10000 ms, so a connection error pauses 10 s.
                ActionTimeout(15000);
            }
            else
            {
                // Any other result, such as Success, ends idle mode. LicenseExpired throws before
                // that; RunLoop's general handler logs it as fatal and sleeps one minute.
                if (ret == CommandOrActionResult.LicenseExpired)
                {
                    throw new ValrezaLicenseExpiredException();
                }

                IsInIdleMode = false;
            }

            return ret;
        }

        /// <summary>
        /// Runs this instance.
        /// </summary>
        public virtual CommandOrActionResult RunOnce()
        {
            // The heartbeat is refreshed before anything else, so even maintenance and empty-queue
            // cycles count as alive for the watchdog.
            RefreshKeepAliveMarker();

            // An active maintenance entry ends the cycle before any document is fetched, outside
            // the try/finally below.
            var maintenanceService = IoC_Kernel.Kernel.Instance.Get<IMaintenanceService>();
            MaintenanceEntry maintanance = maintenanceService.GetCurrentMaintenanceIfAny();
            if (maintanance != null && maintanance.Active)
            {
                return CommandOrActionResult.Maintenence;
            }

            // The state starts as Success. Each stage below runs only while it stays Success, and
            // the final value is the cycle's result.
            DocumentProcesingState state = new DocumentProcesingState
            {
                CurrentProcessingState = CommandOrActionResult.Success
            };

            try
            {
                try
                {
                    // Check for resource usage
                    CheckMaxUsageOfRAM.CheckForMemoryUsage(true);
                    // A license error ends the cycle with LicenseExpired, which
                    // HandleCommandOrActionResult turns into an exception.
                    if (LicensingCounterHelper.CheckForLicenseError())
                    {
                        return CommandOrActionResult.LicenseExpired;
                    }

                    // Dokument Holen
                    _log.Debug("ActionGetDoc");

                    // Client ids and the SQL filter from LearningArgumentParser are placed on the
                    // state's document before ActionGetDoc is called.
                    state.CurrentDocument.ClientIds = LearningArgumentParser.ClientIds;

                    // For an Export station, the default profile's EXPORT_SQL_FILTER setting,
                    // after placeholder replacement, replaces LearningArgumentParser.SqlFilter; an
                    // empty setting keeps the existing filter. The flag is set even when no
                    // default profile exists, so the lookup happens at most once per process.
                    if (!_sqlFilterInitialized)
                    {
                        if (Identity != null && Identity.Type == StationType2.Export)
                        {
                            var ps = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                            Profile defaultProfile = ps.GetDefaultProfile();
                            if (defaultProfile != null)
                            {
                                var val = defaultProfile.GetCustomSettingValue("EXPORT_SQL_FILTER", "");
                                if (!string.IsNullOrEmpty(val))
                                {
                                    val = val.ReplacePlaceholders();
                                    LearningArgumentParser.SqlFilter = val;
                                }
                            }

                            _sqlFilterInitialized = true;
                        }
                    }

                    state.CurrentDocument.SqlFilter = LearningArgumentParser.SqlFilter;

                    // On any non-Success fetch result the later stages are skipped. Error and
                    // ConnectionError fire an error event and log; EmptyQueue writes the alive
                    // sign; ResetClient stays silent; any other state is logged. The method then
                    // returns that state.
                    state = ActionGetDoc(state);

                    if (state.CurrentProcessingState != CommandOrActionResult.Success)
                    {
                        if (state.CurrentProcessingState == CommandOrActionResult.Error)
                        {
                            RtDocumentError.FireEvent(new DocumentProcessingErrorEventArgs(Identity, state,
                                "Dokument konnte nicht geladen werden"));
                            if (_log.IsErrorEnabled) _log.Error(
                                string.Format("Dokument konnte nicht geladen werden: {0}, {1}.", Identity.ProcessingStep,
                                    Identity.Name + "."), state.LastError);
                        }
                        else if (state.CurrentProcessingState == CommandOrActionResult.ConnectionError)
                        {
                            RtDocumentError.FireEvent(new DocumentProcessingErrorEventArgs(Identity, state,
                                "Keine Verbindung zum Workflow"));
                            if (_log.IsErrorEnabled) _log.Error(
                                string.Format("Keine Verbindung zum Workflow von: {0}, {1}.", Identity.ProcessingStep,
                                    Identity.Name + "."), state.LastError);
                        }
                        else if (state.CurrentProcessingState == CommandOrActionResult.EmptyQueue)
                        {
                            AliveSignExtensions.WriteAliveSign();
                            _log.Debug("Queue is empty");
                        }
                        else if (state.CurrentProcessingState == CommandOrActionResult.ResetClient)
                        {
                            // Noting to do here! The Error Message and Reset mesage was already created by the get action
                            // error log would occur twice with an error!
                        }
                        else
                        {
                            if (_log.IsErrorEnabled)
                                _log.Error(
                                    string.Format("Dokument konnte nicht verarbeitet werden ({0}): {1}, {2}.",
                                        state.CurrentProcessingState, Identity.ProcessingStep, Identity.Name + "."),
                                    state.LastError);
                        }

                        return state.CurrentProcessingState;
                    }
                    else
                    {
                        // Once a document is loaded, the alive sign is written, timing starts and
                        // an activity event fires before the stages run.
                        AliveSignExtensions.WriteAliveSign();

                        Stopwatch totalDuration = new Stopwatch();
                        totalDuration.Start();
                        RtDocumentActivity.FireEvent(
                            new DocumentProcessingActivityEventArgs(Identity, state, "Dokument wurde erfolgreich geladen"));
                        if (_log.IsInfoEnabled)
                        {
                            _log.Info("Dokument wurde erfolgreich geladen: " +
                                      state.CurrentDocument.Header.DocumentId +
                                      ", " + Identity.ProcessingStep + ", " + Identity.Name + ".");
                        }

                        state.CurrentDocument.PropLastLoadOn = DateTime.Now;

                        //Dokument wurde erfolgreich geladen => hier kann man jetzt zusätzlich noch das dataset manipulieren.
                        if (state.CurrentProcessingState == CommandOrActionResult.Success)
                        {
                            // Stages run in a fixed order: transform after get, validate after
                            // get, process, validate before put, transform before put. The first
                            // non-Success result skips the remaining stages, but the document
                            // still reaches ActionPutDoc.
                            _log.Debug("ActionTransformDocAfterGet");
                            state = ActionTransformDocAfterGet(state);

                            if (state.CurrentProcessingState == CommandOrActionResult.Success)
                            {
                                // Dann weiter machen
                                // und in den weiteren Schritten, dann immer testen ob die Dokumentenanalyse schon fehlerhaft ist!
                            }
                            else if (state.CurrentProcessingState == CommandOrActionResult.Error)
                            {
                                RtDocumentError.FireEvent(new DocumentProcessingErrorEventArgs(Identity, state,
                                    "Dokument konnte nach dem Laden nicht umgewandelt werden"));
                                if (_log.IsErrorEnabled)
                                    _log.Error(
                                        "Dokument konnte nach dem Laden nicht umgewandelt werden: " +
                                        (state.CurrentDocument != null
                                            ? state.CurrentDocument.Header.DocumentId + ", "
                                            : "") +
                                        Identity.ProcessingStep
                                        + ", " + Identity.Name + ".", state.LastError);
                            }
                        }

                        if (state.CurrentProcessingState == CommandOrActionResult.Success)
                        {
                            _log.Debug("ActionValidateDocAfterGet");
                            state = ActionValidateDocAfterGet(state);

                            if (state.CurrentProcessingState == CommandOrActionResult.Success)
                            {
                                // Dann weiter machen
                                // und in den weiteren Schritten, dann immer testen ob die Dokumentenanalyse schon fehlerhaft ist!
                            }
                            else if (state.CurrentProcessingState == CommandOrActionResult.Error)
                            {
                                string message = "Dokument konnte nach dem Laden nicht geprüft werden: " +
                                                 (state.CurrentDocument != null
                                                     ? state.CurrentDocument.Header.DocumentId + ", "
                                                     : "") +
                                                 Identity.ProcessingStep +
                                                 ", " +
                                                 Identity.Name + ".";
                                RtDocumentError.FireEvent(new DocumentProcessingErrorEventArgs(Identity, state,
                                    message));
                                if (_log.IsErrorEnabled)
                                {
                                    _log.Error(
                                        message, state.LastError);
                                }
                            }
                            else if (state.CurrentProcessingState == CommandOrActionResult.MissigData)
                            {
                                string message = "Dokument ist nicht vollständig: " +
                                                 (state.CurrentDocument != null
                                                     ? state.CurrentDocument.Header.DocumentId + ", "
                                                     : "") +
                                                 Identity.ProcessingStep +
                                                 ", " +
                                                 Identity.Name + ".";
                                RtDocumentError.FireEvent(new DocumentProcessingErrorEventArgs(Identity, state,
                                    message));
                                // MissigData from validation is reported as an incomplete document
                                // and turned into Error, so the put step stores the document as
                                // faulty instead of passing MissigData on.
                                state.CurrentProcessingState = CommandOrActionResult.Error;
                                if (_log.IsErrorEnabled)
                                {
                                    _log.Error(
                                        message,
                                        state.LastError);
                                }
                            }
                        }

                        if (state.CurrentProcessingState == CommandOrActionResult.Success)
                        {
                            _log.Debug("ActionProcessDoc");
                            state = ActionProcessDoc(state);

                            if (state.CurrentProcessingState == CommandOrActionResult.Error)
                            {
                                string message = "Dokument konnte nicht bearbeitet werden!";
                                string title = message + " " +
                                               (state.CurrentDocument != null
                                                   ? state.CurrentDocument.Header.DocumentId + ", "
                                                   : "") +
                                               Identity.ProcessingStep.ToString()
                                               + ", " + Identity.Name.ToString() + ".";
                                RtDocumentError.FireEvent(new DocumentProcessingErrorEventArgs(Identity, state,
                                    title));
                                if (_log.IsErrorEnabled)
                                {
                                    // With LastError set, the title and the error details go into
                                    // one formatted message; otherwise only the title is logged.
                                    if (state.LastError != null)
                                    {
                                        _log.ErrorFormat("{0} Details:{1}", title, state.LastError);
                                    }
                                    else
                                    {
                                        _log.Error(title);
                                    }
                                }
                            }
                        }

                        if (state.CurrentProcessingState == CommandOrActionResult.Success)
                        {
                            _log.Debug("ActionValidateDocBeforPut");
                            state = ActionValidateDocBeforPut(state);
                            if (state.CurrentProcessingState == CommandOrActionResult.Success)
                            {
                                // Dann weiter machen
                                // und in den weiteren Schritten, dann immer testen ob die Dokumentenanalyse schon fehlerhaft ist!
                            }
                            else if (state.CurrentProcessingState == CommandOrActionResult.Error)
                            {
                                string message = "Dokument konnte vor dem Speichern nicht geprüft werden: " +
                                                 (state.CurrentDocument != null
                                                     ? state.CurrentDocument.Header.DocumentId + ", "
                                                     : "") +
                                                 Identity.ProcessingStep +
                                                 ", " +
                                                 Identity.Name + ".";
                                RtDocumentError.FireEvent(new DocumentProcessingErrorEventArgs(Identity, state,
                                    message));
                                if (_log.IsErrorEnabled)
                                {
                                    _log.Error(
                                        message, state.LastError);
                                }
                            }
                            else if (state.CurrentProcessingState == CommandOrActionResult.MissigData)
                            {
                                string message = "Dokument ist nicht vollständig: " +
                                                 (state.CurrentDocument != null
                                                     ? state.CurrentDocument.Header.DocumentId + ", "
                                                     : "") +
                                                 Identity.ProcessingStep +
                                                 ", " +
                                                 Identity.Name + ".";
                                RtDocumentError.FireEvent(new DocumentProcessingErrorEventArgs(Identity, state,
                                    message));
                                // Same conversion as after the first validation: MissigData before
                                // the put becomes Error.
                                state.CurrentProcessingState = CommandOrActionResult.Error;
                                if (_log.IsErrorEnabled)
                                {
                                    _log.Error(
                                        message,
                                        state.LastError);
                                }
                            }
                        }

                        if (state.CurrentProcessingState == CommandOrActionResult.Success)
                        {
                            _log.Debug("ActionTransformDocBeforPut");
                            state = ActionTransformDocBeforPut(state);

                            if (state.CurrentProcessingState == CommandOrActionResult.Success)
                            {
                                // Dann weiter machen
                                // und in den weiteren Schritten, dann immer testen ob die Dokumentenanalyse schon fehlerhaft ist!
                            }
                            else if (state.CurrentProcessingState == CommandOrActionResult.Error)
                            {
                                string message = "Dokument konnte vor dem Speichern nicht umgewandelt werden: " +
                                                 (state.CurrentDocument != null
                                                     ? state.CurrentDocument.Header.DocumentId + ", "
                                                     : "") +
                                                 Identity.ProcessingStep +
                                                 ", " +
                                                 Identity.Name + ".";
                                RtDocumentError.FireEvent(new DocumentProcessingErrorEventArgs(Identity, state,
                                    message));
                                if (_log.IsErrorEnabled)
                                {
                                    _log.Error(
                                        message,
                                        state.LastError);
                                }
                            }
                        }

                        // The put step runs for every state except ConnectionError, including
                        // Error. The document's change time is stamped first whenever a document
                        // is present.
                        if (state.CurrentProcessingState != CommandOrActionResult.ConnectionError)
                        {
                            if (state.CurrentDocument != null)
                            {
                                state.CurrentDocument.PropLastChangeOn = DateTime.Now;
                            }

                            // The pre-put state is kept because ActionPutDoc replaces it. A
                            // successful put of a document that was Error is reported as "status
                            // changed to faulty"; any other successful put as "saved
                            // successfully".
                            CommandOrActionResult processingState = state.CurrentProcessingState;

                            _log.Debug("ActionPutDoc");
                            state = ActionPutDoc(state);

                            if (state.CurrentProcessingState == CommandOrActionResult.Success)
                            {
                                if (processingState == CommandOrActionResult.Error)
                                {
                                    RtDocumentActivity.FireEvent(new DocumentProcessingActivityEventArgs(Identity, state,
                                        "Dokumentenstatus wurde auf 'Fehlerhaft' geändert"));
                                    if (_log.IsErrorEnabled)
                                        _log.Error(
                                            "Dokumentenstatus wurde auf 'Fehlerhaft' geändert: " +
                                            (state.CurrentDocument != null
                                                ? state.CurrentDocument.Header.DocumentId + ", "
                                                : "") +
                                            Identity.ProcessingStep + ", " +
                                            Identity.Name +
                                            ".");
                                }
                                else
                                {
                                    RtDocumentActivity.FireEvent(new DocumentProcessingActivityEventArgs(Identity, state,
                                        "Dokument wurde erfolgreich gespeichert"));
                                    if (_log.IsInfoEnabled)
                                        _log.Info(
                                            "Dokument wurde erfolgreich gespeichert: " + (state.CurrentDocument != null
                                                ? state.CurrentDocument.Header.DocumentId + ", "
                                                : "") + Identity.ProcessingStep + ", " +
                                            Identity.Name + ".");
                                }
                            }
                            else if (state.CurrentProcessingState == CommandOrActionResult.Error)
                            {
                                RtDocumentActivity.FireEvent(new DocumentProcessingActivityEventArgs(Identity, state,
                                    "Dokument konnte nicht gespeichert werden"));
                                if (_log.IsErrorEnabled)
                                    _log.Error(
                                        "Dokument konnte nicht gespeichert werden: " + (state.CurrentDocument != null
                                            ? state.CurrentDocument.Header.DocumentId + ", "
                                            : "") + Identity.ProcessingStep + ", " +
                                        Identity.Name + ".",
                                        state.LastError);
                            }
                        }

                        totalDuration.Stop();
                        // The timing summary names the first document file, or "???" when the
                        // document is null. It is skipped when the file name is null or blank.
                        var pdfName = state.CurrentDocument != null
                            ? state.CurrentDocument.GetFirstDocumentFile()?.FileName
                            : "???";

                        if (!string.IsNullOrWhiteSpace(pdfName))
                        {
                            if (_log.IsInfoEnabled)
                            {
                                _log.InfoFormat("Process {0} in {1} State: {2}",
                                    pdfName,
                                    HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(totalDuration.Elapsed),
                                    state.CurrentProcessingState);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the stages is caught here: a station error event fires if
                    // a handler is attached, and the error is logged. The method then returns
                    // whatever state the last completed stage left, for example Success if
                    // ActionGetDoc itself threw.
                    if (RtStationError != null)
                        RtStationError.FireEvent(new StationRuntimeErrorEventArgs(Identity, state,
                            "Unerwarteter Fehler bei der Station"));

                    if (_log.IsErrorEnabled)
                        _log.Error(
                            "Unerwarteter Fehler bei der Station: " + (state.CurrentDocument != null
                                ? state.CurrentDocument.Header.DocumentId + ", "
                                : "") + Identity.ProcessingStep + ", " + Identity.Name + ".",
                            ex);
                }
            }
            finally
            {
                // The finally runs on every exit from the try, including the early returns for
                // license errors and failed fetches, so no cycle keeps a reference to its
                // document.
                state.CurrentDocument = null;
            }

            return state.CurrentProcessingState;
        }

        /// <summary>
        /// Actions the timeout.
        /// </summary>
        /// <param name="ms">The ms.</param>
        protected virtual void ActionTimeout(int ms)
        {
            // Non-positive waits return at once; others are clamped to 100 to 10000 ms, so 50
            // becomes 100 and 15000 becomes 10000.
            if (ms <= 0) return;

            int sleepInMs = ms;
            if (sleepInMs < 100) sleepInMs = 100;
            if (sleepInMs > 10000) sleepInMs = 10000;

            // In an interactive console, a repeated idle message moves the cursor to column 0 and
            // overwrites the line, while the first one starts on a fresh line. The console title
            // is refreshed as well.
            if (Environment.UserInteractive)
            {
                if (IsInIdleMode)
                {
                    Console.SetCursorPosition(0, Console.CursorTop);
                }
                else
                {
                    if (Console.CursorLeft != 0)
                    {
                        Console.WriteLine();
                    }
                }

                string text = string.Format(@"{2} - Idle! Sleep for {0}ms ({1})", sleepInMs, Identity.Name, DateTime.Now);
                Console.Write(text);
                ConsoleTools.UpdateTitleForDebugger();
            }

            // Idle mode is set and ArchiveId cleared before sleeping, and a garbage collection
            // runs after the sleep.
            IsInIdleMode = true;

            LogManager.ArchiveId = String.Empty;

            Thread.Sleep(sleepInMs);

            GarbageCollectorHelper.Collect();
        }

        /// <summary>
        /// Resets the in processing documents.
        /// </summary>
        private void ResetInProcessingDocuments()
        {
            // Asks the document manager to reset documents in processing for this station's
            // identity; RunLoop calls this on each entry.
            DocumentManager.ResetInProcessingDocuments(Identity);
        }

        #endregion Private Methods
    }
}

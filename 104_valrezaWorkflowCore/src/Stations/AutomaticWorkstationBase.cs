/*
 * Defines the shared base for automatic workflow stations: a station loads its identity and
 * settings through an IDocumentManager, then runs documents through overridable action hooks and
 * prebuilt document commands. Initialize wires the event objects first, then initializes the
 * document manager, resolves the station identity from app settings, loads assemblies and config
 * settings, and finally binds the commands. The volatile Running and Paused flags are the shared
 * control state, and Exit refuses to end the process while Running is true. ResetAndInitialize
 * combines Reset and Initialize and exits with code 1 when reinitialization fails.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.Learning.Core.IServices;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core.Stations.Events;
using Ninject;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.ServiceModel;
using System.ServiceProcess;
using System.Threading;
using System.Timers;


namespace valreza.Workflow.Core.Stations
{
    /// <summary>
    /// Subclasses supply the real work by overriding the Action hooks and Reset; the base versions
    /// only log.
    /// </summary>
    public abstract class AutomaticWorkstationBase : IAutomaticWorkstation
    {
        #region *** Member ***

        private static readonly ILog _log = LogManager.GetLogger(typeof(AutomaticWorkstationBase));

        /// <summary>
        /// Set only by SetupIdentity; stays null until that succeeds, which Exit checks for before
        /// reading the name.
        /// </summary>
        private WorkstationConfigData _identity;

        private IDocumentManager _documentManager = null;

        /// <summary>
        /// Filled by the document manager during Initialize and cleared before each reload, so a
        /// reinitialization does not keep keys from the previous load.
        /// </summary>
        protected Dictionary<string, string> _config_settings = new Dictionary<string, string>();

        #endregion

        #region *** Events ***

        /// <summary>
        /// These four event objects are null until InitializeEvents runs, which is why error firing
        /// elsewhere checks them for null.
        /// </summary>
        public WorkstationRuntimeActivity RtStationActivity;
        public WorkstationRuntimeError RtStationError;
        public DocumentProcessingActivity RtDocumentActivity;
        public DocumentProcessingError RtDocumentError;

        /// <summary>
        /// Each processor is built from one activity event and one error event of the matching
        /// kind.
        /// </summary>
        protected WorkstationRuntimeEventProcessor RtStationEventProcessor;
        protected DocumentProcessingEventProcessor RtDocumentEventProcessor;
        #endregion

        #region *** Properties ***

        public WorkstationConfigData Identity
        {
            get { return _identity; }
        }
        #endregion

        #region *** Actions ***

        /// <summary>
        /// Every Action hook below returns its input state unchanged apart from a debug log, so a
        /// subclass that overrides none of them passes documents through untouched.
        /// </summary>
        protected virtual DocumentProcesingState ActionValidateDocAfterGet(DocumentProcesingState state)
        {
            if (_log.IsDebugEnabled) _log.Debug("ActionValidateDocAfterGet");
            return state;
        }

        protected virtual DocumentProcesingState ActionValidateDocBeforPut(DocumentProcesingState state)
        {
            if (_log.IsDebugEnabled) _log.Debug("ActionValidateDocBeforPut");
            return state;
        }

        protected virtual DocumentProcesingState ActionTransformDocAfterGet(DocumentProcesingState state)
        {
            if (_log.IsDebugEnabled) _log.Debug("ActionTransformDocAfterGet");
            return state;
        }

        protected virtual DocumentProcesingState ActionTransformDocBeforPut(DocumentProcesingState state)
        {
            if (_log.IsDebugEnabled) _log.Debug("ActionTransformDocBeforPut");
            return state;
        }
        protected virtual DocumentProcesingState ActionGetDoc(DocumentProcesingState state)
        {
            if (_log.IsDebugEnabled) _log.Debug("ActionGetDoc");
            return state;
        }

        protected virtual DocumentProcesingState ActionPutDoc(DocumentProcesingState state)
        {
            if (_log.IsDebugEnabled) _log.Debug("ActionPutDoc");
            return state;
        }

        protected virtual DocumentProcesingState ActionProcessDoc(DocumentProcesingState state)
        {
            if (_log.IsDebugEnabled) _log.Debug("ActionProcessDoc");
            return state;
        }

        /// <summary>
        /// Asks the document manager whether this station must reset and converts the remote result
        /// into a processing state; Identity must already be set.
        /// </summary>
        protected virtual DocumentProcesingState CheckForReset()
        {
            _log.Debug("CheckForReset");
            var callResult = DocumentManager.CheckForReset(Identity);
            var result = new DocumentProcesingState().ReadExternalCommandResult(callResult);
            return result;
        }

        #endregion

        #region *** Control ***

        /// <summary>
        /// Volatile so a flag written by one thread is seen by another without a stale cached
        /// value.
        /// </summary>
        protected volatile bool _running = false;
        protected volatile bool _paused = false;

        public virtual bool Paused
        {
            get
            {
                return _paused;
            }
            set
            {
                _paused = value;
            }
        }

        public virtual bool Running
        {
            get
            {
                return _running;
            }
            set
            {
                _running = value;
            }
        }

        /// <summary>
        /// True only while Running is false; Exit consults it before shutting anything down.
        /// </summary>
        public virtual bool CanExit
        {
            get { return !Running; }
        }
        #endregion

        #region *** DocumentManager ***

        public virtual IDocumentManager DocumentManager
        {
            get { return _documentManager; }
            set { _documentManager = value; }
        }

        #endregion

        #region *** Create object ***

        protected AutomaticWorkstationBase()
        {

        }

        #endregion

        #region *** Add eventlisteners ***

        /// <summary>
        /// Replaces any existing event objects, so listeners attached to earlier instances are no
        /// longer reached.
        /// </summary>
        public virtual void InitializeEvents()
        {
            _log.Debug("InitializeEvents");
            this.RtStationActivity = new WorkstationRuntimeActivity();
            this.RtStationError = new WorkstationRuntimeError();
            this.RtDocumentActivity = new DocumentProcessingActivity();
            this.RtDocumentError = new DocumentProcessingError();
            this.RtStationEventProcessor = new WorkstationRuntimeEventProcessor(RtStationActivity, RtStationError);
            this.RtDocumentEventProcessor = new DocumentProcessingEventProcessor(RtDocumentActivity, RtDocumentError);
        }

        #endregion

        /// <summary>
        /// Each command is created with only its action kind; its Execute delegate is attached
        /// later in InitializeDocCommands.
        /// </summary>
        protected DocumentCommand cmdDocOpen = new DocumentCommand(DocumentControlAction.OpenDocument);
        protected DocumentCommand cmdDocClose = new DocumentCommand(DocumentControlAction.CloseDocument);
        protected DocumentCommand cmdDocCreate = new DocumentCommand(DocumentControlAction.CreateDocument);
        protected DocumentCommand cmdDocDelete = new DocumentCommand(DocumentControlAction.DeleteDocument);
        protected DocumentCommand cmdDocInvalidate = new DocumentCommand(DocumentControlAction.SetDocumentErrorStatus);
        protected DocumentCommand cmdDocSink = new DocumentCommand(DocumentControlAction.SinkDocument);
        protected DocumentCommand cmdDocRecover = new DocumentCommand(DocumentControlAction.RecoverDocument);
        protected DocumentCommand cmdDocSuspend = new DocumentCommand(DocumentControlAction.SuspendDocument);
        protected DocumentCommand cmdDocSave = new DocumentCommand(DocumentControlAction.SaveDocument);
        protected DocumentCommand cmdDocReopen = new DocumentCommand(DocumentControlAction.ReopenDocument);
        protected DocumentCommand cmdDocPresave = new DocumentCommand(DocumentControlAction.PresaveDocument);

        /// <summary>
        /// The lambdas read _documentManager and Identity when they run, not when they are bound,
        /// so a later change to either field affects every command.
        /// </summary>
        protected virtual void InitializeDocCommands()
        {
            _log.Debug("InitializeDocCommands");
            cmdDocOpen.Execute = (DocumentContainer d) => { return _documentManager.OpenDocument(d, this.Identity); };
            // Close, create, delete, sink, suspend and save clear the container's events before
            // the manager call; open, invalidate, recover, reopen and presave leave them in place.
            cmdDocClose.Execute = (DocumentContainer d) => { d.ClearEvents(); return _documentManager.CloseDocument(d, this.Identity); };
            cmdDocCreate.Execute = (DocumentContainer d) => { d.ClearEvents(); return _documentManager.CreateDocument(d, this.Identity); };
            cmdDocDelete.Execute = (DocumentContainer d) => { d.ClearEvents(); return _documentManager.DeleteDocument(d, this.Identity); };
            cmdDocInvalidate.Execute = (DocumentContainer d) => { return _documentManager.InvalidateDocument(d, this.Identity); };
            cmdDocSink.Execute = (DocumentContainer d) => { d.ClearEvents(); return _documentManager.SinkDocument(d, this.Identity); };
            cmdDocRecover.Execute = (DocumentContainer d) => { return _documentManager.RecoverDocument(d, this.Identity); };
            cmdDocSuspend.Execute = (DocumentContainer d) => { d.ClearEvents(); return _documentManager.SuspendDocument(d, this.Identity); };
            cmdDocSave.Execute = (DocumentContainer d) => { d.ClearEvents(); return _documentManager.SaveDocument(d, this.Identity); };
            cmdDocReopen.Execute = (DocumentContainer d) => { return _documentManager.ReopenDocument(d, this.Identity); };
            cmdDocPresave.Execute = (DocumentContainer d) => { return _documentManager.PresaveDocument(d, this.Identity); };
        }

        protected virtual bool Initialize()
        {

            _log.Debug("Initialize");
            // Runs first so RtStationError exists for the failure reports below.
            InitializeEvents();

            // Without a document manager nothing else can load, so initialization stops here and
            // returns false.
            if (_documentManager == null)
            {
                if (this.RtStationError != null) this.RtStationError.FireEvent(new StationRuntimeErrorEventArgs(this.Identity, new DocumentProcesingState(CommandOrActionResult.Error, new Exception("Docmanager nicht vorhanden")), "Document Manager"));
                return false;
            }

            _documentManager.Initialize();

            // Can throw; that exception is not caught here and escapes from Initialize.
            SetupIdentity();

            List<string> Assemblies = null;

            // The assembly list from the manager is handed to the assembly service resolved from
            // the IoC kernel; the result r is replaced by the settings call below before it is
            // read.
            var r = _documentManager.GetAssemblies(out Assemblies);
            IAssemblyService assemblySvc = IoC_Kernel.Kernel.Instance.Get<IAssemblyService>();
            assemblySvc.LoadAssemblies(Assemblies);

            if (_config_settings == null)
                _config_settings = new Dictionary<string, string>();
            else
                _config_settings.Clear();

            // A failed settings load is logged, reported through RtStationError and ends
            // initialization with false.
            r = _documentManager.LoadConfigSettings(ref _config_settings, Identity);
            if (!r.Success)
            {
                _log.ErrorFormat("Load settings failed: {0}", r.Message);
                if (this.RtStationError != null) this.RtStationError.FireEvent(new StationRuntimeErrorEventArgs(this.Identity, new DocumentProcesingState(CommandOrActionResult.Error, new Exception(r.Message)), "Load settings"));
                return false;
            }
            // Bound last, only after the manager, identity and settings are all in place.
            InitializeDocCommands();
            return true;
        }

        /// <summary>
        /// Reads the Workflow and Station app settings, requires Workflow to parse as an integer,
        /// then loads the matching station config from the document manager; the checks before the
        /// loop throw at once without retry.
        /// </summary>
        public void SetupIdentity()
        {
            IDocumentManager docManager = DocumentManager;
            if (docManager == null)
            {
                throw new OperationCanceledException("doc manager must be initialized first");
            }
            String workflow = ConfigurationManager.AppSettings["Workflow"];
            if (string.IsNullOrWhiteSpace(workflow))
            {
                throw new OperationCanceledException("Das Workflow Element wurde in der {ApplicationName}.exe.config Datei nicht gefunden oder ist leer");
            }
            String station = ConfigurationManager.AppSettings["Station"];
            if (string.IsNullOrWhiteSpace(station))
            {
                throw new OperationCanceledException("Das Station Element wurde in der {ApplicationName}.exe.config Datei nicht gefunden oder ist leer");
            }
            int workflow_id;
            if (!(Int32.TryParse(workflow, out workflow_id)))
            {
                throw new OperationCanceledException("Das Workflow Element in der {ApplicationName}.exe.config ist keine Zahl");
            }
            // Retries on any exception, including a missing config: a failure at i = 0 through 30
            // sleeps one second and tries again, and a failure at i = 31 rethrows, giving at most
            // 32 attempts over about 31 seconds.
            for (int i = 0; i < 1000; i++)
            {
                try
                {
                    WorkstationConfigData config = null;
                    RemoteCallResult result =
                        docManager.LoadStationSettings(workflow_id, station
                        , ref config);
                    // A null config counts as a failure, so it takes the same retry path as a
                    // thrown exception.
                    if (config == null)
                    {
                        var msg = $"Es wurde keine WorkstationConfig für Workflow: {workflow} und Station: {station} gefunden!";
                        throw new OperationCanceledException(msg);
                    }
                    // The loaded config is stamped with this machine's name before becoming the
                    // identity.
                    config.Computer = EnvironmentTools.MachineName;
                    _identity = config;
                    break;
                }
                catch (Exception)
                {
                    // The 1000 bound is never reached, because the rethrow happens once i exceeds
                    // 30.
                    if (i > 30)
                    {
                        throw;
                    }
                    Thread.Sleep(1000);
                }
            }
        }

        /// <summary>
        /// A successful reinitialization is only logged; a failed one exits with code 1 after a
        /// short pause.
        /// </summary>
        protected virtual void ResetAndInitialize()
        {
            Reset();
            if (Initialize())
            {
                _log.Info("Interner Reset erfolgreich");
            }
            else
            {
                _log.Fatal("Reset fehlgeschlagen Dienst wird neugestartet");
                Thread.Sleep(100);
                // Exit ends the process only when CanExit is true; if Running is still set, it
                // logs and returns, and execution continues here.
                Exit(1);
            }
        }

        /// <summary>
        /// Hook for subclasses to clear their own state before ResetAndInitialize calls Initialize
        /// again.
        /// </summary>
        protected virtual void Reset()
        {
            _log.Debug("Reset");
        }

        public virtual void Exit(int exitCode = 0)
        {
            // Falls back to a fixed text when SetupIdentity has not run, so the log lines below
            // can still name the station.
            string name = this.Identity != null ? this.Identity.Name : "StationIdentity not set";
            if (CanExit)
            {
                // Tells the manager this station is shutting down, then cleans the file cache
                // before the process ends.
                _documentManager.ShutDown(this.Identity);
                CaptureThisPathHelper.CleanUpFileCache(true);
                _log.InfoFormat("Environment.Exit({0}) at {1}", exitCode, name);
                // Ends the process with the given code, so nothing after this call runs.
                Environment.Exit(exitCode);
            }
            else
            {
                _log.InfoFormat("Can not Exit! {0}", name);
            }
        }

    }
}

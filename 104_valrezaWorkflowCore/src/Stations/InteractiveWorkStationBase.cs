using valreza.AF.Common.Logging;

using valreza.Learning.Core.IServices;

using valreza.Workflow.Core.Stations.Events;

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Threading;
using valreza.AF.Common;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core.Exceptions;
using Ninject;

namespace valreza.Workflow.Core.Stations
{
    /// <summary>
    /// A workstation that accepts user input
    /// </summary>
    public abstract class InteractiveWorkstationBase : ObjectWithErrorHandling, IInteractiveWorkStation
    {
        /// <summary>
        /// all parameters from .config are stored in this object
        /// </summary>
        protected Dictionary<string, string> _config_settings = new Dictionary<string, string>();

        /// <summary>
        /// _running and _paused are plain flags exposed through Running and Paused; _running also
        /// feeds CanExit and therefore decides whether Exit ends the process.
        /// </summary>
        protected bool _running = false;
        protected bool _paused = false;

        #region PUBLIC INTERFACE

        #region IWorkstation Members
        /// <summary>
        /// Nothing in this class calls the protected raisers of the four processing events below,
        /// so derived classes decide when they fire; the two DocumentManagerCall events are raised
        /// by every command delegate around its manager call.
        /// </summary>
        public event ProcessingEventHandler DocumentProcessingBegin;
        public event ProcessingEventHandler DocumentProcessingEnd;

        public event DocumentProcessingEventHandler SingleDocumentProcessingBegin;
        public event DocumentProcessingEventHandler SingleDocumentProcessingEnd;

        public event DocumentManagerEventHandler DocumentManagerCallBefore;
        public event DocumentManagerReturnEventHandler DocumentManagerCallAfter;

        protected virtual void OnDocumentProcessingBegin()
        {
            if (DocumentProcessingBegin != null)
                DocumentProcessingBegin(this, new ProcessingEventArgs());
        }
        protected virtual void OnDocumentProcessingEnd()
        {
            if (DocumentProcessingEnd != null)
                DocumentProcessingEnd(this, new ProcessingEventArgs());
        }
        /// <summary>
        /// The args capture CurrentDocument and LastError at the moment of raising, so raise this
        /// only after CurrentDocument holds the document meant for the handlers.
        /// </summary>
        protected virtual void OnSingleDocumentProcessingBegin()
        {
            if (SingleDocumentProcessingBegin != null)
                SingleDocumentProcessingBegin(this, new DocumentProcessingEventArgs(CurrentDocument, LastError));
        }
        protected virtual void OnSingleDocumentProcessingEnd()
        {
            if (SingleDocumentProcessingEnd != null)
                SingleDocumentProcessingEnd(this, new DocumentProcessingEventArgs(CurrentDocument, LastError));
        }
        protected virtual void OnDocumentManagerCallBefore()
        {
            if (DocumentManagerCallBefore != null)
                DocumentManagerCallBefore(this, new DocumentManagerEventArgs(CurrentDocument));
        }
        /// <summary>
        /// The args always carry a freshly created exception with a fixed message, whatever
        /// callResIn reports, so handlers must inspect callResIn rather than the exception to tell
        /// success from failure.
        /// </summary>
        protected virtual void OnDocumentManagerCallAfter(RemoteCallResult callResIn)
        {
            if (DocumentManagerCallAfter != null)
                DocumentManagerCallAfter(this,
                                         new DocumentManagerReturnEventArgs(CurrentDocument, callResIn, new Exception("Document Manager Fehler")));
        }

        /// <summary>
        /// Tells whether this instance currently paused
        /// </summary>
        public virtual bool Paused
        {
            get { return _paused; }
            set { _paused = value; }
        }

        /// <summary>
        /// Tells whether this instance is running
        /// </summary>
        public virtual bool Running { get { return _running; } set { _running = value; } }

        /// <summary>
        /// Tells whether this instance can exit
        /// </summary>
        public virtual bool CanExit { get { return CurrentDocument == null && !_running; } }

        /// <summary>
        /// The only route to persistence: Initialize throws if it is null, and the CanExecute of
        /// each command also requires it.
        /// </summary>
        protected IDocumentManager _doc_manager = null;
        /// <summary>
        /// The Document Manager proxy used to read/write document data
        /// to the persistent layer.
        /// </summary>
        public virtual IDocumentManager DocumentManager
        {
            get
            {
                return _doc_manager;
            }
            set
            {
                _doc_manager = value;
            }
        }
        /// <summary>
        /// Filled from LoadStationSettings in Initialize and passed as Identity to each manager
        /// call; its User is written into LastChangedBy by save and delete.
        /// </summary>
        protected WorkstationConfigData _stationConfig;
        /// <summary>
        /// Configuration data for the workstation
        /// </summary>
        public virtual WorkstationConfigData Identity
        {
            get { return _stationConfig; }
            set { _stationConfig = value; }
        }


        /// <summary>
        /// Contains all relevant information for the document
        /// which is currently processed.
        /// </summary>
        public DocumentContainer CurrentDocument
        {
            // Shared state of the synchronous commands: Prepare creates or edits it, Execute sends
            // it, and the open-type commands may replace it with a linked document returned by the
            // manager.
            get;
            set;
        }
        #endregion IWorkstation Members

        protected string _cur_user;

        #endregion PUBLIC INTERFACE

        #region  		INTERFACE MEMBERS

        #region IWorkstation Members

        /// <summary>
        /// Initializes all relevant data. This member will throw an exception,
        /// if the DocumentManager is not set or if the workflow or station
        /// is missing in the application settings.
        /// </summary>
        /// <remarks>
        /// In these cases this member will throw an <see cref="System.OperationCanceledException"/>.
        /// </remarks>
        public virtual void Initialize(string station = null)
        {
            // Guards against a subclass having nulled the dictionary before it is passed to the
            // logger and to error handling below.
            if (_config_settings == null)
                _config_settings = new Dictionary<string, string>();

            // Checked before anything else, since each later step talks to the document manager.
            if (_doc_manager == null)
                throw new OperationCanceledException("DocManager must be set first");

            _doc_manager.Initialize();

            // The workflow id always comes from the app settings; only the station can be supplied
            // by the caller.
            string workflow_id =
                   ConfigurationManager.AppSettings["Workflow"];
            // A null or empty argument falls back to the Station app setting, but a
            // whitespace-only argument such as " " is kept and then rejected by the check below.
            if (string.IsNullOrEmpty(station))
            {
                station = ConfigurationManager.AppSettings["Station"];
            }


            // Both checks throw OperationCanceledException before any station data is loaded, so a
            // misconfigured station never reaches LoadStationSettings.
            if (string.IsNullOrWhiteSpace(workflow_id))
                throw new OperationCanceledException("Bitte in den AppSetting den Workflow hinterlegen!");

            if (string.IsNullOrWhiteSpace(station))
                throw new OperationCanceledException("Bitte in den AppSetting die Station hinterlegen!");

            WorkstationConfigData configData = null;
            // int.Parse throws FormatException for a non-numeric Workflow setting such as "abc";
            // the loaded settings arrive through the ref argument and become Identity.
            RemoteCallResult rres = _doc_manager.LoadStationSettings(int.Parse(workflow_id), station, ref configData);
            _stationConfig = configData;

            #region  		Lade alle Assemblies der Aufträge
            List<string> asses;
            // The assembly list from the manager is handed to the IAssemblyService resolved from
            // the Ninject kernel, so that service must be bound there before Initialize runs.
            RemoteCallResult callRes = _doc_manager.GetAssemblies(out asses);

            valreza.Learning.Core.IServices.IAssemblyService service = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IAssemblyService>();
            service.LoadAssemblies(asses);
            #endregion
            // The logger is optional here, while error handling and the commands are always
            // initialized.
            if (_logger != null)
            {
                _logger.Initialize(_config_settings);
            }

            InitializeErrorHandling(_config_settings);
            // The Document methods rely on delegates that are assigned only here, so they must not
            // be used before Initialize has completed.
            InitializeCommands();
            // Runs last because it needs both the initialized manager and the Identity loaded
            // above.
            DocumentManager.ResetInProcessingDocuments(Identity);
        }

        /// <summary>
        /// Exits (from windows environment) this application with the given exit code
        /// </summary>
        /// <param name="exitCode">Code is returned to the windows environment. Zero on success</param>
        public virtual void Exit(int exitCode = 0)
        {
            // When CanExit is false, for example while a document is held or Running is true, the
            // call returns without doing anything.
            if (CanExit)
            {
                // use Environment.Exit() to quit the environment
                Environment.Exit(exitCode);
            }
        }
        #endregion IWorkstation Members

        #endregion INTERFACE MEMBERS
        /// <summary>
        /// Each command is built with only a name; its behavior comes from the delegates assigned
        /// in InitializeCommands. cmdMoveToStation is typed on StationType2 so its ExecuteWithParam
        /// can take the target station.
        /// </summary>
        protected WorkstationCommand<object> cmdCREATE = new WorkstationCommand<object>("create");
        protected WorkstationCommand<object> cmdOPEN = new WorkstationCommand<object>("open");
        protected WorkstationCommand<object> cmdOPEN_WITH_LAST_RESULT =
            new WorkstationCommand<object>("open_with_last_result");
        protected WorkstationCommand<object> cmdREOPEN = new WorkstationCommand<object>("reopen");
        protected WorkstationCommand<object> cmdCLOSE = new WorkstationCommand<object>("close");
        protected WorkstationCommand<object> cmdSAVE = new WorkstationCommand<object>("save");
        protected WorkstationCommand<object> cmdSUSPEND = new WorkstationCommand<object>("suspend");
        protected WorkstationCommand<object> cmdDISCARD = new WorkstationCommand<object>("discard");
        protected WorkstationCommand<object> cmdDELETE = new WorkstationCommand<object>("delete");
        protected WorkstationCommand<object> cmdINVALIDATE = new WorkstationCommand<object>("invalidate");
        protected WorkstationCommand<object> cmdSINK = new WorkstationCommand<object>("sink");
        protected WorkstationCommand<StationType2> cmdMoveToStation = new WorkstationCommand<StationType2>("moveToStation");

        /// <summary>
        /// Create, open, open-with-last-result and reopen build CurrentDocument in Prepare when it
        /// is null; every other Prepare assumes it exists, which their CanExecute checks. Each
        /// Execute returns the RemoteCallResult's Success flag, and each CanExecute first requires
        /// a document manager.
        /// </summary>
        public virtual void InitializeCommands()
        {

            cmdCREATE.Prepare =
                delegate (RelevantDocumentData requested)
                    {
                        if (CurrentDocument == null)
                            CurrentDocument = new DocumentContainer();
                        CurrentDocument.Header.CurrentAction = DocumentControlAction.CreateDocument;
                        CurrentDocument.Header.ItemizedMemberList = requested;
                    };
            cmdCREATE.Execute =
                delegate ()
                    {
                        OnDocumentManagerCallBefore();
                        DocumentContainer dce = CurrentDocument;
                        dce.ClearEvents();
                        RemoteCallResult res = _doc_manager.CreateDocument(dce, Identity);

                        // Reassigns the same container that was sent, so CurrentDocument keeps
                        // whatever the manager wrote into it.
                        CurrentDocument = dce;
                        OnDocumentManagerCallAfter(res);
                        cmdCREATE.NotifyCanExecute();
                        return res.Success;
                    };
            cmdCREATE.CanExecute = delegate () { return _doc_manager != null; };
            cmdOPEN.Prepare =
                delegate (RelevantDocumentData requested)
                    {
                        if (CurrentDocument == null)
                            CurrentDocument = new DocumentContainer();
                        CurrentDocument.Header.CurrentAction = DocumentControlAction.OpenDocument;
                        CurrentDocument.Header.ItemizedMemberList = requested;
                    };
            cmdOPEN.Execute =
                delegate ()
                    {
                        OnDocumentManagerCallBefore();
                        DocumentContainer dce = CurrentDocument;
                        dce.ClearEvents();
                        RemoteCallResult res = _doc_manager.OpenDocument(dce, Identity);
                        // CurrentDocument changes only on Success: a linked document returned by
                        // the manager replaces it, otherwise the sent container stays. On any
                        // other return value CurrentDocument keeps the prepared container.
                        if (res.ReturnValue == CallReturnValue.Success)
                        {
                            if (res.HasLinkedDocument)
                                CurrentDocument = res.LinkedDocument;
                            else
                                CurrentDocument = dce;

                            // Debug.Assert checks only in debug builds; release builds continue
                            // even with a null FieldCollection.
                            Debug.Assert(CurrentDocument.FieldCollection != null);
                        }
                        OnDocumentManagerCallAfter(res);
                        cmdOPEN.NotifyCanExecute();
                        return res.Success;
                    };
            // Opens into a caller-supplied container and never touches CurrentDocument; it returns
            // null unless the manager reports Success, so callers must null-check the result.
            cmdOPEN.ExecuteWithGetDocumentContainer =
                delegate (DocumentContainer dce)
                    {
                        OnDocumentManagerCallBefore();
                        RemoteCallResult res = _doc_manager.OpenDocument(dce, Identity);
                        DocumentContainer retContainer = null;
                        if (res.ReturnValue == CallReturnValue.Success)
                        {
                            if (res.HasLinkedDocument)
                                retContainer = res.LinkedDocument;
                            else
                                retContainer = dce;
                        }
                        OnDocumentManagerCallAfter(res);
                        cmdOPEN.NotifyCanExecute();
                        return retContainer;
                    };
            cmdOPEN.CanExecute =
                delegate ()
                    {
                        // Open is allowed with no current document, or with one whose id is still
                        // empty, but not while a document with an id is held.
                        return _doc_manager != null &&
                               (CurrentDocument == null ||
                                CurrentDocument.Header.DocumentIdIsEmpty);
                    };

            cmdOPEN_WITH_LAST_RESULT.Prepare =
                delegate (RelevantDocumentData requested)
                    {
                        if (CurrentDocument == null)
                            CurrentDocument = new DocumentContainer();
                        CurrentDocument.Header.CurrentAction = DocumentControlAction.OpenNewestExistingDocument;
                        CurrentDocument.Header.ItemizedMemberList = requested;
                    };
            cmdOPEN_WITH_LAST_RESULT.Execute =
                delegate ()
                    {
                        OnDocumentManagerCallBefore();
                        DocumentContainer dce = CurrentDocument;
                        // Unlike create and open, this Execute sends the container without calling
                        // ClearEvents first.
                        RemoteCallResult res = _doc_manager.OpenNewestExistingDocument(dce, Identity);
                        if (res.ReturnValue == CallReturnValue.Success)
                        {
                            // store the document data
                            // a user might have pushed the document to another station
                            // and wants to reopen the document
                            // so we store the item to the document
                            // it will simply be ignored by the regular behaviour

                            if (res.HasLinkedDocument)
                                CurrentDocument = res.LinkedDocument;
                            else
                                CurrentDocument = dce;
                        }
                        OnDocumentManagerCallAfter(res);
                        cmdOPEN.NotifyCanExecute();
                        return res.Success;
                    };
            cmdOPEN_WITH_LAST_RESULT.CanExecute =
                delegate ()
                    {
                        // Requires a current document that already has an id, the opposite of
                        // cmdOPEN, so it can only re-read a document the station already holds.
                        return _doc_manager != null &&
                               CurrentDocument != null &&
                                !CurrentDocument.Header.DocumentIdIsEmpty;
                    };

            cmdREOPEN.Prepare =
                delegate (RelevantDocumentData requested)
                    {
                        if (CurrentDocument == null)
                            CurrentDocument = new DocumentContainer();
                        CurrentDocument.Header.CurrentAction = DocumentControlAction.ReopenDocument;
                        CurrentDocument.Header.ItemizedMemberList = requested;
                    };
            cmdREOPEN.Execute =
                delegate ()
                    {
                        OnDocumentManagerCallBefore();
                        DocumentContainer dce = CurrentDocument;
                        RemoteCallResult res = _doc_manager.ReopenDocument(dce, Identity);
                        if (res.ReturnValue == CallReturnValue.Success)
                        {
                            if (res.HasLinkedDocument)
                                CurrentDocument = res.LinkedDocument;
                            else
                                CurrentDocument = dce;
                        }

                        dce = null;
                        OnDocumentManagerCallAfter(res);
                        cmdREOPEN.NotifyCanExecute();
                        return res.Success;
                    };
            // Reopen requires that no document is held, so its Prepare always builds a fresh
            // container.
            cmdREOPEN.CanExecute = delegate () { return _doc_manager != null && CurrentDocument == null; };

            cmdCLOSE.Prepare =
                delegate (RelevantDocumentData requested)
                    {
                        // From here on, Prepare dereferences CurrentDocument without creating it,
                        // so call it only after CanExecute returns true, as the public methods do.
                        CurrentDocument.Header.CurrentAction = DocumentControlAction.CloseDocument;
                        CurrentDocument.Header.ItemizedMemberList = requested;
                    };
            cmdCLOSE.Execute =
                delegate ()
                    {
                        OnDocumentManagerCallBefore();
                        // Attached files are dropped with a warning before closing, so the
                        // container reaches the manager with an empty DocumentFiles list.
                        if (CurrentDocument.DocumentFiles.Count > 0)
                        {
                            _log.Warn("CurrentDocument.DocumentFiles.Count > 0");
                            CurrentDocument.DocumentFiles.Clear();
                        }
                        CurrentDocument.ClearEvents();
                        RemoteCallResult res = _doc_manager.CloseDocument(CurrentDocument, Identity);
                        OnDocumentManagerCallAfter(res);

                        cmdCLOSE.NotifyCanExecute();
                        return res.Success;
                    };
            // Container variant used by the background close; it does not set the header action or
            // requested data, so the caller must have done that beforehand, as DocumentCloseAsync
            // does.
            cmdCLOSE.ExecuteWithDocumentContainer =
                delegate (DocumentContainer container)
                    {
                        OnDocumentManagerCallBefore();
                        if (container.DocumentFiles.Count > 0)
                        {
                            _log.Warn("CurrentDocument.DocumentFiles.Count > 0");
                            container.DocumentFiles.Clear();
                        }
                        container.ClearEvents();
                        RemoteCallResult res = _doc_manager.CloseDocument(container, Identity);
                        OnDocumentManagerCallAfter(res);

                        cmdCLOSE.NotifyCanExecute();
                        return res.Success;
                    };
            cmdCLOSE.CanExecute = delegate () { return _doc_manager != null && CurrentDocument != null; };

            cmdSAVE.Prepare =
                delegate (RelevantDocumentData requested)
                    {
                        CurrentDocument.Header.CurrentAction = DocumentControlAction.SaveDocument;
                        CurrentDocument.Header.ItemizedMemberList = requested;
                    };
            cmdSAVE.Execute =
                delegate ()
                    {
                        OnDocumentManagerCallBefore();
                        // Records Identity.User as the last editor before sending.
                        CurrentDocument.LastChangedBy = Identity.User;
                        CurrentDocument.ClearEvents();
                        RemoteCallResult res = _doc_manager.SaveDocument(CurrentDocument, Identity);
                        OnDocumentManagerCallAfter(res);
                        cmdSAVE.NotifyCanExecute();
                        return res.Success;
                    };
            // Container variant used by the background save; like the close variant it leaves the
            // header action and requested data to the caller.
            cmdSAVE.ExecuteWithDocumentContainer =
                delegate (DocumentContainer container)
                    {
                        OnDocumentManagerCallBefore();
                        container.LastChangedBy = Identity.User;
                        container.ClearEvents();
                        RemoteCallResult res = _doc_manager.SaveDocument(container, Identity);
                        OnDocumentManagerCallAfter(res);
                        cmdSAVE.NotifyCanExecute();
                        return res.Success;
                    };
            cmdSAVE.CanExecute = delegate () { return _doc_manager != null && CurrentDocument != null; };

            cmdSUSPEND.Prepare =
                delegate (RelevantDocumentData requested)
                    {
                        CurrentDocument.Header.CurrentAction = DocumentControlAction.SuspendDocument;
                        CurrentDocument.Header.ItemizedMemberList = requested;
                    };

            cmdSUSPEND.Execute =
                delegate ()
                    {
                        OnDocumentManagerCallBefore();
                        CurrentDocument.ClearEvents();
                        RemoteCallResult res = _doc_manager.SuspendDocument(CurrentDocument, Identity);
                        OnDocumentManagerCallAfter(res);
                        cmdSUSPEND.NotifyCanExecute();
                        return res.Success;
                    };
            cmdSUSPEND.CanExecute = delegate () { return _doc_manager != null && CurrentDocument != null; };

            cmdDISCARD.Prepare =
                delegate (RelevantDocumentData requested)
                    {
                        // Discard sends the RecoverDocument action.
                        CurrentDocument.Header.CurrentAction = DocumentControlAction.RecoverDocument;
                        CurrentDocument.Header.ItemizedMemberList = requested;
                    };
            cmdDISCARD.Execute =
                delegate ()
                    {
                        OnDocumentManagerCallBefore();

                        // Files, fields and line items are removed locally before the call, so
                        // none of the edited content is sent with the recover request.
                        CurrentDocument.DocumentFiles.Clear();
                        CurrentDocument.FieldCollection = null;
                        CurrentDocument.LineItemData = null;
                        CurrentDocument.ClearEvents();
                        RemoteCallResult res = _doc_manager.RecoverDocument(CurrentDocument, Identity);
                        OnDocumentManagerCallAfter(res);

                        cmdDISCARD.NotifyCanExecute();
                        return res.Success;
                    };
            cmdDISCARD.ExecuteWithDocumentContainer =
                delegate (DocumentContainer container)
                    {
                        OnDocumentManagerCallBefore();

                        // Unlike the close and save container variants, this one sets the action
                        // and DocHeader itself, so callers need no preparation.
                        container.Header.CurrentAction = DocumentControlAction.RecoverDocument;
                        container.Header.ItemizedMemberList = RelevantDocumentData.DocHeader;
                        container.DocumentFiles.Clear();
                        container.FieldCollection = null;
                        container.LineItemData = null;
                        container.ClearEvents();
                        RemoteCallResult res = _doc_manager.RecoverDocument(container, Identity);
                        OnDocumentManagerCallAfter(res);

                        cmdDISCARD.NotifyCanExecute();
                        return res.Success;
                    };
            cmdDISCARD.CanExecute = delegate () { return _doc_manager != null && CurrentDocument != null; };

            cmdDELETE.Prepare =
                delegate (RelevantDocumentData requested)
                    {
                        CurrentDocument.Header.CurrentAction = DocumentControlAction.DeleteDocument;
                        CurrentDocument.Header.ItemizedMemberList = requested;
                    };
            cmdDELETE.Execute =
                delegate ()
                    {
                        OnDocumentManagerCallBefore();
                        CurrentDocument.LastChangedBy = Identity.User;
                        CurrentDocument.ClearEvents();
                        RemoteCallResult res = _doc_manager.DeleteDocument(CurrentDocument, Identity);
                        OnDocumentManagerCallAfter(res);
                        cmdDELETE.NotifyCanExecute();
                        return res.Success;
                    };
            cmdDELETE.CanExecute = delegate () { return _doc_manager != null && CurrentDocument != null; };
            cmdDELETE.ExecuteWithDocumentContainer =
                delegate (DocumentContainer container)
                    {
                        OnDocumentManagerCallBefore();

                        // Like the discard container variant, it writes the action and DocHeader
                        // itself before stamping the last editor.
                        container.Header.CurrentAction = DocumentControlAction.DeleteDocument;
                        container.Header.ItemizedMemberList = RelevantDocumentData.DocHeader;
                        container.LastChangedBy = Identity.User;
                        container.ClearEvents();

                        RemoteCallResult res = _doc_manager.DeleteDocument(container, Identity);
                        OnDocumentManagerCallAfter(res);
                        cmdDELETE.NotifyCanExecute();
                        return res.Success;
                    };
            cmdDELETE.CanExecute = delegate () { return _doc_manager != null && CurrentDocument != null; };

            cmdINVALIDATE.Prepare =
                delegate (RelevantDocumentData requested)
                    {
                        // Invalidate uses the SetDocumentErrorStatus action; like sink, its
                        // Execute sends without calling ClearEvents.
                        CurrentDocument.Header.CurrentAction = DocumentControlAction.SetDocumentErrorStatus;
                        CurrentDocument.Header.ItemizedMemberList = requested;
                    };

            cmdINVALIDATE.Execute =
                delegate ()
                    {
                        OnDocumentManagerCallBefore();

                        RemoteCallResult res = _doc_manager.InvalidateDocument(CurrentDocument, Identity);
                        OnDocumentManagerCallAfter(res);

                        cmdINVALIDATE.NotifyCanExecute();
                        return res.Success;
                    };
            cmdINVALIDATE.CanExecute = delegate () { return _doc_manager != null && CurrentDocument != null; };

            cmdSINK.Prepare =
                delegate (RelevantDocumentData requested)
                    {
                        CurrentDocument.Header.CurrentAction = DocumentControlAction.SinkDocument;
                        CurrentDocument.Header.ItemizedMemberList = requested;
                    };
            cmdSINK.Execute =
                delegate ()
                    {
                        OnDocumentManagerCallBefore();
                        RemoteCallResult res = _doc_manager.SinkDocument(CurrentDocument, Identity);
                        OnDocumentManagerCallAfter(res);
                        cmdSINK.NotifyCanExecute();
                        return res.Success;
                    };
            cmdSINK.CanExecute = delegate () { return _doc_manager != null && CurrentDocument != null; };

            cmdMoveToStation.Prepare =
                delegate (RelevantDocumentData requested)
                    {
                        CurrentDocument.Header.CurrentAction = DocumentControlAction.MoveDocument;
                        CurrentDocument.Header.ItemizedMemberList = requested;
                    };
            // The target station is passed with the call through ExecuteWithParam, alongside
            // CurrentDocument and Identity.
            cmdMoveToStation.ExecuteWithParam =
                delegate (StationType2 targetStation)
                    {
                        OnDocumentManagerCallBefore();
                        CurrentDocument.ClearEvents();
                        RemoteCallResult res = _doc_manager.MoveToStation(CurrentDocument, Identity, targetStation);
                        OnDocumentManagerCallAfter(res);
                        cmdMoveToStation.NotifyCanExecute();
                        return res.Success;
                    };
            cmdMoveToStation.CanExecute = delegate () { return _doc_manager != null && CurrentDocument != null; };

        }



        /// <summary>
        /// Every synchronous public method follows CanExecute, then Prepare, then Execute, and
        /// returns false without contacting the manager when CanExecute refuses.
        /// </summary>
        public virtual bool DocumentCreate(RelevantDocumentData reqestedSaveIn)
        {
            if (cmdCREATE.CanExecute())
            {
                cmdCREATE.Prepare(reqestedSaveIn);
                return cmdCREATE.Execute();
            }
            return false;
        }
        /// <summary>
        /// The shorter overloads forward nulls for the profile name, client ids and user filter.
        /// </summary>
        public virtual bool DocumentOpenNext(RelevantDocumentData reqestedReadIn)
        {
            return DocumentOpenNext(reqestedReadIn, null, null, null);
        }

        public virtual bool DocumentOpenNext(RelevantDocumentData reqestedReadIn, string profileNameIn)
        {
            return DocumentOpenNext(reqestedReadIn, profileNameIn, null, null);
        }

        public virtual bool DocumentOpenNext(
            RelevantDocumentData reqestedReadIn,
            string profileNameIn,
            List<int> clientIds,
            List<string> userNameFilter)
        {
            if (cmdOPEN.CanExecute())
            {
                cmdOPEN.Prepare(reqestedReadIn);
                // The filters are written after Prepare because Prepare sets only the action and
                // the requested data; the SQL filter comes from the static LearningArgumentParser,
                // not from an argument.
                CurrentDocument.Header.AssignedProfileName = profileNameIn;
                CurrentDocument.ClientIds = clientIds;
                CurrentDocument.UserNameFilter = userNameFilter;
                CurrentDocument.SqlFilter = LearningArgumentParser.SqlFilter;

                return cmdOPEN.Execute();
            }
            return false;
        }
        public virtual bool DocumentOpen(Guid docIdIn, RelevantDocumentData reqestedReadIn, bool openSuspended = false)
        {
            if (cmdOPEN.CanExecute())
            {
                cmdOPEN.Prepare(reqestedReadIn);
                // The id is set after Prepare so the manager opens this specific document, and
                // openSuspended is passed on through Park.
                CurrentDocument.Header.DocumentId = docIdIn;
                CurrentDocument.Park = openSuspended;

                return cmdOPEN.Execute();
            }
            return false;
        }

        /// <summary>
        /// Static class logger, used for the close warnings and for failures in the background save
        /// and close threads.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(InteractiveWorkstationBase));

        /// <summary>
        /// Use a lock object to lock any critical sections
        /// </summary>
        private volatile object _lock = new object();
        /// <summary>
        /// Builds its own container instead of using CurrentDocument and skips cmdOPEN.CanExecute,
        /// so it works even while a document is held; the lock serializes it with the other locked
        /// opens and the background threads. Returns null when the open fails.
        /// </summary>
        public DocumentContainer DocumentOpenNextAndGetContainer(RelevantDocumentData completionDataGet, string profilename, List<int> clientIds, List<string> userFilter, string sqlFilter, string sqlOrder)
        {

            lock (_lock)
            {
                DocumentContainer container =
                    new DocumentContainer();
                container.Header.CurrentAction = DocumentControlAction.OpenDocument;
                container.Header.ItemizedMemberList = completionDataGet;
                container.Header.AssignedProfileName = profilename;
                container.ClientIds = clientIds;
                container.UserNameFilter = userFilter;
                container.SqlOrder = sqlOrder;
                container.SqlFilter = sqlFilter;
                DocumentContainer returnedContainer = cmdOPEN.ExecuteWithGetDocumentContainer(container);

                return returnedContainer;
            }
        }
        /// <summary>
        /// CanExecute requires a current document that already has an id, so the id argument only
        /// replaces an id that is already present.
        /// </summary>
        public bool DocumentOpenWithLatestResult(Guid docIdIn, RelevantDocumentData reqestedReadIn)
        {
            if (cmdOPEN_WITH_LAST_RESULT.CanExecute())
            {
                cmdOPEN_WITH_LAST_RESULT.Prepare(reqestedReadIn);
                CurrentDocument.Header.DocumentId = docIdIn;

                return cmdOPEN_WITH_LAST_RESULT.Execute();
            }
            return false;
        }

        public virtual bool DocumentReopen(RelevantDocumentData reqestedReadIn)
        {
            if (cmdREOPEN.CanExecute())
            {
                cmdREOPEN.Prepare(reqestedReadIn);
                return cmdREOPEN.Execute();
            }
            return false;
        }

        /// <summary>
        /// Close runs through ExecuteWithProgressDialog rather than plain Execute;
        /// DocumentCloseAsync is the variant that skips both the dialog and CurrentDocument.
        /// </summary>
        public virtual bool DocumentClose(RelevantDocumentData reqestedSaveIn)
        {
            if (cmdCLOSE.CanExecute())
            {
                cmdCLOSE.Prepare(reqestedSaveIn);
                return cmdCLOSE.ExecuteWithProgressDialog(500000);
            }
            return false;
        }

        /// <summary>
        /// With no document held, the close is skipped and the open still runs; if the close runs
        /// and fails, false is returned and no open is attempted.
        /// </summary>
        public virtual bool DocumentCloseAndOpenNext(RelevantDocumentData reqestedSaveIn,
                                                     RelevantDocumentData reqestedReadIn)
        {
            if (cmdCLOSE.CanExecute())
            {
                cmdCLOSE.Prepare(reqestedSaveIn);
                if (!cmdCLOSE.ExecuteWithProgressDialog(500000))
                    return false;
            }

            // The same container object is cleared and reused, so cmdOPEN.Prepare fills it instead
            // of creating a new one.
            CurrentDocument.Clear();
            if (cmdOPEN.CanExecute())
            {
                cmdOPEN.Prepare(reqestedReadIn);
                return cmdOPEN.Execute();
            }
            return false;
        }

        public virtual bool DocumentCloseAndOpenNext(
            RelevantDocumentData reqestedSaveIn,
            RelevantDocumentData reqestedReadIn,
            string profileNameIn)
        {
            if (cmdCLOSE.CanExecute())
            {
                cmdCLOSE.Prepare(reqestedSaveIn);
                if (!cmdCLOSE.ExecuteWithProgressDialog(500000))
                    return false;
            }

            CurrentDocument.Clear();
            if (cmdOPEN.CanExecute())
            {
                cmdOPEN.Prepare(reqestedReadIn);
                // The profile name is written after Prepare, for the same reason as in
                // DocumentOpenNext.
                CurrentDocument.Header.AssignedProfileName = profileNameIn;
                return cmdOPEN.Execute();
            }
            return false;
        }

        public virtual bool DocumentSave(RelevantDocumentData reqestedSaveIn)
        {
            if (cmdSAVE.CanExecute())
            {
                cmdSAVE.Prepare(reqestedSaveIn);
                return cmdSAVE.ExecuteWithProgressDialog(500000);
            }
            return false;
        }
        /// <summary>
        /// Same as DocumentSave but calls Execute directly, without the progress dialog.
        /// </summary>
        public virtual bool DocumentSaveSilent(RelevantDocumentData reqestedSaveIn)
        {
            if (cmdSAVE.CanExecute())
            {
                cmdSAVE.Prepare(reqestedSaveIn);
                return cmdSAVE.Execute();
            }
            return false;
        }

        /// <summary>
        /// Suspend, discard, delete, invalidate and sink all prepare with DocHeader as the only
        /// requested data.
        /// </summary>
        public virtual bool DocumentSuspend()
        {
            if (cmdSUSPEND.CanExecute())
            {
                cmdSUSPEND.Prepare(RelevantDocumentData.DocHeader);
                return cmdSUSPEND.Execute();
            }
            return false;
        }

        public virtual bool DocumentDiscard()
        {
            if (cmdDISCARD.CanExecute())
            {
                cmdDISCARD.Prepare(RelevantDocumentData.DocHeader);
                return cmdDISCARD.Execute();
            }
            return false;
        }

        public virtual bool DocumentDelete()
        {
            if (cmdDELETE.CanExecute())
            {
                cmdDELETE.Prepare(RelevantDocumentData.DocHeader);
                return cmdDELETE.Execute();
            }
            return false;
        }

        public virtual bool DocumentMarkAsCorrupt()
        {
            if (cmdINVALIDATE.CanExecute())
            {
                cmdINVALIDATE.Prepare(RelevantDocumentData.DocHeader);
                return cmdINVALIDATE.Execute();
            }
            return false;
        }
        /// <summary>
        /// Same pattern as close-and-open: a failed invalidate stops the sequence, while a skipped
        /// one (no document) lets the open go ahead.
        /// </summary>
        public virtual bool DocumentMarkAsCorruptAndOpenNext(RelevantDocumentData reqestedReadIn)
        {
            if (cmdINVALIDATE.CanExecute())
            {
                cmdINVALIDATE.Prepare(RelevantDocumentData.DocHeader);
                if (!cmdINVALIDATE.Execute())
                    return false;
            }

            CurrentDocument.Clear();
            if (cmdOPEN.CanExecute())
            {
                cmdOPEN.Prepare(reqestedReadIn);
                return cmdOPEN.Execute();
            }
            return false;
        }

        public virtual bool DocumentSink()
        {
            if (cmdSINK.CanExecute())
            {
                cmdSINK.Prepare(RelevantDocumentData.DocHeader);
                return cmdSINK.Execute();
            }
            return false;
        }
        /// <summary>
        /// Sinks the document and opens the next
        /// </summary>
        /// <param name="reqestedReadIn"></param>
        /// <returns></returns>
        public virtual bool DocumentSinkAndOpenNext(RelevantDocumentData reqestedReadIn)
        {
            // A failed sink returns false at once; a skipped sink still leads on to the
            // clear-and-open steps below.
            if (cmdSINK.CanExecute())
            {
                cmdSINK.Prepare(RelevantDocumentData.DocHeader);
                if (!cmdSINK.Execute())
                    return false;
            }

            CurrentDocument.Clear();
            if (cmdOPEN.CanExecute())
            {
                cmdOPEN.Prepare(reqestedReadIn);
                return cmdOPEN.Execute();
            }
            return false;
        }

        /// <summary>
        /// The target station reaches the manager only through ExecuteWithParam; Prepare just marks
        /// the header with MoveDocument.
        /// </summary>
        public bool MoveDocumentToStation(StationType2 targetStation)
        {
            if (cmdMoveToStation.CanExecute())
            {
                cmdMoveToStation.Prepare(RelevantDocumentData.DocHeader);
                return cmdMoveToStation.ExecuteWithParam(targetStation);
            }
            return false;
        }

        /// <summary>
        /// Locked open-next that still works on CurrentDocument and honours cmdOPEN.CanExecute;
        /// unlike the four-argument overload it takes the SQL filter and the sort order from the
        /// caller.
        /// </summary>
        public bool DocumentOpenNext(
            RelevantDocumentData completionDataGet,
            string profilename,
            List<int> clientIds,
            List<string> userFilter,
            string sqlFilter,
            string sqlOrder)
        {


            lock (_lock)
            {
                if (cmdOPEN.CanExecute())
                {


                    cmdOPEN.Prepare(completionDataGet);
                    CurrentDocument.Header.AssignedProfileName = profilename;
                    CurrentDocument.ClientIds = clientIds;
                    CurrentDocument.UserNameFilter = userFilter;
                    CurrentDocument.SqlOrder = sqlOrder;
                    CurrentDocument.SqlFilter = sqlFilter;
                    return cmdOPEN.Execute();
                }

                return false;
            }
        }

        /// <summary>
        /// Writes the action and requested data on the caller's thread, then starts a new thread
        /// and returns true at once, so true only means the thread was started. Failures surface
        /// only through ErrorWhileHandlingDocument.
        /// </summary>
        public bool DocumentSaveAsync(RelevantDocumentData reqestedSaveIn, DocumentContainer container)
        {
            // Threads created this way are foreground threads by default, so a save still in
            // progress holds up normal process shutdown.
            Thread th = new Thread(SaveDocumetInThread);
            container.Header.CurrentAction = DocumentControlAction.SaveDocument;
            container.Header.ItemizedMemberList = reqestedSaveIn;
            th.Start(container);
            return true;
        }

        /// <summary>
        /// Save document in other thread
        /// </summary>
        /// <param name="container">document, which will be saved </param>
        private void SaveDocumetInThread(object container)
        {
            // The lock lets only one background save or close, or one locked open, run at a time;
            // Monitor does not guarantee that waiting threads enter in the order they were
            // started.
            lock (_lock)
            {
                DocumentContainer document = (DocumentContainer)container;
                try
                {
                    bool result = cmdSAVE.ExecuteWithDocumentContainer(document);
                    // A false result and an exception are both logged with the document id and
                    // then raise ErrorWhileHandlingDocument with the container.
                    if (!result)
                    {
                        _log.Error("Dokument konnte nicht gespeichert werden " + document.Header.DocumentId);
                        OnErrorWhileHandlingDocument(document);
                    }
                }
                catch (Exception e)
                {
                    _log.Error("Fehler beim speichern: " + document.Header.DocumentId);
                    _log.Error(e);
                    OnErrorWhileHandlingDocument(document);
                }
            }
        }

        /// <summary>
        /// Raised on the worker thread with the DocumentContainer as sender and empty args, so
        /// handlers that touch the UI must marshal to the UI thread themselves.
        /// </summary>
        public event EventHandler ErrorWhileHandlingDocument;

        protected virtual void OnErrorWhileHandlingDocument(DocumentContainer dc)
        {
            if (this.ErrorWhileHandlingDocument != null)
                this.ErrorWhileHandlingDocument(dc, EventArgs.Empty);
        }
        /// <summary>
        /// Mirrors DocumentSaveAsync: it sets the close action and the requested data here, because
        /// the container variant of cmdCLOSE does not.
        /// </summary>
        public bool DocumentCloseAsync(RelevantDocumentData reqestedIn, DocumentContainer container)
        {
            Thread th = new Thread(SendDocumetInThread);
            container.Header.CurrentAction = DocumentControlAction.CloseDocument;
            container.Header.ItemizedMemberList = reqestedIn;
            th.Start(container);
            return true;
        }

        /// <summary>
        /// Send document in other thread
        /// </summary>
        /// <param name="container">document, which will be sent </param>
        private void SendDocumetInThread(object container)
        {
            // Shares the lock with the save thread, so a background close waits while a save or a
            // locked open is running.
            lock (_lock)
            {
                DocumentContainer document = (DocumentContainer)container;
                try
                {
                    bool result = cmdCLOSE.ExecuteWithDocumentContainer(document);
                    if (!result)
                    {
                        _log.Error("Dokument konnte nicht gesendet werden " + document.Header.DocumentId);
                        OnErrorWhileHandlingDocument(document);
                    }
                }
                catch (Exception e)
                {
                    _log.Error("Fehler beim senden: " + document.Header.DocumentId);
                    _log.Error(e);
                    OnErrorWhileHandlingDocument(document);
                }
            }
        }

        /// <summary>
        /// Like DocumentOpen but on a fresh container under the lock; CurrentDocument is left
        /// alone, and null is returned if the open fails.
        /// </summary>
        public DocumentContainer DocumentOpenAndGetContainer(Guid docIdIn, RelevantDocumentData reqestedReadIn, bool openSuspended = false)
        {

            lock (_lock)
            {
                DocumentContainer container =
                    new DocumentContainer();
                container.Header.CurrentAction = DocumentControlAction.OpenDocument;
                container.Header.ItemizedMemberList = reqestedReadIn;
                container.Header.DocumentId = docIdIn;
                container.Park = openSuspended;
                DocumentContainer returnedContainer = cmdOPEN.ExecuteWithGetDocumentContainer(container);

                return returnedContainer;
            }
        }

        /// <summary>
        /// Calls the container variant directly, without CanExecute or the lock; the delegate
        /// itself sets the RecoverDocument action and DocHeader.
        /// </summary>
        public bool DocumentDiscard(DocumentContainer container)
        {
            return cmdDISCARD.ExecuteWithDocumentContainer(container);
        }

        /// <summary>
        /// Also bypasses CanExecute and the lock; the delegate sets the DeleteDocument action,
        /// DocHeader and the last editor on the given container.
        /// </summary>
        public bool DocumentDelete(DocumentContainer container)
        {
            return cmdDELETE.ExecuteWithDocumentContainer(container);
        }
    }
}

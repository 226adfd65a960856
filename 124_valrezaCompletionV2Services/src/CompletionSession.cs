/*
 * Holds process-wide state for one completion session through a single eagerly created instance:
 * the attached services, viewer and forms, the chosen profile and doctype, the user, the loaded
 * document and flags that track loading and sending. Callers attach services with Setup, load
 * documents through DocumentLoader via OpenDocument, and call Clear to drop references and reset
 * flags. A change of ChosenDoctype raises DocumentDoctypeChanged only once
 * IsDocumentLoadingFinished is true, so doctype changes made while a document loads stay silent.
 * The exception handler and lookup service are created on first read, and both validation switches
 * are nullable so that "not set" reads as false.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.Completion.Converter;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.CompletionV2.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;
using Ninject;

namespace valreza.CompletionV2.Services
{
    public class CompletionSession : ICompletionSession
    {
        private ICompletionContainerService _completionContainerService;
        private IExceptionHandler _exceptionHandler;
        private Doctype _doctype;
        public DocumentInputType DocumentInputType { get; set; } = default(DocumentInputType);
        private User _user;
        /// <summary>
        /// The only instance, built when the type is initialized; with the constructor private,
        /// every caller that uses Instance shares this one object.
        /// </summary>
        private static readonly CompletionSession _instance = new CompletionSession();
        private bool _mustRunLookupsBecauseSenderChanged;

        /// <summary>
        /// Read and cleared by RunLookupReinitialization; setting it true asks the next call of
        /// that method to start one reinitialization.
        /// </summary>
        public bool MustReinitializeLookups = false;

        private int _clientId;
        private DocumentContainer _currentDocument;
        /// <summary>
        /// Null means never set; the getter treats null as false, and Clear puts it back to null,
        /// while the user flag below keeps whatever value it has cached.
        /// </summary>
        private bool? _validationsDisabledByEvent;
        private bool? _validationsDisabledByUser;
        private ILookupCompletionService _lookupCompletionService;
        private bool _isDocumentLoading = false;
        private bool _isDocumentLoadingFinished = false;
        private bool _documentLoaded = false;
        private bool _isDocumentSending = false;

        /// <summary>
        /// Both ids start at -1, and nothing in this class changes them except their setters; Clear
        /// leaves them as they are.
        /// </summary>
        private int _tableId = -1;
        private int _rowId = -1;
        /// <summary>
        /// Null until LoadRelevantFieldsForDoctype runs; from then on it holds a list, empty if no
        /// doctype was chosen.
        /// </summary>
        private List<Field> _fieldsForDoctype = null;
        private bool _openDocumentMonitorOnClose;

        private CompletionSession()
        {
        }

        public static CompletionSession Instance
        {
            get
            {
                return _instance;
            }
        }

        public Profile ChosenProfile { get; set; }

        public IZoomViewCompletion ZoomViewCompletion { get; set; }

        public ISimpleImageviewer Viewer { get; set; }

        public ICompletionService CompletionService { get; set; }

        public ILineItemCompletionService LineItemCompletionService { get; set; }

        public ICompletionContainerService CompletionContainerService
        {
            get
            {
                return _completionContainerService;
            }
            set
            {
                // Whatever is assigned is wrapped in a CachedCompletionContainerService, so the
                // getter returns the wrapper, not the object passed in; assigning null still
                // stores a wrapper around null.
                _completionContainerService = new CachedCompletionContainerService(value);
            }
        }

        public IExceptionHandler ExceptionHandler
        {
            get
            {
                // Resolved from the kernel on the first read; an explicit set replaces it, and
                // setting null makes the next read resolve it again.
                if (_exceptionHandler == null)
                    _exceptionHandler = Kernel.Instance.Get<IExceptionHandler>();
                return _exceptionHandler;
            }
            set
            {
                _exceptionHandler = value;
            }
        }

        /// <summary>
        /// Only assigns the six collaborators and returns this for chaining; document state, flags
        /// and event subscribers are left unchanged.
        /// </summary>
        public ICompletionSession Setup(ICompletionService completionService, ISimpleImageviewer viewer, IZoomViewCompletion zoomCompletion, Profile profile, ILineItemCompletionService lineItemCompletionService, User user)
        {
            CompletionService = completionService;
            Viewer = viewer;
            ZoomViewCompletion = zoomCompletion;
            ChosenProfile = profile;
            LineItemCompletionService = lineItemCompletionService;
            User = user;
            return this;
        }

        public Doctype ChosenDoctype
        {
            get { return _doctype; }
            set
            {
                // Assigning the doctype that is already set raises nothing; a new doctype chosen
                // before loading has finished is stored without an event.
                if (_doctype != value)
                {
                    _doctype = value;
                    if (IsDocumentLoadingFinished)
                    {
                        OnDoctypeChanged(this, new OnDocumentDoctypeChangedEventArgs(_doctype));
                    }
                }
            }
        }

        public int ChosenDoctypeId
        {
            // Yields -1 when no doctype is chosen, so callers can pass it on without a null check.
            get { return ChosenDoctype != null ? ChosenDoctype.Id : -1; }
        }

        /// <summary>
        /// Gets and sets the custom info.
        /// Its up to the client to decide what is stored here
        /// 
        /// Sample: it holds a string with the keys of all properties of the CustomInfoForm, like this:
        /// "SenderVkOrgNumber,SenderLand"
        /// </summary>
        /// <value>The custom info.</value>
        public object CustomInfoForm { get; set; }

        public User User
        {
            get { return _user; }
            set
            {
                _user = value;
            }
        }

        public string Username
        {
            get { return User != null ? User.Name : string.Empty; }
        }


        public bool MustRunLookupsBecauseSenderChanged 
        {
            get { return _mustRunLookupsBecauseSenderChanged; }
            set { _mustRunLookupsBecauseSenderChanged = value; }
        }

        public bool IsDocumentLoading
        {
            get { return _isDocumentLoading; }
            set { _isDocumentLoading = value; }
        }

        public bool IsDocumentLoadingFinished
        {
            get { return _isDocumentLoadingFinished; }
            set { _isDocumentLoadingFinished = value; }
        }

        public bool DocumentLoaded
        {
            get { return _documentLoaded; }
            set
            {
                _documentLoaded = value;
                // Setting false also drops CurrentDocument, making HasDocument false; setting true
                // leaves the current document as it is.
                if (!_documentLoaded) CurrentDocument = null;
            }
        }
        public bool IsDocumentSending
        {
            get { return _isDocumentSending; }
            set { _isDocumentSending = value; }
        }

        public bool HasDocument
        {
            get { return CurrentDocument != null; }
        }

        public int ClientId
        {
            get
            {
                // Any stored value below 1, including 0 and negatives, is normalized to -1 and
                // written back, so e.g. a ClientId set to 0 reads as -1.
                if (_clientId < 1)
                {
                    _clientId = -1;
                }
                return _clientId;
            }
            set { _clientId = value; }
        }

        public Control CurrentLayout { get; set; }

        public Point PreferedPositionForDialogForms { get; set; }

        public IDocumentSender DocumentSender { get; set; }

        public IDocumentLoader DocumentLoader { get; set; }

        public ICompletionProgrammability CompletionProgrammability { get; set; }

        public IHighlightController HighlightController { get; set; }

        public DocumentContainer CurrentDocument
        {
            get
            {
                if (_currentDocument == null)
                {
                }
                return _currentDocument;
            }
            set
            {
                _currentDocument = value;
            }
        }

        public ISelectNextControlEngine SelectNextControlEngine { get; set; }

        /// <summary>
        /// Occurs when a document is about to be closed.
        /// </summary>
        public event OnDocumentClosing DocumentClosing;

        /// <summary>
        /// Occurs when a document is loading.
        /// </summary>
        public event OnDocumentLoading DocumentLoading;

        public ICompletionLayoutContainer CompletionLayoutContainer { get; set; }

        /// <summary>
        /// Raise the Loading Event.
        /// </summary>
        public void OnDocumentLoading(object sender, DocumentLoadingEventArgs e)
        {
            // The event is raised with this session as sender, whatever sender is passed in; the
            // null check covers the case of no subscribers.
            if (DocumentLoading != null)
            {
                DocumentLoading(this, e);
            }
        }

        /// <summary>
        /// Raise the Closing Event.
        /// </summary>
        public void OnDocumentClosing(object sender, DocumentClosingEventArgs e)
        {
            // Same pattern as OnDocumentLoading: the sender argument is ignored and the session
            // itself is passed to subscribers.
            if (DocumentClosing != null)
            {
                DocumentClosing(this, e);
            }
        }

        /// <summary>
        /// Occurs when the doctype of the loaded document changes
        /// </summary>
        public event OnDocumentDoctypeChanged DocumentDoctypeChanged;

        /// <summary>
        /// Raises the doctype changed event
        /// </summary>
        private void OnDoctypeChanged(object sender, OnDocumentDoctypeChangedEventArgs e)
        {
            if (DocumentDoctypeChanged != null)
            {
                DocumentDoctypeChanged(this, e);
            }
        }

        public string ArchiveId
        {
            get
            {
                // Reads straight from CurrentDocument, so it should be used only while HasDocument
                // is true; the same holds for Barcode.
                return CurrentDocument.ArchiveId;
            }
        }

        public string Barcode
        {
            get
            {
                return CurrentDocument.Barcode;
            }
        }

        
        /// <summary>
        /// Resets services, forms, flags and event subscribers; setting DocumentLoaded to false
        /// here already clears CurrentDocument. It leaves ChosenDoctype, ClientId, TableId, RowId,
        /// the cached doctype fields, the user validation flag, the lookup service and the
        /// container service as they are, and sets AllowedToReactOnUserInput to true.
        /// </summary>
        public void Clear()
        {
            CompletionService = null;
            Viewer = null;
            ZoomViewCompletion = null;
            ChosenProfile = null;
            LineItemCompletionService = null;
            User = null;
            IsDocumentLoadingFinished = false;
            DocumentLoaded = false;
            IsDocumentLoading = false;
            IsDocumentSending = false;
            DocumentLoading = null;
            DocumentDoctypeChanged = null;
            DocumentClosing = null;
            SelectNextControlEngine = null;
            CurrentDocument = null;

            _validationsDisabledByEvent = null;

            HighlightController = null;
            CompletionProgrammability = null;
            AllowedToReactOnUserInput = true;
            DocumentLoader = null;
            DocumentSender = null;
            MainForm = null;
            CustomInfoForm = null;
            ViewerForm = null;
            OcrSelectForm = null;
            ValueListForm = null;
        }

        public bool ValidationsDisabledByEvent
        {
            get { return this._validationsDisabledByEvent == true; }
            set
            {
                // Compares the nullable field with the new bool, so the first assignment of false
                // after a reset still counts as a change; the banner in the debug output is
                // written only with a debugger attached on a developer machine.
                if (this._validationsDisabledByEvent != value)
                {
                    this._validationsDisabledByEvent = value;

                    if (System.Diagnostics.Debugger.IsAttached && DebugTools.IsDeveloperPC())
                    {
                        DebugCTTools.WriteLine4Debug("".PadRight(80, '#'));
                        string infoText = string.Format("Set CompletionLayoutValidator.ValidationsDisabledByEvent to '{0}'", value);
                        DebugCTTools.WriteLine4Debug(infoText);
                        DebugCTTools.WriteLine4Debug("".PadRight(80, '#'));
                    }
                }
            }
        }

        public bool ValidationsDisabledByUser
        {
            get
            {
                // On the first read the flag is loaded from the profile's custom setting,
                // defaulting to false, and cached; ChosenProfile must be set at that moment, and
                // Instance is the same object as this.
                if (!this._validationsDisabledByUser.HasValue)
                {
                    this._validationsDisabledByUser = CompletionSession.Instance.ChosenProfile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.COMPLETION_DISABLEVALIDATION, false);
                }
                return this._validationsDisabledByUser == true;
            }
            set
            {
                // Each real change is reported to the user through the learning tool session's
                // ShowMessage; assigning the same value shows nothing.
                if (this._validationsDisabledByUser != value)
                {
                    this._validationsDisabledByUser = value;

                    ILearningToolSession session = Kernel.Instance.Get<ILearningToolSession>();
                    string infoText = string.Format("Set CompletionLayoutValidator.ValidationsDisabledByUser to {0}", value);
                    session.ShowMessage(infoText);
                }
            }
        }

        public bool FinallyLoadingRunning { get; set; }

        public bool AllowedToReactOnUserInput { get; set; }

        public ILookupCompletionService LookupCompletionService
        {
            get
            {
                // Created on first read, so the getter always returns an instance unless null has
                // just been assigned through the setter.
                if (_lookupCompletionService == null) _lookupCompletionService = new LookupCompletionService();
                return _lookupCompletionService;
            }
            set
            {
                _lookupCompletionService = value;
            }
        }

        public Field CurrentSelectedField { get; set; }
        public Field CurrentField { get; set; }

        public int TableId
        {
            get { return this._tableId; }
            set { _tableId = value; }
        }

        public int RowId
        {
            get { return this._rowId; }
            set { _rowId = value; }
        }

        public Point ScreenPosition { get; set; }

        public void LoadRelevantFieldsForDoctype()
        {
            // Reset to an empty list first, so that with no doctype CurrentFieldsForDoctype
            // returns an empty list, not the fields of an earlier doctype.
            _fieldsForDoctype = new List<Field>();
            if (ChosenDoctype != null)
            {
                _fieldsForDoctype = Kernel.Instance.Get<IDoctypeService>().GetFieldsForDoctype(ChosenDoctype.Id);
            }
        }

        public List<Field> CurrentFieldsForDoctype
        {
            get { return _fieldsForDoctype; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is the completion service running
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is active; otherwise, <c>false</c>.
        /// </value>
        public bool IsActive
        {
            get
            {
                return CompletionService != null;
            }
        }

        public IValueListForm ValueListForm { get; set; }
        public IOcrSelectForm OcrSelectForm { get; set; }

        public void RunLookupReinitialization()
        {
            if (this.LookupCompletionService != null)
            {
                // The flag is cleared before the background reinitialization starts, so further
                // calls do nothing until MustReinitializeLookups is set again.
                if (MustReinitializeLookups)
                {
                    MustReinitializeLookups = false;
                    LookupCompletionService.ReinitializeByBackgroundWorker();
                }
            }
        }

        public Form ViewerForm { get; set; }

        public Form MainForm { get; set; }

        public bool OpenDocumentMonitorOnClose
        {
            get { return _openDocumentMonitorOnClose; }
            set { _openDocumentMonitorOnClose = value; }
        }

        public void OpenDocument(string archiveId, DocumentContainer documentContainer = null)
        {
            // Guid.Parse throws on a null or malformed archive id, before any load options are
            // built.
            var guidToLoad = System.Guid.Parse(archiveId);

            // The load is marked as not started from a button and set to throw exceptions; an
            // optional container is passed through, and DocumentLoader must already be assigned.
            DocumentLoadOptions loadOptions = new DocumentLoadOptions();
            loadOptions.ArchiveGuid = guidToLoad;
            loadOptions.FromButton = false;
            loadOptions.ThrowExceptions = true;
            loadOptions.DocumentContainer = documentContainer;

            DocumentLoader.LoadDocument(loadOptions);
        }


        public AF.Common.PageOcr.MultiPageResultReader OcrResults { get; set; }

        public AF.Common.PageOcr.Quick.MultiPageResultReaderQuick OcrResultsQuick { get; set; }
    }
}

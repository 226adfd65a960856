/*
 * Hosts the completion layout for one document as a WinForms control and wires itself into the
 * shared CompletionSession singleton, registering as that session's layout container and document
 * loader and subscribing to its lookup events. Outside design mode the constructor registers
 * keyboard shortcuts in the kernel's shared shortcut list; each callback returns a bool and acts
 * on state held by the session, such as the viewer, the current layout or the validation flag.
 * Other members report developer and support data, move focus between line-item tables, find
 * completion controls by internal name and decide whether the field layout must be rebuilt.
 * InitializeWorkstationEngine binds a workflow workstation and station name and has to be called
 * separately from construction.
 */
using valreza.AF.Common;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Dialogs;
using valreza.AF.Presentation.ShortCuts;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Workflow;
using valreza.Completion.Layouts;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.CompletionV2.WinForm.Validations;
using valreza.ImageViewer.Thumbnails;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using Ninject;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using static System.Environment;
using TranslationKeys = valreza.Translation.TranslationKeys;

namespace valreza.Completion.Controls
{
    public sealed partial class CompletionLayoutContainer : ControlBaseWithServices, IShortCutControl, ICompletionLayoutContainer, IDocumentLoader
    {
        /// <summary>
        /// Created only in the constructor after the design-mode check, so it stays null in the
        /// designer; its success event sends the document.
        /// </summary>
        private readonly SenderDatabaseValidationHelper _senderDatabaseValidationHelper;
        private readonly ILookupAutoLearningService _lookupAutoLearningService;
        private ThumbnailContainer _thumbnailContainer;
        private string _currentArchiveId;
        private Client _currentClient;
        private Doctype _currentDoctype;
        private Profile _currentProfile;
        private Doctype _doctypeFromPreviousDoc;
        /// <summary>
        /// The receiver, sender and client numbers are kept as strings and are not read by any
        /// member shown here.
        /// </summary>
        private string _receiverNumber;
        private string _sendernumber;
        private string _clientNumber;
        /// <summary>
        /// The pre-load, post-load and pre-save hook lists start empty and are exposed through
        /// properties whose setters swap in a whole new list.
        /// </summary>
        private List<ICompletionEvents> _preLoadingDocumentEvents = new List<ICompletionEvents>();
        private List<ICompletionEvents> _postLoadingDocumentEvents = new List<ICompletionEvents>();
        private List<ICompletionEvents> _preSavingDocumentEvents = new List<ICompletionEvents>();
        private List<ICompletionShortcutEvents> _onkeyPressEvents = new List<ICompletionShortcutEvents>();
        /// <summary>
        /// Readonly and created with the field, so it is never null inside this class even though
        /// GetControlByInternalName and NeedToRebuildLayout test it.
        /// </summary>
        private readonly CompletionControlContainer _completionControlContainer = new CompletionControlContainer();
        private IInteractiveWorkStation _workstation;
        /// <summary>
        /// Default station name, replaced by InitializeWorkstationEngine before the workstation is
        /// initialized.
        /// </summary>
        private string _workflowStationName = "Prüfung";
        private DocumentContainer _documentContainer;
        private bool _initialized;
        private string _lastChosenId;
        private IList<ViewerFileData> _viewerFileData = new List<ViewerFileData>();
        private Recognition.WorkingObjectBase _workingObject;
        private bool _initializing;
        private readonly ILogService _logService;
        private string _barcode;
        private readonly ControlPool _controlPool = new ControlPool();
        private bool _eventsForOcrSet;
        private ActionConfiguration _doctypeTextAction;
        private bool _processIfNotFoused;
        private PageMappingContainer _mappingContainer;
        private ActionConfiguration _colorAction;
        private bool _thumbnailEventsAdded;
        /// <summary>
        /// -1 means no client; ClientId returns this value unchanged.
        /// </summary>
        private int _clientId = -1;
        private bool _lookupShortCutsInitialized;
        private Dictionary<int, string> _lookupTablesNames;
        private DateTime _lastDocumentLoaded;
        /// <summary>
        /// Starts at DateTime.MinValue, so NeedToRebuildLayout asks for a rebuild until a build
        /// time is recorded, unless the doctype's LastChangeOn is itself MinValue.
        /// </summary>
        private DateTime _layoutBuildTimeStamp = DateTime.MinValue;
        private ErrorProvider errorProvider;
        private ContextMenuStrip contextMenuStrip1;
        private IContainer components = null;

        public CustomInfoFormBase CustomInfoForm { get; set; }
        /// <summary>
        /// Always the CompletionSession singleton, so Session and CompletionSession.Instance name
        /// the same object throughout the class.
        /// </summary>
        public ICompletionSession Session => CompletionSession.Instance;
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false)]
        public CompletionV2.WinForm.Base.ICompletionLayout CurrentLayout { get; set; }
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false)]
        public Recognition.WorkingObjectBase WorkingObject
        {
            get { return _workingObject; }
            set
            {
                // The session's chosen profile is copied only for a non-null object; assigning
                // null clears the field but leaves the session's last profile in place.
                _workingObject = value;
                if(value != null)
                    CompletionSession.Instance.ChosenProfile = WorkingObject.ChosenProfile;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ThumbnailContainer ThumbnailContainer
        {
            get => _thumbnailContainer;
            set => _thumbnailContainer = value;
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<ICompletionEvents> PreLoadingDocumentEvents
        {
            get => _preLoadingDocumentEvents;
            set => _preLoadingDocumentEvents = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<ICompletionEvents> PostLoadingDocumentEvents
        {
            get => _postLoadingDocumentEvents;
            set => _postLoadingDocumentEvents = value;
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<ICompletionEvents> PreSavingDocumentEvents
        {
            get => _preSavingDocumentEvents;
            set => _preSavingDocumentEvents = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<ICompletionShortcutEvents> OnkeyPressEvents
        {
            get => _onkeyPressEvents;
            set => _onkeyPressEvents = value;
        }

        public CompletionLayoutContainer()
        {
            InitializeComponent();
            // Leaves early in the designer or under the IDE check, so no services are resolved, no
            // shortcuts are added and no session wiring happens.
            if (DesignMode || DebugTools.IsVisualStudio) return;
            _senderDatabaseValidationHelper = new SenderDatabaseValidationHelper();

            _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
            var shortCuts = (IoC_Kernel.Kernel.Instance.Get<IShortCutList>());
            // F5 is registered three times in this constructor (page change, validation refresh,
            // validation toggle); the entries differ only in their three boolean flags, and F5 and
            // G here share one Guid for the same GoToPage action.
            shortCuts.Add(new ShortCut(Keys.F5, TranslationKeys.Zu_Seite_wechseln, true, false, false, this, GoToPage, TranslationKeys.Dokumentansicht, new Guid("8D9BE292-B782-4EAC-9E29-0F32D9FBC499")));
            shortCuts.Add(new ShortCut(Keys.G, TranslationKeys.Zu_Seite_wechseln, true, false, false, this, GoToPage, TranslationKeys.Dokumentansicht, new Guid("8D9BE292-B782-4EAC-9E29-0F32D9FBC499")));
            shortCuts.Add(new ShortCut(Keys.A, TranslationKeys.Neue_Geschaeftsregel_erstellen, false, false, true, this, TrainLookup, TranslationKeys.Geschaeftsregeln, new Guid("A99F42CC-EA88-4831-9F3E-D21F6B2D1798")));

            string validierungTab = TranslationKeys.Validierung;
            shortCuts.Add(new ShortCut(Keys.F5, TranslationKeys.Aktualisieren, false, false, false, this, ValidateDocument, validierungTab, new Guid("538715B9-0B44-4322-AAE3-6AD8DF4D6C02")));
            shortCuts.Add(new ShortCut(Keys.F5, TranslationKeys.ValidierungAktivierenDeaktivieren, true, true, true, this, ToggleValidationEnabledStatus, validierungTab, new Guid("89651F07-92CD-4157-8981-02EED6E82A4D")));
            string entwicklungTab = TranslationKeys.Entwicklung;
            // The tab-hiding, border-drawing and control-tree shortcuts exist only in debug
            // settings or on a developer machine; the support-save and developer-info shortcuts
            // below are always added.
            if (IoC_Kernel.Kernel.Instance.Get<LearningSettings>().IsDebug || DebugTools.IsDeveloperPC())
            {
                var hideTabTest = new ShortCut(Keys.F8, TranslationKeys.Tab_verbergen, false, false, false, this, HideTabTest, entwicklungTab, new Guid("1E9D49BA-8F0B-45D8-AC00-025AE92664A7"));
                shortCuts.Add(hideTabTest);
                var drawBorders = new ShortCut(Keys.F9, TranslationKeys.Rand_zeichnen, false, false, false, this, DrawControlBorders, entwicklungTab, new Guid("3B5C8D25-1F07-4329-B9F8-C8BF7B322759"));
                shortCuts.Add(drawBorders);
                var showControlTree = new ShortCut(Keys.F10, TranslationKeys.Kontrolldetails, false, false, false, this, ShowControlsAsTree, entwicklungTab, new Guid("E51986CF-E26A-48A3-9462-B7AF1151048E"));
                shortCuts.Add(showControlTree);
            }
            ShortCut saveDocSupport = new ShortCut(Keys.F11, TranslationKeys.Speichern_für_Support, false, false, false, this, SaveSupportData, entwicklungTab, new Guid("6D69B963-54C6-4B31-AEFC-C90C12785DFF"));
            shortCuts.Add(saveDocSupport);
            ShortCut showDevInfo = new ShortCut(Keys.F12, TranslationKeys.Entwicklerinformationen, false, false, false, this, ShowDevInfo, entwicklungTab, new Guid("15819753-2AFA-4003-A519-D46AD7751F3A"));
            shortCuts.Add(showDevInfo);

            string navigationTab = TranslationKeys.Navigation;
            ShortCut gotoNextTable = new ShortCut(Keys.Next, TranslationKeys.Naechste_Tabelle, false, false, true, this, GotoNextTable, navigationTab, new Guid("54B13161-FDB6-4A83-8E0F-CA640D2F6B4D"));
            shortCuts.Add(gotoNextTable);
            ShortCut gotoPrevTable = new ShortCut(Keys.Prior, TranslationKeys.Vorherige_Tabelle, false, false, true, this, GotoPreviousTable, navigationTab, new Guid("DEED0F63-93FF-461E-A1C6-BEEC5433B9CD"));
            shortCuts.Add(gotoPrevTable);

            // Each session handler is removed before it is added, so building this control again
            // does not attach the same method twice to the long-lived singleton's events.
            Session.LookupCompletionService.ChoosePossibleLookupTables -= LookupCompletionService_ChoosePossibleLookupTables;
            Session.LookupCompletionService.ChoosePossibleLookupTables += LookupCompletionService_ChoosePossibleLookupTables;
            // The instance built last replaces any earlier one as the session's layout container
            // and document loader.
            Session.CompletionLayoutContainer = this;
            CompletionSession.Instance.DocumentLoader = this;
            CompletionSession.Instance.LookupCompletionService.LookupTableForTrainingChosen -= LookupCompletionService_LookupTableForTrainingChosen;
            CompletionSession.Instance.LookupCompletionService.LookupTableForTrainingChosen += LookupCompletionService_LookupTableForTrainingChosen;
            _senderDatabaseValidationHelper.ValidationInCheckFormSuccessful -= senderDatabaseValidationHelper_ValidationInCheckFormSuccessful;
            _senderDatabaseValidationHelper.ValidationInCheckFormSuccessful += senderDatabaseValidationHelper_ValidationInCheckFormSuccessful;
            _lookupAutoLearningService = IoC_Kernel.Kernel.Instance.Get<ILookupAutoLearningService>();
            _lookupAutoLearningService.LookupAutoTrainingNeedsUserReaction += lookupAutoTrainingNeedsUserReaction;
            // The background comes from the static current layout container, so it must exist once
            // the early return has been passed.
            BackColor = LayoutContainer.CurrentLayoutContainer.DefaultControlBackground;
        }

        /// <summary>
        /// Raised by the sender validation helper when validation in the check form succeeds; the
        /// document is then sent through the session's document sender.
        /// </summary>
        private void senderDatabaseValidationHelper_ValidationInCheckFormSuccessful(object sender, EventArgs e)
        {
            CompletionSession.Instance.DocumentSender.SendDocument();
        }

        /// <summary>
        /// Marks the images tab as validated by the user through the programmability object; when
        /// there is none, nothing happens and the shortcut still reports true.
        /// </summary>
        private bool HideTabTest()
        {
            CompletionSession.Instance.CompletionProgrammability?.SetTabStatus("BilderTabPage", ValidityContainer.ValidatedByUser);
            return true;
        }

        /// <summary>
        /// Returns false when no document is loaded; otherwise bundles the document, the viewer and
        /// the developer text through the support service and shows the service's result text.
        /// </summary>
        public bool SaveSupportData()
        {
            if (_documentContainer == null) return false;
            string resultMsg = string.Empty;
            var supportService = IoC_Kernel.Kernel.Instance.Get<ISupportService>();
            // The 'as' cast yields null when the session viewer is not an IImageviewer, and that
            // null is passed on to the support service.
            var imageViewer = CompletionSession.Instance.Viewer as IImageviewer;
            var devInfo = CreateDeveloperInfo(_documentContainer);
            resultMsg = supportService.SaveDataForSupport(_documentContainer, imageViewer, devInfo);
            InfoMessageBox.Show(resultMsg, TranslationService.Translate(TranslationKeys.Datei_speichern));
            return true;
        }

        /// <summary>
        /// Re-runs input validation on every control, but only when the layout is a
        /// ConfiguredLayout; any other layout is only logged, and both paths return true.
        /// </summary>
        private bool ValidateDocument()
        {
            if (CurrentLayout is ConfiguredLayout configLayout)
            {
                _log.InfoFormatOrConsole("ValidateDocument");

                configLayout.ValidateInputForAll(true);
            }
            else
                _log.Error($"ValidateDocument not possible for {CurrentLayout}");

            return true;
        }

        /// <summary>
        /// Flips the session-wide user switch for validations and reports the new state to the
        /// user; any exception goes to HandleException and the shortcut returns false.
        /// </summary>
        private bool ToggleValidationEnabledStatus()
        {
            try
            {
                var isAlreadyDisabled = CompletionSession.Instance.ValidationsDisabledByUser;

                var session = IoC_Kernel.Kernel.Instance.Get<ILearningToolSession>();
                if (isAlreadyDisabled)
                {
                    CompletionSession.Instance.ValidationsDisabledByUser = false;
                    session.ShowMessage("Validierung durch Benutzer aktiviert", false);
                }
                else
                {
                    CompletionSession.Instance.ValidationsDisabledByUser = true;
                    session.ShowMessage("Validierung durch Benutzer deaktiviert", false);
                }
                return true;
            }
            catch (Exception ex)
            {
                HandleException(ex);
                return false;
            }
        }

        /// <summary>
        /// The prompt shows the current page and page count, for example 2/7, and the input box is
        /// prefilled with the current page.
        /// </summary>
        private bool GoToPage()
        {
            var imageViewer = CompletionSession.Instance.Viewer as ISimpleImageviewer;
            if (imageViewer != null)
            {
                string prompt = $"{TranslationService.Translate(TranslationKeys.Zu_Seite_wechseln)}({imageViewer.Page}/{imageViewer.PageCount})";
                string resultInput = InputBox.Show(imageViewer.Page.ToString(), prompt, false, false, false, false); ;
                // Input that is not an integer leaves the page unchanged; a parsed number goes to
                // the viewer without a range check here.
                if (int.TryParse(resultInput, out int selectedPage))
                {
                    imageViewer.Page = selectedPage;
                }
                return true;
            }
            // False when the session viewer does not implement ISimpleImageviewer.
            return false;
        }

        private bool ShowControlsAsTree()
        {
            AF.Presentation.ControlHelper.ControlTreeForm.ShowControlsDetails(this, false);
            return true;
        }

        /// <summary>
        /// Toggles using the static DrawBorders.LastColor: if the last run did not draw pink, pink
        /// single borders are drawn; otherwise borders are reset to the system control color with
        /// no border.
        /// </summary>
        private bool DrawControlBorders()
        {
            var draw = new DrawBorders();
            var borderColor = Color.Pink;
            if (DrawBorders.LastColor != borderColor)
                draw.Execute(this, borderColor, BorderStyle.FixedSingle);
            else
                draw.Execute(this, SystemColors.Control, BorderStyle.None);
            return true;
        }

        private bool ShowDevInfo()
        {
            var devInfo = CreateDeveloperInfo(_documentContainer);
            string title = TranslationService.Translate(TranslationKeys.Entwicklerinformationen);
            InfoMessageBox.Show(devInfo, title);
            return true;
        }

        #region GoToTable

        private bool GotoPreviousTable()
        {
            return GoToTable(false);
        }

        private bool GotoNextTable()
        {
            return GoToTable(true);
        }

        /// <summary>
        /// Moves focus to the next or previous line-item table in this control's tree, skipping
        /// CompletionDataGridView instances, and wraps at both ends; it always returns true.
        /// </summary>
        public bool GoToTable(bool next)
        {
            var tablesFromMyLayout = this.GetListOfControls<ILineItemCompletionControl>().Where(x=>!(x is CompletionDataGridView));
            var tables = tablesFromMyLayout.ToList();
            if (tables.Count > 0)
            {
                Control controlToFocus = null;
                bool found = false;
                // Example with three tables and focus in the third going forward: found is set, i
                // becomes -1, the loop restarts at 0 and the first table is taken on the next
                // pass.
                for (int i = 0; i < tables.Count; i++)
                {
                    var control = tables[i];
                    if (control is Control ctrl)
                    {
                        // Once the focused table has been seen, the next entry that is a Control
                        // is the target.
                        if (found)
                        {
                            controlToFocus = ctrl;
                            break;
                        }
                        if (ctrl.ContainsFocus)
                        {
                            found = true;
                            if (!next)
                            {
                                // Going backward needs no further scan: the previous index is
                                // taken, and index 0 wraps to the last table.
                                controlToFocus = tables[i == 0 ? tables.Count - 1 : i - 1] as Control;
                                break;
                            }
                            if (i == tables.Count - 1)
                            {
                                i = -1;
                            }
                        }
                    }
                }

                // With no table holding focus, forward starts at the first table and backward at
                // the last.
                if (!found)
                {
                    if (next)
                    {
                        controlToFocus = tables[0] as Control;
                    }
                    else
                    {
                        controlToFocus = tables[tables.Count - 1] as Control;
                    }
                }
                if (controlToFocus != null)
                {
                    // The session's selection engine is tried first; plain Select is the fallback
                    // when it reports false.
                    if (!CompletionSession.Instance.SelectNextControlEngine.SelectAndShowControl(controlToFocus))
                    {
                        controlToFocus.Select();
                    }
                }
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Builds the developer text: document details from the workflow helper when a document is
        /// given, then an 80-character '#'-padded header and one line per open form with its name
        /// and type.
        /// </summary>
        private string CreateDeveloperInfo(DocumentContainer documentContainer)
        {
            StringBuilder devInfo = new StringBuilder();
            if (documentContainer != null)
            {
                devInfo.AppendLine(new Workflow.Core.Util.DocumentContainerDevInfo().CreateDevInfo(documentContainer));
            }


            char separator = '#';
            devInfo.AppendLine("Active Forms: ".PadRight(80, separator));
            foreach (Form item in Application.OpenForms)
            {
                if (item != null)
                {
                    devInfo.AppendFormat("Active Form: '{0}' of Type: '{1}'", item.Name, item.GetType());
                    devInfo.AppendLine();
                    var active = item.ActiveControl;
                    if (active != null)
                    {
                        // FindActiveControl is applied to the form's active control, and the
                        // result, when not null, is printed as the active control; a line break is
                        // written even when it returns null.
                        active = active.FindActiveControl();
                        if (active != null)
                        {
                            devInfo.AppendFormat(" Active Control: {0} {1}", active.Name, active.GetType());
                        }
                        devInfo.AppendLine();
                    }
                }
            }
            return devInfo.ToString();
        }

        /// <summary>
        /// The collector is given empty control lists, so the missing fields and tables it returns
        /// are measured against no controls; existingControls reaches only the layout's own create
        /// call, together with the session profile and completion service.
        /// </summary>
        void CreateFieldAndLineItemControls(Doctype doctype, ICollection<CompletionV2.WinForm.Base.BaseControls.ICompletionControl> existingControls)
        {
            var collector = new MissingControlCollector();
            var missingFields = collector.GetMissingFields(doctype, new List<CompletionV2.WinForm.Base.BaseControls.ICompletionControl>());
            var missingTables = collector.GetMissingTables(doctype, new List<CompletionV2.WinForm.Base.BaseControls.ICompletionControl>());
            // The layout's field and line-item controls are made visible before new ones are
            // created.
            CurrentLayout.ShowFieldAndLineItemControls(true);
            CurrentLayout.CreateFieldAndLineItemControls(doctype, missingFields, missingTables, existingControls, Session.ChosenProfile, Session.CompletionService);
        }

        #region NeedToRebuildLayout
        /// <summary>
        /// True when a new field layout must be built; false only when the doctype has not changed
        /// since the last build and has the same active fields and tables as the previous
        /// document's doctype.
        /// </summary>
        private bool NeedToRebuildLayout
        {
            get
            {

                // No current doctype always forces a rebuild.
                if (_currentDoctype == null) return true;
                // A doctype changed after the last build time, or no previous doctype, also falls
                // through to a rebuild.
                if ((_completionControlContainer != null && _doctypeFromPreviousDoc != null) && _currentDoctype.LastChangeOn <= _layoutBuildTimeStamp)
                {
                    // Ids are compared after sorting, so order does not matter: fields {3, 1}
                    // against {1, 3} match, while {1, 3} against {1, 4} differ at index 1 and
                    // force a rebuild.
                    if (_currentDoctype.ActiveFieldIds.Count != _doctypeFromPreviousDoc.ActiveFieldIds.Count) return true;
                    for (int i = 0; i < _currentDoctype.ActiveFieldIds.Count; i++)
                    {
                        if (_currentDoctype.ActiveFieldIds.OrderBy(c => c).ElementAt(i) != _doctypeFromPreviousDoc.ActiveFieldIds.OrderBy(c => c).ElementAt(i)) return true;
                    }
                    if (_currentDoctype.ActiveTableIds.Count != _doctypeFromPreviousDoc.ActiveTableIds.Count) return true;
                    for (int i = 0; i < _currentDoctype.ActiveTableIds.Count; i++)
                    {
                        if (_currentDoctype.ActiveTableIds.OrderBy(c => c).ElementAt(i) != _doctypeFromPreviousDoc.ActiveTableIds.OrderBy(c => c).ElementAt(i)) return true;
                    }
                    return false;
                }
                return true;
            }
        }
        #endregion

        /// <summary>
        /// Field controls are searched first by InternalNameOfField, then line-item controls by
        /// their table's InternalName; the 'as T' cast gives null when the match is not a T, in
        /// which case the table search still runs.
        /// </summary>
        public T GetControlByInternalName<T>(string internalName)
            where T : class
        {
            T completionControl = null as T;
            if (_completionControlContainer != null && _completionControlContainer.AllCompletionControls != null)
            {
                completionControl = _completionControlContainer.AllCompletionControls.OfType<IFieldCompletionControl>().FirstOrDefault(x => x.InternalNameOfField == internalName) as T;
                if(completionControl == null)
                    completionControl = _completionControlContainer.AllCompletionControls.OfType<ILineItemCompletionControl>().FirstOrDefault(x => x.LineItemTable.InternalName == internalName) as T;
            }
            // Null when the name matches nothing or the match is of another type.
            return completionControl;
        }

        /// <summary>
        /// Read-only view of the client id, -1 when no client has been set.
        /// </summary>
        public int ClientId { get { return _clientId; } }

        #region InitializeWorkstationEngine
        public void InitializeWorkstationEngine(IInteractiveWorkStation workstation, string stationName)
        {
            try
            {
                // Name and workstation are stored before Initialize runs, so they keep the new
                // values even if initialization then fails.
                _workflowStationName = stationName;
                _workstation = workstation;
                _workstation.Initialize(_workflowStationName);
            }
            catch (Exception ex)
            {
                // Any failure is wrapped in a WorkflowInitializationException with a translated
                // message, the original as inner exception and the log-and-message default action.
                throw new WorkflowInitializationException(TranslationService.Translate(TranslationKeys.Workstation_nicht_initialisiert), ex, valreza.AF.Common.Exceptionhandling.ExceptionHandlers.ExceptionHandlingDefaultActions.ExceptionLogAndMessage);
            }
        }
        #endregion
    }
}

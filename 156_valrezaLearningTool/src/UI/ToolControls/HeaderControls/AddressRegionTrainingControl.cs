/*
 * Hosts a WinForms training panel for one address-region field, picked through RegionFieldName.
 * The panel shows one SearchRegionControl row per trained rule or recognised result, and the user
 * can add, remove or retrain value and keyword regions on the document image.
 * Initialize(LearningFile, TrainControlMode) resolves the field and loads the trained
 * LearningFields for the file; when there are none, it loads the recognised results for the
 * current archive id. The parameterless Initialize then rebuilds the rows in InitializeControls
 * and recolours them in ColorControls. Viewer highlights, mouse-up corrections, deletion and
 * keyword events all act on the row held in _activeSearchRegionControl. Every rebuild disables
 * _eventController, so handlers such as Viewer_MouseUp and ToggleIgnoreStat do nothing while
 * controls are being filled.
 */
namespace valreza.LearningTool.UI.ToolControls.HeaderControls
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;
    using Ninject;
    using valreza.AF.Common;
    using valreza.AF.Common.ImageViewer;
    using valreza.AF.Common.Logging;
    using valreza.AF.Common.PageOcr;
    using valreza.AF.Common.Tools;
    using valreza.AF.Presentation;
    using valreza.AF.Presentation.Forms;
    using valreza.CaptureThis.Common.Files;
    using valreza.CaptureThis.Common.Presentation;
    using valreza.CaptureThis.Common.Presentation.Layout;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.CaptureThis.Common.Tools;
    using valreza.CaptureThis.Common.Training;
    using valreza.CaptureThis.Common.Extensions;
    using valreza.Learning.Domain.Entities.Login;
    using valreza.Learning.Domain.Entities.Recognition;
    using valreza.Learning.Domain.ValueObjects;
    using valreza.Learning.Domain.ValueObjects.Files;
    using valreza.Learning.Domain.ValueObjects.Recognition;
    using valreza.Learning.Domain.ValueObjects.Training;
    using valreza.Learning.WinForms.ValueLists;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Core.IServices.Events;
    using valreza.Learning.Core.IServices.Login;
    using valreza.Translation;

    /// <summary>
    /// this Control is for Context OrganizationLevel and Keyword
    /// </summary>
    public class AddressRegionTrainingControl : ControlBase, IFieldElementControl, ICanShowAsReadonly
    {
        /// <summary>
        /// Suffix added to RegionFieldName to name the value highlight. GetHighlightRegion also
        /// switches on it to choose between the rule's ValueRegion and the OCR item region.
        /// </summary>
        private const string FIELD_NAME_EXTENSION_VALUE = "_Value";
        /// <summary>
        /// Suffix for the keyword highlight name. Any suffix other than these two makes
        /// GetHighlightRegion return null.
        /// </summary>
        private const string FIELD_NAME_EXTENSION_KEYWORD = "_Keyword";

        /// <summary>
        /// A single logger is shared by all instances. Failures during loading and colouring are
        /// logged rather than shown to the user.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(AddressRegionTrainingControl));

        /// <summary>
        /// Set once InitializeEvents has subscribed to the event manager and the viewer, so
        /// repeated Initialize calls do not add the handlers again. ClearData resets it to false.
        /// </summary>
        private bool _eventsSetted;
        private bool _keywordFromRecognition;
        private List<RecognitionResult> _exportedResultsForRegion = null;
        private readonly IUserLoginService _loginService;
        private readonly IEventController _eventController;
        private SearchRegionControl _activeSearchRegionControl;
        private bool _noEvent;
        private ToolTip tpDisableWarning;
        private CacheField _cacheField = null;
        private bool _valueActive;
        /// <summary>
        /// The value highlight last built by GetRegionsToDraw. Its PropertyChanged is subscribed
        /// only while it is the current one, so a resize in the viewer reaches
        /// CurrentHighLightRegion4ValueOnPropertyChanged. LoadItems sets it to null.
        /// </summary>
        private HighlightRegion _currentHighLightRegion4Value = null;
        /// <summary>
        /// Set when the value highlight of a trained active row is resized. MouseUpFromViewer
        /// consumes and clears it, so the OCR re-lookup on mouse-up runs once per drag.
        /// </summary>
        private bool _changedSearchRegion4Value;
        private readonly IFieldService _fieldService;
        private readonly ILearningFieldService _learningFieldService;

        /// <summary>
        /// Rows in creation order. pnlRegions holds the same controls, but each new one is moved to
        /// child index 0 there, so the two orders differ. OnRegionControlsChanged breaks into the
        /// debugger when their counts differ.
        /// </summary>
        private readonly List<SearchRegionControl> _searchRegionControls = new List<SearchRegionControl>();

        /// <summary>
        /// Per-field display rows keyed by field internal name. InitializeAddressDataControls fills
        /// it, and ClearDynamicControls empties it after unhooking each checkbox handler.
        /// </summary>
        private Dictionary<string, FieldControlInfo> _dynamicControls = new Dictionary<string, FieldControlInfo>();
        private ToolTip _dynamicToolTip = new ToolTip();
        /// <summary>
        /// Holds the statistic checkbox for the region field itself. Initialize places it at column
        /// 0, row 0 of pnlIgnoreStatData.
        /// </summary>
        private FieldControlInfo regionFieldControlInfo;

        private readonly ToolTip _toolTipRecognised;
        private bool _useClientField = false;
        /// <summary>
        /// Liste aller bereits bestätigten Vorschläge
        /// </summary>
        private List<CacheField> _regionCacheFields = new List<CacheField>();
        /// <summary>
        /// Trained rules for the current file and region field, sorted by page and then by the top
        /// of the value region. InitializeControls builds one row per entry.
        /// </summary>
        private List<LearningField> _trainedFields = new List<LearningField>();
        /// <summary>
        /// Recognised results, filled only when the file has no trained rule for the field. Entries
        /// are deduplicated and sorted by page and then by the top of the linked OCR item.
        /// </summary>
        private List<RecognitionResult> _recognisedFields = new List<RecognitionResult>();

        #region Properties

        /// <summary>
        /// Cleared while loading and set at the end of both Initialize overloads. Changed reports
        /// false while it is false, so a half-built state never blocks the next reload.
        /// </summary>
        public bool Initialized { get; set; }

        /// <summary>
        /// Manually set rule as valid and training is not needed if read value does not match
        /// </summary>
        public bool SetFixedValue { get => false; }

        /// <summary>
        /// Remove rule that value is manually set as valid (disables manual flag in rule)
        /// </summary>
        public bool RemoveFixedValue { get => false; }

        /// <summary>
        /// Particular LearningField, should normally be null and determined by TrainingSession.
        /// </summary>
        private LearningField LearningField { get; set; }

        /// <summary>
        /// Internalname of the region field: ReceiverRegion, ReceiverOfGoodsRegion, SenderOfGoodsRegion, ReceiverOfInvoiceRegion
        /// <remarks>settable in PrtojectStudio</remarks>
        /// </summary>
        [
        Browsable(true),
        Description("Internalname of the region field: ReceiverRegion, ReceiverOfGoodsRegion, SenderOfGoodsRegion, ReceiverOfInvoiceRegion")
        ]
        public string RegionFieldName
        {
            get;
            set;
        }

        /// <summary>
        /// The region field
        /// </summary>
        private Field RegionField { get; set; }

        /// <summary>
        /// Processing data stored in the learning file for this FieldId, or null when the file has
        /// none. CreateFieldElementData copies it into each result and reads its ExportedResult.
        /// MouseUpFromViewer reads the page of its ScriptResult.
        /// </summary>
        private FieldProcessingData FieldProcessingData { get; set; }

        /// <summary>
        /// The Field-Id of the Field represented by this FieldTrainingControl
        /// (according to the settings of the control inside foramDataTrainer)
        /// </summary>
        public int FieldId
        {
            get
            {
                // FieldId stays -1 until Initialize has resolved RegionField through the field
                // service.
                if (this.RegionField != null)
                {
                    return this.RegionField.Id;
                }

                return -1;
            }
        }

        /// <summary>
        /// No Training allowed
        /// </summary>
        public bool CannotTrain
        {
            get => false;
        }

        /// <summary>
        /// from IDataControl: the Page on which this field's value was located.
        /// </summary>
        public int Page { get; set; }

        /// <summary>
        /// True only once initialised and at least one row reports a change.
        /// Initialize(LearningFile, ...) returns early in that case, so unsaved region edits are
        /// not replaced by a reload.
        /// </summary>
        public bool Changed
        {
            get { return Initialized && this._searchRegionControls.Any(x => x.Changed); }
            // The setter pushes the same flag to every row. Setting it to false therefore unblocks
            // the next Initialize.
            set { this._searchRegionControls.ForEach(x => x.Changed = value); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Only at runtime (not in the designer and not under Visual Studio) does the constructor
        /// translate texts, create the event controller, resolve services and hook the session
        /// event. Otherwise the readonly service fields and _eventController stay null.
        /// </summary>
        public AddressRegionTrainingControl()
        {
            InitializeComponent();

            // DesignMode prüft, ob die Komponente durch den Form-Designer gehostet wird.
            // Nicht wundern: Wegen des Verhaltens von DLLs wird es schwer sein diesen
            // Code durchlaufen zu lassen. Wer eine Lösung findet darf uns informieren ;-)
            if (this.DesignMode || DebugTools.IsVisualStudio)
            {
                // noch nichts tun, denn dann flackert es im Designer (hier kein Initialize ausführen, weil sonst der TranslationService aufgerufen wird und eine Exception wirft).
            }
            else
            {
                Translate();

                // The controller's enabled state is the switch that Viewer_MouseUp and
                // ToggleIgnoreStat check before doing anything.
                this._eventController = new EventController(this, string.Empty);

                this.Initialized = false;

                this._loginService = IoC_Kernel.Kernel.Instance.Get<IUserLoginService>();
                this._fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                this._learningFieldService = IoC_Kernel.Kernel.Instance.Get<ILearningFieldService>();

                this._toolTipRecognised = ToolTipFactory.CreateWithDefaultLayout();

                this.FormatColumns();

                // Rerun FormatColumns whenever the session toggles the completed-value column, so
                // the column width follows that setting.
                TrainingSession.Instance.ShowCompletedValueColumnChangedEvent += new TrainingSession.ShowCompletedValueColumnChangedEventHandler(OnShowCompletedValueColumnChangedEvent);

                // Hinzufügen-Button
                this.btnAddRegion.BackgroundImage = LayoutContainer.CurrentLayoutContainer.Plus_Blue_16;
                // The add button shows the layout's plus icon centred. InitializeComponent sets no
                // background image for it.
                this.btnAddRegion.BackgroundImageLayout = ImageLayout.Center;
            }
        }

        private void OnShowCompletedValueColumnChangedEvent(object sender, EventArgs e)
        {
            // Handler for the session-wide toggle of the completed-value column.
            this.FormatColumns();
        }

        /// <summary>
        /// The column is located through the label's position instead of a fixed index. The
        /// designer puts lblCompletedValuesTop4 in column 5, so column style 5 switches between 20
        /// percent and an absolute width of 0. The &gt;= 0 check skips resizing when the label has
        /// no column assigned.
        /// </summary>
        public void FormatColumns()
        {
            // wenn completed weg soll dann nur rec und production wert und getrennt.
            int columnIndex = this.tableLayoutPanel1.GetColumn(this.lblCompletedValuesTop4);
            if (columnIndex >= 0)
            {
                ColumnStyle columndStyle = this.tableLayoutPanel1.ColumnStyles[columnIndex];

                if (TrainingSession.Instance.ShowCompletedValueColumn)
                {
                    columndStyle.SizeType = SizeType.Percent;
                    columndStyle.Width = 20;
                }
                else
                {
                    columndStyle.SizeType = SizeType.Absolute;
                    columndStyle.Width = 0;
                }
            }
        }
        /// <summary>
        /// Layout is suspended so the label and menu text changes below cause a single layout pass
        /// when ResumeLayout(true) runs.
        /// </summary>
        private void Translate()
        {
            SuspendLayout();

            base.TranslationService.Translate(this.tmiRemoveTrainedField);
            base.TranslationService.Translate(this.einfacheNormalisierungToolStripMenuItem);
            base.TranslationService.Translate(this.formatBearbeitenToolStripMenuItem);
            base.TranslationService.Translate(this.lblRecSourceIcon);
            base.TranslationService.Translate(this.lblTop1);
            this.lblRegionTop2.Text = base.TranslationService.Translate(TranslationKeys.Regionen_von_Dokument);
            this.lblRecognizedValuesTop3.Text = base.TranslationService.Translate(TranslationKeys.Ermitteltes_Dokumentenfeld);
            this.lblCompletedValuesTop4.Text = base.TranslationService.Translate(TranslationKeys.Erfasste_Information);
            this.lblKeyword.Text = base.TranslationService.Translate(TranslationKeys.Schluesselwort);
            this.mnuSynonyms.Text = base.TranslationService.Translate(TranslationKeys.Synonyms_Edit);

            ResumeLayout(true);
        }

        /// <summary>
        /// The remembered value highlight is dropped before loading, so the next GetRegionsToDraw
        /// builds a fresh one for the new items.
        /// </summary>
        public void LoadItems(OcrItem[] ocrItems, Rectangle? selectedRegion)
        {
            this._currentHighLightRegion4Value = null;
            this.SetOcrItems(ocrItems, true, selectedRegion);
        }

        /// <summary>
        /// Setzt die Ocr Items des Regionsfields
        /// </summary>
        /// <param name="ocrItems"></param>
        private void SetOcrItems(OcrItem[] ocrItems, bool setChanged, Rectangle? selectedRegion)
        {
            // A missing or virtual region field makes this a no-op, so the null check on the items
            // is never reached.
            if (this.RegionField == null || this.RegionField.IsVirtual) return;

            // An empty array or a null first element both throw ArgumentNullException.
            if (ocrItems?.FirstOrDefault() == null) throw new ArgumentNullException(nameof(ocrItems));

            this.Parent?.Select();

            // Duplicates are removed with OcrItemEqualityComparer and the rest ordered widest
            // first. Example: items of width 120, 300 and 80 arrive at the row in the order 300,
            // 120, 80.
            IOrderedEnumerable<OcrItem> ocrItemsDistinctOrderedList = ocrItems.Distinct(new OcrItemEqualityComparer()).OrderByDescending(c => c.Region.Width);

            // Only the active row receives the items. InitializeControls or an Enter or click on a
            // row must have set it first.
            this._activeSearchRegionControl.LoadItems(ocrItemsDistinctOrderedList, setChanged, selectedRegion, true);
        }

        #endregion

        #region Private Methoden

        /// <summary>
        /// Raised when this control, one of its rows, or a row's keyword becomes active. The
        /// subscriber receives this control as sender.
        /// </summary>
        public event FieldElementControlActivatedEventHandler FieldElementControlActivated;

        private void OnFieldElementControlActivated(EventArgs e)
        {
            // With no subscriber the null-conditional call does nothing.
            this.FieldElementControlActivated?.Invoke(this, e);
        }

        private void AddressRegionTrainingControl_Enter(object sender, EventArgs e)
        {
            this.OnFieldElementControlActivated(e);
        }

        /// <summary>
        /// Resets tooltips, the source icon and the two format menu items, then recolours each row
        /// and each per-field display row. Call it after InitializeControls so the colours match
        /// the rows just built.
        /// </summary>
        public void ColorControls()
        {
            this.toolTip1.RemoveAll();
            this.temporaryToolTip.RemoveAll();

            this.formatBearbeitenToolStripMenuItem.Visible = false;
            this.einfacheNormalisierungToolStripMenuItem.Visible = false;

            this.lblRecSourceIcon.Image = null;


            // normale regions
            foreach (SearchRegionControl searchRegionControl in this._searchRegionControls)
            {
                // Each row is coloured in its own try, so one failing row is logged and the others
                // are still coloured.
                try
                {
                    searchRegionControl.SetColorAndIcons();
                }
                catch (Exception exception)
                {
                    _log.Error(exception);
                }
            }

            LayoutContainer layoutContainer = LayoutContainer.CurrentLayoutContainer;
            foreach (KeyValuePair<string, FieldControlInfo> pair in this._dynamicControls)
            {
                // Every field row starts neutral: no icon and the "none" colour in both boxes.
                // Only a row with a RecognitionResult gets colours.
                FieldControlInfo info = pair.Value;

                info.LabelForValueSource.Image = null;
                info.TextBoxForRecognizedValue.BackColor = layoutContainer.ColorsForTraining_None;
                info.TextBoxForCompletedValue.BackColor = layoutContainer.ColorsForTraining_None;

                RecognitionResult fieldResult = info.RecognitionResult;

                if (fieldResult != null)
                {
                    Color rectangleColorRes;
                    Image iconGraphicRes;
                    string tootlTipTextRes;

                    // The helper picks colour, icon and tooltip text from the result's recognition
                    // source.
                    RecognitionSourceHelper.GetColorIconAndText(fieldResult, out rectangleColorRes, out iconGraphicRes, out tootlTipTextRes);
                    // When a LearningField is set for the whole control, the source icon becomes
                    // the current-document icon whatever the recognition source was. The colour
                    // and tooltip text still come from the helper.
                    if (LearningField != null)
                    {
                        iconGraphicRes = LayoutContainer.CurrentLayoutContainer.T_Source_16_Current_Document;
                    }

                    info.LabelForValueSource.Image = iconGraphicRes;
                    this.temporaryToolTip.SetToolTip(info.LabelForValueSource, tootlTipTextRes);

                    // The recognised box is coloured only when it has text, and the completed box
                    // is compared only when both have text. The comparison ignores case: "Berlin"
                    // and "BERLIN" get the recognised-by-training colour, "Berlin" and "Bern" get
                    // the wrong colour.
                    if (!string.IsNullOrEmpty(info.TextBoxForRecognizedValue.Text))
                    {
                        info.TextBoxForRecognizedValue.BackColor = rectangleColorRes;

                        if (!string.IsNullOrEmpty(info.TextBoxForCompletedValue.Text))
                        {
                            info.TextBoxForCompletedValue.BackColor = info.TextBoxForCompletedValue.Text.Equals(info.TextBoxForRecognizedValue.Text, StringComparison.OrdinalIgnoreCase)
                            ? layoutContainer.ColorsForTraining_RecognizedByTraining
                            : layoutContainer.ColorsForTraining_Wrong;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Discards the existing rows and rebuilds them from the current lists. Rows for trained
        /// fields are added first, then rows for recognised results. A single empty row is added
        /// only when both lists are empty. The first row becomes both primary and active.
        /// </summary>
        private void InitializeControls()
        {
            try
            {
                this.SuspendLayout();
                // Events stay off while rows are created, so their Enter and KeywordChanged
                // handlers do not run. The finally block switches them back on.
                this._eventController.DisableEvents();

                // Each row is cleared before the list and the panel are emptied.
                this._searchRegionControls.ForEach(c => c.Clear());
                this._searchRegionControls.Clear();
                this.pnlRegions.Controls.Clear();
                this.lblRecSourceIcon.Image = null;

                if (this.LearningField != null)
                {
                    // Deleting a trained rule through the menu is allowed only when a
                    // LearningField is set and the logged-in user has the ModifyRuleSet
                    // permission.
                    if (this._loginService.HasPermission(WorkingObject.Instance.Login.User, Permissions.ModifyRuleSet))
                    {
                        this.tmiRemoveTrainedField.Enabled = true;
                    }
                    else
                    {
                        this.tmiRemoveTrainedField.Enabled = false;
                    }

                    this.lblRecSourceIcon.Image = null;
                }
                else
                {
                    this.tmiRemoveTrainedField.Enabled = false;
                }

                bool hasTrainedFields = this._trainedFields.Any();
                if (hasTrainedFields)
                {
                    // The multi-page OCR reader is fetched once and reused for every trained
                    // field.
                    MultiPageResultReader multiPage = WorkingObject.Instance.MainManager.MultipageManager.GetMultiPage(TrainingSession.Instance.LearningFile, WorkingObject.Instance.ChosenProfile);

                    int fieldCnt = 0;

                    foreach (LearningField trainedField in this._trainedFields)
                    {
                        fieldCnt++;
                        // A trained field whose page is not found gets no row. The only sign of it
                        // is a debugger break.
                        SinglePageResultReader page = multiPage.GetPage(trainedField.PageNo);

                        if (page != null)
                        {
                            // Keyword and value OCR items are rebuilt from the rectangles stored
                            // in the rule.
                            OcrItem keywordItemsCombination = page.GetOcrItemCombination(trainedField.KeywordRegion);
                            OcrItem valueItemscombination = page.GetOcrItemCombination(trainedField.ValueRegion);

                            if (valueItemscombination != null)
                            {
                                // All three regions of the value item are overwritten with the
                                // stored ValueRegion, so the row and its highlight use the trained
                                // rectangle instead of the region the combination computed.
                                valueItemscombination.Region = valueItemscombination.ItemRegion = valueItemscombination.OriginalRegion = trainedField.ValueRegion;
                            }

                            _log.Info($"Feld {fieldCnt} / {this._trainedFields.Count} keyword " + keywordItemsCombination?.Text + " / " + keywordItemsCombination?.Region);
                            _log.Info($"Feld {fieldCnt} / {this._trainedFields.Count} value " + valueItemscombination?.Text + " / " + valueItemscombination?.Region);

                            // A confirmed suggestion is paired with the rule only if it is active
                            // and both its value and keyword regions equal the rule's. Otherwise
                            // the row gets no cache field.
                            CacheField cacheField = this._regionCacheFields.FirstOrDefault(c => c.Active && c.ValueRegion.Equals(trainedField.ValueRegion) && c.KeywordRegion.Equals(trainedField.KeywordRegion));

                            AddSearchRegionControl(valueItemscombination, keywordItemsCombination, trainedField, null, cacheField);
                        }
                        else
                        {
                            DebugCTTools.BreakIfDebuggerIsAttached("AddressRegionTrainingControl keine OCR Seite");
                        }
                    }
                }

                bool hasRecognisedFields = this._recognisedFields.Any();
                // The menu item starts hidden, and each recognised row then sets its visibility,
                // so the last row decides. Example: with two rows, where only the first links to a
                // rule, the item ends hidden.
                this.zuTrainiertemDokumentWechselnToolStripMenuItem.Visible = false;
                if (hasRecognisedFields)
                {
                    // An exception here is logged and stops building the remaining recognised
                    // rows. Rows already added are kept.
                    try
                    {
                        ILearningFieldService service = IoC_Kernel.Kernel.Instance.Get<ILearningFieldService>();

                        MultiPageResultReader multiPage = WorkingObject.Instance.MainManager.MultipageManager.GetMultiPage(TrainingSession.Instance.LearningFile, WorkingObject.Instance.ChosenProfile);

                        int counter = 0;
                        foreach (RecognitionResult recognisedField in this._recognisedFields)
                        {
                            counter++;
                            SinglePageResultReader page = multiPage.GetPage(recognisedField.Page);

                            if (page != null)
                            {
                                OcrItem keywordItem = recognisedField.LinkedKeywordItem;
                                OcrItem valueItem = recognisedField.LinkedOcrItem;

                                // The keyword and value items are dereferenced without a null
                                // check. A missing linked item throws and lands in the catch
                                // below.
                                _log.Info($"Feld {counter} / {this._recognisedFields.Count} keyword " + keywordItem.Text + " / " + keywordItem.Region);
                                _log.Info($"Feld {counter} / {this._recognisedFields.Count} value " + valueItem.Text + " / " + valueItem.Region);


                                // Only a positive LearningFieldId triggers a rule lookup in the
                                // supplier table. Otherwise the row has no rule attached.
                                LearningField lf = recognisedField.LearningFieldId > 0 ? service.GetLearningField(recognisedField.LearningFieldId, FieldtableType.Supplier) : null;
                                this.zuTrainiertemDokumentWechselnToolStripMenuItem.Visible = lf != null;
                                AddSearchRegionControl(valueItem, keywordItem, lf, recognisedField);
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        _log.Error(exception);
                    }
                }

                // keins der vorigen
                if (!hasTrainedFields && !hasRecognisedFields)
                {
                    // Fallback empty row, so the panel always offers one region to fill when
                    // nothing was trained or recognised.
                    this.AddSearchRegionControl();
                }

                // Primary and active point to the first row, which is the first trained field if
                // there is one. The parameterless Initialize then enables the primary row.
                this._activeSearchRegionControl = this._primarySearchRegionControl = this._searchRegionControls.FirstOrDefault();
            }
            finally
            {
                this._eventController.EnableEvents();
                this.ResumeLayout(true);
            }
        }

        /// <summary>
        /// The handler is subscribed in InitializeEvents.
        /// </summary>
        private void Viewer_ChangedPage(object sender, ChangedPageEventArgs e)
        {
        }

        /// <summary>
        /// Subscribes to rule deletions and to viewer page and mouse-up events once per control
        /// lifetime, until ClearData resets the guard.
        /// </summary>
        private void InitializeEvents()
        {
            if (!this._eventsSetted)
            {
                var eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
                eventManager.LearningRuledDeleted += MainManagerLearningRuledDeleted;

                ((ISimpleImageviewer)WorkingObject.Instance.Viewer).ChangedPage += Viewer_ChangedPage;
                WorkingObject.Instance.Viewer.MouseUp += Viewer_MouseUp;

                this._eventsSetted = true;
            }
        }

        /// <summary>
        /// Order of steps: stop if rows have pending changes, reset the primary row, disable
        /// events, subscribe once, resolve RegionField, build the per-field display rows and the
        /// region checkbox, hook doctype changes, load rules or recognised results, then rebuild
        /// through Initialize(). Every exception is logged and not rethrown, and events are
        /// re-enabled in finally.
        /// </summary>
        public void Initialize(LearningFile learningFile, TrainControlMode mode)
        {
            try
            {
                if (this.Changed) return;
                // The null check sits inside the try, so a null file is logged instead of reaching
                // the caller.
                if (learningFile == null) throw new ArgumentNullException(nameof(learningFile));

                // The primary row is made active and cleared before reloading, so stale items do
                // not survive into the rebuilt view.
                if (this._primarySearchRegionControl != null)
                {
                    this._activeSearchRegionControl = this._primarySearchRegionControl;
                    this._activeSearchRegionControl.Clear();
                }

                this._eventController.DisableEvents();

                this.InitializeEvents();

                this.Initialized = false;

                this.RegionField = this._fieldService.GetFieldByInternalName(RegionFieldName);

                this.InitializeAddressDataControls(learningFile);

                pnlIgnoreStatData.SuspendLayout();

                var field = this._fieldService.GetFieldByInternalName(RegionFieldName);
                // FieldControlInfo throws when the field lookup returned null, and that exception
                // ends up in the outer catch.
                this.regionFieldControlInfo = new FieldControlInfo(field);
                pnlIgnoreStatData.RowStyles.Add(new RowStyle(SizeType.AutoSize));

                this.regionFieldControlInfo.CheckBoxEnableForStatistic = new DevExpress.XtraEditors.CheckEdit();
                this.regionFieldControlInfo.CheckBoxEnableForStatistic.Text = string.Empty;
                this.regionFieldControlInfo.CheckBoxEnableForStatistic.Size = new Size(20, 20);
                this.regionFieldControlInfo.CheckBoxEnableForStatistic.Margin = new Padding(3, 4, 3, 3);
                this.regionFieldControlInfo.CheckBoxEnableForStatistic.Anchor = AnchorStyles.Top;
                this.regionFieldControlInfo.CheckBoxEnableForStatistic.Dock = DockStyle.None;
                this.regionFieldControlInfo.CheckBoxEnableForStatistic.Tag = field.InternalName;
                this.regionFieldControlInfo.CheckBoxEnableForStatistic.CheckedChanged +=
                    new EventHandler(this.CheckBoxEnableForStatistic_CheckedChanged);

                var statService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();
                var supplierInTraining = TrainingSession.Instance.CurrentSupplierInTraining;
                // The checkbox reflects the statistic setting only while a supplier is in
                // training. Otherwise it keeps its default state.
                if (supplierInTraining != null)
                {
                    this.regionFieldControlInfo.CheckBoxEnableForStatistic.Checked = statService.IsEnabledForStatistic(field.Id, supplierInTraining.Id, learningFile.LearningToolDoctypeId);
                }

                string requiredText = base.TranslationService.Translate(TranslationKeys.Pflichtfeld_für_Quote_Dokumentenfelder);
                string fieldText = base.TranslationService.Translate(TranslationKeys.Feld);
                // Tooltip layout: the translated word for field, then ": " and the field's display
                // name on the first line, and the required-field hint on the second.
                string text = fieldText + ": {0}" + Environment.NewLine + requiredText;

                this._dynamicToolTip.SetToolTip(this.regionFieldControlInfo.CheckBoxEnableForStatistic, string.Format(text, field.DisplayName));
                pnlIgnoreStatData.Controls.Add(this.regionFieldControlInfo.CheckBoxEnableForStatistic, 0, 0);

                pnlIgnoreStatData.ResumeLayout();

                if (TrainingSession.Instance.DoctypeFieldElementControl != null)
                {
                    // Removing before adding keeps exactly one DoctypeChanged subscription,
                    // however often Initialize runs.
                    TrainingSession.Instance.DoctypeFieldElementControl.DoctypeChanged -= DoctypeFieldElementControl_DoctypeChanged;
                    TrainingSession.Instance.DoctypeFieldElementControl.DoctypeChanged += DoctypeFieldElementControl_DoctypeChanged;
                }

                // The branch follows the session's TrainControlMode. Normal reloads rules and
                // recognised results from scratch. Any other mode only fetches the single
                // LearningField for the file and leaves both lists as they are.
                if (TrainingSession.Instance.TrainControlMode == TrainControlMode.Normal)
                {
                    this.LearningField = null;
                    this._trainedFields.Clear();
                    this._recognisedFields.Clear();
                    // Confirmed suggestions are replaced only when the file has an entry for this
                    // FieldId. Otherwise the previous list stays in place.
                    if (learningFile.File.ExistingCacheFields != null && learningFile.File.ExistingCacheFields.ContainsKey(FieldId))
                    {
                        // Liste aller bereits bestätigten Vorschläge aus learningFile übernehmen
                        this._regionCacheFields = learningFile.File.ExistingCacheFields[FieldId];
                    }
                    this._trainedFields = this._learningFieldService.GetLearningFieldsByFile(learningFile.File.Id, RegionField.Id, FieldtableType.Supplier);
                    // Example: rules at (page 1, top 400), (page 1, top 120) and (page 2, top 50)
                    // end up as 1/120, 1/400, 2/50.
                    this._trainedFields = this._trainedFields.OrderBy(f => f.PageNo).ThenBy(f => f.ValueRegion.Top).ToList();

                    // wenn eine Vorschlagszeile keine trainierten Felder hat sind die erkannten da
                    if (this._trainedFields.Count == 0 && learningFile.Fields.TryGetValue(RegionField.Id, out var fieldProcessingData))
                    {
                        // Recognised results are loaded only when there is no trained rule and the
                        // file has processing data for the region field.
                        try
                        {
                            // alle Rechnungsadressen und Lieferadressen übernehmen
                            string currentArchiveId = TrainingSession.Instance.CurrentArchiveId;

                            // Only supplier results that belong to the archive id currently in
                            // training are taken.
                            var fieldResultsForArchiveId = fieldProcessingData.FieldResultsSupplier.
                                                                    Where(r => r.ArchiveId.Equals(currentArchiveId))
                                                                    .ToList();

                            // With no supplier result for this archive, each script result for the
                            // archive is turned into a result whose linked OCR item holds itself
                            // first, followed by every item on its page that intersects its
                            // region.
                            if (fieldResultsForArchiveId.Count == 0)
                            {
                                // keine Lieferadresse erkannt zeigen trotzdem die gefundenen OCR an.
                                IMultiPageService service = IoC_Kernel.Kernel.Instance.Get<IMultiPageService>();
                                MultiPageResultReader multiPage = service.GetMultiPage(TrainingSession.Instance.LearningFile, WorkingObject.Instance.ChosenProfile);

                                IEnumerable<RecognitionResult> scriptResults = fieldProcessingData.ScriptResults.Where(r => r.ArchiveId.Equals(currentArchiveId));
                                foreach (RecognitionResult fieldResult in scriptResults)
                                {
                                    SinglePageResultReader page = multiPage.GetPage(fieldResult.Page);
                                    OcrItem[] items = page.GetItemsIntersect(fieldResult.Region);

                                    // gefundener OcrItem bzw. keyword oder Empfänger hat keine inner items.
                                    fieldResult.LinkedOcrItem.InnerItems.Clear();
                                    fieldResult.LinkedOcrItem.InnerItems.Add(fieldResult.LinkedOcrItem); // der gefundene Empfänger- String wird an die erste Stelle innerItems gesetzt, damit die Funktion CutCombinations den OcrItem erkennt.
                                    fieldResult.LinkedOcrItem.InnerItems.AddRange(items); // findet den Rest alle OcrItem innerhalb der Empfängerregion
                                    fieldResult.LinkedOcrItem.Text = fieldResult.Text; // restor text since innern items were added and overwrite text.
                                    // The converted script result joins the same list, so it
                                    // passes the duplicate check below like any other result.
                                    fieldResultsForArchiveId.Add(fieldResult);
                                }
                            }

                            foreach (var fieldResult in fieldResultsForArchiveId)
                            {
                                // Null entries are skipped.
                                if (fieldResult == null) continue;

                                // mögliche duplikats im formatMatch Item erkennen
                                if (!this._recognisedFields.Any(
                                    rf => rf.Text != null &&
                                          rf.Region != null &&
                                          rf.Text.Equals(fieldResult.Text) &&
                                          rf.Region.Equals(fieldResult.Region) &&
                                          rf.RecognitionSource == fieldResult.RecognitionSource &&
                                          rf.LearningFieldId == fieldResult.LearningFieldId &&
                                          rf.Page == fieldResult.Page))
                                {
                                    // A result is added only if no earlier one has the same text,
                                    // region, recognition source, rule id and page. Later
                                    // duplicates are dropped, with a one-time debugger break.
                                    this._recognisedFields.Add(fieldResult);
                                }
                                else
                                {
                                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce($"fieldResultsForArchiveId \" {fieldResult.Text.Take(25)} \"  darf nicht mehrfach vorhanden sein.");
                                }
                            }

                            // zuerst Seite und dort von oben nach unten ordnen. Hilft starke Verschiebungen zwischen den Seiten zu erkennen.
                            this._recognisedFields = this._recognisedFields.OrderBy(f => f.Page).ThenBy(f => f.LinkedOcrItem.Region.Top).ToList();
                        }
                        catch (Exception ex)
                        {
                            // A failure while building the recognised list is logged. Whatever was
                            // added before the failure remains in _recognisedFields.
                            _log.Error(ex);
                        }
                    }

                }
                else
                {
                    // Outside Normal mode only the single rule for this file and field is loaded.
                    this.LearningField = this._learningFieldService.GetLearningFieldByFile(learningFile.File.Id, RegionField.Id, FieldtableType.Supplier);
                }

                // The context menu offers synonym editing and the jump to the trained document.
                this.ContextMenuStrip = this.cmOrganisationLevel;

                // Null when the learning file has no processing data for this field.
                // CreateFieldElementData and MouseUpFromViewer read this value.
                this.FieldProcessingData = learningFile.Fields.ContainsKey(FieldId) ? learningFile.Fields[FieldId] : null;

                // Builds the rows and colours from the lists loaded above.
                this.Initialize();
                this.Initialized = true;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            finally
            {
                this._eventController.EnableEvents();
            }
        }

        #region Private Methoden

        /// <summary>
        /// Ein-/Abbendet die entsprechende Gruppe von Feldern
        /// </summary>
        private void InitializeAddressDataControls(LearningFile learningFile)
        {
            // The headline follows RegionFieldName. An internal name not listed in the switch
            // leaves the headline at its previous text.
            List<Field> relevantFields = this.GetRelevantAddressDataFields();

            switch (this.RegionFieldName)
            {
                case "ReceiverRegion":
                    this.lblHeadline.Text = base.TranslationService.Translate(TranslationKeys.Dokumentenempfaengerregion);
                    break;
                case "ReceiverOfGoodsRegion":
                    this.lblHeadline.Text = base.TranslationService.Translate(TranslationKeys.Warenempfaenger);
                    break;
                case "SenderOfGoodsRegion":
                    this.lblHeadline.Text = base.TranslationService.Translate(TranslationKeys.Warenabsender);
                    break;
                case "ReceiverOfInvoiceRegion":
                    this.lblHeadline.Text = base.TranslationService.Translate(TranslationKeys.Rechnungsempfaenger);
                    break;
            }

            // Short show delays and a 10-second display time suit long tooltips on the small
            // labels and checkboxes.
            this._dynamicToolTip.Active = true;
            this._dynamicToolTip.AutomaticDelay = 30;   // defines the time (in milliseconds) the ToolTip will appear after the mouse is hovering over the element.
            this._dynamicToolTip.AutoPopDelay = 10000;   // time until ToolTip disappears (is automatically hidden) when mouse stops hovering (suitable for long ToolTips).
            this._dynamicToolTip.InitialDelay = 30; // defines the time (in milliseconds) the ToolTip will appear after the last hovering event.
            this._dynamicToolTip.ReshowDelay = 200;
            this._dynamicToolTip.ShowAlways = true;

            // All three panels are suspended together so their rows, which line up by index i, are
            // laid out in one pass.
            this.pnlRecognizedData.SuspendLayout();
            this.pnlCompletedData.SuspendLayout();
            this.pnlIgnoreStatData.SuspendLayout();

            // Removes the old rows first, so repeated initialisation does not stack them.
            this.ClearDynamicControls();

            // The recognised and completed column headers are hidden when there are no relevant
            // fields.
            this.lblRecognizedValuesTop3.Visible = relevantFields.Count > 0;
            this.lblCompletedValuesTop4.Visible = relevantFields.Count > 0;
            for (int i = 0; i < relevantFields.Count; i++)
            {
                Field field = relevantFields[i];
                FieldControlInfo info = new FieldControlInfo(field);
                // The indexer overwrites on a duplicate internal name. Both sets of controls would
                // still be added to the panels.
                this._dynamicControls[field.InternalName] = info;

                this.pnlRecognizedData.RowStyles.Add(new RowStyle(SizeType.AutoSize));

                // 1 Attributname
                info.LabelForHeader = new Label();
                info.LabelForHeader.Text = field.DisplayName.Replace(this.lblHeadline.Text, "").Trim();  // bei Client-Felder muss hier vor dem Anzeigenamen der Region
                                                                                                        // ["Empfänger", "Rechnungsempfänger", "Warenabsender", "Warenempfänger", "Lieferadresse"]
                                                                                                        // entfernt werden, sonst ist ein Unterscheiden der Felder im Training nicht möglich
                info.LabelForHeader.Size = new Size(100, 20);
                // A maximum width of 0 means no width limit. The height is capped at 20 so long
                // names are cut off with an ellipsis instead of wrapping.
                info.LabelForHeader.MaximumSize = new Size(0, 20);
                info.LabelForHeader.Margin = new Padding(3, 6, 3, 0);
                info.LabelForHeader.AutoEllipsis = true;
                info.LabelForHeader.Dock = DockStyle.Top;
                // Root users see the admin display name in the tooltip, all others the normal
                // display name.
                this._dynamicToolTip.SetToolTip(info.LabelForHeader, CurrentUserHelper.IsCurrentUserRoot ? field.AdminDisplayName : field.DisplayName);
                this.pnlRecognizedData.Controls.Add(info.LabelForHeader, 0, i);

                // 2 Icon Value Source
                info.LabelForValueSource = new Label();
                info.LabelForValueSource.Text = string.Empty;
                info.LabelForValueSource.Size = new Size(20, 20);
                info.LabelForValueSource.Margin = new Padding(3, 3, 3, 3);
                info.LabelForValueSource.Dock = DockStyle.Fill;
                info.LabelForValueSource.ImageAlign = ContentAlignment.MiddleCenter;
                // Row i of pnlRecognizedData holds the header in column 0, the source icon in
                // column 1 and the recognised value in column 2. The completed value and the
                // checkbox use row i of their own panels.
                this.pnlRecognizedData.Controls.Add(info.LabelForValueSource, 1, i);

                // 3 Erkannter  Wert Value
                info.TextBoxForRecognizedValue = new TextBox();
                info.TextBoxForRecognizedValue.Margin = new Padding(3, 3, 3, 3);
                info.TextBoxForRecognizedValue.Dock = DockStyle.Fill;
                info.TextBoxForRecognizedValue.ReadOnly = true;
                // Read-only and disabled: the boxes only display values, and ColorControls colours
                // them.
                info.TextBoxForRecognizedValue.Enabled = false;
                this.pnlRecognizedData.Controls.Add(info.TextBoxForRecognizedValue, 2, i);

                // 5 Completed Value
                this.pnlCompletedData.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                info.TextBoxForCompletedValue = new TextBox();
                info.TextBoxForCompletedValue.Margin = new Padding(3, 3, 3, 3);
                info.TextBoxForCompletedValue.Dock = DockStyle.Fill;
                info.TextBoxForCompletedValue.ReadOnly = true;
                info.TextBoxForCompletedValue.Enabled = false;
                this.pnlCompletedData.Controls.Add(info.TextBoxForCompletedValue, 0, i);

                // 7 Ignore 4 Stat
                this.pnlIgnoreStatData.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                info.CheckBoxEnableForStatistic = new DevExpress.XtraEditors.CheckEdit();
                info.CheckBoxEnableForStatistic.Text = string.Empty;
                info.CheckBoxEnableForStatistic.Size = new Size(20, 20);
                info.CheckBoxEnableForStatistic.Margin = new Padding(3, 4, 3, 3);
                info.CheckBoxEnableForStatistic.Dock = DockStyle.Left;
                // The internal name in Tag is how CheckBoxEnableForStatistic_CheckedChanged knows
                // which field to toggle.
                info.CheckBoxEnableForStatistic.Tag = field.InternalName;
                info.CheckBoxEnableForStatistic.CheckedChanged += new EventHandler(this.CheckBoxEnableForStatistic_CheckedChanged);

                string requiredText = base.TranslationService.Translate(TranslationKeys.Pflichtfeld_für_Quote_Dokumentenfelder);
                string fieldText = base.TranslationService.Translate(TranslationKeys.Feld);
                string text = fieldText + ": {0}" + Environment.NewLine + requiredText;
                this._dynamicToolTip.SetToolTip(info.CheckBoxEnableForStatistic, string.Format(text, field.DisplayName));
                this.pnlIgnoreStatData.Controls.Add(info.CheckBoxEnableForStatistic, 0, i);

                var statService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();
                var supplierInTraining = TrainingSession.Instance.CurrentSupplierInTraining;
                if (supplierInTraining != null)
                {
                    // Setting Checked here raises CheckedChanged. Events are disabled during
                    // Initialize, so ToggleIgnoreStat returns without switching anything.
                    info.CheckBoxEnableForStatistic.Checked = statService.IsEnabledForStatistic(field.Id, supplierInTraining.Id, learningFile.LearningToolDoctypeId);
                }

                // The exported result is taken by field id first, then by internal name when one
                // with an exported result exists; the first such entry is taken. The recognition
                // document's final result is the last fallback.
                FieldProcessingData fd;
                if (learningFile.Fields.TryGetValue(field.Id, out fd))
                {
                    info.RecognitionResult = fd.ExportedResult;
                }
                else if (learningFile.Fields.Any(f => f.Value.InternalFieldName == field.InternalName && f.Value.ExportedResult != null))
                {
                    info.RecognitionResult = learningFile.Fields.First(f => f.Value.InternalFieldName == field.InternalName && f.Value.ExportedResult != null).Value.ExportedResult;
                }
                else if (learningFile.RecognitionDocument != null)
                {
                    info.RecognitionResult = learningFile.RecognitionDocument.GetFinalResultByInternalName(field.InternalName);
                }

                // Without a result both boxes stay empty, and ColorControls then leaves them in
                // the neutral colour.
                info.TextBoxForRecognizedValue.Text = info.RecognitionResult?.Text ?? string.Empty;
                info.TextBoxForCompletedValue.Text = info.RecognitionResult?.CompletionText ?? string.Empty;
            }

            this.pnlRecognizedData.ResumeLayout();
            this.pnlCompletedData.ResumeLayout();
            this.pnlIgnoreStatData.ResumeLayout();
        }

        #endregion

        #region Primär genutzte Region für die Regionsdaten

        private List<Field> GetRelevantAddressDataFields()
        {
            return new List<Field>();
        }
        #endregion
        #region Dynamische Controls

        /// <summary>
        /// Removes all per-field controls and row styles from the three panels and drops their
        /// tooltips.
        /// </summary>
        private void ClearDynamicControls()
        {
            this.pnlRecognizedData.Controls.Clear();
            this.pnlRecognizedData.RowStyles.Clear();
            this.pnlCompletedData.Controls.Clear();
            this.pnlCompletedData.RowStyles.Clear();
            this.pnlIgnoreStatData.Controls.Clear();
            this.pnlIgnoreStatData.RowStyles.Clear();

            foreach (KeyValuePair<string, FieldControlInfo> pair in this._dynamicControls)
            {
                // A new delegate for the same method and target equals the one that was added, so
                // this removal unhooks the handler before the dictionary is cleared.
                pair.Value.CheckBoxEnableForStatistic.CheckedChanged -= new EventHandler(this.CheckBoxEnableForStatistic_CheckedChanged);
            }
            this._dynamicControls.Clear();
            this._dynamicToolTip.RemoveAll();
            this.temporaryToolTip.RemoveAll();
        }

        #endregion Dynamische Controls
        /// <summary>
        /// Ruft die InitializeValuesToControl-Methode auf
        /// </summary>
        ///

        internal void Initialize()
        {
            // Rebuilds the rows, colours them and enables this control and the primary row.
            // InitializeControls must have set _primarySearchRegionControl, otherwise enabling it
            // throws.
            try
            {
                this._eventController.DisableEvents();
                this.InitializeControls();
                this.ColorControls();
                this.Enabled = true;
                this._primarySearchRegionControl.Enabled = true;
                this.Initialized = true;
            }
            finally
            {
                this._eventController.EnableEvents();
            }
        }

        #endregion

        #region Public Methoden

        /// <summary>
        /// Detaches the rule-deleted handler, marks the control uninitialised, clears each row and
        /// then every list, the panel and the per-field rows. A full Initialize is needed
        /// afterwards to show rows again.
        /// </summary>
        public void ClearData()
        {
            var eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
            eventManager.LearningRuledDeleted -= MainManagerLearningRuledDeleted;

            this.Initialized = false;
            this._eventsSetted = false;

            this.LearningField = null;

            foreach (SearchRegionControl expenseGeneralTrainingControl in this._searchRegionControls)
            {
                // Each row is cleared and re-enabled before the list that holds it is emptied.
                expenseGeneralTrainingControl.EnableAndClear();
            }

            this._toolTipRecognised.RemoveAll();
            this._trainedFields.Clear();
            this._recognisedFields.Clear();
            this._searchRegionControls.Clear();
            this.pnlRegions.Controls.Clear();
            this.lblRecSourceIcon.Image = null;

            this.ClearDynamicControls();
        }

        #endregion

        #region IDiposable Members

        /// <summary>
        /// This public Dispose runs ClearData, drops the field references and unhooks the viewer
        /// mouse-up and the primary row's Enter handler. The primary row must exist when it is
        /// called.
        /// </summary>
        public void Dispose()
        {
            this.ClearData();

            this.LearningField = null;

            this.RegionField = null;

            WorkingObject.Instance.Viewer.MouseUp -= Viewer_MouseUp;

            this._primarySearchRegionControl.Enter -= this.c_Enter;
        }

        #endregion

        #region Ereignisse

        /// <summary>
        /// A right click on a row opens the delete menu at the mouse position. Errors go to
        /// HandleException.
        /// </summary>
        private void SearchRegionControl_OnMouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Right)
                {
                    this.cmDel.Show(Cursor.Position);
                }
            }
            catch (Exception exception)
            {
                base.HandleException(exception, false);
            }
        }

        private void tmiRemoveTrainedField_Click(object sender, EventArgs e)
        {
            this.DeleteTrainedField();
        }

        /// <summary>
        /// Entfernen einen trainiertes Feld nachdem Benutzer gefragt wurde
        /// </summary>
        /// <returns></returns>
        private bool DeleteTrainedField()
        {
            // Returns true only when the user confirmed and the whole deletion path ran without an
            // exception. A missing rule, or a rule without a positive FileId and FieldId, is
            // refused with a message. Example: FieldId=0 and FileId=12 appends " Details:
            // FieldId=0 FileId=12".
            bool deleted;
            try
            {
                LearningField field = this._activeSearchRegionControl.LearningField;
                var cacheField = this._activeSearchRegionControl.CacheField;

                if (field == null || field.FileId <= 0 || field.FieldId <= 0)
                {
                    string message = base.TranslationService.Translate(TranslationKeys.Regel_nicht_löschbar);

                    if (field != null)
                    {
                        message += " Details:";
                        message += " FieldId=" + field.FieldId;
                        message += " FileId=" + field.FileId;
                    }

                    MessageBoxAdapter.Show(message, base.TranslationService.Translate(TranslationKeys.Löschen_dieser_Regel_nicht_möglich), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    deleted = false;
                }
                else
                {
                    // The user has to confirm with Yes. Any other answer returns false and leaves
                    // the rule in place.
                    DialogResult question = MessageBoxAdapter.Show(base.TranslationService.Translate(TranslationKeys.Frage_trainierten_Wert_loeschen), base.TranslationService.Translate(TranslationKeys.Loeschen), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

                    if (question == DialogResult.Yes)
                    {
                        // The rule and its paired cache field are deleted through the learning
                        // form.
                        WorkingObject.Instance.LearningForm.DeleteLearningField(field, cacheField);

                        // Recognition states in the viewer are reset unless the session disables
                        // recognition on training actions.
                        if (!TrainingSession.Instance.DisableRecognitionOnTrainingAction)
                            WorkingObject.Instance.ViewerControl.ResetAllRecognitionStates();

                        WorkingObject.Instance.MustLoadFieldOverview = true;

                        // Ergebnis-Eintrag löschen (beim Anzeigen der zu beanstandenden Felder in der GridView soll auch der entfernte Eintrag zur Regel nicht mehr erscheinen)
                        // die adress relevanten daten sind nicht in Learningfield.FieldResults
                        FieldProcessingData fp = TrainingSession.Instance.LearningFile.Fields[RegionField.Id];
                        // Supplier results linked to the deleted rule are removed too, so they no
                        // longer appear in the list of fields under review. The dictionary lookup
                        // just before throws if the file has no entry for the region field, and
                        // the catch then returns false.
                        fp.FieldResultsSupplier.RemoveAll(r => r.LearningFieldId == field.Id);

                        // oberfläche neu aufbauen und daten anzeigen
                        this.LearningField = null;
                        // The view is rebuilt from the changed data. This reload is skipped if any
                        // row still reports a change.
                        this.Initialize(TrainingSession.Instance.LearningFile, TrainControlMode.None);

                        deleted = true;
                    }
                    else
                    {
                        deleted = false;
                    }
                }
            }
            catch (Exception exception)
            {
                base.HandleException(exception, false);
                deleted = false;
            }

            return deleted;
        }

        /// <summary>
        /// Reacts only when the deleted rule is this control's LearningField. It removes the rule
        /// from the trained list and rebuilds the rows. SingleOrDefault throws if two entries share
        /// the id, and HandleException then handles it.
        /// </summary>
        private void MainManagerLearningRuledDeleted(object sender, LearningRuleDeletedEventArgs e)
        {
            try
            {
                if (e != null && this.LearningField != null)
                {
                    if (e.LearningField.Id == this.LearningField.Id)
                    {
                        // Feld aus Liste entfernen
                        LearningField fieldToRemove = this._trainedFields.SingleOrDefault(f => f.Id == e.LearningField.Id);
                        if (fieldToRemove != null)
                        {
                            this._trainedFields.Remove(fieldToRemove);
                        }

                        this.LearningField = null;
                        this.Initialize();
                    }
                }
            }
            catch (Exception exception)
            {
                base.HandleException(exception, false);
            }
        }

        /// <summary>
        /// Makes the entered row active. A sender that is not a row falls back to the first row.
        /// </summary>
        void c_Enter(object sender, EventArgs e)
        {
            try
            {
                SearchRegionControl searchRegionControl = sender as SearchRegionControl;
                if (searchRegionControl != null)
                {
                    this._activeSearchRegionControl = searchRegionControl;
                }
                else
                {
                    this._activeSearchRegionControl = this._searchRegionControls.FirstOrDefault();
                }
            }
            catch (Exception exception)
            {
                base.HandleException(exception, false);
            }
        }

        /// <summary>
        /// Builds one FieldElementData per non-empty row in pnlRegions, with its items, rule, cache
        /// field and a DoTraining decision.
        /// </summary>
        public List<FieldElementData> CreateFieldElementData()
        {
            List<FieldElementData> result = new List<FieldElementData>();

            var controls = this.pnlRegions.GetListOfControls<SearchRegionControl>().Where(control => !control.IsEmpty).ToList();

            foreach (SearchRegionControl control in controls)
            {
                FieldElementData fieldElementData = new FieldElementData();
                fieldElementData.Fieldname = control.RegionField.Name;
                fieldElementData.DisplayName = this.lblHeadline.Text;
                fieldElementData.NotTrainable = this.CannotTrain;
                fieldElementData.Recognized = control.IsRecognised;
                fieldElementData.FormatMatchResult = (Learning.Domain.ValueObjects.CI.FormatMatchResult)control.FormatMatchResult;
                fieldElementData.LearningField = control.LearningField;
                fieldElementData.CacheField = control.CacheField;
                fieldElementData.TrainControlMode = TrainingSession.Instance.TrainControlMode;
                fieldElementData.ValueItem = control.SearchRegionOcrItem;
                fieldElementData.KeywordItem = control.SelectedKeywordOcrItem;
                fieldElementData.RemoveFixedValue = RemoveFixedValue;

                bool doTraining = false;
                // Rows created by the user, found by free-form recognition or changed are always
                // trained.
                if (control.IsCreated || control.IsRecognisedByFreeform || control.Changed)
                {
                    doTraining = true;
                }
                else if (fieldElementData.ValueItem != null && fieldElementData.KeywordItem != null)
                {
                    // For other rows with both items set, training is decided only when the row is
                    // neither trained nor recognised. If a non-free-form recognised field and a
                    // non-free-form exported result both exist, training happens only when the
                    // recognised region is empty or differs from the value item's region, or when
                    // the exported keyword region differs from the keyword item's region. In every
                    // other case the row is trained.
                    if (control.Changed || (!control.IsTrained && !control.IsRecognised))
                    {
                        DebugCTTools.BreakIfOnDevelopmentPc("fieldElementData Training cases NOK");

                        if (control.RecognisedField != null
                            && control.RecognisedField.RecognitionSource != RecognitionSource.FreeForm
                            && control.RecognisedField.RecognitionSource != RecognitionSource.FreeForm
                            && this.FieldProcessingData.ExportedResult != null
                            && this.FieldProcessingData.ExportedResult.RecognitionSource != RecognitionSource.FreeForm)
                        {
                            // Example: a recognised region of (10,10,200,50) against a value item
                            // region of (10,10,200,60) differs, so the row is trained.
                            var region = control.RecognisedField.Region;
                            if (region.IsEmpty || region != fieldElementData.ValueItem.Region)
                            {
                                doTraining = true;
                            }
                            else if (this.FieldProcessingData.ExportedResult.KeywordRegion != fieldElementData.KeywordItem.Region)
                            {
                                doTraining = true;
                            }
                        }
                        else
                        {
                            doTraining = true;
                        }
                    }
                }

                fieldElementData.DoTraining = doTraining;
                fieldElementData.ProcessingData = this.FieldProcessingData;
                fieldElementData.FieldId = this.FieldId;
                fieldElementData.TrainedOnDocument = control.IsTrained;

                // In Repeat mode the session's fingerprint id is passed along as the one to train
                // on.
                if (TrainingSession.Instance.TrainControlMode == TrainControlMode.Repeat)
                {
                    fieldElementData.FingerprintIdToTrainOn = TrainingSession.Instance.DmsFingerprint.Id;
                }

                result.Add(fieldElementData);
            }

            return result;
        }

        /// <summary>
        /// Combines the page's OCR items under the rectangle. The result may be null, and callers
        /// check for that.
        /// </summary>
        private OcrItem GetOcrItemForRegion(SinglePageResultReader ocrPage, Rectangle region)
        {
            OcrItem result = ocrPage.GetOcrItemCombination(region);
            return result;
        }

        /// <summary>
        /// Only a resized value region of a trained active row, while this control is the session's
        /// active field control, triggers a reload. The flag is set for MouseUpFromViewer, and the
        /// row is reloaded with the OCR combination under the new rectangle, marked as changed.
        /// </summary>
        private void CurrentHighLightRegion4ValueOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (TrainingSession.Instance.ActiveFieldElementControl == this)
                {
                    if (this._activeSearchRegionControl.IsTrained && e.PropertyName == "Region")
                    {
                        this._changedSearchRegion4Value = true;

                        HighlightRegion highlightRegion = sender as HighlightRegion;
                        if (highlightRegion != null)
                        {
                            MultiPageResultReader multiPage = WorkingObject.Instance.MainManager.MultipageManager.GetMultiPage(TrainingSession.Instance.LearningFile, WorkingObject.Instance.ChosenProfile);
                            SinglePageResultReader page = multiPage.GetPage(highlightRegion.Page);
                            OcrItem itemCombination = this.GetOcrItemForRegion(page, highlightRegion.Region);
                            if (itemCombination != null)
                            {
                                this._activeSearchRegionControl.LoadItems(new OcrItem[] { itemCombination }, true, highlightRegion.Region, false);
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                base.HandleException(exception, false);
            }
        }

        private void Viewer_MouseUp(object sender, EventArgs e)
        {
            // Ignored while events are disabled. Otherwise the session lock timer restarts on
            // every mouse-up in the viewer.
            if (!this._eventController.AreEventsEnabled) return;
            TrainingSession.Instance.ResetAndStartLockTimer();
            this.MouseUpFromViewer();
        }

        /// <summary>
        /// After a resize, writes the highlight's rectangle into the active row's value item and
        /// replaces that item with the combination found on the page of the field's script result.
        /// The flag is cleared afterwards.
        /// </summary>
        private void MouseUpFromViewer()
        {
            if (TrainingSession.Instance.ActiveFieldElementControl == this)
            {
                // Wenn Value nicht trainiert wurde oder Wert aus "recognisedValue" übernommen wird
                if (this._changedSearchRegion4Value)
                {
                    if (this._activeSearchRegionControl.SearchRegionOcrItem != null)
                    {
                        OcrItem ocrItem = this._activeSearchRegionControl.SearchRegionOcrItem;
                        ocrItem.Region = this._currentHighLightRegion4Value.Region;

                        // Page Result Reader holen
                        IMultiPageService service = IoC_Kernel.Kernel.Instance.Get<IMultiPageService>();
                        MultiPageResultReader multiPage = service.GetMultiPage(TrainingSession.Instance.LearningFile, WorkingObject.Instance.ChosenProfile);

                        // Without a multi-page reader or a script result page, only the value
                        // item's region is updated and no new combination is looked up.
                        if (multiPage != null && this.FieldProcessingData?.ScriptResult?.Page != null)
                        {
                            SinglePageResultReader page = multiPage.GetPage(this.FieldProcessingData.ScriptResult.Page);

                            OcrItem itemCombination = this.GetOcrItemForRegion(page, ocrItem.Region);

                            this._activeSearchRegionControl.SearchRegionOcrItem = itemCombination;
                        }
                    }
                    else
                    {
                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("OCR-Item leer !?");
                    }

                    this._changedSearchRegion4Value = false;
                }
            }
        }

        /// <summary>
        /// The previous value highlight is unsubscribed first, so only the newest one forwards
        /// resize events. The value highlight is added before the keyword highlight, and only the
        /// value highlight is resizable.
        /// </summary>
        public List<HighlightRegion> GetRegionsToDraw(bool hasControlFocus)
        {
            if (this._currentHighLightRegion4Value != null)
            {
                this._currentHighLightRegion4Value.PropertyChanged -= this.CurrentHighLightRegion4ValueOnPropertyChanged;
                this._currentHighLightRegion4Value = null;
            }

            var highlightRegions = new List<HighlightRegion>();

            this.AddHighlightRegionForValueRegion(highlightRegions);
            this.AddHighlightRegionForKeywordRegion(highlightRegions);

            if (this._currentHighLightRegion4Value != null)
            {
                this._currentHighLightRegion4Value.IsResizeable = true;
                this._currentHighLightRegion4Value.PropertyChanged += this.CurrentHighLightRegion4ValueOnPropertyChanged;
            }

            return highlightRegions;
        }

        private void AddHighlightRegionForValueRegion(List<HighlightRegion> regionsToDraw)
        {
            // No active row or no value item means no value highlight.
            // _currentHighLightRegion4Value then stays null.
            if (this._activeSearchRegionControl == null || this._activeSearchRegionControl.SearchRegionOcrItem == null) return;
            HighlightRegion currentHighLightRegion4Value = this.GetHighlightRegion(FIELD_NAME_EXTENSION_VALUE, this._activeSearchRegionControl.SearchRegionOcrItem);
            // Remembered so GetRegionsToDraw can subscribe to its resize events.
            this._currentHighLightRegion4Value = currentHighLightRegion4Value;
            regionsToDraw.Add(currentHighLightRegion4Value);
        }

        private void AddHighlightRegionForKeywordRegion(List<HighlightRegion> regionsToDraw)
        {
            // The keyword highlight is drawn but not remembered, so resizing it triggers no
            // reload.
            if (this._activeSearchRegionControl == null || this._activeSearchRegionControl.SelectedKeywordOcrItem == null) return;
            HighlightRegion currentHighlightRegion4Keyword = this.GetHighlightRegion(FIELD_NAME_EXTENSION_KEYWORD, this._activeSearchRegionControl.SelectedKeywordOcrItem);
            regionsToDraw.Add(currentHighlightRegion4Keyword);
        }

        /// <summary>
        /// The rule's stored region wins over the OCR item's region. The name joins the field name
        /// and the suffix, for example "ReceiverRegion_Value", and the page comes from the OCR
        /// item.
        /// </summary>
        private HighlightRegion GetHighlightRegion(string fieldNameExtension, OcrItem regionOcrItem)
        {
            Color color = ColorLibrary.selectedValue;

            Rectangle region;
            switch (fieldNameExtension)
            {
                case FIELD_NAME_EXTENSION_VALUE:
                    region = this._activeSearchRegionControl.LearningField?.ValueRegion ?? regionOcrItem.Region;
                    break;
                case FIELD_NAME_EXTENSION_KEYWORD:
                    region = this._activeSearchRegionControl.LearningField?.KeywordRegion ?? regionOcrItem.Region;
                    break;
                default:
                    return null;
            }

            var result = new HighlightRegion(this.RegionFieldName + fieldNameExtension, region, color, regionOcrItem.Page);

            return result;
        }

        /// <summary>
        /// Clicking a row's input field makes that row active without raising
        /// FieldElementControlActivated.
        /// </summary>
        private void searchRegionControl_OnInputFieldClicked(object sender, InputFieldClickedEventArgs e)
        {
            var searchRegionControl = sender as SearchRegionControl;
            if (searchRegionControl != null)
            {
                this._activeSearchRegionControl = searchRegionControl;
            }
        }

        /// <summary>
        /// Entering a row makes it active and raises FieldElementControlActivated, so the owning
        /// form treats this control as active.
        /// </summary>
        private void _searchRegionControl_Enter(object sender, EventArgs e)
        {
            this._valueActive = true;

            var searchRegionControl = sender as SearchRegionControl;
            if (searchRegionControl != null)
            {
                this._activeSearchRegionControl = searchRegionControl;
                this.OnFieldElementControlActivated(e);
            }
        }

        private void btnAddRegion_Click(object sender, EventArgs e)
        {
            try
            {
                AddSearchRegionControl();
            }
            catch (Exception exception)
            {
                base.HandleException(exception, false);
            }
        }

        /// <summary>
        /// Needs a resolved RegionField and throws otherwise. Name and tab index come from the
        /// panel's child count. Example: with two rows present, the new one is named
        /// "searchRegionControl3" and gets TabIndex 7. The passed rule, recognised result and cache
        /// field become the row's state.
        /// </summary>
        private void AddSearchRegionControl(OcrItem valueOcrItem = null, OcrItem keywordOcrItem = null, LearningField learningField = null, RecognitionResult recognisedField = null, CacheField cacheField = null)
        {
            if (this.RegionField == null) throw new ArgumentNullException(nameof(this.RegionField));

            this.SuspendLayout();

            int count = this.pnlRegions.Controls.Count + 1;
            int index = 4 + count;
            var searchRegionControl = new SearchRegionControl();
            searchRegionControl.AutoSize = false;
            searchRegionControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            searchRegionControl.BackColor = Color.Transparent;
            searchRegionControl.Dock = DockStyle.Top;
            searchRegionControl.Location = new Point(0, this.pnlRegions.Height);
            searchRegionControl.Name = "searchRegionControl" + count;
            searchRegionControl.MinimumSize = new Size(100, 100);
            searchRegionControl.MaximumSize = new Size(1000, 1000);
            searchRegionControl.Size = new Size(275, 100);
            searchRegionControl.TabIndex = index;
            searchRegionControl.Parent = this;

            // Values
            searchRegionControl.RegionField = this.RegionField;
            searchRegionControl.LearningField = learningField;
            searchRegionControl.RecognisedField = recognisedField;
            searchRegionControl.CacheField = cacheField;

            // Events
            searchRegionControl.Enter += this._searchRegionControl_Enter;
            searchRegionControl.RemoveBottonClicked += this.searchRegionControl_RemoveButtonClicked;
            searchRegionControl.InputFieldClicked += this.searchRegionControl_OnInputFieldClicked;
            searchRegionControl.MouseClick += this.SearchRegionControl_OnMouseClick;
            searchRegionControl.KeywordChanged += this.SearchRegionControl_KeywordChanged;

            // Initialization
            searchRegionControl.SearchRegionOcrItem = valueOcrItem;
            searchRegionControl.SetKeyword(keywordOcrItem);

            searchRegionControl.Update();

            this._searchRegionControls.Add(searchRegionControl);
            this.pnlRegions.Controls.Add(searchRegionControl);
            // With DockStyle.Top, the control at child index 0 is docked last, so each new row
            // appears beneath the existing ones.
            this.pnlRegions.Controls.SetChildIndex(searchRegionControl, 0);

            // Recomputes the panel height for the new row count.
            this.OnRegionControlsChanged();

            this.ResumeLayout(true);
        }

        /// <summary>
        /// A keyword change in any row re-raises FieldElementControlActivated, but only once an
        /// active row exists.
        /// </summary>
        private void SearchRegionControl_KeywordChanged(object sender, EventArgs e)
        {
            if (this._activeSearchRegionControl != null)
            {
                this.OnFieldElementControlActivated(e);
            }
        }

        private void searchRegionControl_RemoveButtonClicked(object sender, RemoveButtonClickedEventArgs e)
        {
            try
            {
                this.RemoveRegionControl(sender);
            }
            catch (Exception exception)
            {
                base.HandleException(exception, false);
            }
        }

        /// <summary>
        /// Makes the clicked row active first, so DeleteTrainedField acts on it. A trained row is
        /// removed only when its rule deletion succeeds. Declining or failing keeps the row.
        /// </summary>
        public void RemoveRegionControl(object sender)
        {
            this.SuspendLayout();

            if (!(sender is SearchRegionControl searchRegionControl)) return;

            this._activeSearchRegionControl = searchRegionControl;

            bool deleted = true;
            if (searchRegionControl.IsTrained) // loeschen des keywords und valueitems aus den Trainingsdaten
            {
                deleted = this.DeleteTrainedField();
            }

            if (deleted)
            {
                this.pnlRegions.Controls.Remove(searchRegionControl);
                this._searchRegionControls.Remove(searchRegionControl);

                this.OnRegionControlsChanged();
            }

            this.ResumeLayout(true);
        }

        /// <summary>
        /// The panel height is the sum of row heights plus 6 each, at least 100 per row, capped at
        /// the panel's maximum height and never below 300. Example: three rows of 120 give 378, so
        /// the table row becomes 384. One row of 100 gives 106, which is raised to 300.
        /// </summary>
        private void OnRegionControlsChanged()
        {
            var shift = 6;

            var controlLocation = 0;
            var minControlHeight = 100;

            foreach (SearchRegionControl control in this._searchRegionControls)
            {
                control.Dock = DockStyle.Top;
                control.Height = control.GetHeight();
                controlLocation += control.Height + shift;
            }

            // Scrolling is switched on beyond ten rows or when the stacked rows exceed the panel's
            // maximum height.
            this.pnlRegions.AutoScroll = this._searchRegionControls.Count > 10 || controlLocation > this.pnlRegions.MaximumSize.Height;

            int height = Math.Max(controlLocation, this._searchRegionControls.Count * minControlHeight);

            // MaximumSize restricts this.pnlRegions panel => Test problem only if we have Rec-Panel and Keyword.
            if (height > this.pnlRegions.MaximumSize.Height)
            {
                height = this.pnlRegions.MaximumSize.Height;
            }

            if (height < 300) height = 300;

            // Row 1 of the outer table holds pnlRegions. The row is resized and repainted only
            // when its height actually changes.
            RowStyle currStyle = this.tableLayoutPanel1.RowStyles[1];
            if (currStyle.Height != height)
            {
                this.pnlRegions.Height = height;
                currStyle.Height = height + shift;

                this.tableLayoutPanel1.Invalidate();
            }


            if (this._searchRegionControls.Count != pnlRegions.Controls.Count)
            {
                DebugCTTools.BreakIfDebuggerIsAttached("_searchRegionControls.Count != pnlRegions.Controls.Count");
            }
        }

        /// <summary>
        /// Switches whether the named field is ignored in statistics for the current supplier,
        /// client, profile and doctype. It runs only while events are enabled, so checkbox values
        /// set during initialisation do not switch anything.
        /// </summary>
        private void ToggleIgnoreStat(string fieldName)
        {
            if (!this._eventController.AreEventsEnabled) return;
            if (this._noEvent) return;

            try
            {
                var field = this._fieldService.GetFieldByInternalName(fieldName);
                if (field != null)
                {
                    var statService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();

                    // A missing supplier in training throws here, and HandleException handles it.
                    var supplierId = TrainingSession.Instance.CurrentSupplierInTraining.Id;
                    var clientId = TrainingSession.Instance.ClientId;
                    var profileId = WorkingObject.Instance.ChosenProfile.Id;
                    statService.SwitchIgnoringField(field.Id, supplierId, clientId, profileId, !TrainingSession.Instance.DisableRecognitionOnTrainingAction, TrainingSession.Instance.LearningFile.LearningToolDoctypeId);
                }
            }
            catch (Exception exception)
            {
                base.HandleException(exception, false);
            }
        }

        /// <summary>
        /// The field's internal name travels in the checkbox Tag, set when the checkbox was
        /// created.
        /// </summary>
        private void CheckBoxEnableForStatistic_CheckedChanged(object sender, EventArgs e)
        {
            DevExpress.XtraEditors.CheckEdit checkBoxEnableForStatistic = sender as DevExpress.XtraEditors.CheckEdit;
            this.ToggleIgnoreStat(checkBoxEnableForStatistic?.Tag as string);
        }

        /// <summary>
        /// The explicit interface members forward to the base control's Focus and Enabled.
        /// </summary>
        bool IFieldElementControl.Focus()
        {
            return base.Focus();
        }

        bool IFieldElementControl.Enabled
        {
            get { return base.Enabled; }
            set { base.Enabled = value; }
        }

        private void AddressRegionTrainingControl_GotFocus(object sender, EventArgs e)
        {
            // Focus given to this control is passed on to the active row, which must be set.
            this._activeSearchRegionControl.Focus();
        }

        private void mnuEditSynonyms_Click(object sender, EventArgs e)
        {
            this.EditSynonyms();
        }

        /// <summary>
        /// The wait cursor is shown only while the synonym form is initialised for this region
        /// field. The cursor is restored before the modal dialog opens.
        /// </summary>
        private void EditSynonyms()
        {
            SynonymEditingForm formEditSynonym = new SynonymEditingForm();
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // Initialize the Form
                formEditSynonym.Initialize(this.RegionFieldName, null);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
            formEditSynonym.ShowDialog();
        }

        /// <summary>
        /// Reloads for the new doctype. The control is then shown only if its region field is among
        /// the doctype's active fields, or among the profile's relevant fields when no new doctype
        /// is given.
        /// </summary>
        void DoctypeFieldElementControl_DoctypeChanged(object sender, DoctypeChangedEventArgs e)
        {
            this.Initialize(TrainingSession.Instance.LearningFile, TrainControlMode.None);

            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();

            var fields = e.NewDoctype?.ActiveFields ?? profileService.GetRelevantFieldsForProfile(WorkingObject.Instance.ChosenProfile);
            this.Visible = this.RegionField != null && fields.Any(x => x.Id == this.RegionField.Id);
        }

        private void zuTrainiertemDokumentWechselnToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Jumps from the first row, not the active one. Nothing happens when there are no
            // rows.
            var currentSearchRegionControl = this._searchRegionControls.FirstOrDefault();
            currentSearchRegionControl?.GoToTrainedDocument();
        }

        /// <summary>
        /// Read-only mode disables adding regions and passes the flag to each row.
        /// </summary>
        public void ShowAsReadonly(bool showAsReadonly)
        {
            this.btnAddRegion.Enabled = !showAsReadonly;
            foreach (SearchRegionControl control in this._searchRegionControls)
            {
                control.ShowAsReadonly(showAsReadonly);
            }
        }

        #endregion

        #region Designer

        /// <summary>
        /// Container for the tooltips and context menus created in InitializeComponent.
        /// Dispose(bool) disposes it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblShowDecisionForTraining;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel pnlRecognitionSourceIcon;
        private System.Windows.Forms.ContextMenuStrip cmDel;
        private System.Windows.Forms.ToolStripMenuItem tmiRemoveTrainedField;
        private System.Windows.Forms.ToolStripMenuItem einfacheNormalisierungToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem formatBearbeitenToolStripMenuItem;
        private System.Windows.Forms.ToolTip toolTip1;
        /// <summary>
        /// Declared with the designer fields but assigned in InitializeControls as the first row,
        /// and cleared in Initialize before a reload.
        /// </summary>
        private SearchRegionControl _primarySearchRegionControl;
        private System.Windows.Forms.Label lblTop1;
        private System.Windows.Forms.Label lblRegionTop2;
        private System.Windows.Forms.Label lblRecognizedValuesTop3;
        private System.Windows.Forms.Label lblCompletedValuesTop4;
        private System.Windows.Forms.Panel pnlHeadlineReceiver;
        private System.Windows.Forms.Label lblHeadline;
        private System.Windows.Forms.Label lblRecSourceIcon;
        private System.Windows.Forms.Panel pnlLblKeyword;
        private System.Windows.Forms.Panel pnlRegions;
        private System.Windows.Forms.Label lblKeyword;
        private CaptureThisIconButton btnAddRegion;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.ContextMenuStrip cmOrganisationLevel;
        private System.Windows.Forms.ToolStripMenuItem mnuSynonyms;
        private System.Windows.Forms.TableLayoutPanel pnlRecognizedData;
        private System.Windows.Forms.TableLayoutPanel pnlCompletedData;
        private System.Windows.Forms.TableLayoutPanel pnlIgnoreStatData;
        private System.Windows.Forms.ToolTip temporaryToolTip;
        private System.Windows.Forms.ToolStripMenuItem zuTrainiertemDokumentWechselnToolStripMenuItem;

        /// <summary>
        /// Frees the designer container and then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The outer table has a fixed 26-pixel header row and an automatic second
        /// row. From left to right its columns hold the source icon, the add button, the regions
        /// panel, the recognised values, the completed values and the statistic checkboxes. Columns
        /// 3 and 6 hold no control.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cmDel = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tmiRemoveTrainedField = new System.Windows.Forms.ToolStripMenuItem();
            this.einfacheNormalisierungToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.formatBearbeitenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblTop1 = new System.Windows.Forms.Label();
            this.lblRegionTop2 = new System.Windows.Forms.Label();
            this.lblRecognizedValuesTop3 = new System.Windows.Forms.Label();
            this.lblCompletedValuesTop4 = new System.Windows.Forms.Label();
            this.pnlRecognitionSourceIcon = new System.Windows.Forms.Panel();
            this.lblRecSourceIcon = new System.Windows.Forms.Label();
            this.btnAddRegion = new CaptureThisIconButton();
            this.pnlRegions = new System.Windows.Forms.Panel();
            this.pnlRecognizedData = new System.Windows.Forms.TableLayoutPanel();
            this.pnlCompletedData = new System.Windows.Forms.TableLayoutPanel();
            this.pnlIgnoreStatData = new System.Windows.Forms.TableLayoutPanel();
            this.lblShowDecisionForTraining = new System.Windows.Forms.Label();
            this.cmOrganisationLevel = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuSynonyms = new System.Windows.Forms.ToolStripMenuItem();
            this.zuTrainiertemDokumentWechselnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlLblKeyword = new System.Windows.Forms.Panel();
            this.lblKeyword = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.pnlHeadlineReceiver = new System.Windows.Forms.Panel();
            this.lblHeadline = new System.Windows.Forms.Label();
            this.temporaryToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.cmDel.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.pnlRecognitionSourceIcon.SuspendLayout();
            this.cmOrganisationLevel.SuspendLayout();
            this.pnlLblKeyword.SuspendLayout();
            this.pnlHeadlineReceiver.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmDel
            // 
            this.cmDel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmDel.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.cmDel.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tmiRemoveTrainedField,
            this.einfacheNormalisierungToolStripMenuItem,
            this.formatBearbeitenToolStripMenuItem});
            this.cmDel.Name = "cmDel";
            this.cmDel.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.cmDel.ShowImageMargin = false;
            this.cmDel.Size = new System.Drawing.Size(191, 70);
            // 
            // tmiRemoveTrainedField
            // 
            this.tmiRemoveTrainedField.Name = "tmiRemoveTrainedField";
            this.tmiRemoveTrainedField.Size = new System.Drawing.Size(190, 22);
            this.tmiRemoveTrainedField.Text = "Trainierten Wert entfernen";
            this.tmiRemoveTrainedField.Click += new System.EventHandler(this.tmiRemoveTrainedField_Click);
            // 
            // einfacheNormalisierungToolStripMenuItem
            // 
            this.einfacheNormalisierungToolStripMenuItem.Name = "einfacheNormalisierungToolStripMenuItem";
            this.einfacheNormalisierungToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
            this.einfacheNormalisierungToolStripMenuItem.Text = "Einfache Normalisierung...";
            // 
            // formatBearbeitenToolStripMenuItem
            // 
            this.formatBearbeitenToolStripMenuItem.Name = "formatBearbeitenToolStripMenuItem";
            this.formatBearbeitenToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
            this.formatBearbeitenToolStripMenuItem.Text = "Gültiges Format auswählen...";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 8;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 104F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 104F));
            this.tableLayoutPanel1.Controls.Add(this.lblTop1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblRegionTop2, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblRecognizedValuesTop3, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblCompletedValuesTop4, 5, 0);
            this.tableLayoutPanel1.Controls.Add(this.pnlRecognitionSourceIcon, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.btnAddRegion, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.pnlRegions, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.pnlRecognizedData, 4, 1);
            this.tableLayoutPanel1.Controls.Add(this.pnlCompletedData, 5, 1);
            this.tableLayoutPanel1.Controls.Add(this.pnlIgnoreStatData, 7, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblShowDecisionForTraining, 9, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 30);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(766, 56);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // lblTop1
            // 
            this.lblTop1.AutoSize = true;
            this.lblTop1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTop1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTop1.Location = new System.Drawing.Point(3, 0);
            this.lblTop1.Name = "lblTop1";
            this.lblTop1.Size = new System.Drawing.Size(29, 26);
            this.lblTop1.TabIndex = 6;
            this.lblTop1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblRegionTop2
            // 
            this.lblRegionTop2.AutoSize = true;
            this.lblRegionTop2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblRegionTop2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRegionTop2.Location = new System.Drawing.Point(68, 0);
            this.lblRegionTop2.Name = "lblRegionTop2";
            this.lblRegionTop2.Size = new System.Drawing.Size(178, 26);
            this.lblRegionTop2.TabIndex = 7;
            this.lblRegionTop2.Text = "Region";
            this.lblRegionTop2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblRecognizedValuesTop3
            // 
            this.lblRecognizedValuesTop3.AutoSize = true;
            this.lblRecognizedValuesTop3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblRecognizedValuesTop3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRecognizedValuesTop3.Location = new System.Drawing.Point(284, 0);
            this.lblRecognizedValuesTop3.Name = "lblRecognizedValuesTop3";
            this.lblRecognizedValuesTop3.Size = new System.Drawing.Size(178, 26);
            this.lblRecognizedValuesTop3.TabIndex = 8;
            this.lblRecognizedValuesTop3.Text = "Ermittelte Information";
            this.lblRecognizedValuesTop3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCompletedValuesTop4
            // 
            this.lblCompletedValuesTop4.AutoSize = true;
            this.lblCompletedValuesTop4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblCompletedValuesTop4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCompletedValuesTop4.Location = new System.Drawing.Point(468, 0);
            this.lblCompletedValuesTop4.Name = "lblCompletedValuesTop4";
            this.lblCompletedValuesTop4.Size = new System.Drawing.Size(86, 26);
            this.lblCompletedValuesTop4.TabIndex = 9;
            this.lblCompletedValuesTop4.Text = "Erfasste Information";
            this.lblCompletedValuesTop4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlRecognitionSourceIcon
            // 
            this.pnlRecognitionSourceIcon.AutoSize = true;
            this.pnlRecognitionSourceIcon.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlRecognitionSourceIcon.Controls.Add(this.lblRecSourceIcon);
            this.pnlRecognitionSourceIcon.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlRecognitionSourceIcon.Location = new System.Drawing.Point(0, 26);
            this.pnlRecognitionSourceIcon.Margin = new System.Windows.Forms.Padding(0);
            this.pnlRecognitionSourceIcon.Name = "pnlRecognitionSourceIcon";
            this.pnlRecognitionSourceIcon.Size = new System.Drawing.Size(35, 30);
            this.pnlRecognitionSourceIcon.TabIndex = 0;
            // 
            // lblRecSourceIcon
            // 
            this.lblRecSourceIcon.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblRecSourceIcon.Location = new System.Drawing.Point(0, 0);
            this.lblRecSourceIcon.Name = "lblRecSourceIcon";
            this.lblRecSourceIcon.Size = new System.Drawing.Size(35, 22);
            this.lblRecSourceIcon.TabIndex = 2;
            // 
            // btnAddRegion
            // 
            this.btnAddRegion.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.btnAddRegion.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnAddRegion.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddRegion.ForeColor = System.Drawing.Color.Black;
            this.btnAddRegion.Image = null;
            this.btnAddRegion.Location = new System.Drawing.Point(38, 29);
            this.btnAddRegion.MaximumSize = new System.Drawing.Size(32, 25);
            this.btnAddRegion.MinimumSize = new System.Drawing.Size(20, 20);
            this.btnAddRegion.Name = "btnAddRegion";
            this.btnAddRegion.Size = new System.Drawing.Size(24, 22);
            this.btnAddRegion.TabIndex = 18;
            this.btnAddRegion.UseVisualStyleBackColor = false;
            this.btnAddRegion.Click += new System.EventHandler(this.btnAddRegion_Click);
            // 
            // pnlRegions
            // 
            this.pnlRegions.AutoSize = true;
            this.pnlRegions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlRegions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlRegions.Location = new System.Drawing.Point(65, 26);
            this.pnlRegions.Margin = new System.Windows.Forms.Padding(0);
            this.pnlRegions.MaximumSize = new System.Drawing.Size(1000, 1000);
            this.pnlRegions.Name = "pnlRegions";
            this.pnlRegions.Size = new System.Drawing.Size(184, 30);
            this.pnlRegions.TabIndex = 0;
            // 
            // pnlRecognizedData
            // 
            this.pnlRecognizedData.AutoSize = true;
            this.pnlRecognizedData.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlRecognizedData.ColumnCount = 3;
            this.pnlRecognizedData.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.pnlRecognizedData.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.pnlRecognizedData.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.pnlRecognizedData.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlRecognizedData.Location = new System.Drawing.Point(281, 26);
            this.pnlRecognizedData.Margin = new System.Windows.Forms.Padding(0);
            this.pnlRecognizedData.MinimumSize = new System.Drawing.Size(0, 10);
            this.pnlRecognizedData.Name = "pnlRecognizedData";
            this.pnlRecognizedData.RowCount = 1;
            this.pnlRecognizedData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnlRecognizedData.Size = new System.Drawing.Size(184, 10);
            this.pnlRecognizedData.TabIndex = 19;
            // 
            // pnlCompletedData
            // 
            this.pnlCompletedData.AutoSize = true;
            this.pnlCompletedData.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlCompletedData.ColumnCount = 1;
            this.pnlCompletedData.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.pnlCompletedData.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlCompletedData.Location = new System.Drawing.Point(465, 26);
            this.pnlCompletedData.Margin = new System.Windows.Forms.Padding(0);
            this.pnlCompletedData.MinimumSize = new System.Drawing.Size(0, 10);
            this.pnlCompletedData.Name = "pnlCompletedData";
            this.pnlCompletedData.RowCount = 1;
            this.pnlCompletedData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnlCompletedData.Size = new System.Drawing.Size(92, 10);
            this.pnlCompletedData.TabIndex = 20;
            // 
            // pnlIgnoreStatData
            // 
            this.pnlIgnoreStatData.AutoSize = true;
            this.pnlIgnoreStatData.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlIgnoreStatData.ColumnCount = 1;
            this.pnlIgnoreStatData.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.pnlIgnoreStatData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlIgnoreStatData.Location = new System.Drawing.Point(664, 26);
            this.pnlIgnoreStatData.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.pnlIgnoreStatData.MinimumSize = new System.Drawing.Size(0, 10);
            this.pnlIgnoreStatData.Name = "pnlIgnoreStatData";
            this.pnlIgnoreStatData.RowCount = 1;
            this.pnlIgnoreStatData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnlIgnoreStatData.Size = new System.Drawing.Size(102, 30);
            this.pnlIgnoreStatData.TabIndex = 21;
            // 
            // lblShowDecisionForTraining
            // 
            this.lblShowDecisionForTraining.AutoSize = true;
            this.lblShowDecisionForTraining.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblShowDecisionForTraining.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblShowDecisionForTraining.Location = new System.Drawing.Point(665, 0);
            this.lblShowDecisionForTraining.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblShowDecisionForTraining.Name = "lblShowDecisionForTraining";
            this.lblShowDecisionForTraining.Size = new System.Drawing.Size(97, 26);
            this.lblShowDecisionForTraining.TabIndex = 22;
            this.lblShowDecisionForTraining.Text = "Pflichtfeld?";
            this.lblShowDecisionForTraining.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cmOrganisationLevel
            // 
            this.cmOrganisationLevel.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.cmOrganisationLevel.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuSynonyms,
            this.zuTrainiertemDokumentWechselnToolStripMenuItem});
            this.cmOrganisationLevel.Name = "cmOrganisationLevel";
            this.cmOrganisationLevel.Size = new System.Drawing.Size(261, 48);
            // 
            // mnuSynonyms
            // 
            this.mnuSynonyms.Name = "mnuSynonyms";
            this.mnuSynonyms.Size = new System.Drawing.Size(260, 22);
            this.mnuSynonyms.Text = "Synonyme bearbeiten";
            this.mnuSynonyms.Click += new System.EventHandler(this.mnuEditSynonyms_Click);
            // 
            // zuTrainiertemDokumentWechselnToolStripMenuItem
            // 
            this.zuTrainiertemDokumentWechselnToolStripMenuItem.Name = "zuTrainiertemDokumentWechselnToolStripMenuItem";
            this.zuTrainiertemDokumentWechselnToolStripMenuItem.Size = new System.Drawing.Size(260, 22);
            this.zuTrainiertemDokumentWechselnToolStripMenuItem.Text = "Zu trainiertem Dokument wechseln";
            this.zuTrainiertemDokumentWechselnToolStripMenuItem.Click += new System.EventHandler(this.zuTrainiertemDokumentWechselnToolStripMenuItem_Click);
            // 
            // pnlLblKeyword
            // 
            this.pnlLblKeyword.Controls.Add(this.lblKeyword);
            this.pnlLblKeyword.Location = new System.Drawing.Point(68, 209);
            this.pnlLblKeyword.Name = "pnlLblKeyword";
            this.pnlLblKeyword.Size = new System.Drawing.Size(29, 20);
            this.pnlLblKeyword.TabIndex = 14;
            // 
            // lblKeyword
            // 
            this.lblKeyword.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblKeyword.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblKeyword.Location = new System.Drawing.Point(0, 0);
            this.lblKeyword.Name = "lblKeyword";
            this.lblKeyword.Size = new System.Drawing.Size(29, 20);
            this.lblKeyword.TabIndex = 8;
            this.lblKeyword.Text = "Schlüsselwort";
            this.lblKeyword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBox1
            // 
            this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox1.Location = new System.Drawing.Point(3, 235);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(29, 14);
            this.textBox1.TabIndex = 19;
            // 
            // pnlHeadlineReceiver
            // 
            this.pnlHeadlineReceiver.Controls.Add(this.lblHeadline);
            this.pnlHeadlineReceiver.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHeadlineReceiver.Location = new System.Drawing.Point(0, 0);
            this.pnlHeadlineReceiver.Margin = new System.Windows.Forms.Padding(0);
            this.pnlHeadlineReceiver.Name = "pnlHeadlineReceiver";
            this.pnlHeadlineReceiver.Size = new System.Drawing.Size(766, 30);
            this.pnlHeadlineReceiver.TabIndex = 26;
            // 
            // lblHeadline
            // 
            this.lblHeadline.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblHeadline.AutoSize = true;
            this.lblHeadline.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblHeadline.Location = new System.Drawing.Point(9, 10);
            this.lblHeadline.Name = "lblHeadline";
            this.lblHeadline.Size = new System.Drawing.Size(52, 13);
            this.lblHeadline.TabIndex = 0;
            this.lblHeadline.Text = "Adresse";
            // 
            // AddressRegionTrainingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.pnlHeadlineReceiver);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "AddressRegionTrainingControl";
            this.Size = new System.Drawing.Size(766, 86);
            this.Enter += new System.EventHandler(this.AddressRegionTrainingControl_Enter);
            this.GotFocus += new System.EventHandler(this.AddressRegionTrainingControl_GotFocus);
            this.cmDel.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.pnlRecognitionSourceIcon.ResumeLayout(false);
            this.cmOrganisationLevel.ResumeLayout(false);
            this.pnlLblKeyword.ResumeLayout(false);
            this.pnlHeadlineReceiver.ResumeLayout(false);
            this.pnlHeadlineReceiver.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Groups the controls and the recognition result shown for one field in the per-field
        /// rows. A null field is rejected at construction.
        /// </summary>
        private class FieldControlInfo
        {
            public FieldControlInfo(Field field)
            {
                Field = field ?? throw new ArgumentNullException(nameof(field));
            }

            public Field Field { get; }

            /// <summary>
            /// The exported or final recognition result chosen in InitializeAddressDataControls.
            /// ColorControls reads it for the colour, icon and tooltip.
            /// </summary>
            public RecognitionResult RecognitionResult { get; set; }

            public Label LabelForHeader { get; set; }

            public Label LabelForValueSource { get; set; }

            public TextBox TextBoxForRecognizedValue { get; set; }

            public TextBox TextBoxForCompletedValue { get; set; }

            /// <summary>
            /// Tagged with the field's internal name so its CheckedChanged handler can switch the
            /// right field.
            /// </summary>
            public DevExpress.XtraEditors.CheckEdit CheckBoxEnableForStatistic { get; set; }
        }
    }
}

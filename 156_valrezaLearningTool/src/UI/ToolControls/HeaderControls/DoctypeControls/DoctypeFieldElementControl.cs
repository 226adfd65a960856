using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.LearningTool.UI.Training;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Training;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.QA;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.Entities.Workflow;
using valreza.Learning.Domain.ValueObjects.Training;
using valreza.Translation;
using valreza.AF.Common.Tools;
using valreza.AF.Common;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.AF.Common.Extensions;
using valreza.Completion;
using valreza.Learning.Core.IServices.Login;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Presentation.Layout;
using Ninject;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using IContainer = System.ComponentModel.IContainer;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Data.IRepositories;
using System.Runtime.InteropServices.ComTypes;

namespace valreza.LearningTool.UI.ToolControls.HeaderControls.DoctypeControls
{
    using Fingerprint = valreza.Learning.Domain.Entities.Recognition.Fingerprint;

    /// <summary>
    /// Most UI handlers pass exceptions to the inherited HandleException(ex, false). A few paths,
    /// such as FormatColumns, recognition lookup and region drawing, only write them to the static
    /// logger.
    /// </summary>
    public sealed class DoctypeFieldElementControl : ControlBase,
        valreza.Learning.Domain.ValueObjects.Training.IFieldElementControl,
        valreza.Learning.Domain.ValueObjects.IDataControl,
        ITrainingCaptionLabelGroupControl,
        ICanShowAsReadonly
    {
        /// <summary>
        /// A single logger is shared by all instances. It is used where a failure should be
        /// recorded without interrupting the user.
        /// </summary>
        static readonly valreza.AF.Common.Logging.ILog _log = valreza.AF.Common.Logging.LogManager.GetLogger(typeof(DoctypeFieldElementControl));

        #region -- Felder
        /// <summary>
        /// When true, entering the control raises no FieldElementControlActivated, Initialize(fpd)
        /// clears the keyword row, and ChangeControlActivation disables it. ClearData resets it to
        /// false.
        /// </summary>
        private bool _cannotTrain = false;
        /// <summary>
        /// Rebuilt by InitializeCompletionDoctypes in the order of the profile's DoctypeIds,
        /// leaving out ids the service cannot find. Initialize passes it to
        /// SetDoctypeForLearningTool.
        /// </summary>
        private List<valreza.Learning.Domain.Entities.Doctypes.Doctype> _doctypesForProfile;
        /// <summary>
        /// This flag, _notOnDocument and _ocrError are the three reasons combined by ReasonChosen.
        /// The latter two also disable the keyword row in ChangeControlActivation, and all three
        /// are reset in ClearData.
        /// </summary>
        private bool _completionWrong = false;
        /// <summary>
        /// Guards the global event subscriptions in InitializeCompletionDoctypes so repeated calls
        /// subscribe once. ClearData sets it back to false after unsubscribing
        /// LearningRuledDeleted, so the next fill subscribes again.
        /// </summary>
        private bool _eventsSetted = false;
        private string _fixedValue = null;
        /// <summary>
        /// Set by InitializeControls when there is no learned field and the exported result did not
        /// come from a script.
        /// </summary>
        private bool _keywordFromRecognition = false;
        /// <summary>
        /// Created in the constructor and emptied by ClearData. Dispose empties it and then drops
        /// it.
        /// </summary>
        private List<valreza.Learning.Domain.Entities.Recognition.LearningField> _learnedFields = null;
        private bool _noCompletion = false;
        private bool _notOnDocument = false;
        private bool _ocrError = false;
        private bool _recognitionError = false;
        private bool _removeFixedValue;
        /// <summary>
        /// Target row for LoadItems. Initialize points it at the designer row, AddKeyword at each
        /// new row, and c_Enter at whichever row gets focus.
        /// </summary>
        KeywordControl _activeKeywordControl = null;
        private bool _initialized = false;
        private readonly IUserLoginService _loginService;
        /// <summary>
        /// DisableEvents/EnableEvents brackets every programmatic update. The combo, count-text and
        /// checkbox handlers check AreEventsEnabled and return early, so values set from code are
        /// not treated as user input.
        /// </summary>
        private readonly IEventController _eventController;
        /// <summary>
        /// Stored fingerprint of the learning field that the exported recognition result points to.
        /// IsTrained compares the user fingerprint against it.
        /// </summary>
        private valreza.CaptureThis.Common.Fingerprints.IFingerprint _fpFromRecognition = null;
        /// <summary>
        /// Built by CreateUserFp from the currently selected OCR items of every keyword row. It is
        /// null when no row has a selection.
        /// </summary>
        private valreza.CaptureThis.Common.Fingerprints.IFingerprint _fpFromUser = null;
        /// <summary>
        /// Stored fingerprint of the learned doctype field on this file, loaded by
        /// InitializeKeywordsByLearningField. Its Id is copied onto the user fingerprint in
        /// CreateFieldElementData.
        /// </summary>
        private valreza.CaptureThis.Common.Fingerprints.IFingerprint _fpFromLearningField = null;
        private ILearningFieldService _learningFieldService = null;
        private IFingerprintService _fingerprintService = null;
        /// <summary>
        /// Created on the first Initialize call with the designer row as element 0. AddKeyword
        /// appends rows and RemoveKeyword takes them out. Members that iterate it (Modified,
        /// SetColorForRecognitionSource, CreateUserFp) expect Initialize to have run.
        /// </summary>
        private List<KeywordControl> _keywordControls = null;
        private List<Field> _doctypeFields;
        /// <summary>
        /// Set when a row that was loaded from a fingerprint, not added by the button, is removed.
        /// It makes Modified true and is reset by Initialize.
        /// </summary>
        private bool _controlRemoved = false;
        #endregion

        #region Factory
        /// <summary>
        /// Layout properties are set before the doctype fields. The combo is then filled from
        /// workingObject.ChosenProfile.DoctypeIds, and the profile's doctype Field list is what
        /// cbRecognized_EditValueChanging later searches.
        /// </summary>
        public static DoctypeFieldElementControl CreateDoctypeFieldElementControl(List<Field> doctypeFieldsForProfile, WorkingObject workingObject)
        {
            var c = new DoctypeFieldElementControl();
            c.Margin = new Padding(3, 10, 3, 5);
            c.Dock = DockStyle.Top;
            c.AutoSize = true;
            c.DoctypeFields = doctypeFieldsForProfile;

            // Besides filling the combo, this call subscribes LearningRuledDeleted and the
            // viewer's ChangedPage once per _eventsSetted cycle.
            c.InitializeCompletionDoctypes(workingObject);

            return c;
        }
        #endregion

        /// <summary>
        /// Used to map a chosen doctype to its Field in the combo handler and to supply the
        /// ToString text. Dispose sets it to null.
        /// </summary>
        public List<Field> DoctypeFields
        {
            get => _doctypeFields;
            set => _doctypeFields = value;
        }

        /// <summary>
        /// Both Initialize overloads set it to true and ClearData sets it to false. The combo
        /// handler ignores value changes while it is false.
        /// </summary>
        public bool Initialized
        {
            get => _initialized;
            set => _initialized = value;
        }

        /// <summary>
        /// Menu items and some labels are translated in place from their designer text, while the
        /// other labels get text from translation keys. The mandatory-field label gets a literal
        /// "?" appended.
        /// </summary>
        private void Translate()
        {
            TranslationService.Translate(tmiSetFixedValue);
            TranslationService.Translate(tmiRemoveFixedValue);
            TranslationService.Translate(tmiRemoveTrainedField);
            TranslationService.Translate(einfacheNormalisierungToolStripMenuItem);
            TranslationService.Translate(formatBearbeitenToolStripMenuItem);
            TranslationService.Translate(lblCountKeyword);
            TranslationService.Translate(lblRecSourceIcon);
            TranslationService.Translate(lblTop1);
            lblKeywords.Text = TranslationService.Translate(TranslationKeys.Werte_von_Dokument);
            lblRecognized.Text = TranslationService.Translate(TranslationKeys.Ermitteltes_Dokumentenfeld);
            lblRecorded.Text = TranslationService.Translate(TranslationKeys.Erfasste_Information);
            lblMatchingQuote.Text = TranslationService.Translate(TranslationKeys.Trefferquote);
            headlineLabel.Text = TranslationService.Translate(TranslationKeys.Dokumenttyp);
            zuTrainiertemDokumentWechselnToolStripMenuItem.Text = TranslationService.Translate(TranslationKeys.Zu_trainiertem_Dokument_wechseln);
            lblShowDecisionForTraining.Text = TranslationService.Translate(TranslationKeys.Pflichtfeld) + "?";
        }

        #region Konstruktor & Initialisierung
        /// <summary>
        /// In the designer or under DebugTools.IsVisualStudio, only InitializeComponent runs. No
        /// services, event handlers or translations are set up.
        /// </summary>
        public DoctypeFieldElementControl()
        {
            InitializeComponent();
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                Translate();

                this._eventController = new EventController(this, "");
                _learnedFields = new List<valreza.Learning.Domain.Entities.Recognition.LearningField>();

                // One context menu (cmDel) is attached to nearly every child and to the control
                // itself, so a right click anywhere offers the fixed-value and remove-trained
                // actions.
                _keywordControl.ContextMenuStrip = cmDel;
                _keywordControl.RemoveButtonVisible = false;
                cbRecognizedDoctype.ContextMenuStrip = cmDel;
                tlpanDoctype.ContextMenuStrip = cmDel;
                txtCompletedDoctype.ContextMenuStrip = cmDel;
                _keywordControl.ContextMenuStrip = cmDel;
                lblKeywords.ContextMenuStrip = cmDel;
                lblRecSourceIcon.ContextMenuStrip = cmDel;
                lblRecognized.ContextMenuStrip = cmDel;
                this.ContextMenuStrip = cmDel;

                tmiRemoveFixedValue.Click += tmiRemoveFixedValue_Click;
                tmiSetFixedValue.Click += tmiSetFixedValue_Click;
                // The table panel shows cmDel only on a right click, through the shared mouse
                // handler.
                tlpanDoctype.MouseClick += LearningFieldElementControl_MouseClick;

                _initialized = false;

                // Only the designer row is wired here. Rows created by AddKeyword subscribe their
                // own handlers, including RemoveBottonClicked, which the designer row does not
                // get.
                _keywordControl.OcrItemSelected += c_OcrItemSelected;
                _keywordControl.Enter += c_Enter;

                // Used later to check the DeleteTrainedData permission before enabling the
                // remove-trained menu item.
                _loginService = IoC_Kernel.Kernel.Instance.Get<IUserLoginService>();

                // PlusIcon setzen
                var lc = LayoutContainer.CurrentLayoutContainer;
                // The presence of AddIcon_Small decides the source: Plus_Blue_16 from the layout
                // container is used when it is present, and the embedded project resource
                // otherwise.
                if (lc.AddIcon_Small != null)
                {
                    btnAddKeyword.BackgroundImage = lc.Plus_Blue_16;
                }
                else
                {
                    btnAddKeyword.BackgroundImage = valreza.LearningTool.Properties.Resources._1289225112_add_small;
                }

                // The tooltip text is read from the exported result of the learning file current
                // at construction time. Later ColorControls calls touch toolTip1, not these
                // tooltips.
                SetTooltips();

                FormatColumns();
                // Subscribes to the session singleton, so toggling the completed-value column
                // re-runs FormatColumns on every live instance.
                TrainingSession.Instance.ShowCompletedValueColumnChangedEvent += OnShowCompletedValueColumnChangedEvent;
            }
        }

        private void OnShowCompletedValueColumnChangedEvent(object sender, EventArgs e)
        {
            FormatColumns();
        }

        /// <summary>
        /// Resizes the column that holds lblRecorded (column 5), which the completed doctype box
        /// shares. When shown, it becomes a 20 percent column beside the two 40 percent columns;
        /// when hidden, it becomes absolute width 0 and the box is made invisible. Layout errors
        /// are only logged.
        /// </summary>
        public void FormatColumns()
        {
            try
            {
                int lblRecognizedColumn = tlpanDoctype.GetColumn(lblRecorded);
                var ss = tlpanDoctype.ColumnStyles[lblRecognizedColumn];
                if (TrainingSession.Instance.ShowCompletedValueColumn)
                {
                    ss.SizeType = SizeType.Percent;
                    ss.Width = 20;
                    txtCompletedDoctype.Visible = true;
                }
                else
                {
                    ss.SizeType = SizeType.Absolute;
                    ss.Width = 0;
                    txtCompletedDoctype.Visible = false;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        #endregion

        #region -- DoctypeChanged Event

        /// <summary>
        /// Raised by the combo handler with the old and new doctype, and at the end of
        /// Initialize(learningFile, mode) with null as the old value.
        /// </summary>
        public event DoctypeChangedEventHandler DoctypeChanged;
        /// <summary>
        /// Handlers receive DoctypeChangedEventArgs carrying both doctypes. Nothing is raised when
        /// no one has subscribed.
        /// </summary>
        private void OnDoctypeChange(valreza.Learning.Domain.Entities.Doctypes.Doctype oldDoctype, valreza.Learning.Domain.Entities.Doctypes.Doctype newDoctype)
        {
            if (DoctypeChanged != null)
            {
                DoctypeChanged(this, new valreza.Learning.Domain.ValueObjects.Files.DoctypeChangedEventArgs(oldDoctype, newDoctype));
            }
        }

        #endregion

        /// <summary>
        /// Only reset to false in ClearData. It is copied into FieldElementData.RecognitionError.
        /// </summary>
        internal bool RecognitionError => _recognitionError;

        /// <summary>
        /// <c>true</c> wenn das Feld nicht trainiert werden kann.
        /// </summary>
        public bool CannotTrain => _cannotTrain;

        /// <summary>
        /// Gibt an, ob der Dokumenttyp als Fixwert gesetzt ist.
        /// </summary>
        public bool SetFixedValue
        {
            // The flag is stored on the learning file, not on the control, so it survives
            // re-initialization. It reads false when no file is loaded.
            get
            {
                if (TrainingSession.Instance.LearningFile != null)
                {
                    return TrainingSession.Instance.LearningFile.SetFixedValueForDoctype;
                }

                return false;
            }
        }

        /// <summary>
        /// Gibt an, ob der Fixwert entfernt wurde.
        /// </summary>
        public bool RemoveFixedValue => _removeFixedValue;

        /// <summary>
        /// Der gesetzte Fixwert.
        /// </summary>
        internal string FixedValue => _fixedValue;

        /// <summary>
        /// Das gelernte Feld für den Dokumenttyp.
        /// </summary>
        internal LearningField LearningField
        {
            // Reads through to the session's learning file each time. It is null when no file is
            // loaded or nothing was learned for the doctype.
            get
            {
                if (TrainingSession.Instance.LearningFile != null)
                {
                    return TrainingSession.Instance.LearningFile.LearningFieldForDoctype;
                }
                return null;
            }
        }

        /// <summary>
        /// Constant false, so in ColorControls the first branch depends only on whether a learned
        /// field exists.
        /// </summary>
        internal bool ChangedLearning => false;

        /// <summary>
        /// Gibt <c>true</c> wenn das Keyword über die Erkennung gefunden wurde.
        /// </summary>
        internal bool KeywordFromRecognition => _keywordFromRecognition;

        internal bool OcrError => _ocrError;

        internal bool CompletionWrong => _completionWrong;

        internal bool NotOnDocument => _notOnDocument;

        /// <summary>
        /// Unlike SetFixedValue, this reads LearningFile without a null check, so a learning file
        /// must be loaded.
        /// </summary>
        internal bool RecognizedValid
        {
            get
            {
                if (TrainingSession.Instance.LearningFile.ExportedResultForDoctype != null && TrainingSession.Instance.LearningFile.ExportedResultForDoctype.Valid)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// True only when there is an exported doctype result and it is linked to an OCR item. It
        /// gates the remove-trained menu item and the recognition-region drawing.
        /// </summary>
        internal bool Recognized => TrainingSession.Instance.LearningFile.ExportedResultForDoctype != null
                                    && TrainingSession.Instance.LearningFile.ExportedResultForDoctype.LinkedOcrItem != null;
        /// <summary>
        /// Gibt den Namen des Dokumenttyp-Feldes zurück
        /// </summary>
        public string FieldName
        {
            get
            {
                // Null when the learning file has no doctype field assigned.
                var name = TrainingSession.Instance.LearningFile.FieldForDoctype?.Name;
                return name;
            }
        }

        /// <summary>
        /// Gibt <c>true</c> zurück wenn Keywords hinzugefügt oder entfernt wurden
        /// </summary>
        public bool Modified
        {
            get
            {
                // True once any row was added with the plus button (IsAdded) or any loaded row was
                // removed. Rows added while filling from a fingerprint have IsAdded false, so they
                // do not count.
                return _keywordControls.Any(c => c.IsAdded) || _controlRemoved;
            }
        }

        /// <summary>
        /// Gibt <c>true</c> zurück wenn ein vorhandenes Feld aus initialien Keywords verändert wurde.
        /// </summary>
        public bool IsTrained
        {
            // Checks run in this order. No user fingerprint gives false. A learned field whose
            // DoctypeId differs from the learning tool's doctype id gives true. A user fingerprint
            // whose contents equal the learned or the recognized fingerprint gives false. Anything
            // else gives true. Example: keywords loaded unchanged from the learned field give
            // false; after one keyword is added the contents differ and the result is true.
            get
            {
                if (_fpFromUser == null)
                    return false;

                if (TrainingSession.Instance.LearningFile != null)
                {
                    if (TrainingSession.Instance.LearningFile.LearningFieldForDoctype != null &&
                        TrainingSession.Instance.LearningFile.LearningFieldForDoctype.DoctypeId != TrainingSession.Instance.LearningFile.LearningToolDoctypeId)
                    {
                        return true;
                    }
                }

                if (_fpFromUser != null)
                {
                    if (_fpFromLearningField != null)
                    {
                        if (_fpFromLearningField.ContentsEqual(_fpFromUser))
                        {
                            return false;
                        }
                    }

                    if (_fpFromRecognition != null)
                    {
                        if (_fpFromRecognition.ContentsEqual(_fpFromUser))
                        {
                            return false;
                        }
                    }

                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Gibt <c>true</c> wenn Komplettierung = (gelernter oder erkannter Wert)
        /// </summary>
        public bool CompletionAndTrainingOrRecognitionEqual
        {
            // Example: completion id 7 and learning tool id 7 give true. If a doctype field exists
            // but there is no completion doctype, the int is compared with a null int? and the
            // result is false.
            get
            {
                if (TrainingSession.Instance.LearningFile.FieldForDoctype == null
                    && TrainingSession.Instance.LearningFile.CompletionDoctype == null)
                {
                    return true;
                }

                else if (TrainingSession.Instance.LearningFile.LearningToolDoctypeId == TrainingSession.Instance.LearningFile.CompletionDoctype?.Id)
                {
                    // Reached when the learning tool's doctype id matches the completion doctype
                    // id. The null-conditional makes a missing completion doctype never match.
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Zeigt an, ob Erkennung und Komplettierung laut Verarbeitungsdaten übereinstimmen
        /// </summary>
        public bool RecognitionAndCompletionEqual
        {
            get
            {
                // Without processing data for the doctype field, this reports false instead of
                // throwing.
                var fpd = TrainingSession.Instance.LearningFile.FieldProcessingDataForDoctype;
                if (fpd == null)
                    return false;

                return fpd.RecognitionAndCompletionEqual;
            }
        }

        /// <summary>
        /// Rückgabe <c>true</c> wenn Grund ausgewählt ist (Nicht auf Dokument bzw Ocr fehlerhaft bzw Komplettierung falsch)
        /// </summary>
        public bool ReasonChosen => _notOnDocument || _ocrError
                                    || _completionWrong;

        /// <summary>
        /// QA-Level, zu der das Dokumenttyp-Feld gehört
        /// </summary>
        public QALevel QaLevel { get; set; }
        /// <summary>
        /// 0 when no Doctype is selected. CreateFieldElementData writes this number as the fixed
        /// value string, for example "0".
        /// </summary>
        public int DoctypeId => Doctype?.Id ?? 0;

        /// <summary>
        /// Returns the combo selection only when it is a Doctype instance; any other item yields
        /// null.
        /// </summary>
        public valreza.Learning.Domain.Entities.Doctypes.Doctype Doctype
        {
            get
            {
                if (cbRecognizedDoctype.SelectedItem != null)
                {
                    var sel = cbRecognizedDoctype.SelectedItem as valreza.Learning.Domain.Entities.Doctypes.Doctype;
                    if (sel != null)
                        return sel;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the first positive page among the regions GetRegionsToDraw would draw, and -1
        /// when there are none. The focus argument only changes the color, so it does not affect
        /// the page.
        /// </summary>
        public int Page
        {
            get
            {
                var val = GetRegionsToDraw(true);

                if (val.Any(c => c.Page > 0))
                {
                    // The Any check above guarantees FirstOrDefault finds an element here.
                    int page = val.FirstOrDefault(c => c.Page > 0).Page;
                    return page;
                }
                return -1;
            }
        }

        /// <summary>
        /// Lädt eine OcrItem in die Elementsteuerung, wird für erkannte Texte
        /// aufgerufen.
        /// </summary>
        /// <param name="ocrItems"></param>
        public void LoadItems(OcrItem[] ocrItems, Rectangle? selectedRegion, bool setChanged = true)
        {
            // The parent is selected before anything is loaded, even when ocrItems is null.
            this.Parent.Select();

            if (ocrItems != null)
            {
                if (setChanged)
                {
                    this.Changed = true;
                }

                lblRecSourceIcon.Image = null;
                // The widest regions come first. Example: widths 120, 40 and 80 are passed on as
                // 120, 80, 40.
                ocrItems = ocrItems.OrderByDescending(c => c.Region.Width).ToArray(); // breiteste Felder zuerst


                // With a fixed value the items are not put into the row, but the user fingerprint
                // is still rebuilt and the colors refreshed.
                if (!SetFixedValue)
                {
                    _activeKeywordControl.LoadItems(ocrItems);
                }
                // Ermitteln ob User etwas legen hat
                CreateUserFp();

                ColorControls();
            }
        }

        /// <summary>
        /// Uses the name of the first doctype field. An empty list or an empty name falls back to
        /// the base ToString.
        /// </summary>
        public override string ToString()
        {
            var headlineText = DoctypeFields
                .Select(c => c.Name)
                .FirstOrDefault();

            if (!string.IsNullOrEmpty(headlineText))
            {
                return headlineText;
            }
            return base.ToString();
        }

        /// <summary>
        /// Only the add button, combo, completed text and count box are toggled. Keyword rows and
        /// the statistic checkbox keep their state.
        /// </summary>
        public void ShowAsReadonly(bool showAsReadonly)
        {
            btnAddKeyword.Enabled = !showAsReadonly;
            cbRecognizedDoctype.Enabled = !showAsReadonly;
            txtCompletedDoctype.Enabled = !showAsReadonly;
            txtCountMatching.Enabled = !showAsReadonly;
        }

        #region -- FieldElementControlActivated Event

        public event FieldElementControlActivatedEventHandler FieldElementControlActivated;
        #endregion

        /// <summary>
        /// The flag goes onto the learning file, and the menu items swap so only the opposite
        /// action stays enabled.
        /// </summary>
        private void tmiSetFixedValue_Click(object sender, EventArgs e)
        {
            try
            {
                TrainingSession.Instance.LearningFile.SetFixedValueForDoctype = true;

                _removeFixedValue = false;
                _keywordControl.SetFixedValue();

                tmiSetFixedValue.Enabled = false;
                tmiRemoveFixedValue.Enabled = true;

                ColorControls();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// The file flag is cleared before InitializeControls runs, so InitializeControls takes the
        /// non-fixed branch and re-enables the keyword row and menu items.
        /// </summary>
        private void tmiRemoveFixedValue_Click(object sender, EventArgs e)
        {
            try
            {
                _removeFixedValue = true;
                TrainingSession.Instance.LearningFile.SetFixedValueForDoctype = false;
                _fixedValue = null;
                tmiRemoveFixedValue.Enabled = false;
                tmiSetFixedValue.Enabled = true;
                _keywordControl.RemoveFixedValue();

                // Rebuilds the controls from the session state before recoloring, so colors
                // reflect the restored recognition or learned state.
                InitializeControls();
                ColorControls();

            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        private void OnFieldElementControlActivated(EventArgs e)
        {
            FieldElementControlActivated?.Invoke(this, e);
        }

        private void LearningFieldElementControl_Enter(object sender, EventArgs e)
        {
            // Falls nicht nach Fingerprint trainiert werden kann.
            if (!_cannotTrain)
            {
                OnFieldElementControlActivated(e);
            }
        }

        /// <summary>
        /// Färbt das Tlp entsprechend des Feldzustandes
        /// </summary>
        public void ColorControls()
        {
            // Every call clears toolTip1, hides the two format menu items, resets the source icon
            // and recomputes the colors, so it can be called repeatedly after any state change.
            toolTip1.RemoveAll();

            formatBearbeitenToolStripMenuItem.Visible = false;
            einfacheNormalisierungToolStripMenuItem.Visible = false;

            // Entsprechende Aktionsmenüzeilen enablen, bzw disablen
            tmiRemoveFixedValue.Visible = true;
            tmiSetFixedValue.Visible = true;

            lblRecSourceIcon.Image = null;

            // The completed box is editable only while empty. Example: once a completion doctype
            // name is shown, it becomes read-only.
            txtCompletedDoctype.Enabled = string.IsNullOrEmpty(txtCompletedDoctype.Text);

            SetRecComplDifferenceColor();
            SetLabelAndTooltips();

            // SetLabelAndTooltips above may have set the combo color. The branches below overwrite
            // it through SetColorForRecognitionSource in order of precedence: learned field, fixed
            // value, supplier-learning recognition with a recognition fingerprint, and none.
            var learningFile = TrainingSession.Instance.LearningFile;
            var learningField = learningFile.LearningFieldForDoctype;
            if (learningField != null && ChangedLearning == false)
            {
                // Only for root users: the learned field's fingerprint id is compared with the
                // session's fingerprint id. When they differ, a message box appears on every
                // ColorControls call.
                if (CurrentUserHelper.IsCurrentUserRoot)
                {
                    try
                    {
                        int fpForRootId = learningField.FingerprintId;
                        int fpForSupplierId = TrainingSession.Instance.GetFingerprintId();

                        // The supplier named in the message is the one owning the VFP of the
                        // learned fingerprint, found through the fingerprint and supplier
                        // services. Failures are logged and break into an attached debugger.
                        bool warning = fpForRootId != fpForSupplierId;

                        var fpService = IoC_Kernel.Kernel.Instance.Get<IFingerprintService>();
                        var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();

                        var vfpForRoot = fpService.GetVfpForFingerprint(fpForRootId);
                        var vfpSupplier = supplierService.GetSupplier(vfpForRoot.SupplierId, true);

                        if (warning)
                        {
                            // Warnung anzeigen.
                            // der Dokumenttype mit "root"-Rechten ist unterschiedlich ... vom Lieferanten angelernten Fingerprint
                            string header = TranslationService.Translate(TranslationKeys.Achtung);
                            string messageTemplate = TranslationService.Translate(TranslationKeys.Dokumenttyp_nichtAbsender_p0p1);
                            // The template gets two values: the current supplier's full name
                            // first, then the learned fingerprint's supplier name.
                            string message = string.Format(messageTemplate, TrainingSession.Instance.CurrentSupplierInTraining.FullName, vfpSupplier.FullName);

                            MessageBoxAdapter.Show(message, header, MessageBoxButtons.OK, MessageBoxIcon.None,
                                MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                        DebugCTTools.BreakIfDebuggerIsAttached(ex.Message);
                    }
                }

                // Markierung für: auf Dokument trainiert
                SetColorForRecognitionSource(ColorsForTraining.TrainedOnThisDocument);
            }
            else if (SetFixedValue)
            {
                // Grün markieren ... hier interessiert uns die Quelle nicht. Das Feld wird durch User angewählt
                SetColorForRecognitionSource(ColorsForTraining.TrainedOnThisDocument);
            }
            else if (Recognized 
                        && learningFile.ExportedResultForDoctype.RecognitionSource == RecognitionSource.SupplierLearning
                        && _fpFromRecognition != null)
            {
                // Zeigt Erkennung
                // Markierung für: erkannt
                SetColorForRecognitionSource(ColorsForTraining.RecognizedByTraining);
            }
            else
            {
                // Erkennung zurücksetzen
                SetColorForRecognitionSource(ColorsForTraining.None);
            }
        }

        /// <summary>
        /// Färbt das Feld des komplettierten Dokumenttyps je nachdem, ob er mit dem
        /// trainierten bzw. erkannten Dokumenttyp übereinstimmt.
        /// </summary>
        private void SetRecComplDifferenceColor()
        {
            // An empty completed text always gets the neutral color. Non-empty text is green-style
            // when CompletionAndTrainingOrRecognitionEqual holds and marked wrong otherwise.
            if (!CompletionAndTrainingOrRecognitionEqual && !string.IsNullOrEmpty(txtCompletedDoctype.Text))
            {
                txtCompletedDoctype.BackColor = ColorsForTraining.Wrong;
            }
            else if (CompletionAndTrainingOrRecognitionEqual && !string.IsNullOrEmpty(txtCompletedDoctype.Text))
            {
                // Markierung für: erkannt
                txtCompletedDoctype.BackColor = ColorsForTraining.RecognizedByTraining;
            }
            else
            {
                // Erkennung zurücksetzen
                txtCompletedDoctype.BackColor = ColorsForTraining.None;
            }
        }

        /// <summary>
        /// The combo and every keyword row get the same color, so this depends on _keywordControls
        /// having been created.
        /// </summary>
        private void SetColorForRecognitionSource(Color color)
        {
            cbRecognizedDoctype.BackColor = color;
            foreach (var keywordCtrl in _keywordControls)
            {
                keywordCtrl.SetColor(color);
            }
        }

        /// <summary>
        /// Setzen der Tooltips
        /// </summary>
        private void SetTooltips()
        {
            // Both tooltips are created lazily. The alternatives title is taken from the headline
            // text only at creation, so later headline changes do not update it.
            if (tpEnableWarning == null)
            {
                tpEnableWarning = ToolTipFactory.CreateWithDefaultLayout();
            }

            tpEnableWarning.SetToolTip(chkShowDecisionForTraining, TranslationService.Translate(TranslationKeys.Pflichtfeld_für_Quote_Dokumentenfelder));

            if (_tpAlternatives == null)
            {
                _tpAlternatives = ToolTipFactory.CreateWithDefaultLayout();
                _tpAlternatives.ToolTipTitle = headlineLabel.Text + ":";
            }
            // Without a learning file or exported result, the alternatives tooltip text is null.
            var ercr = TrainingSession.Instance.LearningFile?.ExportedResultForDoctype;
            string info = ercr?.Text;

            _tpAlternatives.SetToolTip(this, info);
            _tpAlternatives.SetToolTip(headlineLabel, info);
            _tpAlternatives.SetToolTip(lblRecognized, info);
        }


        /// <summary>
        /// Anzeige der Erkennungsquelle im Label und im Tooltip
        /// </summary>
        private void SetLabelAndTooltips()
        {
            // Starts from a neutral icon, no tooltips and a neutral combo color. Only one of the
            // two branches below can replace these.
            lblRecSourceIcon.Image = null;

            // alle ToolTips entfernen
            toolTip1.RemoveAll();

            var layout = LayoutContainer.CurrentLayoutContainer;

            // Zuerst einen neutralen Rand wählen. WIrd vielleicht bei den unten stehenden Funktionen
            // verändert.
            cbRecognizedDoctype.BackColor = layout.ColorsForTraining_None;

            FieldProcessingData fpd = TrainingSession.Instance.LearningFile.FieldProcessingDataForDoctype;

            // Priority goes to a supplier-learning result with a linked OCR item and a loaded
            // recognition fingerprint.
            if (fpd != null && fpd.ExportedResult != null && fpd.ExportedResult.LinkedOcrItem != null &&
                fpd.ExportedResult.RecognitionSource == RecognitionSource.SupplierLearning &&
                _fpFromRecognition != null)
            {
                // Es gab ein Gelerntes mit Region -> Anzeige, daß dieser auf Dokument erkannt wurde:
                fpd.ExportedResult.InternalNameOfField = "Doctype";

                // The exported result is given the internal name "Doctype" before the helper reads
                // it. This changes the shared processing data object on the learning file.
                valreza.CaptureThis.Common.Recognition.RecognitionSourceHelper.GetColorIconAndText(fpd.ExportedResult, out var recognitionSourceColor,
                        out var icon, out var text, LayoutContainer.ImageSize.S16X16);

                toolTip1.SetToolTip(lblRecSourceIcon, text);

                // When the doctype was also learned on this document, the icon is replaced by the
                // current-document icon, while the color and tooltip text of the recognition stay.
                if (LearningField != null)
                {
                    icon = LayoutContainer.CurrentLayoutContainer.T_Source_16_Current_Document;
                }

                lblRecSourceIcon.Image = icon;
                cbRecognizedDoctype.BackColor = recognitionSourceColor;
            }
            else if (fpd != null && fpd.ScriptResult != null && fpd.ScriptResult.LinkedOcrItem != null && LearningField == null)
            {
                // A script result only produces the indicator when no learned field exists. It is
                // renamed to "Doctype" the same way.
                fpd.ScriptResult.InternalNameOfField = "Doctype";

                valreza.CaptureThis.Common.Recognition.RecognitionSourceHelper.GetColorIconAndText(fpd.ScriptResult, out var recognitionSourceColor,
                        out var icon, out var text, LayoutContainer.ImageSize.S16X16);

                toolTip1.SetToolTip(lblRecSourceIcon, text);

                lblRecSourceIcon.Image = icon;
                cbRecognizedDoctype.BackColor = recognitionSourceColor;
            }
        }

        /// <summary>
        /// Only the designer row is cleared; extra rows are left as they are.
        /// </summary>
        private void NotTrainableUsed()
        {
            _keywordControl.Clear();
        }

        /// <summary>
        /// Controls aktivieren bzw. deaktivieren
        /// </summary>
        private void ChangeControlActivation()
        {
            // Any reason flag or the cannot-train flag disables the keyword row. With a fixed
            // value and no reason, the row keeps whatever state InitializeControls gave it.
            if (_notOnDocument
                || _ocrError
                || _cannotTrain)
            {
                _keywordControl.Enabled = false;
            }
            else if (!SetFixedValue)
            {
                _keywordControl.Enabled = true;
                Enabled = true;
            }
            // Runs last in Initialize(fpd), after ColorControls, so the completed box always ends
            // up disabled there whatever ColorControls decided.
            txtCompletedDoctype.Enabled = false;
        }

        /// <summary>
        /// Search order: the item at the region on the given page, then the same region on each
        /// other page, then a long group on the given page whose four edges are each IsSimilar with
        /// tolerance 3. Hits from the first two are cloned; a long-group match is returned as the
        /// group itself. Example: a region with left edge 100 matches a group whose left edge is
        /// 102.
        /// </summary>
        private OcrItem GetItem(MultiPageResultReader multiPage, SinglePageResultReader reader, Rectangle region)
        {
            if (reader != null)
            {
                var exItem = reader.GetItemAtRectangle(region);
                if (exItem != null)
                {
                    return exItem.Clone(false);
                }
            }

            foreach (var spr in multiPage.OcrPages)
            {
                if (spr == reader)
                    continue;
                var exItem = spr.GetItemAtRectangle(region);
                if (exItem != null)
                {
                    return exItem.Clone(false);
                }
            }


            if (reader != null && reader.LongGroups != null)
            {
                var isPart =
                    reader.LongGroups.FirstOrDefault(c =>
                        c.Region.Left.IsSimilar(region.Left, 3) && c.Region.Right.IsSimilar(region.Right, 3) &&
                        c.Region.Top.IsSimilar(region.Top, 3) && c.Region.Bottom.IsSimilar(region.Bottom, 3));
                return isPart;
            }
            return null;
        }

        /// <summary>
        /// Setzt die Controls bei einem Dokumenttyp-Feld <c>FieldElement</c>.
        /// </summary>
        private void InitializeControls()
        {
            // Events are disabled for the whole method, so the SetDoctypeSelection at the end does
            // not run the combo's change logic or write the result service.
            try
            {
                _eventController.DisableEvents();

                lblRecSourceIcon.Image = null;

                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                valreza.Learning.Domain.Entities.Doctypes.Doctype dokType = null;

                var doctypeId = TrainingSession.Instance.LearningFile.LearningToolDoctypeId;
                // An id of -1 means no doctype. dokType stays null and the combo selection is
                // cleared at the end.
                if (doctypeId > -1)
                {
                    dokType = TrainingSession.Instance.LearningFile.GetDoctypeForLearningTool();
                }

                valreza.Learning.Domain.Entities.Recognition.Field dokumenttypField = TrainingSession.Instance.LearningFile.FieldForDoctype;
                var fieldProcessingdataDoctype = TrainingSession.Instance.LearningFile.FieldProcessingDataForDoctype;

                txtCompletedDoctype.Enabled = true;

                // Removing trained data is offered only when a recognition result exists and the
                // logged-in user has the DeleteTrainedData permission.
                if (Recognized && _loginService.HasPermission(WorkingObject.Instance.Login.User,
                     Learning.Domain.Entities.Login.Permissions.DeleteTrainedData))
                {
                    tmiRemoveTrainedField.Enabled = true;
                    lblRecSourceIcon.Image = null;
                }
                else
                {
                    tmiRemoveTrainedField.Enabled = false;
                }

                // A fixed value locks the keyword row and leaves only the remove-fixed-value
                // action enabled.
                if (SetFixedValue)
                {
                    _keywordControl.Enabled = false;
                    tmiRemoveFixedValue.Enabled = true;
                    tmiSetFixedValue.Enabled = false;
                }
                else
                {
                    tmiRemoveFixedValue.Enabled = false;
                    tmiSetFixedValue.Enabled = true;

                    // A learned field loads nothing into the rows here, since
                    // InitializeKeywordsByLearningField has already filled them.
                    var learningField = TrainingSession.Instance.LearningFile.LearningFieldForDoctype;
                    if (learningField != null)
                    {
                        var multiPage = WorkingObject.Instance.MainManager.MultipageManager.GetMultiPage(TrainingSession.Instance.LearningFile, WorkingObject.Instance.ChosenProfile);
                        if (learningField.PageNo > 0)
                        {
                            var page = multiPage.GetPage(learningField.PageNo);
                        }
                    }
                    else if (TrainingSession.Instance.LearningFile.ExportedResultForDoctype != null
                             && TrainingSession.Instance.LearningFile.ExportedResultForDoctype.RecognitionSource != RecognitionSource.Script)
                    {
                        // Not cleared elsewhere in this control, so after a recognized, non-script
                        // result it stays true.
                        _keywordFromRecognition = true;
                    }
                    else if (fieldProcessingdataDoctype != null && fieldProcessingdataDoctype.ScriptResult != null && !_ocrError && !_notOnDocument && dokumenttypField != null)
                    {
                        // The QA level is requested with -1 for both further arguments and stored
                        // in QaLevel before the display rule is checked.
                        QaLevel = fieldService.GetQALevel(dokumenttypField.Id, -1, -1);
                        if (dokumenttypField.CompletionAndTrainingsSettings.ShowTextInTraining(QaLevel, RecognitionSource.Script))
                        {
                            // A script result is shown only when its region is non-empty. An item
                            // found by region wins; otherwise the linked OCR item is used,
                            // replaced by a fresh lookup at its region when one exists.
                            if (fieldProcessingdataDoctype.ScriptResult.Region != Rectangle.Empty)
                            {
                                var mpis = IoC_Kernel.Kernel.Instance.Get<IMultiPageService>();
                                var multiPage = mpis.GetMultiPage(TrainingSession.Instance.LearningFile, WorkingObject.Instance.ChosenProfile);
                                var spr = multiPage.GetPage(fieldProcessingdataDoctype.ScriptResult.Page);
                                var item = GetItem(multiPage, spr, fieldProcessingdataDoctype.ScriptResult.Region);
                                if (item == null)
                                {
                                    item = fieldProcessingdataDoctype.ScriptResult.LinkedOcrItem;
                                    if (item != null)
                                    {
                                        var ki = GetItem(multiPage, spr, item.Region);
                                        if (ki != null)
                                            item = ki;
                                    }
                                }
                                if (item != null)
                                {
                                    // setChanged is false, so showing the script value does not
                                    // mark the control as user-edited and does not block a later
                                    // Initialize.
                                    LoadItems(new[] { item }, null, false);
                                    lblRecSourceIcon.Image = LayoutContainer.CurrentLayoutContainer.FF_Source_16;
                                }
                            }
                        }
                    }
                }
                // Runs after both branches, so the combo always reflects the learning tool's
                // doctype, or no selection when none is set.
                SetDoctypeSelection(dokType);
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }


        /// <summary>
        /// Matches by Id because the combo holds instances loaded from the doctype service. If no
        /// item matches, the current selection is left unchanged; null clears it.
        /// </summary>
        private void SetDoctypeSelection(valreza.Learning.Domain.Entities.Doctypes.Doctype doctypeToSet)
        {
            if (doctypeToSet != null)
            {
                foreach (var item in cbRecognizedDoctype.Properties.Items)
                {
                    var doctype = item as valreza.Learning.Domain.Entities.Doctypes.Doctype;
                    if (doctype != null && doctype.Id == doctypeToSet.Id)
                    {
                        cbRecognizedDoctype.SelectedItem = doctype;
                        break;
                    }
                }
            }
            else
            {
                cbRecognizedDoctype.SelectedItem = null;
            }
        }

        private void Viewer_ChangedPage(object sender, ChangedPageEventArgs e)
        {
        }

        /// <summary>
        /// Befüllt die Auswahlliste mit den Dokumenttypen des gewählten Profils.
        /// </summary>
        internal void InitializeCompletionDoctypes(WorkingObject workingObject)
        {
            // Rebuilt from scratch on each call. Ids the service cannot find are logged and
            // skipped. Example: DoctypeIds 3, 5 and 9 with 5 missing give a combo with 3 and 9.
            cbRecognizedDoctype.Properties.Items.Clear();
            _doctypesForProfile = new List<valreza.Learning.Domain.Entities.Doctypes.Doctype>();

            var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
            foreach (int doctypeId in workingObject.ChosenProfile.DoctypeIds)
            {
                try
                {
                    var doctype = doctypeService.GetDoctype(doctypeId);
                    cbRecognizedDoctype.Properties.Items.Add(doctype);
                    _doctypesForProfile.Add(doctype);
                }
                catch (EntityNotFoundException ex)
                {
                    _log.Error(ex);
                }
            }

            // The rule-deleted and viewer page subscriptions are made once until ClearData resets
            // _eventsSetted.
            if (!_eventsSetted)
            {
                var eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
                eventManager.LearningRuledDeleted += MainManagerLearningRuledDeleted;
                ((ISimpleImageviewer)WorkingObject.Instance.Viewer).ChangedPage += Viewer_ChangedPage;
                _eventsSetted = true;
            }
        }

        public void Initialize(LearningFile learningFile, TrainControlMode mode)
        {
            try
            {
                // Returns at once when the user has changed the capture, but the outer finally
                // still raises DoctypeChanged for the current learning-tool doctype.
                if (Changed)
                    return;

                if (learningFile == null)
                    throw new ArgumentNullException(nameof(learningFile));

                _learningFieldService = IoC_Kernel.Kernel.Instance.Get<ILearningFieldService>();
                _fingerprintService = IoC_Kernel.Kernel.Instance.Get<IFingerprintService>();

                // The list is created once and always starts with the designer row, which is never
                // removed.
                if (_keywordControls == null)
                {
                    _keywordControls = new List<KeywordControl>();
                    _keywordControls.Add(_keywordControl);
                }

                // Extra rows are removed through a copy of the list (ToArray), because
                // RemoveKeyword takes rows out of _keywordControls while the loop runs.
                _fpFromUser = null;
                // zusätzliche Keyword-Zeilen entfernen
                foreach (var keywordCtrl in _keywordControls.ToArray())
                {
                    if (keywordCtrl != _keywordControl)
                    {
                        RemoveKeyword(keywordCtrl);
                    }
                }
                _fpFromUser = null;
                _controlRemoved = false;
                // After clearing, LoadItems targets the designer row again and _controlRemoved is
                // reset, so removing rows here does not count as a modification.
                _activeKeywordControl = _keywordControl;
                _activeKeywordControl.Clear();

                try
                {
                    _eventController.DisableEvents();

                    var fileService = IoC_Kernel.Kernel.Instance.Get<IFileService>();
                    // Lets the file service pick the learning tool's doctype from the profile's
                    // doctypes, the session's train mode and both fingerprint ids. The later steps
                    // read the result through LearningToolDoctypeId and GetDoctypeForLearningTool.
                    fileService.SetDoctypeForLearningTool(TrainingSession.Instance.LearningFile, _doctypesForProfile,
                        TrainingSession.Instance.TrainControlMode, TrainingSession.Instance.DmsFingerprintId,
                        TrainingSession.Instance.GetFingerprintId());

                    SetCompletionValue(learningFile);

                    _fpFromRecognition = null;
                    // The learned field is loaded first. GetFpFromRecognitionField still loads the
                    // recognition fingerprint, but only fills the rows when nothing was learned.
                    bool initializedByLearning = InitializeKeywordsByLearningField();
                    GetFpFromRecognitionField(initializedByLearning);

                    FieldProcessingData fieldProcessingData = null;
                    // Processing data is looked up by the doctype field's id in
                    // learningFile.Fields. Without a doctype field, null is passed on.
                    if (TrainingSession.Instance.LearningFile.FieldForDoctype != null)
                    {
                        fieldProcessingData = learningFile.Fields[TrainingSession.Instance.LearningFile.FieldForDoctype.Id];
                    }

                    Initialize(fieldProcessingData);

                    // The statistic checkbox is updated only when the session has a defined
                    // address type.
                    if (TrainingSession.Instance.AddressType != valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType.Undefined)
                    {
                        try
                        {
                            _eventController.DisableEvents();

                            int doctypeFieldId = -1;
                            if (TrainingSession.Instance.LearningFile.FieldForDoctype != null)
                            {
                                doctypeFieldId = TrainingSession.Instance.LearningFile.FieldForDoctype.Id;
                            }
                            else
                            {
                                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                                var doctypeFields = fieldService.GetDoctypeFields();
                                // Without a doctype field on the file, the first doctype field
                                // from the service is used for the statistic lookup.
                                doctypeFieldId = doctypeFields.ElementAt(0).Id;
                            }

                            var statService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();
                            // Set while events are disabled, so chkIgnoreStat_CheckedChanged does
                            // not write the value straight back.
                            chkShowDecisionForTraining.Checked = statService.IsEnabledForStatistic(doctypeFieldId,
                                TrainingSession.Instance.CurrentSupplierInTraining.Id,
                                TrainingSession.Instance.LearningFile.LearningToolDoctypeId);
                        }
                        finally
                        {
                            _eventController.EnableEvents();
                        }
                    }

                    _initialized = true;
                }
                finally
                {
                    _eventController.EnableEvents();
                }
            }
            finally
            {
                // In the outer finally, so listeners hear about the doctype after a normal run, an
                // early return on Changed, or an exception.
                OnDoctypeChange(null, TrainingSession.Instance.LearningFile.GetDoctypeForLearningTool());
            }
        }

        internal void Initialize(FieldProcessingData fieldProcessingData)
        {
            try
            {
                _eventController.DisableEvents();

                // Everything is enabled first so InitializeControls and ChangeControlActivation
                // start from a known state and only disable what their conditions require.
                Enabled = true;
                txtCompletedDoctype.Enabled = true;
                _keywordControl.Enabled = true;

                InitializeControls();

                if (_cannotTrain)
                    NotTrainableUsed();

                // Coloring runs after the rows are filled and before activation, because
                // ChangeControlActivation must have the last word on the completed box.
                ColorControls();
                ChangeControlActivation();

                _initialized = true;
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        private void SetCompletionValue(LearningFile learningFile)
        {
            if (learningFile == null)
                throw new ArgumentNullException(nameof(learningFile));

            // _noCompletion records whether a completion doctype existed. Without one, the box is
            // emptied, which ColorControls then treats as editable.
            if (learningFile.CompletionDoctype != null)
            {
                _noCompletion = false;
                txtCompletedDoctype.Text = learningFile.CompletionDoctype.Name;
            }
            else
            {
                _noCompletion = true;
                txtCompletedDoctype.Text = "";
            }
        }

        /// <summary>
        /// Erzeugt aus den ausgewählten Keywords den Fingerprint des Benutzers.
        /// </summary>
        private void CreateUserFp()
        {
            // The old MustMatchCount is kept across the rebuild so the user's chosen count
            // survives adding or changing keywords.
            int mustMatchCount = 0;
            if (_fpFromUser != null)
            {
                var oldFingerprint = _fpFromUser as Fingerprint;
                if (oldFingerprint != null)
                    mustMatchCount = oldFingerprint.MustMatchCount;
            }

            // Cleared before rebuilding. If no row has a selection, the user fingerprint stays
            // null and the count texts are not touched here.
            _fpFromUser = null;

            if (_keywordControls != null)
            {
                var selectedItems = new List<OcrItem>();
                foreach (var keywordCtrl in _keywordControls)
                {
                    var selectedItem = keywordCtrl.GetSelectedItem();
                    if (selectedItem != null)
                    {
                        selectedItems.Add(selectedItem);
                    }
                }

                // Each selected item becomes one combination with its page, region and text, in
                // row order. Example: three rows with selections give three combinations.
                if (selectedItems.Count > 0)
                {
                    var fingerprint = new Fingerprint();
                    fingerprint.Active = true;

                    foreach (var selectedItem in selectedItems)
                    {
                        var combination = new RegionKeywordCombination();
                        combination.RelatedItem = selectedItem;
                        combination.Page = selectedItem.Page;
                        combination.Region = selectedItem.Region;
                        combination.Keyword = selectedItem.Text;
                        fingerprint.Combinations.Add(combination);
                    }

                    fingerprint.ProfileId = TrainingSession.Instance.ChosenProfile.Id;
                    _fpFromUser = fingerprint;

                    // A carried count of 0 is not copied; GetCountMatchingText then raises it to
                    // the combination count. Example: old count 2 with three new items keeps 2,
                    // while an old count 0 becomes 3.
                    if (mustMatchCount != 0)
                    {
                        fingerprint.MustMatchCount = mustMatchCount;
                    }

                    try
                    {
                        // Events are disabled so writing txtCountMatching does not run its
                        // validating TextChanged handler.
                        _eventController.DisableEvents();
                        txtCountMatching.Text = GetCountMatchingText();
                        lblCountKeyword.Text = GetLblCountKeywordText();
                    }
                    finally
                    {
                        _eventController.EnableEvents();
                    }
                }
            }
        }

        /// <summary>
        /// Befüllt die Keywords aus dem gelernten Feld.
        /// </summary>
        /// <returns><c>true</c> wenn ein gelerntes Feld vorhanden ist.</returns>
        private bool InitializeKeywordsByLearningField()
        {
            if (TrainingSession.Instance.LearningFile.LearningFieldForDoctype != null)
            {
                _fpFromLearningField = _fingerprintService.GetFingerprint(TrainingSession.Instance.LearningFile.LearningFieldForDoctype.DoctypeFingerprintId);
                // Fills the designer row with the first combination and adds a row for each
                // further one.
                FillControlFromFingerprint(_fpFromLearningField);

                var userFingerprint = _fpFromUser as Fingerprint;
                var learnedFingerprint = _fpFromLearningField as Fingerprint;
                // Relies on FillControlFromFingerprint having produced a user fingerprint; if the
                // stored fingerprint has no combinations, _fpFromUser is null here and the count
                // is not copied.
                if (userFingerprint != null && learnedFingerprint != null)
                    userFingerprint.MustMatchCount = learnedFingerprint.MustMatchCount;

                // The count texts are computed from the user fingerprint, clamping MustMatchCount
                // into range on the way.
                txtCountMatching.Text = GetCountMatchingText();
                lblCountKeyword.Text = GetLblCountKeywordText();
                return true;
            }
            else
            {
                // Without a learned field, both count texts are emptied instead of showing "0".
                _fpFromLearningField = null;
                txtCountMatching.Text = "";
                lblCountKeyword.Text = "";
                return false;
            }
        }

        /// <summary>
        /// Ermittelt den Fingerprint aus dem Erkennungsergebnis.
        /// </summary>
        private bool GetFpFromRecognitionField(bool initializedByLearning)
        {
            // The recognition fingerprint is always loaded when available, for IsTrained
            // comparisons, but it fills the rows only when the learned field did not. Errors are
            // logged and reported as false.
            try
            {
                _fpFromRecognition = null;

                var ercr = TrainingSession.Instance.LearningFile.ExportedResultForDoctype;
                if (ercr != null)
                {
                    LearningField learningField = null;
                    // Cloud results are resolved through FieldTableCloudId in the cloud table and
                    // supplier results through LearningFieldId in the supplier table. An id of 0
                    // means there is no field to load, and other sources load nothing.
                    if (ercr.RecognitionSource == RecognitionSource.CloudLearning)
                    {
                        if (ercr.FieldTableCloudId != 0)
                        {
                            learningField = _learningFieldService.GetLearningField(ercr.FieldTableCloudId, FieldtableType.Cloud);
                        }
                    }
                    else if (ercr.RecognitionSource == RecognitionSource.SupplierLearning)
                    {
                        if (ercr.LearningFieldId != 0)
                        {
                            learningField = _learningFieldService.GetLearningField(ercr.LearningFieldId, FieldtableType.Supplier);
                        }
                    }

                    // A learning field whose DoctypeFingerprintId is 0 has no fingerprint, so
                    // _fpFromRecognition stays null.
                    if (learningField != null && learningField.DoctypeFingerprintId != 0)
                    {
                        _fpFromRecognition = _fingerprintService.GetFingerprint(learningField.DoctypeFingerprintId);
                        if (_fpFromRecognition != null && !initializedByLearning)
                        {
                            FillControlFromFingerprint(_fpFromRecognition);
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return false;
        }

        /// <summary>
        /// Only Fingerprint instances are expanded; other IFingerprint implementations are ignored.
        /// </summary>
        private void FillControlFromFingerprint(valreza.CaptureThis.Common.Fingerprints.IFingerprint fp)
        {
            var fingerprint = fp as Fingerprint;
            if (fingerprint != null)
            {
                int index = 0;
                foreach (var combination in fingerprint.Combinations)
                {
                    // The first combination goes into the designer row. Each later one gets a new
                    // row through AddKeyword, with IsAdded false because an item is passed.
                    if (index > 0)
                        AddKeyword(combination.RelatedItem);
                    else
                        _keywordControl.AddItem(combination.RelatedItem);
                    index++;
                }
            }
        }

        public void ClearData()
        {
            var eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
            // Unsubscribes the rule-deleted handler and resets _eventsSetted, so the next
            // InitializeCompletionDoctypes subscribes again.
            eventManager.LearningRuledDeleted -= MainManagerLearningRuledDeleted;

            _initialized = false;
            _eventsSetted = false;
            // Only the designer row is cleared here. Extra rows stay until the next Initialize
            // removes them.
            _keywordControl.EnableAndClear();
            _ocrError = false;
            _notOnDocument = false;
            _completionWrong = false;
            _cannotTrain = false;
            _recognitionError = false;
            txtCompletedDoctype.BackColor = Color.White;

            if (_learnedFields != null)
            {
                _learnedFields.Clear();
            }

            _removeFixedValue = false;
            txtCompletedDoctype.Enabled = true;
            lblRecSourceIcon.Image = null;
            _fpFromUser = null;
        }

        /// <summary>
        /// Holds the context menu and toolTip1 so Dispose(bool) releases them together.
        /// </summary>
        private IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tlpanDoctype;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ContextMenuStrip cmDel;
        private System.Windows.Forms.ToolStripMenuItem tmiSetFixedValue;
        private System.Windows.Forms.ToolStripMenuItem tmiRemoveFixedValue;
        private System.Windows.Forms.ToolStripMenuItem tmiRemoveTrainedField;
        private System.Windows.Forms.ToolStripMenuItem einfacheNormalisierungToolStripMenuItem;
        private System.Windows.Forms.Label lblRecSourceIcon;
        private System.Windows.Forms.ToolStripMenuItem formatBearbeitenToolStripMenuItem;
        private System.Windows.Forms.ToolTip toolTip1;
        private KeywordControl _keywordControl;
        private System.Windows.Forms.Label lblTop1;
        private System.Windows.Forms.Label lblKeywords;
        private System.Windows.Forms.Label lblRecognized;
        private System.Windows.Forms.Label lblRecorded;
        private System.Windows.Forms.Label lblMatchingQuote;
        private CaptureThisIconButton btnAddKeyword;
        private System.Windows.Forms.TextBox txtCompletedDoctype;
        private DevExpress.XtraEditors.ComboBoxEdit cbRecognizedDoctype;
        private System.Windows.Forms.Panel panCaption;
        private System.Windows.Forms.Label headlineLabel;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label lblCountKeyword;
        private System.Windows.Forms.TextBox txtCountMatching;
        private DevExpress.XtraEditors.CheckEdit chkShowDecisionForTraining;
        private System.Windows.Forms.Panel panMain;
        private System.Windows.Forms.ToolStripMenuItem zuTrainiertemDokumentWechselnToolStripMenuItem;
        private System.Windows.Forms.Label lblShowDecisionForTraining;
        private System.Windows.Forms.Panel panel3;

        /// <summary>
        /// Releases the designer components. The parameterless Dispose from the interface region
        /// does not call this.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. tlpanDoctype has eight columns and three rows: headers in row 0 (32
        /// px), the input row in row 1 and a 10 px spacer in row 2. AddKeyword appends further rows
        /// below these.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cmDel = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tmiSetFixedValue = new System.Windows.Forms.ToolStripMenuItem();
            this.tmiRemoveFixedValue = new System.Windows.Forms.ToolStripMenuItem();
            this.tmiRemoveTrainedField = new System.Windows.Forms.ToolStripMenuItem();
            this.einfacheNormalisierungToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.formatBearbeitenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zuTrainiertemDokumentWechselnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tlpanDoctype = new System.Windows.Forms.TableLayoutPanel();
            this.lblShowDecisionForTraining = new System.Windows.Forms.Label();
            this.lblRecSourceIcon = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this._keywordControl = new KeywordControl();
            this.lblTop1 = new System.Windows.Forms.Label();
            this.lblKeywords = new System.Windows.Forms.Label();
            this.lblRecognized = new System.Windows.Forms.Label();
            this.lblRecorded = new System.Windows.Forms.Label();
            this.lblMatchingQuote = new System.Windows.Forms.Label();
            this.btnAddKeyword = new CaptureThisIconButton();
            this.txtCompletedDoctype = new System.Windows.Forms.TextBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.txtCountMatching = new System.Windows.Forms.TextBox();
            this.lblCountKeyword = new System.Windows.Forms.Label();
            this.cbRecognizedDoctype = new DevExpress.XtraEditors.ComboBoxEdit();
            this.chkShowDecisionForTraining = new DevExpress.XtraEditors.CheckEdit();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panCaption = new System.Windows.Forms.Panel();
            this.headlineLabel = new System.Windows.Forms.Label();
            this.panMain = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.cmDel.SuspendLayout();
            this.tlpanDoctype.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbRecognizedDoctype.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkShowDecisionForTraining.Properties)).BeginInit();
            this.panCaption.SuspendLayout();
            this.panMain.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmDel
            // 
            this.cmDel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmDel.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.cmDel.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tmiSetFixedValue,
            this.tmiRemoveFixedValue,
            this.tmiRemoveTrainedField,
            this.einfacheNormalisierungToolStripMenuItem,
            this.formatBearbeitenToolStripMenuItem,
            this.zuTrainiertemDokumentWechselnToolStripMenuItem});
            this.cmDel.Name = "cmDel";
            this.cmDel.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.cmDel.ShowImageMargin = false;
            this.cmDel.Size = new System.Drawing.Size(210, 136);
            // 
            // tmiSetFixedValue
            // 
            this.tmiSetFixedValue.Name = "tmiSetFixedValue";
            this.tmiSetFixedValue.Size = new System.Drawing.Size(209, 22);
            this.tmiSetFixedValue.Text = "Wert als Fixwert übernehmen";
            // 
            // tmiRemoveFixedValue
            // 
            this.tmiRemoveFixedValue.Name = "tmiRemoveFixedValue";
            this.tmiRemoveFixedValue.Size = new System.Drawing.Size(209, 22);
            this.tmiRemoveFixedValue.Text = "Fixwert entfernen";
            // 
            // tmiRemoveTrainedField
            // 
            this.tmiRemoveTrainedField.Name = "tmiRemoveTrainedField";
            this.tmiRemoveTrainedField.Size = new System.Drawing.Size(209, 22);
            this.tmiRemoveTrainedField.Text = "Trainierten Wert entfernen";
            this.tmiRemoveTrainedField.Click += new System.EventHandler(this.tmiRemoveTrainedField_Click);
            // 
            // einfacheNormalisierungToolStripMenuItem
            // 
            this.einfacheNormalisierungToolStripMenuItem.Name = "einfacheNormalisierungToolStripMenuItem";
            this.einfacheNormalisierungToolStripMenuItem.Size = new System.Drawing.Size(209, 22);
            this.einfacheNormalisierungToolStripMenuItem.Text = "Einfache Normalisierung...";
            // 
            // formatBearbeitenToolStripMenuItem
            // 
            this.formatBearbeitenToolStripMenuItem.Name = "formatBearbeitenToolStripMenuItem";
            this.formatBearbeitenToolStripMenuItem.Size = new System.Drawing.Size(209, 22);
            this.formatBearbeitenToolStripMenuItem.Text = "Gültiges Format auswählen...";
            // 
            // zuTrainiertemDokumentWechselnToolStripMenuItem
            // 
            this.zuTrainiertemDokumentWechselnToolStripMenuItem.Name = "zuTrainiertemDokumentWechselnToolStripMenuItem";
            this.zuTrainiertemDokumentWechselnToolStripMenuItem.Size = new System.Drawing.Size(209, 22);
            this.zuTrainiertemDokumentWechselnToolStripMenuItem.Text = "zuTrainiertemDokumentWechseln";
            this.zuTrainiertemDokumentWechselnToolStripMenuItem.Click += new System.EventHandler(this.zuTrainiertemDokumentWechselnToolStripMenuItem_Click);
            // 
            // tlpanDoctype
            // 
            this.tlpanDoctype.AutoSize = true;
            this.tlpanDoctype.ColumnCount = 8;
            this.tlpanDoctype.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.tlpanDoctype.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tlpanDoctype.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tlpanDoctype.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tlpanDoctype.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tlpanDoctype.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tlpanDoctype.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tlpanDoctype.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 106F));
            this.tlpanDoctype.Controls.Add(this.panel3, 7, 1);
            this.tlpanDoctype.Controls.Add(this.lblShowDecisionForTraining, 7, 0);
            this.tlpanDoctype.Controls.Add(this.lblRecSourceIcon, 3, 1);
            this.tlpanDoctype.Controls.Add(this.panel1, 0, 1);
            this.tlpanDoctype.Controls.Add(this._keywordControl, 2, 1);
            this.tlpanDoctype.Controls.Add(this.lblTop1, 0, 0);
            this.tlpanDoctype.Controls.Add(this.lblKeywords, 2, 0);
            this.tlpanDoctype.Controls.Add(this.lblRecognized, 4, 0);
            this.tlpanDoctype.Controls.Add(this.lblRecorded, 5, 0);
            this.tlpanDoctype.Controls.Add(this.lblMatchingQuote, 6, 0);
            this.tlpanDoctype.Controls.Add(this.btnAddKeyword, 1, 1);
            this.tlpanDoctype.Controls.Add(this.txtCompletedDoctype, 5, 1);
            this.tlpanDoctype.Controls.Add(this.panel2, 6, 1);
            this.tlpanDoctype.Controls.Add(this.cbRecognizedDoctype, 4, 1);
            this.tlpanDoctype.Dock = System.Windows.Forms.DockStyle.Top;
            this.tlpanDoctype.Location = new System.Drawing.Point(0, 27);
            this.tlpanDoctype.Name = "tlpanDoctype";
            this.tlpanDoctype.RowCount = 3;
            this.tlpanDoctype.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tlpanDoctype.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpanDoctype.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tlpanDoctype.Size = new System.Drawing.Size(1253, 70);
            this.tlpanDoctype.TabIndex = 0;
            // 
            // lblShowDecisionForTraining
            // 
            this.lblShowDecisionForTraining.AutoSize = true;
            this.lblShowDecisionForTraining.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblShowDecisionForTraining.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblShowDecisionForTraining.Location = new System.Drawing.Point(1150, 0);
            this.lblShowDecisionForTraining.Name = "lblShowDecisionForTraining";
            this.lblShowDecisionForTraining.Size = new System.Drawing.Size(100, 32);
            this.lblShowDecisionForTraining.TabIndex = 10;
            this.lblShowDecisionForTraining.Text = "Pflichtfeld?";
            this.lblShowDecisionForTraining.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblRecSourceIcon
            // 
            this.lblRecSourceIcon.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblRecSourceIcon.Location = new System.Drawing.Point(448, 32);
            this.lblRecSourceIcon.Name = "lblRecSourceIcon";
            this.lblRecSourceIcon.Size = new System.Drawing.Size(26, 28);
            this.lblRecSourceIcon.TabIndex = 2;
            this.lblRecSourceIcon.DoubleClick += new System.EventHandler(this.lblRecSourceIcon_DoubleClick);
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 32);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(35, 28);
            this.panel1.TabIndex = 0;
            this.panel1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.LearningFieldElementControl_MouseClick);
            // 
            // _keywordControl
            // 
            this._keywordControl.BackColor = System.Drawing.Color.Transparent;
            this._keywordControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._keywordControl.IsAdded = false;
            this._keywordControl.Location = new System.Drawing.Point(68, 35);
            this._keywordControl.Name = "_keywordControl";
            this._keywordControl.Prefix = null;
            this._keywordControl.Size = new System.Drawing.Size(374, 22);
            this._keywordControl.TabIndex = 1;
            // 
            // lblTop1
            // 
            this.lblTop1.AutoSize = true;
            this.lblTop1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTop1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTop1.Location = new System.Drawing.Point(3, 0);
            this.lblTop1.Name = "lblTop1";
            this.lblTop1.Size = new System.Drawing.Size(29, 32);
            this.lblTop1.TabIndex = 6;
            this.lblTop1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblKeywords
            // 
            this.lblKeywords.AutoSize = true;
            this.lblKeywords.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblKeywords.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblKeywords.Location = new System.Drawing.Point(68, 0);
            this.lblKeywords.Name = "lblKeywords";
            this.lblKeywords.Size = new System.Drawing.Size(374, 32);
            this.lblKeywords.TabIndex = 7;
            this.lblKeywords.Text = "Wert(e) von Dokument";
            this.lblKeywords.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblRecognized
            // 
            this.lblRecognized.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblRecognized.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRecognized.Location = new System.Drawing.Point(480, 0);
            this.lblRecognized.Name = "lblRecognized";
            this.lblRecognized.Size = new System.Drawing.Size(374, 32);
            this.lblRecognized.TabIndex = 8;
            this.lblRecognized.Text = "Ermittelte Information";
            this.lblRecognized.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblRecorded
            // 
            this.lblRecorded.AutoSize = true;
            this.lblRecorded.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblRecorded.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRecorded.Location = new System.Drawing.Point(860, 0);
            this.lblRecorded.Name = "lblRecorded";
            this.lblRecorded.Size = new System.Drawing.Size(184, 32);
            this.lblRecorded.TabIndex = 9;
            this.lblRecorded.Text = "Erfasste Information";
            this.lblRecorded.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblMatchingQuote
            // 
            this.lblMatchingQuote.AutoSize = true;
            this.lblMatchingQuote.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMatchingQuote.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMatchingQuote.Location = new System.Drawing.Point(1050, 0);
            this.lblMatchingQuote.Name = "lblMatchingQuote";
            this.lblMatchingQuote.Size = new System.Drawing.Size(94, 32);
            this.lblMatchingQuote.TabIndex = 9;
            this.lblMatchingQuote.Text = "Trefferquote";
            this.lblMatchingQuote.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnAddKeyword
            // 
            this.btnAddKeyword.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.btnAddKeyword.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnAddKeyword.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnAddKeyword.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddKeyword.ForeColor = System.Drawing.Color.Black;
            this.btnAddKeyword.Image = null;
            this.btnAddKeyword.Location = new System.Drawing.Point(38, 35);
            this.btnAddKeyword.MaximumSize = new System.Drawing.Size(32, 25);
            this.btnAddKeyword.MinimumSize = new System.Drawing.Size(20, 20);
            this.btnAddKeyword.Name = "btnAddKeyword";
            this.btnAddKeyword.Size = new System.Drawing.Size(24, 22);
            this.btnAddKeyword.TabIndex = 0;
            this.btnAddKeyword.UseVisualStyleBackColor = false;
            this.btnAddKeyword.Click += new System.EventHandler(this.btnAddKeyword_Click);
            // 
            // txtCompletedDoctype
            // 
            this.txtCompletedDoctype.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtCompletedDoctype.Location = new System.Drawing.Point(860, 35);
            this.txtCompletedDoctype.Name = "txtCompletedDoctype";
            this.txtCompletedDoctype.Size = new System.Drawing.Size(184, 20);
            this.txtCompletedDoctype.TabIndex = 11;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.txtCountMatching);
            this.panel2.Controls.Add(this.lblCountKeyword);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(1048, 33);
            this.panel2.Margin = new System.Windows.Forms.Padding(1);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(98, 26);
            this.panel2.TabIndex = 3;
            // 
            // txtCountMatching
            // 
            this.txtCountMatching.Location = new System.Drawing.Point(4, 2);
            this.txtCountMatching.Name = "txtCountMatching";
            this.txtCountMatching.Size = new System.Drawing.Size(29, 20);
            this.txtCountMatching.TabIndex = 1;
            this.txtCountMatching.TextChanged += new System.EventHandler(this.txtCountMatching_TextChanged);
            // 
            // lblCountKeyword
            // 
            this.lblCountKeyword.AutoSize = true;
            this.lblCountKeyword.Location = new System.Drawing.Point(39, 6);
            this.lblCountKeyword.Name = "lblCountKeyword";
            this.lblCountKeyword.Size = new System.Drawing.Size(34, 13);
            this.lblCountKeyword.TabIndex = 0;
            this.lblCountKeyword.Text = "von 0";
            // 
            // cbRecognizedDoctype
            // 
            this.cbRecognizedDoctype.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbRecognizedDoctype.Location = new System.Drawing.Point(480, 35);
            this.cbRecognizedDoctype.Name = "cbRecognizedDoctype";
            this.cbRecognizedDoctype.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbRecognizedDoctype.Size = new System.Drawing.Size(374, 20);
            this.cbRecognizedDoctype.TabIndex = 2;
            this.cbRecognizedDoctype.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.cbRecognized_EditValueChanging);
            this.cbRecognizedDoctype.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cbRecognizedDoctype_KeyDown);
            // 
            // chkShowDecisionForTraining
            // 
            this.chkShowDecisionForTraining.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.chkShowDecisionForTraining.Location = new System.Drawing.Point(45, 5);
            this.chkShowDecisionForTraining.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.chkShowDecisionForTraining.Name = "chkShowDecisionForTraining";
            this.chkShowDecisionForTraining.Properties.Caption = "";
            this.chkShowDecisionForTraining.Size = new System.Drawing.Size(17, 19);
            this.chkShowDecisionForTraining.TabIndex = 1;
            this.chkShowDecisionForTraining.CheckedChanged += new System.EventHandler(this.chkIgnoreStat_CheckedChanged);
            // 
            // panCaption
            // 
            this.panCaption.Controls.Add(this.headlineLabel);
            this.panCaption.Dock = System.Windows.Forms.DockStyle.Top;
            this.panCaption.Location = new System.Drawing.Point(0, 0);
            this.panCaption.Margin = new System.Windows.Forms.Padding(0);
            this.panCaption.Name = "panCaption";
            this.panCaption.Size = new System.Drawing.Size(1253, 27);
            this.panCaption.TabIndex = 26;
            // 
            // headlineLabel
            // 
            this.headlineLabel.AutoSize = true;
            this.headlineLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.headlineLabel.Location = new System.Drawing.Point(9, 7);
            this.headlineLabel.Name = "headlineLabel";
            this.headlineLabel.Size = new System.Drawing.Size(81, 13);
            this.headlineLabel.TabIndex = 0;
            this.headlineLabel.Text = "Dokumenttyp";
            // 
            // panMain
            // 
            this.panMain.AutoSize = true;
            this.panMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panMain.Controls.Add(this.tlpanDoctype);
            this.panMain.Controls.Add(this.panCaption);
            this.panMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panMain.Location = new System.Drawing.Point(0, 0);
            this.panMain.Margin = new System.Windows.Forms.Padding(0);
            this.panMain.Name = "panMain";
            this.panMain.Size = new System.Drawing.Size(1253, 101);
            this.panMain.TabIndex = 27;
            this.panMain.Resize += new System.EventHandler(this.panMain_Resize);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.chkShowDecisionForTraining);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(1147, 32);
            this.panel3.Margin = new System.Windows.Forms.Padding(0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(106, 28);
            this.panel3.TabIndex = 1;
            // 
            // DoctypeFieldElementControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.panMain);
            this.Name = "DoctypeFieldElementControl";
            this.Size = new System.Drawing.Size(1253, 101);
            this.Enter += new System.EventHandler(this.DoctypeFieldElementControl_Enter);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.LearningFieldElementControl_MouseClick);
            this.cmDel.ResumeLayout(false);
            this.tlpanDoctype.ResumeLayout(false);
            this.tlpanDoctype.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbRecognizedDoctype.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkShowDecisionForTraining.Properties)).EndInit();
            this.panCaption.ResumeLayout(false);
            this.panCaption.PerformLayout();
            this.panMain.ResumeLayout(false);
            this.panMain.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #region -- Interface IFieldElementControl

        /// <summary>
        /// Clears data held by the control (doctype fields, the designer row, combo items, learned
        /// fields) and disposes the alternatives tooltip. It does not dispose the control or its
        /// designer components.
        /// </summary>
        public void Dispose()
        {
            // After this, ToString and the combo handler's field lookup have no DoctypeFields list
            // to work on.
            DoctypeFields = null;
            _keywordControl.Clear();

            cbRecognizedDoctype.Properties.Items.Clear();

            if (_tpAlternatives != null)
            {
                _tpAlternatives.Dispose();
            }

            if (_learnedFields != null)
            {
                _learnedFields.Clear();
            }
            _learnedFields = null;
        }

        /// <summary>
        /// The shared context menu opens at the cursor only on a right click; other buttons are
        /// ignored.
        /// </summary>
        private void LearningFieldElementControl_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Right)
                {
                    cmDel.Show(Cursor.Position);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        private void tmiRemoveTrainedField_Click(object sender, EventArgs e)
        {
            try
            {
                string mssg = TranslationService.Translate(TranslationKeys.Frage_trainierten_Wert_loeschen);
                string titel = TranslationService.Translate(TranslationKeys.Loeschen);

                // Nothing is deleted unless the user answers Yes.
                var result = MessageBoxAdapter.Show(mssg, titel, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                if (result == DialogResult.Yes)
                {
                    var learningFieldService = IoC_Kernel.Kernel.Instance.Get<ILearningFieldService>();
                    var learningFile = TrainingSession.Instance.LearningFile;

                    // Supplier training deletes from the supplier field table; every other train
                    // mode uses the cloud table.
                    var controlMode = (TrainingSession.Instance.TrainControlMode == TrainControlMode.SupplierTraining) ?
                        FieldtableType.Supplier :
                        FieldtableType.Cloud;

                    var profile = WorkingObject.Instance.ChosenProfile;

                    // eine Rule für aktuell trainiertem Doctype löschen
                    learningFieldService.DeleteTrainedDataForDoctype(learningFile.File.Id, controlMode, profile);



                    // Results are cleared for every doctype field of the profile that the file
                    // contains, not only the current one, so no stale recognition remains for
                    // another doctype.
                    var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                    // einträge in der FPD-Collection entfertne
                    var doctypeFields = fieldService.GetDoctypeFieldsForProfile(profile);
                    foreach (var doctypeField in doctypeFields)
                    {
                        if (learningFile.Fields.ContainsKey(doctypeField.Id))
                        {
                            var fpd = learningFile.Fields[doctypeField.Id];

                            fpd.ExportedResult = null;
                            fpd.FieldResultsCloud = null;
                            fpd.FieldResultsSupplier = null;
                        }
                    }


                    // Nicht sofort neu erkennen, wenn bei Trainingsaktionen
                    // keine neue Erkennung erwünscht ist.
                    if (!TrainingSession.Instance.DisableRecognitionOnTrainingAction)
                    {
                        // Recognition states are reset only when training actions may trigger
                        // recognition.
                        WorkingObject.Instance.ViewerControl.ResetAllRecognitionStates();
                    }

                    // Flags the main working object to reload its field overview.
                    WorkingObject.Instance.MustLoadFieldOverview = true;

                    // The learned fingerprint and the file's learned field are dropped before
                    // re-initializing, so Initialize does not reload the deleted keywords. If
                    // Changed is true, that Initialize call returns before reloading.
                    _fpFromLearningField = null;

                    // Sonst bleibt die Registrierung im Dokument bestehen
                    learningFile.LearningFieldForDoctype = null;

                    Initialize(learningFile, TrainControlMode.None);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Reacts only when the deleted learning field has the same Id as the file's learned
        /// doctype field. It then drops that field and rebuilds and recolors the controls.
        /// </summary>
        private void MainManagerLearningRuledDeleted(object sender, Learning.Core.IServices.Events.LearningRuleDeletedEventArgs e)
        {
            try
            {
                if (TrainingSession.Instance.LearningFile != null)
                {
                    var lf = TrainingSession.Instance.LearningFile.LearningFieldForDoctype;
                    if (e != null && lf != null)
                    {
                        if (e.LearningField.Id == lf.Id)
                        {
                            TrainingSession.Instance.LearningFile.LearningFieldForDoctype = null;
                            InitializeControls();
                            ColorControls();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        private void btnAddKeyword_Click(object sender, EventArgs e)
        {
            try
            {
                // A button-created row starts empty and has IsAdded true, which makes Modified
                // true.
                AddKeyword(null);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Appends a 26 px row and puts a new keyword row into the same column as the designer row.
        /// The new row becomes the target of LoadItems.
        /// </summary>
        private void AddKeyword(OcrItem keywordOcrItem)
        {
            if (DebugTools.IsDeveloperPC())
            {
                var text = keywordOcrItem == null ? "null" : keywordOcrItem.Text;
                DebugCTTools.WriteLine4Debug("DoctypeFieldElementControl.AddKeyword(" + text + ")", true);
            }

            // The new control goes into row RowStyles.Count - 1. Example: the three designer rows
            // plus this style give four, so the first added row lands in row 3.
            tlpanDoctype.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));

            var newControlVerfierKeyword = new KeywordControl();
            newControlVerfierKeyword.ContextMenuStrip = cmDel;
            // Rows created from a fingerprint item count as loaded, not added, so removing them
            // later sets _controlRemoved.
            newControlVerfierKeyword.IsAdded = (keywordOcrItem == null);
            _keywordControls.Add(newControlVerfierKeyword);
            // Added rows can remove themselves, feed OCR selections back and become active on
            // focus.
            newControlVerfierKeyword.RemoveBottonClicked += c_RemoveBottonClicked;
            newControlVerfierKeyword.OcrItemSelected += c_OcrItemSelected;
            newControlVerfierKeyword.Enter += c_Enter;
            newControlVerfierKeyword.Dock = DockStyle.Fill;

            if (keywordOcrItem != null)
            {
                newControlVerfierKeyword.AddItem(keywordOcrItem);
            }

            _activeKeywordControl = newControlVerfierKeyword;

            var cellPos = tlpanDoctype.GetCellPosition(_keywordControl);
            // The row index comes from the row style count, so styles and rows must stay in step;
            // RemoveKeyword removes a style for each row it removes.
            tlpanDoctype.Controls.Add(newControlVerfierKeyword, cellPos.Column, tlpanDoctype.RowStyles.Count - 1);

            // The count texts reflect the user fingerprint as it currently is. The new empty row
            // adds no combination until an item is selected.
            txtCountMatching.Text = GetCountMatchingText();
            lblCountKeyword.Text = GetLblCountKeywordText();
        }



        private void c_OcrItemSelected(object sender, OcrItemSelectedEventArgs e)
        {
            try
            {
                int matchingQuote = 0;
                if (_fpFromUser is Fingerprint userFingerprint)
                {
                    if (_fpFromUser != null)
                        matchingQuote = userFingerprint.Combinations.Count;

                    // wenn es einen Zuwachs gab, hochzählen MustMatchCount
                    if (matchingQuote != userFingerprint.Combinations.Count)
                    {
                        // zum ermittelten Wert einen hochzählen
                        userFingerprint.MustMatchCount = userFingerprint.MustMatchCount + 1;
                        if (userFingerprint.MustMatchCount > userFingerprint.Combinations.Count)
                            userFingerprint.MustMatchCount = userFingerprint.Combinations.Count;
                    }
                }

                // Rebuilds the user fingerprint from every row's current selection, carrying over
                // MustMatchCount.
                CreateUserFp();

                // Written again here so the texts also reset to "0" and the translated "von 0"
                // text when no selection is left; CreateUserFp only writes them when items exist.
                txtCountMatching.Text = GetCountMatchingText();
                lblCountKeyword.Text = GetLblCountKeywordText();

                ColorControls();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        private void c_Enter(object sender, EventArgs e)
        {
            try
            {
                // A sender that is not a KeywordControl leaves the active row null, and a later
                // LoadItems then has no row to fill.
                _activeKeywordControl = sender as KeywordControl;
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        private void c_RemoveBottonClicked(object sender, RemoveButtonClickedEventArgs e)
        {
            try
            {
                // Only rows created by AddKeyword raise this event, so the designer row is never
                // removed this way.
                RemoveKeyword(sender);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        private void RemoveKeyword(object sender)
        {
            // Any non-Control sender is ignored.
            if (!(sender is Control ctrl))
                return;

            try
            {
                // Layout is suspended while cells move, and the finally always runs the layout
                // again.
                tlpanDoctype.SuspendLayout();


                var cellPos = tlpanDoctype.GetCellPosition(ctrl);

                // Rows 0 to 2 belong to the designer layout, so the shifting below starts at row
                // 3, the first appended row. Each empty cell in the keyword column takes the
                // control from the row below. Example: A, B and C in rows 3 to 5; removing B moves
                // C up into row 4.
                tlpanDoctype.Controls.Remove(ctrl);
                // das erste Item ausgenommen müssten die anderen Tlp-Einträge hochgezogen werden
                for (int j = 3; j < tlpanDoctype.RowStyles.Count; j++)
                {

                    if (j > 0)
                    {
                        var cntrl = tlpanDoctype.GetControlFromPosition(cellPos.Column, j);
                        if (cntrl == null)
                        {
                            var c2 = tlpanDoctype.GetControlFromPosition(cellPos.Column, j + 1);
                            if (c2 != null)
                            {
                                tlpanDoctype.Controls.Add(c2, cellPos.Column, j);
                            }
                        }
                    }
                }

                // One row style is dropped for each removed control so AddKeyword's
                // RowStyles.Count - 1 placement stays aligned.
                if (cellPos.Row > 0)
                {
                    tlpanDoctype.RowStyles.RemoveAt(tlpanDoctype.RowStyles.Count - 1);
                }
                // Only removing a row that was loaded, not one added by the button, marks the
                // keywords as modified.
                if (sender is KeywordControl kwControl && !kwControl.IsAdded)
                {
                    _controlRemoved = true;
                }
                _keywordControls.Remove(sender as KeywordControl);

                // The user fingerprint is rebuilt without the removed row's selection.
                CreateUserFp();
            }
            finally
            {
                tlpanDoctype.PerformLayout();
                tlpanDoctype.ResumeLayout();
            }
        }

        private void cbRecognized_EditValueChanging(object sender, ChangingEventArgs e)
        {
            // Wenn das comboBox auf enabled gesetzt wird (14.05.10) verursacht dieser
            // Eventhandler einen Fehler 'this' kann nicht auf NULL gesetzt werden.
            if (!_initialized)
                return;

            // Changes made while events are disabled, for example SetDoctypeSelection during
            // InitializeControls, are not persisted or announced.
            if (!_eventController.AreEventsEnabled)
            {
                return;
            }

            // Items that are not Doctype instances become null. The old and new values are
            // compared by reference below.
            var newDoctype = e.NewValue as valreza.Learning.Domain.Entities.Doctypes.Doctype;
            var oldDoctype = e.OldValue as valreza.Learning.Domain.Entities.Doctypes.Doctype;

            valreza.Learning.Domain.Entities.Recognition.Field doctypeField = null;
            if (newDoctype != null)
            {
                // The doctype field whose DoctypeId matches the new doctype; it is null when the
                // profile's fields contain none for it.
                doctypeField = DoctypeFields.FirstOrDefault(c => c.DoctypeId == newDoctype.Id);
            }

            if (newDoctype != oldDoctype)
            {
                if (newDoctype != null)
                {
                    var lf = TrainingSession.Instance.LearningFile;
                    var resultService = IoC_Kernel.Kernel.Instance.Get<IResultService>();
                    // The new doctype is saved for the file's archive id through the result
                    // service, and the file's doctype field is switched to the matching field.
                    resultService.SetDoctype(lf.ArchiveId, newDoctype.Id, true);
                    lf.FieldForDoctype = doctypeField;
                }

                // The session's chosen doctype follows the combo even when the selection is
                // cleared to null.
                TrainingSession.Instance.ChosenDoctype = newDoctype;
                OnDoctypeChange(oldDoctype, newDoctype);
            }

            // Recolors on every accepted edit, even when the value did not actually change.
            ColorControls();
        }

        public List<FieldElementData> CreateFieldElementData()
        {
            var treData = new valreza.Learning.Domain.ValueObjects.Training.FieldElementData();
            treData.Fieldname = FieldName;
            treData.DisplayName = headlineLabel.Text;

            treData.CompletionError = CompletionWrong;
            treData.NotOnDocument = NotOnDocument;
            treData.NotTrainable = CannotTrain;
            treData.OcrError = OcrError;
            treData.RecognitionError = RecognitionError;
            treData.Recognized = Recognized;

            treData.DoctypeId = DoctypeId;
            treData.SetFixedValue = SetFixedValue;

            // The fixed value is the selected doctype id as text. Example: doctype 12 gives "12",
            // and no selection gives "0".
            treData.FixedValue = DoctypeId.ToString();
            treData.RemoveFixedValue = RemoveFixedValue;

            treData.TrainControlMode = TrainingSession.Instance.TrainControlMode;

            // Only in root mode does training target a specific fingerprint, the session's DMS
            // fingerprint.
            if (TrainingSession.Instance.TrainControlMode == TrainControlMode.Root)
            {
                treData.FingerprintIdToTrainOn = TrainingSession.Instance.DmsFingerprint.Id;
            }

            // The user fingerprint object itself is handed on. Giving it the learned fingerprint's
            // Id below changes this same instance.
            treData.Fingerprint = _fpFromUser;

            if (treData.Fingerprint != null && _fpFromLearningField != null)
            {
                treData.Fingerprint.Id = _fpFromLearningField.Id;
            }
            treData.LearningField = TrainingSession.Instance.LearningFile.LearningFieldForDoctype;

            // True only when the user fingerprint is a Fingerprint with at least one combination.
            bool hasCombinations = (treData.Fingerprint as Fingerprint)?.Combinations.Any() == true;
            if (treData.LearningField != null && hasCombinations)
            {
                // Seite des gelernten Feldes auf die Seite der ersten Kombination setzen
                var comb = (treData.Fingerprint as Fingerprint).Combinations.FirstOrDefault();
                if (comb != null)
                {
                    // Changes the session's learned field so its page matches the page of the
                    // first combination.
                    treData.LearningField.PageNo = comb.Page;
                }

            }

            treData.ValueEqualsCompletion = CompletionAndTrainingOrRecognitionEqual;
            // Training is requested when the keywords differ from the learned or recognized ones,
            // rows were added or removed, or the user changed the capture.
            treData.DoTraining = IsTrained || Modified || Changed;
            treData.FieldId = FieldId;
            treData.TrainedOnDocument = LearningField != null ? true : false;
            treData.ProcessingData = TrainingSession.Instance.LearningFile.FieldProcessingDataForDoctype;
            var fpd = new List<FieldElementData>();
            fpd.Add(treData);
            return fpd;
        }

        /// <summary>
        /// Liefert die im Viewer hervorzuhebenden Bereiche der Keywords
        /// </summary>
        public List<HighlightRegion> GetRegionsToDraw(bool hasControlFocus)
        {
            // The color is chosen once and applies to every region in the returned list.
            var hrl = new List<HighlightRegion>();
            var frbf = GetColor4ViewerRegions(hasControlFocus);

            try
            {
                if (TrainingSession.Instance.LearningFile != null)
                {
                    var ercr = TrainingSession.Instance.LearningFile.ExportedResultForDoctype;
                    if (ercr != null && ercr.DoctypeFingerprintResult != null)
                    {
                        // Recognition regions are drawn only while the user has not trained
                        // something different. When there are any, they are returned alone and the
                        // user fingerprint is not drawn.
                        if (!IsTrained)
                        {
                            if (Recognized)
                            {
                                var combs = ercr.DoctypeFingerprintResult.Combinations;
                                if (combs != null && combs.Any())
                                {
                                    foreach (var z in combs)
                                    {
                                        // Region ids are the prefix plus FieldId. Example: field
                                        // 42 gives "ValueRegion4DoctypeId42" for recognition
                                        // regions, while user regions use "ValueRegion4Doctype42".
                                        var hr = new HighlightRegion("ValueRegion4DoctypeId" + FieldId.ToString(), z.Region, frbf, z.Page);
                                        hrl.Add(hr);
                                    }
                                    return hrl;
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

            try
            {
                // User keyword regions use each OCR item's OriginalRegion. Errors in either phase
                // are only logged, so a partial list can be returned.
                if (_fpFromUser != null)
                {
                    IEnumerable<OcrItem> kombinations = _fpFromUser.GetOcrItems();
                    if (kombinations != null)
                    {
                        foreach (var kombination in kombinations)
                        {
                            var hr = new HighlightRegion("ValueRegion4Doctype" + FieldId.ToString(), kombination.OriginalRegion, frbf, kombination.Page);
                            hrl.Add(hr);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }



            return hrl;
        }

        /// <summary>
        /// Ermittelt die Farbe der Bereiche im Viewer
        /// </summary>
        /// <returns></returns>
        private Color GetColor4ViewerRegions(bool hasControlFocus)
        {
            // Nach dem aktuellen Status unter Berücksichtigung des Focus ein Farbton wählen.
            Color returnColor;
            // Focus always wins with the selected color. Otherwise a trained state gives the
            // trained color and anything else the recognized color.
            if (hasControlFocus)
            {
                returnColor = ColorLibrary.selectedValue;
            }
            else
            {
                returnColor = IsTrained ? ColorLibrary.trainedValue : ColorLibrary.recognizedValue;
            }

            return returnColor;
        }
        #endregion

        /// <summary>
        /// -1 when the file has no doctype field. The value is also used in highlight region ids.
        /// </summary>
        public int FieldId
        {
            get
            {
                if (TrainingSession.Instance.LearningFile.FieldForDoctype != null)
                {
                    return TrainingSession.Instance.LearningFile.FieldForDoctype.Id;
                }

                return -1;
            }
        }

        /// <summary>
        /// Wired to Enter in the designer. Activation is suppressed when the field cannot be
        /// trained, and errors are only logged.
        /// </summary>
        private void DoctypeFieldElementControl_Enter(object sender, EventArgs e)
        {
            try
            {
                if (!_cannotTrain)
                {
                    OnFieldElementControlActivated(e);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Reads the learning tool's doctype from the file each time and does not depend on the
        /// combo selection.
        /// </summary>
        public valreza.Learning.Domain.Entities.Doctypes.Doctype RecognizedDoctype
        {
            get
            {
                if (TrainingSession.Instance.LearningFile != null)
                    return TrainingSession.Instance.LearningFile.GetDoctypeForLearningTool();
                return null;
            }
        }

        private void txtCountMatching_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Ignores text written by code while events are disabled, as well as empty text
                // and the case where no doctype is selected.
                if (!_eventController.AreEventsEnabled)
                    return;
                var text = txtCountMatching.Text;
                if (string.IsNullOrEmpty(text))
                {
                    return;
                }
                if (Doctype == null)
                {
                    return;
                }

                string header;
                string message;
                // Non-integer input shows a hint and leaves MustMatchCount unchanged.
                if (!int.TryParse(text, out int value))
                {
                    header = TranslationService.Translate(TranslationKeys.Hinweis);
                    message = TranslationService.Translate(TranslationKeys.MatchingQuote_Eingabe_Ganzzahl);
                    MessageBoxAdapter.Show(message, header, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    return;
                }
                // 0 shows a hint and rewrites the text to "1". When events are enabled, that
                // rewrite runs this handler again and sets the count to 1.
                if (value == 0)
                {
                    header = TranslationService.Translate(TranslationKeys.Hinweis);
                    message = TranslationService.Translate(TranslationKeys.MatchingQuote_mindestens_1);
                    MessageBoxAdapter.Show(message, header, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    txtCountMatching.Text = "1";
                    return;
                }
                // The count may not exceed the number of combinations. Example: with 3
                // combinations, typing 4 shows the limit 3 and keeps the old count.
                if (_fpFromUser is Fingerprint userFingerprint)
                {
                    if (value > userFingerprint.Combinations.Count)
                    {
                        header = TranslationService.Translate(TranslationKeys.Hinweis);
                        message = string.Format(TranslationService.Translate(TranslationKeys.Wert_kleiner_gleich), userFingerprint.Combinations.Count);
                        MessageBoxAdapter.Show(message, header, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        return;
                    }

                    // A valid value is stored directly on the user fingerprint and kept by later
                    // CreateUserFp rebuilds.
                    userFingerprint.MustMatchCount = value;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Returns "0" without a user fingerprint. Otherwise it clamps MustMatchCount in place: 0
        /// or a value above the combination count becomes the count, as long as there is at least
        /// one combination. Example: 0 with 4 combinations becomes 4; 5 with 3 combinations becomes
        /// 3.
        /// </summary>
        private string GetCountMatchingText()
        {
            if (_fpFromUser == null)
                return "0";

            var userFingerprint = _fpFromUser as Fingerprint;
            if (userFingerprint != null && (userFingerprint.MustMatchCount == 0 || userFingerprint.MustMatchCount > userFingerprint.Combinations.Count))
            {
                if (userFingerprint.Combinations.Count > 0)
                    userFingerprint.MustMatchCount = userFingerprint.Combinations.Count;
            }

            return userFingerprint?.MustMatchCount.ToString();
        }

        /// <summary>
        /// Shows the translated "von" word followed by the number of combinations in the user
        /// fingerprint, for example "von 3".
        /// </summary>
        private string GetLblCountKeywordText()
        {
            if (_fpFromUser == null)
                return TranslationService.Translate(TranslationKeys.Von_null);

            return TranslationService.Translate(TranslationKeys.von) + " " + (_fpFromUser as Fingerprint).Combinations.Count;
        }

        /// <summary>
        /// Unchecked means the fields are ignored for statistics. The change is written only for
        /// user clicks, not for values set by code.
        /// </summary>
        private void chkIgnoreStat_CheckedChanged(object sender, EventArgs e)
        {
            if (!_eventController.AreEventsEnabled)
                return;

            bool ignore = false;
            try
            {
                var me = sender as CheckEdit;
                if (me != null)
                {
                    ignore = !me.Checked;
                }

                var supplier = TrainingSession.Instance.CurrentSupplierInTraining;
                var supplierId = supplier.Id;
                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                // The setting is written for every doctype field, not just the current one, for
                // the current supplier, client and profile.
                var fields = fieldService.GetDoctypeFields();

                var fieldIds = fields.Select(c => c.Id).ToList();

                var statService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();
                // The flag passed is true when recognition is allowed on training actions,
                // followed by -1 and the ignore value.
                statService.SetIgnoringField(fieldIds,
                    supplierId, TrainingSession.Instance.ClientId, WorkingObject.Instance.ChosenProfile.Id,
                    !TrainingSession.Instance.DisableRecognitionOnTrainingAction,
                    -1,
                    ignore);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Gibt an, ob die Erfassung durch den Benutzer verändert wurde
        /// </summary>
        public bool Changed { get; set; }


        /// <summary>
        /// Lädt OcrItems in die Elementsteuerung und markiert die Erfassung als geändert.
        /// </summary>
        /// <param name="ocrItems"></param>
        /// <param name="selectedRegion"></param>
        public void LoadItems(OcrItem[] ocrItems, Rectangle? selectedRegion)
        {
            // This overload always marks the capture as changed, which later blocks
            // re-initialization and requests training.
            LoadItems(ocrItems, selectedRegion, true);
        }

        private void cbRecognizedDoctype_KeyDown(object sender, KeyEventArgs e)
        {
            // Every key press is swallowed, so the doctype can only be changed by picking from the
            // drop-down list.
            e.SuppressKeyPress = true;
            e.Handled = true;
        }

        /// <summary>
        /// Re-entrancy guard: setting panMain.Height raises Resize again, and the flag stops that
        /// nested call.
        /// </summary>
        private bool _panMainResizeing = false;
        private ToolTip _tpAlternatives;
        private bool _noEvent;
        private ToolTip tpEnableWarning;

        private void panMain_Resize(object sender, EventArgs e)
        {
            if (_panMainResizeing)
                return;

            try
            {
                _panMainResizeing = true;

                // The main panel is sized to the table plus the caption. Example: 70 + 27 gives
                // 97.
                int actHeight = tlpanDoctype.Height + panCaption.Height;

                panMain.Height = actHeight;
            }
            finally
            {
                _panMainResizeing = false;
            }
        }

        private void zuTrainiertemDokumentWechselnToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same navigation as double-clicking the source icon.
            GoToTrainedDocument();
        }

        private void GoToTrainedDocument()
        {
            try
            {
                var ercr = TrainingSession.Instance.LearningFile.ExportedResultForDoctype;
                // Navigation only happens for supplier-learning results with a positive learning
                // field id; cloud and script results do nothing.
                if (ercr != null && ercr.RecognitionSource == RecognitionSource.SupplierLearning
                    && ercr.LearningFieldId > 0)
                {
                    var service = IoC_Kernel.Kernel.Instance.Get<ILearningFieldService>();

                    var lf = service.GetLearningField(ercr.LearningFieldId, FieldtableType.Supplier);

                    TrainingGoToHelper.GoToLearningFieldDocument(lf);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex,false);
            }
        }

        /// <summary>
        /// Fixed group name reported to the caption-label grouping interface.
        /// </summary>
        public string GroupName => "SubDoctype";

        public string GetHeadline()
        {
            // Returns the translated headline, which is the "Dokumenttyp" key after Translate.
            return headlineLabel.Text;
        }

        /// <summary>
        /// Blendet die Überschrift ein
        /// </summary>
        public void ShowCaption()
        {
            panCaption.Visible = true;
        }

        /// <summary>
        /// Blendet die Überschrift aus
        /// </summary>
        public void HideCaption()
        {
            panCaption.Visible = false;
        }

        /// <summary>
        /// Blendet den Labelbereich fuer Feldnamen ein
        /// </summary>
        public void ShowFieldCaption()
        {
        }

        /// <summary>
        /// Blendet den Labelbereich fuer Feldnamen aus
        /// </summary>
        public void HideFieldCaption()
        {
        }

        /// <summary>
        /// Blendet die Spalte des Ermittelten ein
        /// </summary>
        public void ShowRecognizedLabel()
        {
            lblRecognized.Visible = true;
        }

        /// <summary>
        /// Blendet die Spalte des Ermittelten aus
        /// </summary>
        public void HideRecognizedLabel()
        {
            lblRecognized.Visible = false;
        }

        /// <summary>
        /// Blendet die Spalte des Erfassten ein
        /// </summary>
        public void ShowRecordedLabel()
        {
            lblRecorded.Visible = true;
        }

        /// <summary>
        /// Blendet die Spalte des Erfassten aus
        /// </summary>
        public void HideRecordedLabel()
        {
            lblRecorded.Visible = false;
        }

        /// <summary>
        /// Legt den Text fuer den Feldnamen fest
        /// </summary>
        /// <param name="labelText">Text des Labels</param>
        public void SetCaptionLabel(string labelText)
        {
        }

        private void lblRecSourceIcon_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicking the recognition source icon opens the document the doctype was
            // learned on, when there is one.
            GoToTrainedDocument();
        }
    }
}

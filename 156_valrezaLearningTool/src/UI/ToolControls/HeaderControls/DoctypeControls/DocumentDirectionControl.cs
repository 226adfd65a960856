/*
 * A WinForms user control that shows the document direction (incoming, outgoing or unknown)
 * recognized for the current learning file, next to the completed value, in a training header. The
 * constructor translates captions, loads the field through GetField and lays out the columns.
 * Initialize then loads the recognition result in InitializeControls, colors the boxes in
 * ColorControls and sets visibility for the chosen doctype. State is shared through
 * TrainingSession.Instance: the learning file, the completed-column setting and the doctype
 * control whose DoctypeChanged event re-runs SetVisibility. Click, focus and enter events all
 * raise FieldElementControlActivated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Presentation.Layout;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Training;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Training;
using valreza.Translation;
using Ninject;

namespace valreza.LearningTool.UI.ToolControls.HeaderControls.DoctypeControls
{
    public sealed partial class DocumentDirectionControl : ControlBase, IFieldElementControl, ITrainingCaptionLabelGroupControl, ICanShowAsReadonly
    {
        #region private fields

        static readonly ILog _log = LogManager.GetLogger(typeof(DoctypeFieldElementControl));
        List<Doctype> _doctypesForProfile;
        readonly IEventController _eventController;
        Field _field;
        bool _noEvent;
        bool _ocrError;
        bool _notOnDocument;
        bool _completionWrong;
        bool _recognitionError;
        bool _eventsSetted;
        bool _noCompletion;
        RecognitionResult _recognitionResult;

        /// <summary>
        /// Filled by Translate; each direction has two keys, its enum name and its German word,
        /// both mapping to the same translated text, so a lookup succeeds with either form of key.
        /// </summary>
        Dictionary<string,string> _documentInputTypes;
        /// <summary>
        /// Parsed from the recognition result's Text in InitializeControls; stays Unknown when no
        /// result is found.
        /// </summary>
        DocumentInputType _recognizedDocumentDirection;
        /// <summary>
        /// Parsed from the recognition result's CompletionText; ColorControls compares it with the
        /// recognized direction.
        /// </summary>
        DocumentInputType _completedDocumentDirection;

        private bool _controlRemoved = false;
        #endregion private fields

        #region properties
        /// <summary>
        /// Returns a new instance docked to the top, with a margin of 3 left, 10 top, 3 right and 5
        /// bottom.
        /// </summary>
        public static DocumentDirectionControl CreateDocumentDirectionControl()
        {
            var control = new DocumentDirectionControl
            {
                Margin = new System.Windows.Forms.Padding(3, 10,  3, 5),
                Dock = System.Windows.Forms.DockStyle.Top,
            };
            return control;
        }
        public bool Initialized { get; set; }

        /// <summary>
        /// GetField is called before _field.DisplayName is read, so the field must be loaded by
        /// then; there is no null check, so the field service has to return a field for
        /// "DocumentInputType".
        /// </summary>
        private void Translate()
        {
            lblRecognized.Text = TranslationService.Translate(TranslationKeys.Ermittelte_Regelfelder);
            lblRecorded.Text = TranslationService.Translate(TranslationKeys.Erfasstes_Regelfeld);

            GetField();
            headlineLabel.Text = _field.DisplayName;
            lblFieldCaption.Text = _field.DisplayName;

            // InitializeControls looks up values by the enum's ToString(), while the German keys
            // accept already-German texts.
            _documentInputTypes = new Dictionary<string, string>
            {
                { DocumentInputType.Unknown.ToString(), TranslationService.Translate("Unbekannt")},
                { "Unbekannt", TranslationService.Translate("Unbekannt")},
                { DocumentInputType.Outgoing.ToString(), TranslationService.Translate("Ausgangsdokument")},
                { "Ausgangsdokument", TranslationService.Translate("Ausgangsdokument")},
                { DocumentInputType.Incoming.ToString(), TranslationService.Translate("Eingangsdokument")},
                { "Eingangsdokument", TranslationService.Translate("Eingangsdokument")},
            };
        }   
        /// <summary>
        /// In design mode or inside Visual Studio the constructor stops after InitializeComponent,
        /// leaving _eventController null and skipping translation, menus and the session
        /// subscription.
        /// </summary>
        public DocumentDirectionControl()
        {
            InitializeComponent();

            if (DesignMode || DebugTools.IsVisualStudio)
                return;

            Translate();

            _eventController = new EventController(this, "");

            // The same context menu is attached to the text box, the table and the control itself,
            // so a right click anywhere shows it.
            tbRecognizedDirection.ContextMenuStrip = cmDel;
            tableLayoutPanel1.ContextMenuStrip = cmDel;
            ContextMenuStrip = cmDel;

            Initialized = false;
            SetTooltips();
            FormatColumns();
            // Keeps the completed column in step with the session setting; the handler simply
            // re-runs FormatColumns.
            TrainingSession.Instance.ShowCompletedValueColumnChangedEvent += OnShowCompletedValueColumnChangedEvent;
        }

        private void OnShowCompletedValueColumnChangedEvent(object sender, EventArgs e)
        {
            FormatColumns();
        }

        /// <summary>
        /// Resizes the column that holds lblRecorded (column 4, 20 percent in the designer). When
        /// the setting is on, it gets 20 percent and the completed box is shown; when off, it gets
        /// an absolute width of 0 and the box is hidden. GetColumn returns -1 for a control outside
        /// the table, which the check skips.
        /// </summary>
        public void FormatColumns()
        {
            int iCol = tableLayoutPanel1.GetColumn(lblRecorded);

            if (iCol >= 0)
            {
                var colStyle = tableLayoutPanel1.ColumnStyles[iCol];

                if (TrainingSession.Instance.ShowCompletedValueColumn)
                {
                    colStyle.SizeType = SizeType.Percent;
                    colStyle.Width = 20.0F;
                    tbCompletedDirection.Visible = true;
                }
                else
                {
                    colStyle.SizeType = SizeType.Absolute;
                    colStyle.Width = 0.0F;
                    tbCompletedDirection.Visible = false;
                }
            }
        }

        /// <summary>
        /// No image regions are highlighted for this field, so null is returned.
        /// </summary>
        public List<HighlightRegion> GetRegionsToDraw(bool hasControlFocus)
        {
            return null;
        }

        public int FieldId { get; }
        public bool CannotTrain { get; private set; } = true;
        /// <summary>
        /// Reads the learning file's SetFixedValueForDoctype flag; false when no learning file is
        /// loaded.
        /// </summary>
        public bool SetFixedValue
        {
            get
            {
                if (TrainingSession.Instance.LearningFile != null)
                {
                    return TrainingSession.Instance.LearningFile.SetFixedValueForDoctype;                    
                }

                return false;
            }
        }
        public bool RemoveFixedValue { get; private set; }

        /// <summary>
        /// -1 means the value is not tied to any page.
        /// </summary>
        public int Page { get { return -1; } }

        #endregion properties

        #region events

        public event FieldElementControlActivatedEventHandler FieldElementControlActivated;

        #endregion events

        #region events methods
        public List<FieldElementData> CreateFieldElementData()
        {
            return null;
        }
        /// <summary>
        /// The null-conditional call means no subscribers is not an error.
        /// </summary>
        private void OnFieldElementControlActivated(EventArgs e)
        {
            FieldElementControlActivated?.Invoke(this, e);
        }
        #endregion events methods

        #region private methods

        /// <summary>
        /// Clears the icon and tooltip, then colors both boxes in the neutral training color. The
        /// recognition source helper supplies color, icon and tooltip text from _recognitionResult.
        /// The completed box is recolored only when its direction is not Unknown: equal to the
        /// recognized direction gives the RecognizedByTraining color, otherwise Wrong. Example:
        /// recognized Incoming, completed Outgoing gives the Wrong color.
        /// </summary>
        public void ColorControls()
        {
            toolTip1.RemoveAll();
            lblRecSourceIcon.Image = null;
            LayoutContainer layoutContainer = LayoutContainer.CurrentLayoutContainer;


            // The reset matters mainly for the completed box, which keeps the neutral color when
            // its direction is Unknown.
            tbRecognizedDirection.BackColor = layoutContainer.ColorsForTraining_None;
            tbCompletedDirection.BackColor = layoutContainer.ColorsForTraining_None;

            // source of the recognized value
            valreza.CaptureThis.Common.Recognition.RecognitionSourceHelper.GetColorIconAndText(_recognitionResult, out var color, out var image, out var message, LayoutContainer.ImageSize.S16X16);

            tbRecognizedDirection.BackColor = color;
            lblRecSourceIcon.Image = image;
            toolTip1.SetToolTip(lblRecSourceIcon, message);

            // BackColor of the completed value
            if (_completedDocumentDirection != DocumentInputType.Unknown)
            {
                tbCompletedDirection.BackColor = _completedDocumentDirection.Equals(_recognizedDocumentDirection)
                    ? layoutContainer.ColorsForTraining_RecognizedByTraining : layoutContainer.ColorsForTraining_Wrong;
            }
        }

        /// <summary>
        /// toolTip1 is already created by InitializeComponent, so the factory only runs if it is
        /// null.
        /// </summary>
        private void SetTooltips()
        {
            if (toolTip1 == null)
            {
                toolTip1 = ToolTipFactory.CreateWithDefaultLayout();
            }
        }

        /// <summary>
        /// Runs with the event controller's events disabled; the finally block re-enables them even
        /// if loading throws.
        /// </summary>
        private void InitializeControls()
        {
            try
            {
                _eventController.DisableEvents();

                lblRecSourceIcon.Image = null;
                GetField();

                // Reset first, so a file with no result for this field shows empty boxes rather
                // than values from an earlier file.
                _recognizedDocumentDirection = DocumentInputType.Unknown;
                _completedDocumentDirection = DocumentInputType.Unknown;
                _recognitionResult = null;

                // in either archive module or new Folders in workflow export module
                // 'Les' field may not be exported and recognition result may not be stored as internalFieldName key
                // so do it in two(or three) ways
                if (_field != null && TrainingSession.Instance.LearningFile != null)
                {
                    var learningFile = TrainingSession.Instance.LearningFile;
                    
                    // First attempt: an entry keyed by the field's Id.
                    if (learningFile.Fields.TryGetValue(_field.Id, out FieldProcessingData processingData))
                    {
                        _recognitionResult = processingData.ExportedResult;
                    }
                    
                    // check if the field name key has another id(starts with 'VIRT') or has no id
                    // two keys may have same 'InternalName' value with a difference of "Field.Id" property
                    else if (learningFile.Fields.Any(f => f.Value.InternalFieldName == _field.InternalName 
                                                          && f.Value.ExportedResult != null))
                    {
                        // Uses the same predicate as the Any check above, so a match exists and
                        // FirstOrDefault never yields a default entry here.
                        _recognitionResult = learningFile.Fields
                            .FirstOrDefault( f => f.Value.InternalFieldName == _field.InternalName
                                                  && f.Value.ExportedResult != null).Value.ExportedResult;
                    }
                    
                    else if (learningFile.RecognitionDocument != null)
                    {
                        // Last attempt: the recognition document's final result by internal name;
                        // this may still leave the result null.
                        _recognitionResult = learningFile.RecognitionDocument.GetFinalResultByInternalName(_field.InternalName);
                    }

                    if (_recognitionResult != null)
                    {
                        // Both directions are parsed with FromString from the result's Text and
                        // CompletionText.
                        _recognizedDocumentDirection =
                            _recognitionResult.Text.FromString();
                        _completedDocumentDirection =
                            _recognitionResult.CompletionText.FromString();
                    }
                }

                // The translated text is blanked when it reads "unknown" or "unbekannt" in any
                // letter case, so an Unknown direction shows an empty box. Example: Unknown maps
                // to the translation of "Unbekannt", which then becomes an empty string.
                var textForKey = DictionaryValueByKeyLoader.GetTextByKey(_documentInputTypes, _recognizedDocumentDirection.ToString());

                if (textForKey.Equals("unknown", StringComparison.OrdinalIgnoreCase) ||
                    textForKey.Equals("unbekannt", StringComparison.OrdinalIgnoreCase))
                {
                    textForKey = String.Empty;
                }

                tbRecognizedDirection.Text = textForKey;

                textForKey =DictionaryValueByKeyLoader.GetTextByKey(_documentInputTypes, _completedDocumentDirection.ToString());

                if (textForKey.Equals("unknown", StringComparison.OrdinalIgnoreCase) ||
                    textForKey.Equals("unbekannt", StringComparison.OrdinalIgnoreCase))
                {
                    textForKey = String.Empty;
                }

                tbCompletedDirection.Text = textForKey;

                #region event registrations
                // Removing the handler before adding it keeps exactly one subscription however
                // often InitializeControls runs.
                if (TrainingSession.Instance.DoctypeFieldElementControl != null)
                {
                    TrainingSession.Instance.DoctypeFieldElementControl.DoctypeChanged -= DoctypeFieldElementControl_DoctypeChanged;
                    TrainingSession.Instance.DoctypeFieldElementControl.DoctypeChanged += DoctypeFieldElementControl_DoctypeChanged;
                } 
                #endregion
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        private void DoctypeFieldElementControl_DoctypeChanged(object sender, DoctypeChangedEventArgs e)
        {
            SetVisibility(e.NewDoctype);
        }

        /// <summary>
        /// Takes the relevant fields from the doctype's ActiveFields, or from the chosen profile
        /// when the doctype is null. The control is visible only when the field exists, is among
        /// those fields by Id, has ShowInTraining set and the session's ShowRuleFields is on.
        /// </summary>
        public void SetVisibility(Doctype doctype)
        {
            IProfileService profileService = Kernel.Instance.Get<IProfileService>();
            List<Field> relevantFields = doctype?.ActiveFields ??
                profileService.GetRelevantFieldsForProfile(WorkingObject.Instance.ChosenProfile);

            Field field = GetField();

            this.Visible = field != null 
                && relevantFields.Any(x => x.Id == field.Id)
                && field.ShowInTraining && TrainingSession.Instance.ShowRuleFields;
        }
        #endregion private methods

        #region public methods
        /// <summary>
        /// Returns without any work when Changed is set, so a changed control keeps its content. A
        /// null learningFile throws. InitializeControls must come before ColorControls, because the
        /// colors depend on the result and directions it loads.
        /// </summary>
        public new void Initialize(LearningFile learningFile, TrainControlMode mode)
        {
            if (Changed)
                return;

            if (learningFile == null)
                throw new ArgumentNullException("learningFile");

            try
            {
                _eventController.DisableEvents();
                Enabled = true;

                InitializeControls();
                ColorControls();

                SetVisibility(TrainingSession.Instance.ChosenDoctype);
                Initialized = true;
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        /// <summary>
        /// Fetches the "DocumentInputType" field from the IoC kernel's field service once and
        /// caches it; if the service returns null, the next call tries again.
        /// </summary>
        public Field GetField()
        {
            if (_field == null)
            {
                IFieldService fieldService = Kernel.Instance.Get<IFieldService>();
                var field = fieldService.GetField("DocumentInputType");
                _field = field;
            }
            return _field;
        }

        /// <summary>
        /// Resets state flags and clears the shown values and icon; CannotTrain returns to true and
        /// Initialized to false, while _field and _recognitionResult are kept.
        /// </summary>
        public void ClearData()
        {
            Initialized = false;
            _eventsSetted = false;

            _ocrError = false;
            _notOnDocument = false;
            _completionWrong = false;
            CannotTrain = true;
            _recognitionError = false;
            RemoveFixedValue = false;

            lblRecSourceIcon.Image = null;

            _recognizedDocumentDirection = DocumentInputType.Unknown;
            _completedDocumentDirection = DocumentInputType.Unknown;

            tbRecognizedDirection.Text = "";
            tbCompletedDirection.Text = "";
        }

        /// <summary>
        /// Clears _field, so a later GetField fetches it again, and resets both directions and
        /// boxes.
        /// </summary>
        public void Dispose()
        {
            _field = null;
            _recognizedDocumentDirection = DocumentInputType.Unknown;
            _completedDocumentDirection = DocumentInputType.Unknown;

            tbRecognizedDirection.Text = "";
            tbCompletedDirection.Text = "";
        }
        #endregion public methods

        private void DoctypeFieldElementControl_Enter(object sender, EventArgs e)
        {
            OnFieldElementControlActivated(e);
        }
        public bool Changed { get; set; }

        public void LoadItems(OcrItem[] ocrItems, Rectangle? selectedRegion)
        {
        }

        /// <summary>
        /// Every key press in the recognized box is swallowed, so the keyboard cannot change its
        /// text.
        /// </summary>
        private void cbRecognizedDoctype_KeyDown(object sender, KeyEventArgs e)
        {
            e.SuppressKeyPress = true;
            e.Handled = true;
        }

        private void cbRecognizedDoctype_TextChanged(object sender, EventArgs e)
        {
        }

        private void DocumentDirectionControl_GotFocus(object sender, EventArgs e)
        {
            OnFieldElementControlActivated(e);
        }

        private void DocumentDirectionControl_Click(object sender, EventArgs e)
        {
            OnFieldElementControlActivated(e);
        }

        private void tbRecognizedDirection_Click(object sender, EventArgs e)
        {
            OnFieldElementControlActivated(e);
        }

        #region Implementation of ITrainingCaptionLabelGroupControl

        /// <summary>
        /// A fixed group name for this control.
        /// </summary>
        public string GroupName => "DocumentDirection";

        /// <summary>
        /// Returns the headline text, which Translate sets to the field's display name.
        /// </summary>
        public string GetHeadline()
        {
            return headlineLabel.Text;
        }

        public void ShowCaption()
        {
            panCaption.Visible = true;
        }

        public void HideCaption()
        {
            panCaption.Visible = false;
        }

        public void ShowFieldCaption()
        {
            lblFieldCaption.Visible = true;
        }

        public void HideFieldCaption()
        {
            lblFieldCaption.Visible = false;
        }

        public void ShowRecognizedLabel()
        {
            lblRecognized.Visible = true;
        }

        public void HideRecognizedLabel()
        {
            lblRecognized.Visible = false;
        }

        public void ShowRecordedLabel()
        {
            lblRecorded.Visible = true;
        }

        public void HideRecordedLabel()
        {
            lblRecorded.Visible = false;
        }

        /// <summary>
        /// Replaces the field caption that Translate set to the field's display name.
        /// </summary>
        public void SetCaptionLabel(string labelText)
        {
            lblFieldCaption.Text = labelText;
        }
        /// <summary>
        /// Toggles Enabled on both boxes; the completed box starts disabled in the designer, so
        /// passing false enables it.
        /// </summary>
        public void ShowAsReadonly(bool showAsReadonly)
        {
            tbRecognizedDirection.Enabled = !showAsReadonly;
            tbCompletedDirection.Enabled = !showAsReadonly;
        }
        #endregion Implementation of ITrainingCaptionLabelGroupControl
    }
}

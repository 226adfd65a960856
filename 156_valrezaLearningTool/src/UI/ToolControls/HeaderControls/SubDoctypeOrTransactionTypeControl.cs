/*
 * Shows one rule field of the current learning file, either TransactionType or SubDoctype
 * depending on a profile setting. It puts the recognized value next to the completed value and has
 * a checkbox that marks the field as counting for the supplier's statistics. Initialize turns
 * events off and runs InitializeControls to resolve the field and its RecognitionResult. It then
 * runs ColorControls to paint the boxes and source icon and SetVisibility to apply the doctype,
 * and turns events back on in a finally block. Once a learning file is loaded, the control also
 * reacts to DoctypeChanged of the session's doctype control. The width of the completed-value
 * column follows TrainingSession's ShowCompletedValueColumn flag through FormatColumns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Ninject;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Presentation.Layout;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Training;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Training;
using valreza.Translation;

namespace valreza.LearningTool.UI.ToolControls.HeaderControls
{
    /// <summary>
    /// Implements the field-element, caption-group and read-only contracts. Several of those
    /// members return null or -1 here because the control only displays a recognized value and
    /// marks no page regions.
    /// </summary>
    public sealed class SubDoctypeOrTransactionTypeControl : ControlBase, IFieldElementControl, ITrainingCaptionLabelGroupControl, ICanShowAsReadonly
    {
        private List<Doctype> _doctypesForProfile;
        private bool _completionWrong;
        private bool _eventsSetted;
        private bool _noCompletion;
        private bool _notOnDocument;
        private bool _ocrError;
        private bool _recognitionError;
        /// <summary>
        /// Result shown in both text boxes and used to choose the source icon and background color.
        /// InitializeControls resets it to null before each lookup, so a failed lookup shows empty
        /// boxes instead of the previous file's value.
        /// </summary>
        private RecognitionResult _recognitionResult;

        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private ContextMenuStrip cmDel;
        private Label lblRecSourceIcon;
        private ToolTip toolTip1;
        private Label lblRecognized;
        private TextBox tbRecognizedValue;
        private Panel panCaption;
        private Label headlineLabel;
        private TextBox tbCompletedValue;
        private CheckEdit chkShowDecisionForTraining;
        private Label lblRecorded;
        private Label lblFieldCaption;
        private Label lblShowDecisionForTraining;
        private IContainer components = null;

        /// <summary>
        /// Set true only at the end of a successful Initialize. The constructor and ClearData set
        /// it back to false.
        /// </summary>
        public bool Initialized { get; set; }

        /// <summary>
        /// Overwrites the designer's default label texts with translated ones. The mandatory-field
        /// label gets a question mark appended.
        /// </summary>
        private void Translate()
        {
            lblRecognized.Text = TranslationService.Translate(TranslationKeys.Ermittelte_Regelfelder);
            lblRecorded.Text = TranslationService.Translate(TranslationKeys.Erfasstes_Regelfeld);
            lblShowDecisionForTraining.Text = TranslationService.Translate(TranslationKeys.Pflichtfeld) + "?";
        }

        /// <summary>
        /// Starts true, and ClearData sets it back to true.
        /// </summary>
        public bool CannotTrain { get; private set; } = true;
        private readonly IEventController _eventController;
        private Learning.Domain.Entities.Recognition.Field _field;
        private bool _noEvent;
        private bool _controlRemoved = false;
        private Dictionary<string, string> _documentInputTypes;

        /// <summary>
        /// The top margin of 10 and bottom margin of 5 separate stacked controls, and DockStyle.Top
        /// stacks each new instance under the previous one.
        /// </summary>
        public static SubDoctypeOrTransactionTypeControl CreateSubDoctypeAndTransactionTypeControl()
        {
            var control = new SubDoctypeOrTransactionTypeControl
            {
                Margin = new Padding(3, 10, 3, 5),
                Dock = DockStyle.Top
            };

            return control;
        }

        public SubDoctypeOrTransactionTypeControl()
        {
            InitializeComponent();

            // In the designer or under Visual Studio, the constructor stops here, so no
            // translation, event controller, tooltips or session subscription are set up.
            if (DesignMode || DebugTools.IsVisualStudio)
                return;

            Translate();

            _eventController = new EventController(this, "");

            Initialized = false;

            SetTooltips();
            FormatColumns();

            // Keeps the completed-value column in step with the session-wide flag for the lifetime
            // of the control.
            TrainingSession.Instance.ShowCompletedValueColumnChangedEvent += OnShowCompletedValueColumnChangedEvent;
        }

        private void OnShowCompletedValueColumnChangedEvent(object sender, EventArgs e)
        {
            FormatColumns();
        }

        /// <summary>
        /// Looks up the column that holds lblRecorded, which is column 4 with a 20 percent width in
        /// the layout. When the flag is on, that column is restored to 20 percent and the box is
        /// shown. When it is off, the column becomes 0 pixels wide and the box is hidden, so the
        /// recognized column takes the space. GetColumn returns -1 if the label is not in the
        /// panel, and the guard then skips the change.
        /// </summary>
        public void FormatColumns()
        {
            var columnIndexLblRecorded = tableLayoutPanel1.GetColumn(lblRecorded);
            if (columnIndexLblRecorded >= 0)
            {
                var colStyleFine = tableLayoutPanel1.ColumnStyles[columnIndexLblRecorded];
                if (TrainingSession.Instance.ShowCompletedValueColumn)
                {
                    colStyleFine.SizeType = SizeType.Percent;
                    colStyleFine.Width = 20f;
                    tbCompletedValue.Visible = true;
                }
                else
                {
                    colStyleFine.SizeType = SizeType.Absolute;
                    colStyleFine.Width = 0f;
                    tbCompletedValue.Visible = false;
                }
            }
        }

        public List<HighlightRegion> GetRegionsToDraw(bool hasControlFocus)
        {
            return null;
        }

        /// <summary>
        /// Has no setter or initializer, so it stays 0.
        /// </summary>
        public int FieldId { get; }
        public bool SetFixedValue { get; } = false;
        public bool RemoveFixedValue { get; private set; }
        public int Page
        {
            get { return -1; }
        }

        public event FieldElementControlActivatedEventHandler FieldElementControlActivated;

        public List<FieldElementData> CreateFieldElementData()
        {
            return null;
        }

        private void OnFieldElementControlActivated(EventArgs e)
        {
            FieldElementControlActivated?.Invoke(this, e);
        }

        /// <summary>
        /// Clears old tooltips and icon and resets both boxes to the neutral color before applying
        /// the new result. This means a call with a null result leaves no stale coloring. The
        /// recognized box gets the source color only when it has text. The completed box is colored
        /// only when both boxes have text, compared without regard to case. For example, "A" and
        /// "a" get the recognized-by-training color, while "A" and "B" get the wrong color.
        /// </summary>
        public void ColorControls()
        {
            toolTip1.RemoveAll();
            lblRecSourceIcon.Image = null;
            var cl = LayoutContainer.CurrentLayoutContainer;
            tbRecognizedValue.BackColor = cl.ColorsForTraining_None;
            tbCompletedValue.BackColor = cl.ColorsForTraining_None;

            valreza.CaptureThis.Common.Recognition.RecognitionSourceHelper.GetColorIconAndText(_recognitionResult, out var bgColor, out var img, out var text, LayoutContainer.ImageSize.S16X16);

            lblRecSourceIcon.Image = img;
            toolTip1.SetToolTip(lblRecSourceIcon, text);

            if (!string.IsNullOrEmpty(tbRecognizedValue.Text))
            {
                tbRecognizedValue.BackColor = bgColor;
                if (!string.IsNullOrEmpty(tbCompletedValue.Text))
                {
                    tbCompletedValue.BackColor = tbCompletedValue.Text.Equals(tbRecognizedValue.Text, StringComparison.OrdinalIgnoreCase)
                        ? cl.ColorsForTraining_RecognizedByTraining
                        : cl.ColorsForTraining_Wrong;
                }
            }
        }

        /// <summary>
        /// The checkbox gets its own ToolTip instance, so toolTip1.RemoveAll in ColorControls does
        /// not clear it.
        /// </summary>
        private void SetTooltips()
        {
            if (toolTip1 == null)
            {
                toolTip1 = ToolTipFactory.CreateWithDefaultLayout();
            }

            var toolTipDecisionForTraining = ToolTipFactory.CreateWithDefaultLayout();
            toolTipDecisionForTraining.SetToolTip(chkShowDecisionForTraining, TranslationService.Translate(TranslationKeys.Pflichtfeld_für_Quote_Dokumentenfelder));
        }

        private void InitializeControls()
        {
            //Initialisiere mit Default-Werten
            lblRecSourceIcon.Image = null;

            var fieldService = Kernel.Instance.Get<IFieldService>();

            // The profile setting picks the internal field name. If the setting is absent, it
            // defaults to false, which selects SubDoctype.
            if (ProfileExtension.GetCustomSettingValue<bool>(WorkingObject.Instance.ChosenProfile, ProfileCustomSettingConstants.CAN_USE_JALRETOR, false))
            {
                _field = fieldService.GetFieldByInternalName("TransactionType");
            }
            else
            {
                _field = fieldService.GetFieldByInternalName("SubDoctype");
            }
            
            _recognitionResult = null;

            if (_field != null)
            {
                headlineLabel.Text = _field.DisplayName;
                lblFieldCaption.Text = _field.DisplayName;

                var statisticService = Kernel.Instance.Get<IStatisticService>();
                var supplier = TrainingSession.Instance.CurrentSupplierInTraining;
                if (supplier != null && TrainingSession.Instance.LearningFile != null)
                {
                    // The checkbox is only preset when a supplier is in training and a learning
                    // file is loaded. Otherwise it keeps its previous state.
                    chkShowDecisionForTraining.Checked = statisticService.IsEnabledForStatistic(_field.Id, supplier.Id, TrainingSession.Instance.LearningFile.LearningToolDoctypeId);
                }

                if (TrainingSession.Instance.LearningFile != null)
                {
                    var learningFile = TrainingSession.Instance.LearningFile;
                    // Looks up the result in order: first by field id, then the first field with
                    // the same internal name that has an exported result, then the recognition
                    // document's final result. If all three miss, the result stays null.
                    if (learningFile.Fields.TryGetValue(_field.Id, out var fieldResult))
                    {
                        _recognitionResult = fieldResult.ExportedResult;
                    }
                    else if (learningFile.Fields.Any(f => f.Value.InternalFieldName == _field.InternalName && f.Value.ExportedResult != null))
                    {
                        _recognitionResult = learningFile.Fields.First(f => f.Value.InternalFieldName == _field.InternalName && f.Value.ExportedResult != null).Value.ExportedResult;
                    }
                    else if (learningFile.RecognitionDocument != null)
                    {
                        _recognitionResult = learningFile.RecognitionDocument.GetFinalResultByInternalName(_field.InternalName);
                    }

                    if (TrainingSession.Instance.DoctypeFieldElementControl != null)
                    {
                        // Unsubscribes before subscribing so that repeated Initialize calls attach
                        // the handler only once.
                        TrainingSession.Instance.DoctypeFieldElementControl.DoctypeChanged -= DoctypeFieldElementControl_DoctypeChanged;
                        TrainingSession.Instance.DoctypeFieldElementControl.DoctypeChanged += DoctypeFieldElementControl_DoctypeChanged;
                    }
                }
            }
            // Value-list fields show the display value of the value row, and other fields show the
            // raw text. A null result or a null _field ends in empty strings.
            if (_field != null && _field.IsValueList)
            {
                tbRecognizedValue.Text = _recognitionResult?.InternalValueRow?.DisplayValue ?? string.Empty;
                tbCompletedValue.Text = (_recognitionResult?.CompletionInternalValue as IValueRow)?.DisplayValue ?? string.Empty;
            }
            else
            {
                tbRecognizedValue.Text = _recognitionResult?.Text ?? string.Empty;
                tbCompletedValue.Text = _recognitionResult?.CompletionText ?? string.Empty;
            }
        }

        private void DoctypeFieldElementControl_DoctypeChanged(object sender, DoctypeChangedEventArgs e)
        {
            SetVisibility(e.NewDoctype);
        }

        /// <summary>
        /// With a null doctype, the profile's relevant fields decide instead of the doctype's
        /// active fields. The control is visible only when all four conditions hold. For example, a
        /// field that is in ActiveFields but has ShowInTraining false stays hidden. A null _field
        /// short-circuits to hidden before the lambda reads its Id.
        /// </summary>
        public void SetVisibility(Doctype doctype)
        {
            var profileService = Kernel.Instance.Get<IProfileService>();

            var relevantFields = doctype?.ActiveFields
                ?? profileService.GetRelevantFieldsForProfile(WorkingObject.Instance.ChosenProfile);

            Visible = _field != null && relevantFields.Any(x => x.Id == _field.Id)  &&  _field.ShowInTraining && TrainingSession.Instance.ShowRuleFields;
        }

        public void Initialize(LearningFile learningFile, TrainControlMode mode)
        {
            // When Changed is true, the method returns before the null check, so a null
            // learningFile is not rejected in that case. The values themselves come from
            // TrainingSession.Instance.LearningFile, not from this parameter.
            if (Changed)
                return;

            if (learningFile == null)
                throw new ArgumentNullException(nameof(learningFile));

            try
            {
                // Events are off while InitializeControls presets the checkbox, so
                // chkIgnoreStat_CheckedChanged does not write that preset back to the statistic
                // service.
                _eventController.DisableEvents();

                Enabled = true;

                InitializeControls();
                ColorControls();

                SetVisibility(TrainingSession.Instance.ChosenDoctype);

                Initialized = true;
            }
            finally
            {
                // Runs even when initialization throws, so the checkbox responds to the user
                // again.
                _eventController.EnableEvents();
            }
        }

        /// <summary>
        /// Resets the flags and text boxes. It leaves _field, _recognitionResult and the checkbox
        /// state as they are.
        /// </summary>
        public void ClearData()
        {
            Initialized = false;
            _eventsSetted = false;
            _ocrError = false; ;
            _notOnDocument = false;
            _completionWrong = false;
            CannotTrain = true;
            _recognitionError = false;
            RemoveFixedValue = false;
            lblRecSourceIcon.Image = null;
            tbRecognizedValue.Text = "";
            tbCompletedValue.Text = "";
        }

        /// <summary>
        /// Hides the inherited Dispose method and only clears the field and texts. A call through
        /// an IDisposable or Component reference reaches the inherited Dispose instead, which ends
        /// in the override below.
        /// </summary>
        public new void Dispose()
        {
            _field = null;
            tbRecognizedValue.Text = "";
            tbCompletedValue.Text = "";
        }

        /// <summary>
        /// Enter, GotFocus and Click are all wired to this activation, so one user action can raise
        /// FieldElementControlActivated more than once.
        /// </summary>
        private void Control_Enter(object sender, EventArgs e)
        {
            OnFieldElementControlActivated(e);
        }

        /// <summary>
        /// When true, Initialize leaves the current display untouched.
        /// </summary>
        public bool Changed { get; set; }

        public void LoadItems(OcrItem[] ocrItems, Rectangle? selectedRegion)
        {
        }

        private void Control_GotFocus(object sender, EventArgs e)
        {
            OnFieldElementControlActivated(e);
        }

        private void Control_Click(object sender, EventArgs e)
        {
            OnFieldElementControlActivated(e);
        }

        private void tbRecognizedValue_Click(object sender, EventArgs e)
        {
            OnFieldElementControlActivated(e);
        }

        /// <summary>
        /// Checked means the field is mandatory, so the ignore flag passed on is the negated
        /// Checked value. The call also uses the supplier, client and profile ids and the inverse
        /// of DisableRecognitionOnTrainingAction. Any exception is passed to HandleException with
        /// false rather than thrown.
        /// </summary>
        private void chkIgnoreStat_CheckedChanged(object sender, EventArgs e)
        {
            if (!_eventController.AreEventsEnabled) return;

            try
            {
                if (!(sender is CheckEdit checkEdit) || _field == null)
                {
                    return;
                }
                var suppId = TrainingSession.Instance.CurrentSupplierInTraining.Id;
                var statisticService = Kernel.Instance.Get<IStatisticService>();
                statisticService.SetIgnoringField(new List<int> { _field.Id }, suppId, TrainingSession.Instance.ClientId, WorkingObject.Instance.ChosenProfile.Id, !TrainingSession.Instance.DisableRecognitionOnTrainingAction, -1, !checkEdit.Checked);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Stays "SubDoctype" even when the profile setting resolved the field to TransactionType.
        /// </summary>
        public string GroupName
        {
            get { return "SubDoctype"; }
        }

        /// <summary>
        /// Returns the field's display name after InitializeControls finds the field, otherwise the
        /// layout's default text.
        /// </summary>
        public string GetHeadline()
        {
            return headlineLabel.Text;
        }

        /// <summary>
        /// panCaption holds headlineLabel above the table. Hiding it leaves the value rows in
        /// place.
        /// </summary>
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
        /// The next InitializeControls that finds a field overwrites this text with the field's
        /// display name.
        /// </summary>
        public void SetCaptionLabel(string labelText)
        {
            lblFieldCaption.Text = labelText;
        }

        /// <summary>
        /// tbCompletedValue starts disabled in the layout, so ShowAsReadonly(false) is what enables
        /// it.
        /// </summary>
        public void ShowAsReadonly(bool showAsReadonly)
        {
            tbRecognizedValue.Enabled = !showAsReadonly;
            tbCompletedValue.Enabled = !showAsReadonly;
        }

        /// <summary>
        /// Releases the container that owns cmDel and toolTip1, then the base control.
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
        /// The table has seven columns: 65 px, 40 percent for the caption, 32 px for the source
        /// icon, 40 percent for the recognized value, 20 percent for the completed value, 100 px,
        /// and 102 px for the checkbox. Row 0 holds the headers, row 1 holds the values, and row 2
        /// is a 10 px spacer.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            cmDel = new ContextMenuStrip(components);
            tableLayoutPanel1 = new TableLayoutPanel();
            lblRecognized = new Label();
            tbRecognizedValue = new TextBox();
            tbCompletedValue = new TextBox();
            chkShowDecisionForTraining = new CheckEdit();
            lblRecorded = new Label();
            lblFieldCaption = new Label();
            panel1 = new Panel();
            lblRecSourceIcon = new Label();
            lblShowDecisionForTraining = new Label();
            toolTip1 = new ToolTip(components);
            panCaption = new Panel();
            headlineLabel = new Label();
            tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)chkShowDecisionForTraining.Properties).BeginInit();
            panel1.SuspendLayout();
            panCaption.SuspendLayout();
            SuspendLayout();
            // 
            // cmDel
            // 
            cmDel.ImageScalingSize = new Size(24, 24);
            cmDel.Name = "cmDel";
            cmDel.Size = new Size(61, 4);
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.ColumnCount = 7;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 65f));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40f));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 32f));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40f));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20f));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100f));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 102f));
            tableLayoutPanel1.Controls.Add(lblRecognized, 3, 0);
            tableLayoutPanel1.Controls.Add(tbRecognizedValue, 3, 1);
            tableLayoutPanel1.Controls.Add(tbCompletedValue, 4, 1);
            tableLayoutPanel1.Controls.Add(lblRecorded, 4, 0);
            tableLayoutPanel1.Controls.Add(lblFieldCaption, 1, 1);
            tableLayoutPanel1.Controls.Add(panel1, 2, 1);
            tableLayoutPanel1.Controls.Add(lblShowDecisionForTraining, 6, 0);
            tableLayoutPanel1.Controls.Add(chkShowDecisionForTraining, 6, 1);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 20);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 3;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 10f));
            tableLayoutPanel1.Size = new Size(974, 51);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // lblRecognized
            // 
            lblRecognized.AutoSize = true;
            lblRecognized.Dock = DockStyle.Fill;
            lblRecognized.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblRecognized.Location = new Point(370, 0);
            lblRecognized.Name = "lblRecognized";
            lblRecognized.Size = new Size(264, 13);
            lblRecognized.TabIndex = 8;
            lblRecognized.Text = " Ermitteltes Fachwissen";
            lblRecognized.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // tbRecognizedValue
            // 
            tbRecognizedValue.Dock = DockStyle.Fill;
            tbRecognizedValue.Location = new Point(370, 16);
            tbRecognizedValue.Name = "tbRecognizedValue";
            tbRecognizedValue.ReadOnly = true;
            tbRecognizedValue.Size = new Size(264, 20);
            tbRecognizedValue.TabIndex = 2;
            tbRecognizedValue.Click += tbRecognizedValue_Click;
            // 
            // tbCompletedValue
            // 
            tbCompletedValue.Dock = DockStyle.Fill;
            tbCompletedValue.Enabled = false;
            tbCompletedValue.Location = new Point(640, 16);
            tbCompletedValue.Name = "tbCompletedValue";
            tbCompletedValue.ReadOnly = true;
            tbCompletedValue.Size = new Size(129, 20);
            tbCompletedValue.TabIndex = 12;
            // 
            // chkShowDecisionForTraining
            // 
            chkShowDecisionForTraining.Anchor = AnchorStyles.None;
            chkShowDecisionForTraining.Location = new Point(915, 17);
            chkShowDecisionForTraining.Name = "chkShowDecisionForTraining";
            chkShowDecisionForTraining.Size = new Size(15, 19);
            chkShowDecisionForTraining.TabIndex = 13;
            chkShowDecisionForTraining.CheckedChanged += chkIgnoreStat_CheckedChanged;
            // 
            // lblRecorded
            // 
            lblRecorded.AutoSize = true;
            lblRecorded.Dock = DockStyle.Fill;
            lblRecorded.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblRecorded.Location = new Point(640, 0);
            lblRecorded.Name = "lblRecorded";
            lblRecorded.Size = new Size(129, 13);
            lblRecorded.TabIndex = 14;
            lblRecorded.Text = "Erfasstes Fachwissen";
            // 
            // lblFieldCaption
            // 
            lblFieldCaption.AutoSize = true;
            lblFieldCaption.Dock = DockStyle.Fill;
            lblFieldCaption.Location = new Point(68, 16);
            lblFieldCaption.Margin = new Padding(3, 3, 3, 6);
            lblFieldCaption.Name = "lblFieldCaption";
            lblFieldCaption.Size = new Size(264, 19);
            lblFieldCaption.TabIndex = 15;
            lblFieldCaption.Text = "Unterdokumenttyp";
            lblFieldCaption.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // panel1
            // 
            panel1.Controls.Add(lblRecSourceIcon);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(335, 13);
            panel1.Margin = new Padding(0);
            panel1.Name = "panel1";
            panel1.Size = new Size(32, 28);
            panel1.TabIndex = 0;
            // 
            // lblRecSourceIcon
            // 
            lblRecSourceIcon.Dock = DockStyle.Fill;
            lblRecSourceIcon.Location = new Point(0, 0);
            lblRecSourceIcon.Name = "lblRecSourceIcon";
            lblRecSourceIcon.Size = new Size(32, 28);
            lblRecSourceIcon.TabIndex = 2;
            // 
            // lblShowDecisionForTraining
            // 
            lblShowDecisionForTraining.AutoSize = true;
            lblShowDecisionForTraining.Dock = DockStyle.Fill;
            lblShowDecisionForTraining.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblShowDecisionForTraining.Location = new Point(875, 0);
            lblShowDecisionForTraining.Name = "lblShowDecisionForTraining";
            lblShowDecisionForTraining.Size = new Size(96, 13);
            lblShowDecisionForTraining.TabIndex = 16;
            lblShowDecisionForTraining.Text = "Pflichtfeld?";
            lblShowDecisionForTraining.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // panCaption
            // 
            panCaption.AutoSize = true;
            panCaption.Controls.Add(headlineLabel);
            panCaption.Dock = DockStyle.Top;
            panCaption.Location = new Point(0, 0);
            panCaption.Margin = new Padding(0);
            panCaption.Name = "panCaption";
            panCaption.Size = new Size(974, 20);
            panCaption.TabIndex = 26;
            // 
            // headlineLabel
            // 
            headlineLabel.AutoSize = true;
            headlineLabel.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
            headlineLabel.Location = new Point(9, 7);
            headlineLabel.Name = "headlineLabel";
            headlineLabel.Size = new Size(110, 13);
            headlineLabel.TabIndex = 0;
            headlineLabel.Text = "Unterdokumenttyp";
            // 
            // SubDoctypeOrTransactionTypeControl
            // 
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Controls.Add(tableLayoutPanel1);
            Controls.Add(panCaption);
            Name = "SubDoctypeOrTransactionTypeControl";
            Size = new Size(974, 71);
            Click += Control_Click;
            Enter += Control_Enter;
            GotFocus += Control_GotFocus;
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((ISupportInitialize)chkShowDecisionForTraining.Properties).EndInit();
            panel1.ResumeLayout(false);
            panCaption.ResumeLayout(false);
            panCaption.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}

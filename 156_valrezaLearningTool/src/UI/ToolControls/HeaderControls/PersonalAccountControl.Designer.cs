namespace valreza.LearningTool.UI.ToolControls.HeaderControls;

using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Training;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Controls.ValueLists;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Training;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.AF.Common.PageOcr;
using valreza.Learning.WinForms.ValueLists;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.XtraEditors;
using AF.Common.Logging;
using AF.Presentation;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.CaptureThis.Common.Presentation.Layout;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.Translation;
using Ninject;
using IoC_Kernel = valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.ImageViewer;
using Field = valreza.Learning.Domain.Entities.Recognition.Field;

/// <summary>
/// The personal account control.
/// </summary>
public sealed class PersonalAccountControl : ControlBase, IFieldElementControl, CanReactOnDoctypeChanged, ITrainingCaptionLabelGroupControl, ICanShowAsReadonly
{
    private static readonly ILog _log = LogManager.GetLogger(typeof(AddressTrainingControl));
    List<Doctype> _doctypesForProfile;
    private bool _completionWrong;

    private bool _eventsSetted;
    private bool _noCompletion;
    private bool _notOnDocument;
    private bool _ocrError;
    private bool _recognitionError;
    private RecognitionResult _recognitionResult;
    private readonly IEventController _eventController;
    private Field _field;
    private bool _noEvent;
    Dictionary<string, string> _documentInputTypes;
    private Panel panelRecognizedValue;
    private Panel panelCompletedValue;
    private TableLayoutPanel tableLayoutPanel1;
    private Panel pnlRecSourceIcon;
    private ContextMenuStrip cmDel;
    private Label lblRecSourceIcon;
    private ToolTip toolTip1;
    private Label lblRecorded;
    private Label lblRecognized;
    private TextBox tbRecognizedValue;
    private Panel panCaption;
    private Label headlineLabel;
    private TextBox tbCompletedValue;
    private CheckEdit chkShowDecisionForTraining;
    private Label lblFieldCaption;
    private Label lblShowDecisionForTraining;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private IContainer components = null;

    /// <summary>
    /// This method is the factory method for the PersonalAccountControl
    /// </summary>
    /// <returns>Solid initialized personal account control</returns>
    public static PersonalAccountControl CreatePersonalAccountControl()
    {
        PersonalAccountControl newControl = new PersonalAccountControl
                                            {
                                                Margin = new Padding(3, 10, 3, 5),
                                                Dock = DockStyle.Top
                                            };
        return newControl;
    }

    /// <summary>
    /// The initialized.
    /// </summary>
    public bool Initialized { get; set; }

    public bool CannotTrain { get; private set; } = true;

    private bool _controlRemoved;

    /// <summary>
    ///  Creates and initializes a new instance of a personal account control
    /// </summary>
    public PersonalAccountControl()
    {
        this.InitializeComponent();
      
        if (!this.DesignMode && !DebugTools.IsVisualStudio)
        {
            this._eventController = new EventController(this, "");
            this.Initialized = false;
            this.Translate();
            this.FormatColumns();
            TrainingSession.Instance.ShowCompletedValueColumnChangedEvent += this.OnShowCompletedValueColumnChangedEvent;
        }
    }

    private void Translate()
    {
        this.lblRecognized.Text = this.TranslationService.Translate(TranslationKeys.Ermitteltes_Regelfeld);
        this.lblRecorded.Text = this.TranslationService.Translate(TranslationKeys.Erfasstes_Regelfeld);
        this.lblShowDecisionForTraining.Text = this.TranslationService.Translate(TranslationKeys.Pflichtfeld) + "?";
    }

    private void OnShowCompletedValueColumnChangedEvent(object sender, EventArgs e)
    {
        this.FormatColumns();
    }

    public void FormatColumns()
    {
        try
        {
            int column = this.tableLayoutPanel1.GetColumn(this.lblRecorded);
            if (column < 0)
            {
                return;
            }

            ColumnStyle colCompleted = this.tableLayoutPanel1.ColumnStyles[column];
            if (TrainingSession.Instance.ShowCompletedValueColumn)
            {
                colCompleted.SizeType = SizeType.Percent;
                colCompleted.Width = 20;
                this.tbCompletedValue.Visible = true;
            }
            else
            {
                colCompleted.SizeType = SizeType.Absolute;
                colCompleted.Width = 0;
                this.tbCompletedValue.Visible = false;
            }
        }
        catch (Exception ex)
        {
            _log.Error(ex);
        }
    }

    /// <summary>
    /// This method gets the field of control
    /// </summary>
    /// <returns>field</returns>
    public Field GetField()
    {
        if (this._field == null)
        {
            IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            Field comField = fieldService.GetField("PersonalAccount");
            this._field = comField;
        }

        return this._field;
    }

    // Get the field to draw the highlight region
    public List<HighlightRegion> GetRegionsToDraw(bool hasControlFocus)
    {
        return null;
    }

    public int FieldId { get; }
    public bool SetFixedValue { get => false; }
    public bool RemoveFixedValue { get; private set; }

    public int Page
    {
        get
        {
            return -1;
        }
    }

    /// <summary>
    /// This event occures when the control is selected
    /// </summary>
    public event FieldElementControlActivatedEventHandler FieldElementControlActivated;

    public List<FieldElementData> CreateFieldElementData()
    {
        return null;
    }

    /// <summary>
    /// this method raises the event that a field element control is connected with string and point
    /// </summary>
    /// <param name="e">event arguments</param>
    private void OnFieldElementControlActivated(EventArgs e)
    {
        if (this.FieldElementControlActivated != null)
        {
            this.FieldElementControlActivated(this, e);
        }
    }

    /// <summary>
    /// This method sets color to recognized and completion value
    /// </summary>
    public void ColorControls()
    {
        this.toolTip1.RemoveAll();

        this.lblRecSourceIcon.Image = null;
        LayoutContainer layout = LayoutContainer.CurrentLayoutContainer;
        this.tbRecognizedValue.BackColor = layout.ColorsForTraining_None;
        this.tbCompletedValue.BackColor = layout.ColorsForTraining_None;
        Color color;
        Image icon;
        string recognitionSource;
        valreza.CaptureThis.Common.Recognition.RecognitionSourceHelper.GetColorIconAndText(this._recognitionResult, out color, out icon, out recognitionSource, LayoutContainer.ImageSize.S16X16);
        this.lblRecSourceIcon.Image = icon;
        this.toolTip1.SetToolTip(this.lblRecSourceIcon, recognitionSource);
        if (!string.IsNullOrEmpty(this.tbRecognizedValue.Text))
        {
            this.tbRecognizedValue.BackColor = color;
            if (!string.IsNullOrEmpty(this.tbCompletedValue.Text))
            {
                this.tbCompletedValue.BackColor = this.tbCompletedValue.Text.Equals(this.tbRecognizedValue.Text, StringComparison.OrdinalIgnoreCase) ? layout.ColorsForTraining_RecognizedByTraining : layout.ColorsForTraining_Wrong;
            }
        }
    }

    private void SetTooltips()
    {
        if (this.toolTip1 == null)
        {
            this.toolTip1 = ToolTipFactory.CreateWithDefaultLayout();
        }

        ToolTip tt = ToolTipFactory.CreateWithDefaultLayout();
        tt.SetToolTip(this.chkShowDecisionForTraining, this.TranslationService.Translate(TranslationKeys.Pflichtfeld_für_Quote_Regelfelder));
    }

    /// <summary>
    /// This method initializes the lable, text boxes and sets their tag
    /// </summary>
    /// 
    private void InitializeControls()
    {
        this.lblRecSourceIcon.Image = null;
        IFieldService service = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
        this._field = service.TryGetFieldByInternalName(this.GroupName);

        this.lblFieldCaption.Text = this._field?.DisplayName;

        this._recognitionResult = null;

        if (this._field != null)
        {
            IStatisticService statService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();
            Learning.Domain.Entities.Suppliers.Supplier currentSupplier = TrainingSession.Instance.CurrentSupplierInTraining;
            if (currentSupplier != null && TrainingSession.Instance.LearningFile != null)
            {
                this.chkShowDecisionForTraining.Checked = statService.IsEnabledForStatistic(this._field.Id, currentSupplier.Id, TrainingSession.Instance.LearningFile.LearningToolDoctypeId);
            }

            if (TrainingSession.Instance.LearningFile != null)
            {
                LearningFile tmpLearningFile = TrainingSession.Instance.LearningFile;
                FieldProcessingData ocrField;
                if (tmpLearningFile.Fields.TryGetValue(this._field.Id, out ocrField))
                {
                    this._recognitionResult = ocrField.ExportedResult;
                }
                else if (tmpLearningFile.Fields.Any(f => f.Value.InternalFieldName == this._field.InternalName && f.Value.ExportedResult != null))
                {
                    this._recognitionResult = tmpLearningFile.Fields.First(f => f.Value.InternalFieldName == this._field.InternalName && f.Value.ExportedResult != null).Value.ExportedResult;
                }
                else if (tmpLearningFile.RecognitionDocument != null)
                {
                    //In der "statischen" Ansicht stehen die Ergebnisse aus dem RecognitionDocument zur Verfügung
                    this._recognitionResult = tmpLearningFile.RecognitionDocument.GetFinalResultByInternalName(this._field.InternalName);
                }
            }
        }

        IValueRow completion = this._recognitionResult?.InternalValueRow;

        this.tbRecognizedValue.Text = completion?.DisplayValue ?? string.Empty;
        this.tbRecognizedValue.Tag = completion;
        ContextMenuStrip cmRecognizedValue = new ContextMenuStrip();
        string strMasterDataDetails = this.TranslationService.Translate(TranslationKeys.Stammdaten_anzeigen);
        string strEditSynonyms = this.TranslationService.Translate(TranslationKeys.Synonyms_Edit);

        if (completion != null)
        {
            cmRecognizedValue.Items.Add(new ToolStripMenuItem(strMasterDataDetails, null, this.RecognizedMasterDataDetailsClicked));
        }
        cmRecognizedValue.Items.Add(new ToolStripMenuItem(strEditSynonyms, null, this.RecognizedEditSynonymsClicked));
        this.panelRecognizedValue.ContextMenuStrip = cmRecognizedValue;

        IValueRow completionValue = this._recognitionResult?.CompletionInternalValue as IValueRow;

        this.tbCompletedValue.Text = completionValue?.DisplayValue ?? string.Empty;
        this.tbCompletedValue.Tag = completionValue;
        ContextMenuStrip cmCompletedValue = new ContextMenuStrip();

        if (completionValue != null)
        {
            cmCompletedValue.Items.Add(new ToolStripMenuItem(strMasterDataDetails, null, this.CompletedMasterDataDetailsClicked));
        }

        cmCompletedValue.Items.Add(new ToolStripMenuItem(strEditSynonyms, null, this.CompletedEditSynonymsClicked));
        this.panelCompletedValue.ContextMenuStrip = cmCompletedValue;
    }

    private void RecognizedMasterDataDetailsClicked(object sender, EventArgs e)
    {
        IValueRow irRow = this._recognitionResult?.InternalValue as IValueRow;
        if (irRow != null)
        {
            ValueListRowDetailsDialog dialog = new ValueListRowDetailsDialog();
            dialog.Initialize(this._field, irRow);
            dialog.ShowDialog();
        }
    }

    private void CompletedMasterDataDetailsClicked(object sender, EventArgs e)
    {
        IValueRow irRow = this._recognitionResult?.CompletionInternalValue as IValueRow;
        if (irRow != null)
        {
            ValueListRowDetailsDialog dialog = new ValueListRowDetailsDialog();
            dialog.Initialize(this._field, irRow);
            dialog.ShowDialog();
        }
    }

    /// <summary>
    /// This method initializes the control
    /// </summary>
    /// <param name="learningFile">learning file</param>
    public void Initialize(LearningFile learningFile, TrainControlMode mode)
    {
        if (Changed) return;
        if (learningFile == null)
        {
            throw new ArgumentNullException("learningFile");
        }

        this.SetTooltips();
        try
        {
            this._eventController.DisableEvents();
            this.Enabled = true;
            this.InitializeCompletionBehavior();
            this.InitializeControls();
            this.ColorControls();

            if (TrainingSession.Instance.DoctypeFieldElementControl != null)
            {
                TrainingSession.Instance.DoctypeFieldElementControl.DoctypeChanged -= this.DoctypeFieldElementControl_DoctypeChanged;
                TrainingSession.Instance.DoctypeFieldElementControl.DoctypeChanged += this.DoctypeFieldElementControl_DoctypeChanged;
            }
            this.Initialized = true;
        }
        finally
        {
            this._eventController.EnableEvents();
        }
    }

    private void DoctypeFieldElementControl_DoctypeChanged(object sender, DoctypeChangedEventArgs e)
    {
        this.SetVisibility(e.NewDoctype);
    }

    public void SetVisibility(Doctype doctype)
    {
        IProfileService profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
        List<Field> fldsRelevant = doctype?.ActiveFields ?? profileService.GetRelevantFieldsForProfile(WorkingObject.Instance.ChosenProfile);
        Field fldAddress = this.GetField();

        this.Visible = fldAddress != null &&
                       fldsRelevant.Any(x => x.Id == fldAddress.Id) &&
                       fldAddress.ShowInTraining &&
                       TrainingSession.Instance.ShowRuleFields;
    }

    /// <summary>
    /// This method clears the controls
    /// </summary>
    public void ClearData()
    {
        this.Initialized = false;
        this._eventsSetted = false;

        this._ocrError = false;
        this._notOnDocument = false;
        this._completionWrong = false;
        this.CannotTrain = true;
        this._recognitionError = false;

        this.RemoveFixedValue = false;

        this.lblRecSourceIcon.Image = null;
        this.tbRecognizedValue.Text = "";
        this.tbCompletedValue.Text = "";
    }

    public void Dispose()
    {
        this._field = null;
        this.tbRecognizedValue.Text = "";
        this.tbCompletedValue.Text = "";
    }

    private void Control_Enter(object sender, EventArgs e)
    {
        this.OnFieldElementControlActivated(e);
    }

    public bool Changed { get; set; }

    public void LoadItems(OcrItem[] ocrItems, Rectangle? selectedRegion)
    {
    }

    private void Control_GotFocus(object sender, EventArgs e)
    {
        this.OnFieldElementControlActivated(e);
    }

    private void Control_Click(object sender, EventArgs e)
    {
        this.OnFieldElementControlActivated(e);
    }

    private void tbRecognizedValue_Click(object sender, EventArgs e)
    {
        this.OnFieldElementControlActivated(e);
    }

    private void chkIgnoreStat_CheckedChanged(object sender, EventArgs e)
    {
        if (!this._eventController.AreEventsEnabled) return;
        try
        {
            CheckEdit checkEdit = sender as CheckEdit;
            if (checkEdit == null || this._field == null)
            {
                return;
            }

            int supplierId = TrainingSession.Instance.CurrentSupplierInTraining.Id;

            IStatisticService statService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();
            statService.SetIgnoringField(new List<int> { this._field.Id }, supplierId, TrainingSession.Instance.ClientId, WorkingObject.Instance.ChosenProfile.Id, !TrainingSession.Instance.DisableRecognitionOnTrainingAction, -1, !checkEdit.Checked);
        }
        catch (Exception ex)
        {
            this.HandleException(ex, false);
        }
    }

    private void InitializeCompletionBehavior()
    {
        if (CompletionSession.Instance.ChosenDoctype != null)
        {
            ICompletionFieldBehaviorService service = IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();
            Field field = this.GetField();
            if (field != null)
            {
                DoctypeDisplaySettingContainer settings = service.GetSettingContainer(field.Id);
                this.headlineLabel.Text = settings[CompletionSession.Instance.ChosenDoctype.Id].DisplayName;
            }
        }
    }

    public void OnDoctypeChanged()
    {
        this.InitializeCompletionBehavior();
    }

    private void RecognizedEditSynonymsClicked(object sender, EventArgs e)
    {
        this.EditSynonyms(this.tbRecognizedValue);
    }

    private void CompletedEditSynonymsClicked(object sender, EventArgs e)
    {
        this.EditSynonyms(this.tbCompletedValue);
    }

    private void EditSynonyms(TextBox textBox = null)
    {
        SynonymEditingForm dialog = new SynonymEditingForm();
        try
        {
            this.Cursor = Cursors.WaitCursor;
            IValueRow row = null;
            if (textBox != null)
            {
                row = textBox.Tag as IValueRow;
            }

            dialog.Initialize(this.GroupName, row);
        }
        finally
        {
            this.Cursor = Cursors.Default;
        }

        dialog.ShowDialog();
    }

    #region ITrainingCaptionLabelGroupControl Members

    public string GroupName => "PersonalAccount";

    public string GetHeadline()
    {
        return this.headlineLabel.Text;
    }

    public void ShowCaption()
    {
        this.panCaption.Visible = true;
    }

    public void HideCaption()
    {
        this.panCaption.Visible = false;
    }

    public void ShowFieldCaption()
    {
        this.lblFieldCaption.Visible = true;
    }

    public void HideFieldCaption()
    {
        this.lblFieldCaption.Visible = false;
    }

    public void ShowRecognizedLabel()
    {
        this.lblRecognized.Visible = true;
    }

    public void HideRecognizedLabel()
    {
        this.lblRecognized.Visible = false;
    }

    public void ShowRecordedLabel()
    {
        this.lblRecorded.Visible = true;
    }

    public void HideRecordedLabel()
    {
        this.lblRecorded.Visible = false;
    }

    public void SetCaptionLabel(string labelText)
    {
    }


    #endregion ITrainingCaptionLabelGroupControl Members

    public void ShowAsReadonly(bool showAsReadonly)
    {
        this.tbRecognizedValue.Enabled = !showAsReadonly;
        this.tbCompletedValue.Enabled = !showAsReadonly;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new Container();
        this.cmDel = new ContextMenuStrip(this.components);
        this.tableLayoutPanel1 = new TableLayoutPanel();
        this.lblFieldCaption = new Label();
        this.pnlRecSourceIcon = new Panel();
        this.lblRecSourceIcon = new Label();
        this.lblRecognized = new Label();
        this.panelRecognizedValue = new Panel();
        this.tbRecognizedValue = new TextBox();
        this.lblRecorded = new Label();
        this.panelCompletedValue = new Panel();
        this.tbCompletedValue = new TextBox();
        this.chkShowDecisionForTraining = new CheckEdit();
        this.lblShowDecisionForTraining = new Label();
        this.toolTip1 = new ToolTip(this.components);
        this.panCaption = new Panel();
        this.headlineLabel = new Label();
        this.tableLayoutPanel1.SuspendLayout();
        this.pnlRecSourceIcon.SuspendLayout();
        this.panelRecognizedValue.SuspendLayout();
        this.panelCompletedValue.SuspendLayout();
        ((ISupportInitialize)(this.chkShowDecisionForTraining.Properties)).BeginInit();
        this.panCaption.SuspendLayout();
        this.SuspendLayout();
        // 
        // cmDel
        // 
        this.cmDel.ImageScalingSize = new Size(24, 24);
        this.cmDel.Name = "cmDel";
        this.cmDel.Size = new Size(61, 4);
        // 
        // tableLayoutPanel1
        // 
        this.tableLayoutPanel1.AutoSize = true;
        this.tableLayoutPanel1.ColumnCount = 7;
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 65F));
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 32F));
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F));
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 102F));
        this.tableLayoutPanel1.Controls.Add(this.lblFieldCaption, 1, 1);
        this.tableLayoutPanel1.Controls.Add(this.pnlRecSourceIcon, 2, 1);
        this.tableLayoutPanel1.Controls.Add(this.lblRecognized, 3, 0);
        this.tableLayoutPanel1.Controls.Add(this.panelRecognizedValue, 3, 1);
        this.tableLayoutPanel1.Controls.Add(this.lblRecorded, 4, 0);
        this.tableLayoutPanel1.Controls.Add(this.panelCompletedValue, 4, 1);
        this.tableLayoutPanel1.Controls.Add(this.chkShowDecisionForTraining, 6, 1);
        this.tableLayoutPanel1.Controls.Add(this.lblShowDecisionForTraining, 6, 0);
        this.tableLayoutPanel1.Dock = DockStyle.Fill;
        this.tableLayoutPanel1.Location = new Point(0, 20);
        this.tableLayoutPanel1.Name = "tableLayoutPanel1";
        this.tableLayoutPanel1.RowCount = 3;
        this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
        this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
        this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 10F));
        this.tableLayoutPanel1.Size = new Size(974, 51);
        this.tableLayoutPanel1.TabIndex = 0;
        // 
        // lblFieldCaption
        // 
        this.lblFieldCaption.AutoSize = true;
        this.lblFieldCaption.Dock = DockStyle.Fill;
        this.lblFieldCaption.Location = new Point(68, 16);
        this.lblFieldCaption.Margin = new Padding(3, 3, 3, 6);
        this.lblFieldCaption.Name = "lblFieldCaption";
        this.lblFieldCaption.Size = new Size(264, 19);
        this.lblFieldCaption.TabIndex = 14;
        this.lblFieldCaption.Text = "Personenkonto";
        // 
        // pnlRecSourceIcon
        // 
        this.pnlRecSourceIcon.Controls.Add(this.lblRecSourceIcon);
        this.pnlRecSourceIcon.Dock = DockStyle.Fill;
        this.pnlRecSourceIcon.Location = new Point(335, 13);
        this.pnlRecSourceIcon.Margin = new Padding(0);
        this.pnlRecSourceIcon.Name = "pnlRecSourceIcon";
        this.pnlRecSourceIcon.Size = new Size(32, 28);
        this.pnlRecSourceIcon.TabIndex = 0;
        // 
        // lblRecSourceIcon
        // 
        this.lblRecSourceIcon.Location = new Point(4, 3);
        this.lblRecSourceIcon.Name = "lblRecSourceIcon";
        this.lblRecSourceIcon.Size = new Size(24, 22);
        this.lblRecSourceIcon.TabIndex = 2;
        // 
        // lblRecognized
        // 
        this.lblRecognized.AutoSize = true;
        this.lblRecognized.Dock = DockStyle.Fill;
        this.lblRecognized.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
        this.lblRecognized.Location = new Point(370, 0);
        this.lblRecognized.Name = "lblRecognized";
        this.lblRecognized.Size = new Size(264, 13);
        this.lblRecognized.TabIndex = 8;
        this.lblRecognized.Text = "Ermitteltes Fachwissen";
        this.lblRecognized.TextAlign = ContentAlignment.MiddleLeft;
        // 
        // panelRecognizedValue
        // 
        this.panelRecognizedValue.Controls.Add(this.tbRecognizedValue);
        this.panelRecognizedValue.Dock = DockStyle.Fill;
        this.panelRecognizedValue.Location = new Point(370, 16);
        this.panelRecognizedValue.Name = "panelRecognizedValue";
        this.panelRecognizedValue.Size = new Size(264, 22);
        this.panelRecognizedValue.TabIndex = 9;
        // 
        // tbRecognizedValue
        // 
        this.tbRecognizedValue.Dock = DockStyle.Fill;
        this.tbRecognizedValue.Location = new Point(0, 0);
        this.tbRecognizedValue.Name = "tbRecognizedValue";
        this.tbRecognizedValue.ReadOnly = true;
        this.tbRecognizedValue.Size = new Size(264, 20);
        this.tbRecognizedValue.TabIndex = 2;
        this.tbRecognizedValue.Click += new EventHandler(this.tbRecognizedValue_Click);
        // 
        // lblRecorded
        // 
        this.lblRecorded.AutoSize = true;
        this.lblRecorded.Dock = DockStyle.Fill;
        this.lblRecorded.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
        this.lblRecorded.Location = new Point(640, 0);
        this.lblRecorded.Name = "lblRecorded";
        this.lblRecorded.Size = new Size(129, 13);
        this.lblRecorded.TabIndex = 6;
        this.lblRecorded.Text = "Erfasstes Fachwissen";
        this.lblRecorded.TextAlign = ContentAlignment.MiddleLeft;
        // 
        // panelCompletedValue
        // 
        this.panelCompletedValue.Controls.Add(this.tbCompletedValue);
        this.panelCompletedValue.Dock = DockStyle.Fill;
        this.panelCompletedValue.Location = new Point(640, 16);
        this.panelCompletedValue.Name = "panelCompletedValue";
        this.panelCompletedValue.Size = new Size(129, 22);
        this.panelCompletedValue.TabIndex = 10;
        // 
        // tbCompletedValue
        // 
        this.tbCompletedValue.Dock = DockStyle.Fill;
        this.tbCompletedValue.Enabled = false;
        this.tbCompletedValue.Location = new Point(0, 0);
        this.tbCompletedValue.Name = "tbCompletedValue";
        this.tbCompletedValue.ReadOnly = true;
        this.tbCompletedValue.Size = new Size(129, 20);
        this.tbCompletedValue.TabIndex = 12;
        // 
        // chkShowDecisionForTraining
        // 
        this.chkShowDecisionForTraining.Anchor = AnchorStyles.None;
        this.chkShowDecisionForTraining.Location = new Point(913, 17);
        this.chkShowDecisionForTraining.Name = "chkShowDecisionForTraining";
        this.chkShowDecisionForTraining.Properties.Caption = "";
        this.chkShowDecisionForTraining.Size = new Size(19, 19);
        this.chkShowDecisionForTraining.TabIndex = 13;
        this.chkShowDecisionForTraining.CheckedChanged += new EventHandler(this.chkIgnoreStat_CheckedChanged);
        // 
        // lblShowDecisionForTraining
        // 
        this.lblShowDecisionForTraining.AutoSize = true;
        this.lblShowDecisionForTraining.Dock = DockStyle.Fill;
        this.lblShowDecisionForTraining.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
        this.lblShowDecisionForTraining.Location = new Point(875, 0);
        this.lblShowDecisionForTraining.Name = "lblShowDecisionForTraining";
        this.lblShowDecisionForTraining.Size = new Size(96, 13);
        this.lblShowDecisionForTraining.TabIndex = 17;
        this.lblShowDecisionForTraining.Text = "Pflichtfeld?";
        this.lblShowDecisionForTraining.TextAlign = ContentAlignment.MiddleCenter;
        // 
        // panCaption
        // 
        this.panCaption.AutoSize = true;
        this.panCaption.Controls.Add(this.headlineLabel);
        this.panCaption.Dock = DockStyle.Top;
        this.panCaption.Location = new Point(0, 0);
        this.panCaption.Margin = new Padding(0);
        this.panCaption.Name = "panCaption";
        this.panCaption.Size = new Size(974, 20);
        this.panCaption.TabIndex = 26;
        // 
        // headlineLabel
        // 
        this.headlineLabel.AutoSize = true;
        this.headlineLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
        this.headlineLabel.Location = new Point(9, 7);
        this.headlineLabel.Name = "headlineLabel";
        this.headlineLabel.Size = new Size(92, 13);
        this.headlineLabel.TabIndex = 0;
        this.headlineLabel.Text = "Personenkonto";
        // 
        // PersonalAccountControl
        // 
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.AutoSize = true;
        this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.Controls.Add(this.tableLayoutPanel1);
        this.Controls.Add(this.panCaption);
        this.Name = "PersonalAccountControl";
        this.Size = new Size(974, 71);
        this.Click += new EventHandler(this.Control_Click);
        this.Enter += new EventHandler(this.Control_Enter);
        this.GotFocus += new EventHandler(this.Control_GotFocus);
        this.tableLayoutPanel1.ResumeLayout(false);
        this.tableLayoutPanel1.PerformLayout();
        this.pnlRecSourceIcon.ResumeLayout(false);
        this.panelRecognizedValue.ResumeLayout(false);
        this.panelRecognizedValue.PerformLayout();
        this.panelCompletedValue.ResumeLayout(false);
        this.panelCompletedValue.PerformLayout();
        ((ISupportInitialize)(this.chkShowDecisionForTraining.Properties)).EndInit();
        this.panCaption.ResumeLayout(false);
        this.panCaption.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}

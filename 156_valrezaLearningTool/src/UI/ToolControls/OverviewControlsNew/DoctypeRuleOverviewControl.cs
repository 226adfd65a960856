/*
 * A WinForms control that lists the trained rules of one document type, one element control per
 * rule, stacked in pElements, and lets the user re-sort them, go back to the field/doctype
 * overview, or delete them all. Initialize takes a StatisticOverviewData, resolves the doctype
 * display name, renumbers the rule groups, builds the element controls and shows them sorted by
 * position. _elements is the list that sorting, single deletes and delete-all all work from.
 * Handlers for deleted rules and learning-range changes are attached on the first Initialize and
 * detached in Dispose.
 */
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using valreza.CaptureThis.Common.Presentation;
using valreza.AF.Common.Tools;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.ValueObjects.Files;
using Ninject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Presentation.Forms;
using valreza.Learning.Core.IServices.Events;
using valreza.AF.Common.Extensions;
using valreza.Translation;

using DevExpress.XtraEditors;

namespace valreza.LearningTool.UI.ToolControls.OverviewControlsNew {

public class DoctypeRuleOverviewControl : ControlBaseWithServices
 {
    /// <summary>
    /// The data from the last Initialize call; its FieldId decides whether deleting a rule triggers
    /// a field overview reload.
    /// </summary>
    valreza.Learning.Domain.ValueObjects.UIClasses.StatisticOverviewData _data;

    public valreza.Learning.Domain.ValueObjects.UIClasses.StatisticOverviewData Data
    {
        get { return _data; }
        set { _data = value; }
    }
    
    /// <summary>
    /// Element controls in their current display order; replaced, not modified, by each sort.
    /// </summary>
    List < DoctypeRuleOverviewElementControl > _elements;
    IEnumerable<IGrouping<int, RuleOverviewElementControl>> _groupedElements;
    /// <summary>
    /// Direction for the next sort request; it starts Descending and the sort handler flips it
    /// after each use.
    /// </summary>
    SortOrder _sortingOrder;
    
    /// <summary>
    /// Resolved only at run time, so it stays null in the designer.
    /// </summary>
    readonly IUserLoginService _loginService;

    /// <summary>
    /// Display name of the resolved doctype, passed as the only navigation entry when the learning
    /// range changes; it keeps its old value if Initialize can resolve no doctype.
    /// </summary>
    string _fieldDisplayName = "";
    /// <summary>
    /// Set after the first Initialize, so repeated Initialize calls on the same instance attach
    /// each handler only once.
    /// </summary>
    bool _eventSetted = false;

    IContainer components = null;

    public TableLayoutPanel tableLayoutPanel1;
    Panel panel2;
    Panel pElements;
    Panel panel3;
    SimpleButton btnReturnToFields;
    ContextMenuStrip contextMenuStrip1;
    ToolStripMenuItem alleRegelnLöschenToolStripMenuItem;
    FieldOverviewElementControl fieldOverviewElementControl1;
    Panel panel8;
    Panel pnlAttributes;
    TableLayoutPanel tableLayoutPanelAttributes;
    Panel pnlNumber;
    Label lblNumber;
    Label lblKeywords;
    Panel pnlSender;
    Panel panel14;
    Panel panel15;
    Panel panel16;
    NavigationPanel navigationPanel1;
    DoctypeRuleOverviewElementControl doctypeRuleOverviewElementControl1;
    TableLayoutPanel tableLayoutPanelDoctype;
    Panel panel6;
    Panel panel4;
    Label lblTotalRuleCount;
    Panel pnlName;
    Label lblDoctype;
    Label lblSender;

    /// <summary>
    /// The constructor subscribes this control's own handler, so raising this event re-sorts and
    /// redraws the list.
    /// </summary>
    internal event SortElementsEventHandler SortElements;
    
/// <summary>
/// Translation, event wiring and the IoC lookup are skipped in the designer, where the kernel is
/// not available.
/// </summary>
public DoctypeRuleOverviewControl() {
        InitializeComponent();
        
        _elements = new List < DoctypeRuleOverviewElementControl >();
        _sortingOrder = SortOrder.Descending;
        
        if (!DesignMode && !DebugTools.IsVisualStudio) {
            Translate();
            
            SortElements += new SortElementsEventHandler(OverviewRuleTempControl_SortElements);
            
            _loginService = IoC_Kernel.Kernel.Instance.Get < IUserLoginService > ();
        }
    }

    /// <summary>
    /// The second argument of each Translate call is the text used when no translation is found.
    /// </summary>
    void Translate() {
        TranslationService.Translate(alleRegelnLöschenToolStripMenuItem);
        btnReturnToFields.Text = TranslationService.Translate(TranslationKeys.Zur_FeldDokumenttyp_Uebersicht, btnReturnToFields.Text);
        lblTotalRuleCount.Text = TranslationService.Translate(TranslationKeys.Regeln, "Regeln");
        lblDoctype.Text = TranslationService.Translate(TranslationKeys.Dokumenttyp, "Dokumenttyp");
        lblKeywords.Text = TranslationService.Translate(TranslationKeys.Werte_von_Dokument, "Wert(e) von Dokument");
        lblSender.Text = TranslationService.Translate(TranslationKeys.Absender, "Absender");
    }
    
    /// <summary>
    /// Sorts with the current direction, then flips it, so repeated requests alternate; e.g. after
    /// Initialize the first Keyword request sorts descending and the next sorts ascending.
    /// </summary>
    void OverviewRuleTempControl_SortElements(object sender, SortElementsEventArgs e) {
        _elements = SortElementControls(e.SortColumn);
        AddElementControls(_elements.GroupBy(c => c.RuleData.ListPositionIndex));
        _sortingOrder = (_sortingOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending);
    }
    
/// <summary>
/// Replaces the panel's content: elements are added group by group in the given order, with layout
/// suspended so the panel lays out once, not once per control.
/// </summary>
public void AddElementControls(IEnumerable < IGrouping < int, DoctypeRuleOverviewElementControl >> controls) {
        pElements.SuspendLayout();
        pElements.Controls.Clear();
        
        foreach (IEnumerable < DoctypeRuleOverviewElementControl > g in controls) {
            foreach (Control c in g) {
                pElements.Controls.Add(c);
            }
        }
        
        pElements.ResumeLayout();
    }
    
/// <summary>
/// Empties the list and panel only; _data, the display name and the event subscriptions are kept.
/// </summary>
public void Clear() {
        pElements.SuspendLayout();
        _elements = new List < DoctypeRuleOverviewElementControl >();
        pElements.Controls.Clear();
        pElements.ResumeLayout();
    }
    
    /// <summary>
    /// Detaches the handlers attached in Initialize; removing a handler that was never added has no
    /// effect, so this is harmless if Initialize never ran.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if (!DesignMode && !DebugTools.IsVisualStudio) {
            IoC_Kernel.Kernel.Instance.Get < IEventManager > ().LearningRuledDeleted -= MainManager_LearningFieldDeleted;
            
            WorkingObject.Instance.LearningRangeChanged -= new LearningRangeChangedEventHandler(workingObject_LearningRangeChanged);
        }
        
        if (disposing && components != null) {
            components.Dispose();
        }
        
        base.Dispose(disposing);
    }
    
/// <summary>
/// The delete-all item is enabled only for users with the Learning permission; with no login its
/// enabled state is left unchanged.
/// </summary>
public void Initialize(StatisticOverviewData data) {
        if (WorkingObject.Instance.Login != null) {
            alleRegelnLöschenToolStripMenuItem.Enabled = _loginService.HasPermission(WorkingObject.Instance.Login.User, Permissions.Learning);
        }
        
        fieldOverviewElementControl1.Initialize(data, false);
        
        if (!_eventSetted) {
            IEventManager _management = IoC_Kernel.Kernel.Instance.Get < IEventManager > ();
            _management.LearningRuledDeleted += MainManager_LearningFieldDeleted;
            
            WorkingObject.Instance.LearningRangeChanged += new LearningRangeChangedEventHandler(workingObject_LearningRangeChanged);
            _eventSetted = true;
        }
        
        // Removes the previous elements, including the placeholder element control added by the
        // designer.
        pElements.Controls.Clear();
        _elements = new List < DoctypeRuleOverviewElementControl >();
        
        _data = data;
        Doctype _doctype;
        
        // A positive DoctypeId takes precedence over the display name for finding the doctype.
        if (_data.DoctypeId > 0) {
            _doctype = WorkingObject.Instance.MainManager.DoctypeService.GetDoctype(_data.DoctypeId);
            _fieldDisplayName = _doctype.DisplayName;
        }
        else if (!String.IsNullOrEmpty(data.DisplayName)) {
            _doctype = WorkingObject.Instance.MainManager.DoctypeService.GetDoctypeByName(data.DisplayName);
            _fieldDisplayName = _doctype.DisplayName;
        }
        
        WorkingObject.Instance.LearningToolAction = LearningToolAction.FieldWorker_RuleOverview;
        
        if (data.RuleDatas != null && data.RuleDatas.Count > 0) {
            // Groups come in order of first appearance and are renumbered from 1, so position
            // indices 7, 7, 3 become 1, 1, 2; this changes the passed-in rule data objects.
            var ruleGroups = data.RuleDatas.GroupBy(c => c.ListPositionIndex);
            int currentRule = 0;
            foreach (var ruleGroup in ruleGroups) {
                currentRule++;
                foreach (OverviewRuleData ruleData in ruleGroup) {
                    ruleData.ListPositionIndex = currentRule;
                    // Each element shares this control's context menu, so right-clicking any rule
                    // offers delete-all.
                    DoctypeRuleOverviewElementControl elementControl = new DoctypeRuleOverviewElementControl() { ContextMenuStrip = contextMenuStrip1, Dock = DockStyle.Top };
                    elementControl.Initialize(ruleData);
                    _elements.Add(elementControl);
                }
            }
            
            // Initial order is by position in the current direction; unlike the sort handler, this
            // does not flip the direction.
            _elements = SortElementControls(SortElementsEventArgs.ColumnSort.Rulename);
            
            AddElementControls(_elements.GroupBy(c => c.RuleData.ListPositionIndex));
        }
    }
    
    /// <summary>
    /// Rebuilds the navigation bar for the new range, with the doctype name as the only entry.
    /// </summary>
    void workingObject_LearningRangeChanged(object sender, LearningRangeChangedEventArgs e) {
        navigationPanel1.Initialize(e.LearningRange, new string[] { _fieldDisplayName });
    }
    
    /// <summary>
    /// Finds the first element whose rule has the deleted learning field's id and removes it from
    /// both the list and the panel; events for rules not shown here match nothing and change
    /// nothing.
    /// </summary>
    void MainManager_LearningFieldDeleted(object sender, valreza.Learning.Core.IServices.Events.LearningRuleDeletedEventArgs e) {
        if (e.LearningField == null) {
            return;
        }
        
        var deletedFile = _elements.FirstOrDefault(c => c.RuleData != null && c.RuleData.LearningFieldId == e.LearningField.Id);
        
        if (deletedFile != null) {
            _elements.Remove(deletedFile);
            pElements.Controls.Remove(deletedFile);
            
            // The field overview is reloaded only when this overview belongs to a field (FieldId
            // above 0).
            if (_data.FieldId > 0) {
                valreza.Learning.Domain.Entities.Recognition.Field _field = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get < valreza.Learning.Core.IServices.IFieldService > ().GetField(_data.FieldId);
                IoC_Kernel.Kernel.Instance.Get < IEventManager > ().OnFieldOverviewNeedsReloading(_field);
            }
        }
    }
    
    /// <summary>
    /// Returns a new ordered list and leaves _elements and the panel unchanged. Rulename and any
    /// other column both sort by position index. OrderBy is stable, so rules with equal keys keep
    /// their relative order.
    /// </summary>
    List < DoctypeRuleOverviewElementControl > SortElementControls(SortElementsEventArgs.ColumnSort sortType) {
        switch (sortType) {
        case SortElementsEventArgs.ColumnSort.Fieldvalue:
            if (_sortingOrder == SortOrder.Ascending) {
                return _elements.OrderBy(v => v.RuleData.Fieldvalue).ToList();
            }
            
            return _elements.OrderByDescending(v => v.RuleData.Fieldvalue).ToList();
        
        case SortElementsEventArgs.ColumnSort.Keyword:
            if (_sortingOrder == SortOrder.Ascending) {
                return _elements.OrderBy(v => v.RuleData.Keyword).ToList();
            }
            
            return _elements.OrderByDescending(v => v.RuleData.Keyword).ToList();
        
        case SortElementsEventArgs.ColumnSort.Rulename:
            if (_sortingOrder == SortOrder.Ascending) {
                return _elements.OrderBy(v => v.RuleData.ListPositionIndex).ToList();
            }
            
            return _elements.OrderByDescending(v => v.RuleData.ListPositionIndex).ToList();
        
        default:
            if (_sortingOrder == SortOrder.Ascending) {
                return _elements.OrderBy(v => v.RuleData.ListPositionIndex).ToList();
            }
            else {
                return _elements.OrderByDescending(v => v.RuleData.ListPositionIndex).ToList();
            }
        }
    }
    
    /// <summary>
    /// Selects the session's current learning file again, closes all three rule overviews and
    /// restores the tool action; any exception goes to HandleException with false.
    /// </summary>
    void btnReturnToFields_Click(object sender, EventArgs e) {
        try {
            LearningFile _learningFile = TrainingSession.Instance.LearningFile;
            
            WorkingObject.Instance.ViewerControl.SelectFile(_learningFile);
            
            WorkingObject.Instance.LearningForm.CloseRuleOverviewControl();
            WorkingObject.Instance.LearningForm.CloseDoctypeRuleOverviewControl();
            WorkingObject.Instance.LearningForm.CloseSenderRuleOverviewControl();
            WorkingObject.Instance.LearningForm.SetLearningToolAction();
        }
        catch (Exception ex) {
            HandleException(ex, false);
        }
    }
    
    /// <summary>
    /// After a Yes, the rule data is copied out before the list and panel are cleared, then each
    /// rule gets its file info filled from the cache manager before its learning field is deleted;
    /// the field overview data is refilled after each deletion.
    /// </summary>
    void alleRegelnLöschenToolStripMenuItem_Click(object sender, EventArgs e) {
        if (MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Frage_alle_trainierten_Regeln_löschen, "Sind Sie sicher, dass Sie alle trainierten Regeln löschen möchten?"), TranslationService.Translate(TranslationKeys.Loeschen, "löschen"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes) {
            var elements = _elements.Select(c => c.RuleData).ToList();
            _elements.Clear();
            pElements.Controls.Clear();
            
            valreza.Learning.Core.IServices.IFieldStatisticService _statService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get < valreza.Learning.Core.IServices.IFieldStatisticService > ();
            
            ICacheFieldService _manager = WorkingObject.Instance.MainManager.CacheFieldManager;
            
            foreach (OverviewRuleData d in elements) {
                _statService.FillFileInfos(d, _manager);
                WorkingObject.Instance.LearningForm.DeleteLearningField(d.LearningField, d.CacheField);
                WorkingObject.Instance.LearningForm.FillFieldOverviewDatas();
            }
        }
    }

    /// <summary>
    /// Designer layout: five rows of 29, 34, 56 and 43 pixels for the navigation bar, doctype
    /// header, field summary and column headers, and the remaining height for pElements.
    /// </summary>
    void InitializeComponent() {
        components = new Container();
        contextMenuStrip1 = new ContextMenuStrip(components);
        alleRegelnLöschenToolStripMenuItem = new ToolStripMenuItem();
        tableLayoutPanel1 = new TableLayoutPanel();
        panel2 = new Panel();
        fieldOverviewElementControl1 = new FieldOverviewElementControl();
        pElements = new Panel();
        doctypeRuleOverviewElementControl1 = new DoctypeRuleOverviewElementControl();
        panel3 = new Panel();
        btnReturnToFields = new SimpleButton();
        navigationPanel1 = new NavigationPanel();
        panel8 = new Panel();
        tableLayoutPanelDoctype = new TableLayoutPanel();
        panel6 = new Panel();
        panel4 = new Panel();
        lblTotalRuleCount = new Label();
        pnlName = new Panel();
        lblDoctype = new Label();
        pnlAttributes = new Panel();
        tableLayoutPanelAttributes = new TableLayoutPanel();
        pnlNumber = new Panel();
        lblNumber = new Label();
        lblKeywords = new Label();
        pnlSender = new Panel();
        lblSender = new Label();
        panel14 = new Panel();
        panel15 = new Panel();
        panel16 = new Panel();
        contextMenuStrip1.SuspendLayout();
        tableLayoutPanel1.SuspendLayout();
        panel2.SuspendLayout();
        pElements.SuspendLayout();
        panel3.SuspendLayout();
        panel8.SuspendLayout();
        tableLayoutPanelDoctype.SuspendLayout();
        panel6.SuspendLayout();
        panel4.SuspendLayout();
        pnlName.SuspendLayout();
        pnlAttributes.SuspendLayout();
        tableLayoutPanelAttributes.SuspendLayout();
        pnlNumber.SuspendLayout();
        pnlSender.SuspendLayout();
        SuspendLayout();
        // 
        // contextMenuStrip1
        // 
        contextMenuStrip1.Items.AddRange(new ToolStripItem[] { alleRegelnLöschenToolStripMenuItem });
        contextMenuStrip1.Name = "contextMenuStrip1";
        contextMenuStrip1.Size = new Size(178, 26);
        // 
        // alleRegelnLöschenToolStripMenuItem
        // 
        alleRegelnLöschenToolStripMenuItem.Name = "alleRegelnLöschenToolStripMenuItem";
        alleRegelnLöschenToolStripMenuItem.Size = new Size(177, 22);
        alleRegelnLöschenToolStripMenuItem.Text = "Alle Regeln löschen";
        alleRegelnLöschenToolStripMenuItem.Click += new EventHandler(alleRegelnLöschenToolStripMenuItem_Click);
        // 
        // tableLayoutPanel1
        // 
        tableLayoutPanel1.ColumnCount = 1;
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        tableLayoutPanel1.Controls.Add(panel2, 0, 2);
        tableLayoutPanel1.Controls.Add(pElements, 0, 4);
        tableLayoutPanel1.Controls.Add(panel3, 0, 0);
        tableLayoutPanel1.Controls.Add(panel8, 0, 1);
        tableLayoutPanel1.Controls.Add(pnlAttributes, 0, 3);
        tableLayoutPanel1.Dock = DockStyle.Fill;
        tableLayoutPanel1.Location = new Point(0, 0);
        tableLayoutPanel1.Name = "tableLayoutPanel1";
        tableLayoutPanel1.RowCount = 5;
        tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
        tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 34F));
        tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 56F));
        tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 43F));
        tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        tableLayoutPanel1.Size = new Size(1061, 686);
        tableLayoutPanel1.TabIndex = 0;
        // 
        // panel2
        // 
        panel2.Controls.Add(fieldOverviewElementControl1);
        panel2.Dock = DockStyle.Fill;
        panel2.Location = new Point(0, 63);
        panel2.Margin = new Padding(0);
        panel2.Name = "panel2";
        panel2.Size = new Size(1061, 56);
        panel2.TabIndex = 1;
        // 
        // fieldOverviewElementControl1
        // 
        fieldOverviewElementControl1.BackColor = Color.White;
        fieldOverviewElementControl1.btnFilter_Click = null;
        fieldOverviewElementControl1.ContextMenuStrip = contextMenuStrip1;
        fieldOverviewElementControl1.Cursor = Cursors.Hand;
        fieldOverviewElementControl1.Data = null;
        fieldOverviewElementControl1.Dock = DockStyle.Fill;
        fieldOverviewElementControl1.Location = new Point(0, 0);
        fieldOverviewElementControl1.Name = "fieldOverviewElementControl1";
        fieldOverviewElementControl1.Padding = new Padding(3, 5, 8, 3);
        ((ControlBase)fieldOverviewElementControl1).Prefix = null;
        fieldOverviewElementControl1.Size = new Size(1061, 56);
        fieldOverviewElementControl1.TabIndex = 0;
        // 
        // pElements
        // 
        pElements.ContextMenuStrip = contextMenuStrip1;
        pElements.Controls.Add(doctypeRuleOverviewElementControl1);
        pElements.Dock = DockStyle.Fill;
        pElements.Location = new Point(0, 162);
        pElements.Margin = new Padding(0);
        pElements.Name = "pElements";
        pElements.Size = new Size(1061, 524);
        pElements.TabIndex = 0;
        // 
        // doctypeRuleOverviewElementControl1
        // 
        doctypeRuleOverviewElementControl1.BackColor = Color.FromArgb(224, 230, 236);
        doctypeRuleOverviewElementControl1.btnFilter_Click = null;
        doctypeRuleOverviewElementControl1.Location = new Point(3, 71);
        doctypeRuleOverviewElementControl1.Name = "doctypeRuleOverviewElementControl1";
        doctypeRuleOverviewElementControl1.Padding = new Padding(0, 5, 0, 0);
        doctypeRuleOverviewElementControl1.Prefix = null;
        doctypeRuleOverviewElementControl1.RuleData = null;
        doctypeRuleOverviewElementControl1.Size = new Size(1055, 66);
        doctypeRuleOverviewElementControl1.TabIndex = 0;
        doctypeRuleOverviewElementControl1.WorkingObject = null;
        // 
        // panel3
        // 
        panel3.Controls.Add(btnReturnToFields);
        panel3.Controls.Add(navigationPanel1);
        panel3.Dock = DockStyle.Fill;
        panel3.Location = new Point(0, 0);
        panel3.Margin = new Padding(0);
        panel3.Name = "panel3";
        panel3.Size = new Size(1061, 29);
        panel3.TabIndex = 2;
        // 
        // btnReturnToFields
        // 
        btnReturnToFields.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        btnReturnToFields.Location = new Point(853, 5);
        btnReturnToFields.Name = "btnReturnToFields";
        btnReturnToFields.Size = new Size(192, 19);
        btnReturnToFields.TabIndex = 0;
        btnReturnToFields.Text = "Zur Feld/Dokumenttyp Übersicht";
        btnReturnToFields.Click += new EventHandler(btnReturnToFields_Click);
        // 
        // navigationPanel1
        // 
        navigationPanel1.BackColor = Color.FromArgb(155, 166, 177);
        navigationPanel1.Dock = DockStyle.Fill;
        navigationPanel1.Location = new Point(0, 0);
        navigationPanel1.Name = "navigationPanel1";
        navigationPanel1.Prefix = null;
        navigationPanel1.Size = new Size(1061, 29);
        navigationPanel1.TabIndex = 0;
        // 
        // panel8
        // 
        panel8.Controls.Add(tableLayoutPanelDoctype);
        panel8.Dock = DockStyle.Fill;
        panel8.Location = new Point(3, 32);
        panel8.Name = "panel8";
        panel8.Size = new Size(1055, 28);
        panel8.TabIndex = 3;
        // 
        // tableLayoutPanelDoctype
        // 
        tableLayoutPanelDoctype.ColumnCount = 7;
        tableLayoutPanelDoctype.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        tableLayoutPanelDoctype.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F));
        tableLayoutPanelDoctype.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 75F));
        tableLayoutPanelDoctype.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 75F));
        tableLayoutPanelDoctype.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 195F));
        tableLayoutPanelDoctype.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 85F));
        tableLayoutPanelDoctype.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 85F));
        tableLayoutPanelDoctype.Controls.Add(panel6, 1, 0);
        tableLayoutPanelDoctype.Controls.Add(pnlName, 0, 0);
        tableLayoutPanelDoctype.Dock = DockStyle.Fill;
        tableLayoutPanelDoctype.Location = new Point(0, 0);
        tableLayoutPanelDoctype.Margin = new Padding(0, 3, 0, 3);
        tableLayoutPanelDoctype.Name = "tableLayoutPanelDoctype";
        tableLayoutPanelDoctype.RowCount = 1;
        tableLayoutPanelDoctype.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        tableLayoutPanelDoctype.Size = new Size(1055, 28);
        tableLayoutPanelDoctype.TabIndex = 22;
        // 
        // panel6
        // 
        panel6.Controls.Add(panel4);
        panel6.Dock = DockStyle.Fill;
        panel6.Location = new Point(440, 0);
        panel6.Margin = new Padding(0);
        panel6.Name = "panel6";
        panel6.Size = new Size(100, 28);
        panel6.TabIndex = 1;
        // 
        // panel4
        // 
        panel4.Controls.Add(lblTotalRuleCount);
        panel4.Dock = DockStyle.Fill;
        panel4.Location = new Point(0, 0);
        panel4.Name = "panel4";
        panel4.Size = new Size(100, 28);
        panel4.TabIndex = 2;
        // 
        // lblTotalRuleCount
        // 
        lblTotalRuleCount.Cursor = Cursors.Default;
        lblTotalRuleCount.Dock = DockStyle.Fill;
        lblTotalRuleCount.Font = new Font("Arial Rounded MT Bold", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        lblTotalRuleCount.Location = new Point(0, 0);
        lblTotalRuleCount.Name = "lblTotalRuleCount";
        lblTotalRuleCount.Padding = new Padding(1);
        lblTotalRuleCount.Size = new Size(100, 28);
        lblTotalRuleCount.TabIndex = 1;
        lblTotalRuleCount.Text = "Regeln";
        lblTotalRuleCount.TextAlign = ContentAlignment.MiddleLeft;
        // 
        // pnlName
        // 
        pnlName.Controls.Add(lblDoctype);
        pnlName.Dock = DockStyle.Fill;
        pnlName.Location = new Point(3, 3);
        pnlName.Name = "pnlName";
        pnlName.Size = new Size(434, 22);
        pnlName.TabIndex = 6;
        // 
        // lblDoctype
        // 
        lblDoctype.Dock = DockStyle.Fill;
        lblDoctype.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
        lblDoctype.ImageAlign = ContentAlignment.MiddleLeft;
        lblDoctype.Location = new Point(0, 0);
        lblDoctype.Name = "lblDoctype";
        lblDoctype.Padding = new Padding(0, 1, 1, 1);
        lblDoctype.Size = new Size(434, 22);
        lblDoctype.TabIndex = 0;
        lblDoctype.Text = "Dokumenttyp";
        lblDoctype.TextAlign = ContentAlignment.MiddleLeft;
        // 
        // pnlAttributes
        // 
        pnlAttributes.Controls.Add(tableLayoutPanelAttributes);
        pnlAttributes.Dock = DockStyle.Fill;
        pnlAttributes.Location = new Point(3, 122);
        pnlAttributes.Name = "pnlAttributes";
        pnlAttributes.Size = new Size(1055, 37);
        pnlAttributes.TabIndex = 4;
        // 
        // tableLayoutPanelAttributes
        // 
        tableLayoutPanelAttributes.BackColor = Color.FromArgb(224, 230, 236);
        tableLayoutPanelAttributes.ColumnCount = 6;
        tableLayoutPanelAttributes.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 57F));
        tableLayoutPanelAttributes.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 157F));
        tableLayoutPanelAttributes.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 190F));
        tableLayoutPanelAttributes.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 142F));
        tableLayoutPanelAttributes.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 33F));
        tableLayoutPanelAttributes.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 476F));
        tableLayoutPanelAttributes.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        tableLayoutPanelAttributes.Controls.Add(pnlNumber, 0, 0);
        tableLayoutPanelAttributes.Controls.Add(lblKeywords, 1, 0);
        tableLayoutPanelAttributes.Controls.Add(pnlSender, 2, 0);
        tableLayoutPanelAttributes.Controls.Add(panel14, 3, 0);
        tableLayoutPanelAttributes.Controls.Add(panel15, 4, 0);
        tableLayoutPanelAttributes.Controls.Add(panel16, 5, 0);
        tableLayoutPanelAttributes.Dock = DockStyle.Fill;
        tableLayoutPanelAttributes.Location = new Point(0, 0);
        tableLayoutPanelAttributes.Margin = new Padding(0);
        tableLayoutPanelAttributes.Name = "tableLayoutPanelAttributes";
        tableLayoutPanelAttributes.RowCount = 1;
        tableLayoutPanelAttributes.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        tableLayoutPanelAttributes.Size = new Size(1055, 37);
        tableLayoutPanelAttributes.TabIndex = 23;
        // 
        // pnlNumber
        // 
        pnlNumber.Controls.Add(lblNumber);
        pnlNumber.Dock = DockStyle.Fill;
        pnlNumber.Location = new Point(0, 0);
        pnlNumber.Margin = new Padding(0);
        pnlNumber.Name = "pnlNumber";
        pnlNumber.Size = new Size(57, 37);
        pnlNumber.TabIndex = 0;
        // 
        // lblNumber
        // 
        lblNumber.AutoSize = true;
        lblNumber.Location = new Point(1, 12);
        lblNumber.Name = "lblNumber";
        lblNumber.Size = new Size(14, 13);
        lblNumber.TabIndex = 0;
        lblNumber.Text = "#";
        // 
        // lblKeywords
        // 
        lblKeywords.AutoSize = true;
        lblKeywords.Dock = DockStyle.Fill;
        lblKeywords.Location = new Point(57, 0);
        lblKeywords.Margin = new Padding(0, 0, 3, 0);
        lblKeywords.Name = "lblKeywords";
        lblKeywords.Size = new Size(154, 37);
        lblKeywords.TabIndex = 0;
        lblKeywords.Text = "Schlüsselwörter";
        lblKeywords.TextAlign = ContentAlignment.MiddleLeft;
        // 
        // pnlSender
        // 
        pnlSender.Controls.Add(lblSender);
        pnlSender.Dock = DockStyle.Fill;
        pnlSender.Location = new Point(214, 0);
        pnlSender.Margin = new Padding(0);
        pnlSender.Name = "pnlSender";
        pnlSender.Size = new Size(190, 37);
        pnlSender.TabIndex = 3;
        // 
        // lblSender
        // 
        lblSender.Location = new Point(0, 0);
        lblSender.Margin = new Padding(0, 0, 3, 0);
        lblSender.Name = "lblSender";
        lblSender.Size = new Size(102, 37);
        lblSender.TabIndex = 1;
        lblSender.Text = "Absender";
        lblSender.TextAlign = ContentAlignment.MiddleLeft;
        // 
        // panel14
        // 
        panel14.Dock = DockStyle.Fill;
        panel14.Location = new Point(404, 0);
        panel14.Margin = new Padding(0);
        panel14.Name = "panel14";
        panel14.Size = new Size(142, 37);
        panel14.TabIndex = 4;
        // 
        // panel15
        // 
        panel15.Dock = DockStyle.Fill;
        panel15.Location = new Point(546, 0);
        panel15.Margin = new Padding(0);
        panel15.Name = "panel15";
        panel15.Size = new Size(33, 37);
        panel15.TabIndex = 5;
        // 
        // panel16
        // 
        panel16.Dock = DockStyle.Fill;
        panel16.Location = new Point(579, 0);
        panel16.Margin = new Padding(0);
        panel16.Name = "panel16";
        panel16.Size = new Size(476, 37);
        panel16.TabIndex = 6;
        // 
        // DoctypeRuleOverviewControl
        // 
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(tableLayoutPanel1);
        Name = "DoctypeRuleOverviewControl";
        Size = new Size(1061, 686);
        contextMenuStrip1.ResumeLayout(false);
        tableLayoutPanel1.ResumeLayout(false);
        panel2.ResumeLayout(false);
        pElements.ResumeLayout(false);
        panel3.ResumeLayout(false);
        panel8.ResumeLayout(false);
        tableLayoutPanelDoctype.ResumeLayout(false);
        panel6.ResumeLayout(false);
        panel4.ResumeLayout(false);
        pnlName.ResumeLayout(false);
        pnlAttributes.ResumeLayout(false);
        tableLayoutPanelAttributes.ResumeLayout(false);
        tableLayoutPanelAttributes.PerformLayout();
        pnlNumber.ResumeLayout(false);
        pnlNumber.PerformLayout();
        pnlSender.ResumeLayout(false);
        ResumeLayout(false);
    }
}
}

/*
 * Shows a WinForms list of document-type rule rows for one StatisticOverviewData and lets the user
 * re-sort them, go back to the field overview or delete every listed rule. Initialize builds one
 * DoctypeRuleOverviewElementControl per rule, renumbers the rules' ListPositionIndex by group,
 * sorts the rows and hands them to AddElementControls, which fills pElements. _elements mirrors
 * the rows in pElements and is what sorting, single-rule removal and delete-all read. Raising
 * SortElements re-sorts by a column and then flips _sortingOrder. The first Initialize subscribes
 * to the rule-deleted and learning-range events, and Dispose removes those handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using valreza.Translation;
using Ninject;
using valreza.LearningTool.UI.ToolControls.OverviewControlsNew;

namespace valreza.LearningTool.UI
{
    public class DoctypeRuleOverviewControl : ControlBaseWithServices
    {
        #region Member

        /// <summary>
        /// Last data passed to Initialize; the range-changed handler picks the navigation label
        /// from it, and the delete handler reads its FieldId.
        /// </summary>
        private StatisticOverviewData _data;

        /// <summary>
        /// Rows currently built for _data, kept in the same set as the children of pElements so
        /// they can be sorted and removed together.
        /// </summary>
        private List<DoctypeRuleOverviewElementControl> _elements;

        private IEnumerable<IGrouping<Int32, RuleOverviewElementControl>> _groupedElements;

        /// <summary>
        /// Direction used by the next sort; SortElements flips it after every sort, while
        /// Initialize only reads it.
        /// </summary>
        private SortOrder _sortingOrder;

        /// <summary>
        /// Guards the subscriptions in Initialize so repeated calls do not attach the same handlers
        /// more than once.
        /// </summary>
        private bool _eventSetted = false;

        /// <summary>
        /// Resolved only at runtime, so in the designer it stays null.
        /// </summary>
        private readonly IUserLoginService _loginService;

        #endregion

        #region Properties

        /// <summary>
        /// Plain accessor; setting it does not rebuild or re-sort the rows, only Initialize does.
        /// </summary>
        public StatisticOverviewData Data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
            }
        }

        #endregion

        #region Events

        internal event SortElementsEventHandler SortElements;

        #endregion

        #region Constructor

        /// <summary>
        /// Designer-only work is skipped in design mode and inside Visual Studio, so translation,
        /// the sort subscription and the login service lookup happen only in the running
        /// application.
        /// </summary>
        public DoctypeRuleOverviewControl()
        {
            InitializeComponent();

            _elements = new List<DoctypeRuleOverviewElementControl>();

            _sortingOrder = SortOrder.Descending;

            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                Translate();
               
                SortElements += OverviewRuleTempControl_SortElements;
                
                _loginService = Kernel.Instance.Get<IUserLoginService>();
            }

        }

        #endregion

        #region Eventhandler

        /// <summary>
        /// Sorts by the requested column using the current direction, redisplays the rows, then
        /// flips the direction so the next request on any column sorts the other way, e.g.
        /// Descending first, then Ascending.
        /// </summary>
        private void OverviewRuleTempControl_SortElements(object sender, SortElementsEventArgs e)
        {
            _elements = SortElementControls(e.SortColumn);

            // GroupBy keeps groups in order of first appearance, so rows with the same
            // ListPositionIndex end up next to each other even when a Fieldvalue or Keyword sort
            // placed them apart.
            AddElementControls(_elements.GroupBy(c => c.RuleData.ListPositionIndex));
            _sortingOrder = _sortingOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The second argument of each Translate call is the text used when no translation is
        /// found.
        /// </summary>
        private void Translate()
        {
            TranslationService.Translate(alleRegelnLöschenToolStripMenuItem);
            btnReturnToFields.Text = TranslationService.Translate(TranslationKeys.Zur_FeldDokumenttyp_Uebersicht, btnReturnToFields.Text);  
            lblTotalRuleCount.Text = TranslationService.Translate(TranslationKeys.Regeln, "Regeln");
            lblRecognitionQuota.Text = TranslationService.Translate(TranslationKeys.Erkennungsquote, "Erkennungsquote");
            lblDoctype.Text = TranslationService.Translate(TranslationKeys.Dokumenttyp, "Dokumenttyp");
            lblKeywords.Text = TranslationService.Translate(TranslationKeys.Schluesselwoerter, "Schlüsselwörter");
            lblSender.Text = TranslationService.Translate(TranslationKeys.Absender, "Absender");
        }


        /// <summary>
        /// Replaces all rows in pElements with the given groups, in group order; suspending layout
        /// avoids one relayout per added row. With DockStyle.Top, WinForms stacks later-added
        /// controls above earlier ones, so the visible order is the reverse of the enumeration
        /// order.
        /// </summary>
        public void AddElementControls(IEnumerable<IGrouping<int, DoctypeRuleOverviewElementControl>> controls)
        {
            pElements.SuspendLayout();
            pElements.Controls.Clear();
            foreach (var control in controls)
            {
                foreach (var element in control)
                {
                    pElements.Controls.Add(element);
                }
            }
            
            pElements.ResumeLayout();
        }

        /// <summary>
        /// Clear all DoctypeRuleTempElement.
        /// </summary>
        public void Clear()
        {
            // Empties both the row list and the panel together so they stay in step; _data and
            // _sortingOrder are left unchanged.
            pElements.SuspendLayout();

            _elements = new List<DoctypeRuleOverviewElementControl>();
            pElements.Controls.Clear();

            pElements.ResumeLayout();

        }

        #endregion

        #region Overrides of ControlBase

        /// <summary>
        /// Clears up any resources associated with the object (called automatically by the Framework). 
        /// All <see cref="WorkingObject"/> and <see cref="EventManager"/> Events will be unsubscribed. 
        /// </summary>
        /// <param name="disposing">For unmanaged resources: true to release unmanaged and managed resources, 
        /// false to release only unmanaged resources. For classes having only not managed resources the 
        /// parameter is without a function.</param>
        protected override void Dispose(bool disposing)
        {
            // Removes the handlers that Initialize attached, under the same runtime-only
            // condition, so the long-lived event sources stop calling into a disposed control.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                var eventManager = Kernel.Instance.Get<IEventManager>();
                
                eventManager.LearningRuledDeleted -= MainManager_LearningFieldDeleted;

                WorkingObject.Instance.LearningRangeChanged -= workingObject_LearningRangeChanged;
            }
            
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Rebuilds the view for new data: sets menu permission, initialises the header row,
        /// subscribes once, clears old rows and creates, numbers and sorts the new ones.
        /// </summary>
        public void Initialize(StatisticOverviewData data)
        {
            // The permission is checked only when a user is logged in; otherwise the menu item
            // keeps its current Enabled state.
            if (WorkingObject.Instance.Login != null)
            {
                alleRegelnLöschenToolStripMenuItem.Enabled =
                    _loginService.HasPermission(WorkingObject.Instance.Login.User,
                        Learning.Domain.Entities.Login.Permissions.Rulereset);
            }
            
            // The header row shows the same data; the false flag is passed through unchanged to
            // FieldOverviewElementControl.Initialize.
            fieldOverviewElementControl1.Initialize(data, false);
            
            if (!_eventSetted)
            {
                var eventManager = Kernel.Instance.Get<IEventManager>();
                eventManager.LearningRuledDeleted += MainManager_LearningFieldDeleted;
                WorkingObject.Instance.LearningRangeChanged += workingObject_LearningRangeChanged;
                _eventSetted = true;
            }
            
            // Also removes the sample row placed by the designer the first time this runs.
            pElements.Controls.Clear();
            _elements = new List<DoctypeRuleOverviewElementControl>();

            _data = data;

            WorkingObject.Instance.LearningToolAction = LearningToolAction.DoctypeOverview;

            // Null or empty RuleDatas leaves the list empty.
            if (data.RuleDatas != null && data.RuleDatas.Count > 0)
            {
                // Renumbers groups from 1 in order of first appearance and writes the new numbers
                // into the rule data itself; e.g. indices 7, 7, 3 become 1, 1, 2.
                var overviews = data.RuleDatas.GroupBy(c => c.ListPositionIndex);
                var count = 0;
                foreach (var viewdata in overviews)
                {
                    count++;
                    foreach (var dataRuleGroup in viewdata)
                    {
                        dataRuleGroup.ListPositionIndex = count;
                    
                        // Every row shares this control's context menu, so "delete all rules" is
                        // reachable from any row.
                        var newRuleOverviewElementControl = new DoctypeRuleOverviewElementControl
                        {
                            ContextMenuStrip = contextMenuStrip1,
                            Dock = DockStyle.Top,
                        };
                        newRuleOverviewElementControl.Initialize(dataRuleGroup);
                    
                        _elements.Add(newRuleOverviewElementControl);
                    }
                }
                
                // Initial order is by ListPositionIndex in the current direction; unlike the event
                // handler, this does not flip _sortingOrder.
                _elements = SortElementControls(SortElementsEventArgs.ColumnSort.Rulename);
                AddElementControls(_elements.GroupBy(c => c.RuleData.ListPositionIndex));
            }
        }

        /// <summary>
        /// Refreshes the navigation panel for the new range, labelled with the doctype name when
        /// _data has a positive DoctypeId, else with _data's display name, or with no label when no
        /// data has been shown.
        /// </summary>
        private void workingObject_LearningRangeChanged(object sender, LearningRangeChangedEventArgs e)
        {
            if (_data != null)
            {
                if (_data.DoctypeId > 0)
                {
                    var doctype = WorkingObject.Instance.MainManager.DoctypeService.GetDoctype(_data.DoctypeId);
                    navigationPanel1.Initialize(e.LearningRange, new [] {doctype.Name});
                }
                else
                {
                    navigationPanel1.Initialize(e.LearningRange, new [] {_data.DisplayName});
                }
                
                
            }
            else
            {
                navigationPanel1.Initialize(e.LearningRange, new string[0]);
            }
        }
        
        /// <summary>
        /// Removes the row of a deleted learning field; only the first row with a matching
        /// LearningFieldId is removed, and nothing happens when the event carries no field.
        /// </summary>
        private void MainManager_LearningFieldDeleted(object sender, LearningRuleDeletedEventArgs e)
        {
            if (e.LearningField == null)
                return;

            var element =
                _elements.FirstOrDefault(
                    c => c.RuleData != null && c.RuleData.LearningFieldId == e.LearningField.Id);

            if (element != null)
            {
                _elements.Remove(element);
                pElements.Controls.Remove(element);
                
                // When _data has a positive FieldId, other listeners are asked to reload the field
                // overview for that field.
                if (_data.FieldId > 0)
                {
                    var field = Kernel.Instance.Get<IFieldService>().GetField(_data.FieldId);
                    Kernel.Instance.Get<IEventManager>().OnFieldOverviewNeedsReloading(field);   
                }
            }
        }
        
        /// <summary>
        /// Returns a new sorted list without changing _elements; Rulename and any unlisted column
        /// both sort by ListPositionIndex. OrderBy is stable, so rows with equal keys keep their
        /// current relative order.
        /// </summary>
        private List<DoctypeRuleOverviewElementControl> SortElementControls(SortElementsEventArgs.ColumnSort sortType)
        {
            switch (sortType)
            {
                case SortElementsEventArgs.ColumnSort.Fieldvalue:
                    if (_sortingOrder == SortOrder.Ascending)
                    {
                        return _elements.OrderBy(v => v.RuleData.Fieldvalue).ToList();
                    }
                    return _elements.OrderByDescending(v => v.RuleData.Fieldvalue).ToList();
                case SortElementsEventArgs.ColumnSort.Keyword:
                    if (_sortingOrder == SortOrder.Ascending)
                    {
                        return _elements.OrderBy(v => v.RuleData.Keyword).ToList();
                    }
                    
                    return _elements.OrderByDescending(v => v.RuleData.Keyword).ToList();
                case SortElementsEventArgs.ColumnSort.Rulename:
                    if (_sortingOrder == SortOrder.Ascending)
                    {
                        return _elements.OrderBy(v => v.RuleData.ListPositionIndex).ToList();
                    }
                    return _elements.OrderByDescending(v => v.RuleData.ListPositionIndex).ToList();
                default:
                    if (_sortingOrder == SortOrder.Ascending)
                    {
                        return _elements.OrderBy(v => v.RuleData.ListPositionIndex).ToList();
                    }
                    else
                    {
                        return _elements.OrderByDescending(v => v.RuleData.ListPositionIndex).ToList();
                    }
            }
        }

        /// <summary>
        /// Shows the training session's file again in the viewer, closes the three rule overview
        /// controls and restores the form's learning action; any exception goes to HandleException
        /// with false.
        /// </summary>
        private void btnReturnToFields_Click(object sender, EventArgs e)
        {
            try
            {
                LearningFile file = TrainingSession.Instance.LearningFile;
                WorkingObject.Instance.ViewerControl.SelectFile(file);
                WorkingObject.Instance.LearningForm.CloseRuleOverviewControl();
                WorkingObject.Instance.LearningForm.CloseDoctypeRuleOverviewControl();
                WorkingObject.Instance.LearningForm.CloseSenderRuleOverviewControl();
                WorkingObject.Instance.LearningForm.SetLearningToolAction();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// After a Yes answer, clears the view and deletes the learning field of every listed rule,
        /// refreshing the field overview data after each deletion.
        /// </summary>
        private void alleRegelnLöschenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Frage_alle_trainierten_Regeln_löschen, "Sind Sie sicher, dass Sie alle trainierten Regeln löschen möchten?"),
                TranslationService.Translate(TranslationKeys.Loeschen,"löschen"), MessageBoxButtons.YesNo,
                MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
            {
                // Snapshot of the rule data taken before the rows are cleared, since the rule data
                // is reachable only through the rows.
                var list = _elements.Select(c => c.RuleData).ToList();

                _elements.Clear();
                pElements.Controls.Clear();

                var learningFieldStatisticService = Kernel.Instance.Get<IFieldStatisticService>();
                var cache = WorkingObject.Instance.MainManager.CacheFieldManager;

                foreach (var overviewRuleData in list)
                {
                    // Fills each rule's file information from the cache field manager so
                    // LearningField and CacheField can be passed to DeleteLearningField.
                    learningFieldStatisticService.FillFileInfos(overviewRuleData, cache);
                    WorkingObject.Instance.LearningForm.DeleteLearningField(overviewRuleData.LearningField, overviewRuleData.CacheField);
                    WorkingObject.Instance.LearningForm.FillFieldOverviewDatas();
                }
            }
        }

        #region Designer

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel2;
        /// <summary>
        /// Container whose children are the rule rows; AddElementControls, Clear and Initialize
        /// empty and refill it.
        /// </summary>
        private System.Windows.Forms.Panel pElements;
        private System.Windows.Forms.Panel panel3;
        private DevExpress.XtraEditors.SimpleButton btnReturnToFields;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem alleRegelnLöschenToolStripMenuItem;
        private FieldOverviewElementControl fieldOverviewElementControl1;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.Panel pnlAttributes;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelAttributes;
        private System.Windows.Forms.Panel pnlNumber;
        private System.Windows.Forms.Label lblNumber;
        private System.Windows.Forms.Label lblKeywords;
        private System.Windows.Forms.Panel pnlSender;
        private System.Windows.Forms.Panel panel14;
        private System.Windows.Forms.Panel panel15;
        private System.Windows.Forms.Panel panel16;
        /// <summary>
        /// Reinitialised by workingObject_LearningRangeChanged with the new range and a label.
        /// </summary>
        private valreza.LearningTool.UI.ToolControls.NavigationPanel navigationPanel1;
        /// <summary>
        /// Designer sample row; the first Initialize removes it when it clears pElements.
        /// </summary>
        private DoctypeRuleOverviewElementControl doctypeRuleOverviewElementControl1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelDoctype;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Label lblTotalRuleCount;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Label lblRecognitionQuota;
        private System.Windows.Forms.Label lblSortQuota1;
        private System.Windows.Forms.Panel pIgnoring1;
        private System.Windows.Forms.Panel pnlName;
        private System.Windows.Forms.Label lblDoctype;
        private System.Windows.Forms.Label lblSender;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.alleRegelnLöschenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.fieldOverviewElementControl1 = new valreza.LearningTool.UI.FieldOverviewElementControl();
            this.pElements = new System.Windows.Forms.Panel();
            this.doctypeRuleOverviewElementControl1 = new valreza.LearningTool.UI.DoctypeRuleOverviewElementControl();
            this.panel3 = new System.Windows.Forms.Panel();
            this.btnReturnToFields = new DevExpress.XtraEditors.SimpleButton();
            this.navigationPanel1 = new valreza.LearningTool.UI.ToolControls.NavigationPanel();
            this.panel8 = new System.Windows.Forms.Panel();
            this.tableLayoutPanelDoctype = new System.Windows.Forms.TableLayoutPanel();
            this.panel6 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.lblTotalRuleCount = new System.Windows.Forms.Label();
            this.panel7 = new System.Windows.Forms.Panel();
            this.lblRecognitionQuota = new System.Windows.Forms.Label();
            this.lblSortQuota1 = new System.Windows.Forms.Label();
            this.pIgnoring1 = new System.Windows.Forms.Panel();
            this.pnlName = new System.Windows.Forms.Panel();
            this.lblDoctype = new System.Windows.Forms.Label();
            this.pnlAttributes = new System.Windows.Forms.Panel();
            this.tableLayoutPanelAttributes = new System.Windows.Forms.TableLayoutPanel();
            this.lblKeywords = new System.Windows.Forms.Label();
            this.pnlNumber = new System.Windows.Forms.Panel();
            this.lblNumber = new System.Windows.Forms.Label();
            this.pnlSender = new System.Windows.Forms.Panel();
            this.panel14 = new System.Windows.Forms.Panel();
            this.panel15 = new System.Windows.Forms.Panel();
            this.panel16 = new System.Windows.Forms.Panel();
            this.lblSender = new System.Windows.Forms.Label();
            this.contextMenuStrip1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.pElements.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel8.SuspendLayout();
            this.tableLayoutPanelDoctype.SuspendLayout();
            this.panel6.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel7.SuspendLayout();
            this.pIgnoring1.SuspendLayout();
            this.pnlName.SuspendLayout();
            this.pnlAttributes.SuspendLayout();
            this.tableLayoutPanelAttributes.SuspendLayout();
            this.pnlNumber.SuspendLayout();
            this.pnlSender.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.alleRegelnLöschenToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(178, 26);
            // 
            // alleRegelnLöschenToolStripMenuItem
            // 
            this.alleRegelnLöschenToolStripMenuItem.Name = "alleRegelnLöschenToolStripMenuItem";
            this.alleRegelnLöschenToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.alleRegelnLöschenToolStripMenuItem.Text = "Alle Regeln löschen";
            this.alleRegelnLöschenToolStripMenuItem.Click += new System.EventHandler(this.alleRegelnLöschenToolStripMenuItem_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.pElements, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.panel3, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel8, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.pnlAttributes, 0, 3);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 56F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 43F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1061, 686);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.fieldOverviewElementControl1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 63);
            this.panel2.Margin = new System.Windows.Forms.Padding(0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1061, 56);
            this.panel2.TabIndex = 1;
            // 
            // fieldOverviewElementControl1
            // 
            this.fieldOverviewElementControl1.BackColor = System.Drawing.Color.White;
            this.fieldOverviewElementControl1.btnFilter_Click = null;
            this.fieldOverviewElementControl1.ContextMenuStrip = this.contextMenuStrip1;
            this.fieldOverviewElementControl1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fieldOverviewElementControl1.Data = null;
            this.fieldOverviewElementControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fieldOverviewElementControl1.Location = new System.Drawing.Point(0, 0);
            this.fieldOverviewElementControl1.Name = "fieldOverviewElementControl1";
            this.fieldOverviewElementControl1.Padding = new System.Windows.Forms.Padding(3, 5, 8, 3);
            this.fieldOverviewElementControl1.Size = new System.Drawing.Size(1061, 56);
            this.fieldOverviewElementControl1.TabIndex = 0;
            // 
            // pElements
            // 
            this.pElements.ContextMenuStrip = this.contextMenuStrip1;
            this.pElements.Controls.Add(this.doctypeRuleOverviewElementControl1);
            this.pElements.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pElements.Location = new System.Drawing.Point(0, 162);
            this.pElements.Margin = new System.Windows.Forms.Padding(0);
            this.pElements.Name = "pElements";
            this.pElements.Size = new System.Drawing.Size(1061, 524);
            this.pElements.TabIndex = 0;
            // 
            // doctypeRuleOverviewElementControl1
            // 
            this.doctypeRuleOverviewElementControl1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(230)))), ((int)(((byte)(236)))));
            this.doctypeRuleOverviewElementControl1.btnFilter_Click = null;
            this.doctypeRuleOverviewElementControl1.Location = new System.Drawing.Point(3, 71);
            this.doctypeRuleOverviewElementControl1.Name = "doctypeRuleOverviewElementControl1";
            this.doctypeRuleOverviewElementControl1.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.doctypeRuleOverviewElementControl1.RuleData = null;
            this.doctypeRuleOverviewElementControl1.Size = new System.Drawing.Size(1055, 66);
            this.doctypeRuleOverviewElementControl1.TabIndex = 0;
            this.doctypeRuleOverviewElementControl1.WorkingObject = null;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.btnReturnToFields);
            this.panel3.Controls.Add(this.navigationPanel1);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Margin = new System.Windows.Forms.Padding(0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(1061, 29);
            this.panel3.TabIndex = 2;
            // 
            // btnReturnToFields
            // 
            this.btnReturnToFields.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReturnToFields.Location = new System.Drawing.Point(853, 5);
            this.btnReturnToFields.Name = "btnReturnToFields";
            this.btnReturnToFields.Size = new System.Drawing.Size(192, 19);
            this.btnReturnToFields.TabIndex = 0;
            this.btnReturnToFields.Text = "Zur Feld/Dokumenttyp Übersicht";
            this.btnReturnToFields.Click += new System.EventHandler(this.btnReturnToFields_Click);
            // 
            // navigationPanel1
            // 
            this.navigationPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(166)))), ((int)(((byte)(177)))));
            this.navigationPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationPanel1.Location = new System.Drawing.Point(0, 0);
            this.navigationPanel1.Name = "navigationPanel1";
            this.navigationPanel1.Size = new System.Drawing.Size(1061, 29);
            this.navigationPanel1.TabIndex = 0;
            // 
            // panel8
            // 
            this.panel8.Controls.Add(this.tableLayoutPanelDoctype);
            this.panel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel8.Location = new System.Drawing.Point(3, 32);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(1055, 28);
            this.panel8.TabIndex = 3;
            // 
            // tableLayoutPanelDoctype
            // 
            this.tableLayoutPanelDoctype.ColumnCount = 7;
            this.tableLayoutPanelDoctype.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelDoctype.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanelDoctype.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.tableLayoutPanelDoctype.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.tableLayoutPanelDoctype.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 195F));
            this.tableLayoutPanelDoctype.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 85F));
            this.tableLayoutPanelDoctype.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 85F));
            this.tableLayoutPanelDoctype.Controls.Add(this.panel6, 1, 0);
            this.tableLayoutPanelDoctype.Controls.Add(this.panel7, 4, 0);
            this.tableLayoutPanelDoctype.Controls.Add(this.pIgnoring1, 6, 0);
            this.tableLayoutPanelDoctype.Controls.Add(this.pnlName, 0, 0);
            this.tableLayoutPanelDoctype.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelDoctype.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelDoctype.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.tableLayoutPanelDoctype.Name = "tableLayoutPanelDoctype";
            this.tableLayoutPanelDoctype.RowCount = 1;
            this.tableLayoutPanelDoctype.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelDoctype.Size = new System.Drawing.Size(1055, 28);
            this.tableLayoutPanelDoctype.TabIndex = 22;
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.panel4);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel6.Location = new System.Drawing.Point(440, 0);
            this.panel6.Margin = new System.Windows.Forms.Padding(0);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(100, 28);
            this.panel6.TabIndex = 1;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.lblTotalRuleCount);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(100, 28);
            this.panel4.TabIndex = 2;
            // 
            // lblTotalRuleCount
            // 
            this.lblTotalRuleCount.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblTotalRuleCount.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTotalRuleCount.Font = new System.Drawing.Font("Arial Rounded MT Bold", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTotalRuleCount.Location = new System.Drawing.Point(0, 0);
            this.lblTotalRuleCount.Name = "lblTotalRuleCount";
            this.lblTotalRuleCount.Padding = new System.Windows.Forms.Padding(1);
            this.lblTotalRuleCount.Size = new System.Drawing.Size(100, 28);
            this.lblTotalRuleCount.TabIndex = 1;
            this.lblTotalRuleCount.Text = "Regeln";
            this.lblTotalRuleCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel7
            // 
            this.panel7.Controls.Add(this.lblRecognitionQuota);
            this.panel7.Controls.Add(this.lblSortQuota1);
            this.panel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel7.Location = new System.Drawing.Point(690, 0);
            this.panel7.Margin = new System.Windows.Forms.Padding(0);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(195, 28);
            this.panel7.TabIndex = 4;
            // 
            // lblRecognitionQuota
            // 
            this.lblRecognitionQuota.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblRecognitionQuota.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblRecognitionQuota.Font = new System.Drawing.Font("Arial Rounded MT Bold", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRecognitionQuota.Location = new System.Drawing.Point(18, 0);
            this.lblRecognitionQuota.Name = "lblRecognitionQuota";
            this.lblRecognitionQuota.Padding = new System.Windows.Forms.Padding(1);
            this.lblRecognitionQuota.Size = new System.Drawing.Size(177, 28);
            this.lblRecognitionQuota.TabIndex = 22;
            this.lblRecognitionQuota.Text = "Quote Erkennung";
            this.lblRecognitionQuota.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSortQuota1
            // 
            this.lblSortQuota1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblSortQuota1.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblSortQuota1.Location = new System.Drawing.Point(0, 0);
            this.lblSortQuota1.Margin = new System.Windows.Forms.Padding(1);
            this.lblSortQuota1.Name = "lblSortQuota1";
            this.lblSortQuota1.Padding = new System.Windows.Forms.Padding(1);
            this.lblSortQuota1.Size = new System.Drawing.Size(18, 28);
            this.lblSortQuota1.TabIndex = 23;
            // 
            // pIgnoring1
            // 
            this.pIgnoring1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pIgnoring1.Location = new System.Drawing.Point(973, 3);
            this.pIgnoring1.Name = "pIgnoring1";
            this.pIgnoring1.Size = new System.Drawing.Size(79, 22);
            this.pIgnoring1.TabIndex = 5;
            // 
            // pnlName
            // 
            this.pnlName.Controls.Add(this.lblDoctype);
            this.pnlName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlName.Location = new System.Drawing.Point(3, 3);
            this.pnlName.Name = "pnlName";
            this.pnlName.Size = new System.Drawing.Size(434, 22);
            this.pnlName.TabIndex = 6;
            // 
            // lblDoctype
            // 
            this.lblDoctype.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblDoctype.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDoctype.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblDoctype.Location = new System.Drawing.Point(0, 0);
            this.lblDoctype.Name = "lblDoctype";
            this.lblDoctype.Padding = new System.Windows.Forms.Padding(0, 1, 1, 1);
            this.lblDoctype.Size = new System.Drawing.Size(434, 22);
            this.lblDoctype.TabIndex = 0;
            this.lblDoctype.Text = "Dokumenttyp";
            this.lblDoctype.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlAttributes
            // 
            this.pnlAttributes.Controls.Add(this.tableLayoutPanelAttributes);
            this.pnlAttributes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlAttributes.Location = new System.Drawing.Point(3, 122);
            this.pnlAttributes.Name = "pnlAttributes";
            this.pnlAttributes.Size = new System.Drawing.Size(1055, 37);
            this.pnlAttributes.TabIndex = 4;
            // 
            // tableLayoutPanelAttributes
            // 
            this.tableLayoutPanelAttributes.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(230)))), ((int)(((byte)(236)))));
            this.tableLayoutPanelAttributes.ColumnCount = 6;
            this.tableLayoutPanelAttributes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.tableLayoutPanelAttributes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 283F));
            this.tableLayoutPanelAttributes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tableLayoutPanelAttributes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 94F));
            this.tableLayoutPanelAttributes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tableLayoutPanelAttributes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelAttributes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelAttributes.Controls.Add(this.pnlNumber, 0, 0);
            this.tableLayoutPanelAttributes.Controls.Add(this.lblKeywords, 1, 0);
            this.tableLayoutPanelAttributes.Controls.Add(this.pnlSender, 2, 0);
            this.tableLayoutPanelAttributes.Controls.Add(this.panel14, 3, 0);
            this.tableLayoutPanelAttributes.Controls.Add(this.panel15, 4, 0);
            this.tableLayoutPanelAttributes.Controls.Add(this.panel16, 5, 0);
            this.tableLayoutPanelAttributes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelAttributes.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelAttributes.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanelAttributes.Name = "tableLayoutPanelAttributes";
            this.tableLayoutPanelAttributes.RowCount = 1;
            this.tableLayoutPanelAttributes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelAttributes.Size = new System.Drawing.Size(1055, 37);
            this.tableLayoutPanelAttributes.TabIndex = 23;
            // 
            // lblKeywords
            // 
            this.lblKeywords.AutoSize = true;
            this.lblKeywords.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblKeywords.Location = new System.Drawing.Point(57, 0);
            this.lblKeywords.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.lblKeywords.Name = "lblKeywords";
            this.lblKeywords.Size = new System.Drawing.Size(283, 37);
            this.lblKeywords.TabIndex = 0;
            this.lblKeywords.Text = "Schlüsselwörter";
            this.lblKeywords.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlNumber
            // 
            this.pnlNumber.Controls.Add(this.lblNumber);
            this.pnlNumber.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlNumber.Location = new System.Drawing.Point(0, 0);
            this.pnlNumber.Margin = new System.Windows.Forms.Padding(0);
            this.pnlNumber.Name = "pnlNumber";
            this.pnlNumber.Size = new System.Drawing.Size(60, 37);
            this.pnlNumber.TabIndex = 0;
            // 
            // lblNumber
            // 
            this.lblNumber.AutoSize = true;
            this.lblNumber.Location = new System.Drawing.Point(1, 12);
            this.lblNumber.Name = "lblNumber";
            this.lblNumber.Size = new System.Drawing.Size(14, 13);
            this.lblNumber.TabIndex = 0;
            this.lblNumber.Text = "#";
            // 
            // pnlSender
            // 
            this.pnlSender.Controls.Add(this.lblSender);
            this.pnlSender.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlSender.Location = new System.Drawing.Point(343, 0);
            this.pnlSender.Margin = new System.Windows.Forms.Padding(0);
            this.pnlSender.Name = "pnlSender";
            this.pnlSender.Size = new System.Drawing.Size(102, 37);
            this.pnlSender.TabIndex = 3;
            // 
            // panel14
            // 
            this.panel14.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel14.Location = new System.Drawing.Point(445, 0);
            this.panel14.Margin = new System.Windows.Forms.Padding(0);
            this.panel14.Name = "panel14";
            this.panel14.Size = new System.Drawing.Size(94, 37);
            this.panel14.TabIndex = 4;
            // 
            // panel15
            // 
            this.panel15.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel15.Location = new System.Drawing.Point(539, 0);
            this.panel15.Margin = new System.Windows.Forms.Padding(0);
            this.panel15.Name = "panel15";
            this.panel15.Size = new System.Drawing.Size(102, 37);
            this.panel15.TabIndex = 5;
            // 
            // panel16
            // 
            this.panel16.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel16.Location = new System.Drawing.Point(641, 0);
            this.panel16.Margin = new System.Windows.Forms.Padding(0);
            this.panel16.Name = "panel16";
            this.panel16.Size = new System.Drawing.Size(414, 37);
            this.panel16.TabIndex = 6;
            // 
            // lblSender
            // 
            this.lblKeywords.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSender.Location = new System.Drawing.Point(0, 0);
            this.lblSender.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.lblSender.Name = "lblSender";
            this.lblSender.Size = new System.Drawing.Size(102, 37);
            this.lblSender.TabIndex = 1;
            this.lblSender.Text = "Absender";
            this.lblSender.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DoctypeRuleOverviewControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "DoctypeRuleOverviewControl";
            this.Size = new System.Drawing.Size(1061, 686);
            this.contextMenuStrip1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.pElements.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel8.ResumeLayout(false);
            this.tableLayoutPanelDoctype.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.pIgnoring1.ResumeLayout(false);
            this.pIgnoring1.PerformLayout();
            this.pnlName.ResumeLayout(false);
            this.pnlAttributes.ResumeLayout(false);
            this.tableLayoutPanelAttributes.ResumeLayout(false);
            this.tableLayoutPanelAttributes.PerformLayout();
            this.pnlNumber.ResumeLayout(false);
            this.pnlNumber.PerformLayout();
            this.pnlSender.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}

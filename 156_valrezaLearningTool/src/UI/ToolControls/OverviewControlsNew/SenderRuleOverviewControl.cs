/*
 * Shows the learned rules for one field as a scrollable list of row controls, under a navigation
 * bar, a sender header, a field summary and a column header. Initialize is the entry point. It
 * enables the delete-all menu by permission, subscribes once to the rule-deleted and
 * learning-range events, builds one RuleOverviewElementControl per rule, renumbers and sorts them,
 * and places them in pnlRuleOverview. _elements holds the current rows and is shared by sorting,
 * the row click handlers, the deletion event and the delete-all menu, while pnlRuleOverview shows
 * the same controls. Dispose detaches the global event subscriptions that Initialize made.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using valreza.LearningTool.UI.ToolControls.HeaderControls;
using valreza.Translation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ninject;
using valreza.Learning.Domain.Entities.CI;

namespace valreza.LearningTool.UI.ToolControls.OverviewControlsNew
{
    public class SenderRuleOverviewControl : ControlBase
    {
        /// <summary>
        /// Used only to record an exception thrown while one row is built in Initialize, so a
        /// single bad rule does not stop the remaining rows.
        /// </summary>
        private static readonly valreza.AF.Common.Logging.ILog _log = valreza.AF.Common.Logging.LogManager.GetLogger(typeof(SenderRuleOverviewControl));
        private readonly IUserLoginService _loginService;
        /// <summary>
        /// Set by Initialize or the Data setter; its FieldId is read when a rule-deleted event
        /// removes a row.
        /// </summary>
        private StatisticOverviewData _data;
        /// <summary>
        /// Guard so Initialize subscribes to the global events only once per instance; Dispose
        /// resets it to false.
        /// </summary>
        private bool _eventSetted;
        /// <summary>
        /// The row controls currently shown; sorting replaces this list with a new ordered list
        /// instead of reordering it in place.
        /// </summary>
        private List<RuleOverviewElementControl> _elements;
        /// <summary>
        /// Direction used by the next sort. The constructor starts it at Descending, and only the
        /// SortElements handler toggles it, so Initialize's own sort leaves it unchanged.
        /// </summary>
        private SortOrder _sortingOrder;
        /// <summary>
        /// Filled by Initialize and passed as the only path entry when the navigation panel is
        /// rebuilt on a learning-range change.
        /// </summary>
        private string _fieldDisplayName = "";
        /// <summary>
        /// Both header texts are built once in Translate; for example, translations "Wert" and
        /// "Format" give "Wert" and "Wert (Format)".
        /// </summary>
        private string _lblValueDefault;
        private string _lblValueFormat;

        public TableLayoutPanel tableLayoutPanel1;
        private Panel pnlfieldOverview;
        private Panel pnlRuleOverview;
        private Panel pnlNavigationHeader;
        private DevExpress.XtraEditors.SimpleButton btnReturnToFields;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem alleRegelnLöschenToolStripMenuItem;
        private FieldOverviewElementControl fieldOverviewElementControl1;
        private Panel panel8;
        private Panel panel9;
        private TableLayoutPanel tableLayoutPanel3;
        private Panel panel10;
        private Label label6;
        private Label lblKeyword;
        private Label lblValue;
        private Panel panel13;
        private Panel panel14;
        private Panel panel15;
        private Panel panel16;
        private NavigationPanel navigationPanel1;
        private TableLayoutPanel tableLayoutPanelSender;
        private Panel panel1;
        private Label lblTotalRuleCount;
        private Panel pIgnoring3;
        private Panel panel5;
        private Label lblSender2;
        private Label lblSender;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent has to run first, because Translate writes to the labels it creates.
        /// At design time the runtime block is skipped, so the kernel and translation service are
        /// not touched and _loginService stays null.
        /// </summary>
        public SenderRuleOverviewControl()
        {
            InitializeComponent();

            _elements = new List<RuleOverviewElementControl>();
            if (!DesignMode && !valreza.AF.Common.Tools.DebugTools.IsVisualStudio)
            {
                _sortingOrder = SortOrder.Descending;

                SortElements += OverviewRuleTempControl_SortElements;

                _loginService = Kernel.Instance.Get<IUserLoginService>();

                Translate();
            }
        }

        private void Translate()
        {
            btnReturnToFields.Text = TranslationService.Translate(TranslationKeys.Zur_FeldDokumenttyp_Uebersicht,
                btnReturnToFields.Text);
            // Texts replace the designer's German defaults; lblSender2 copies lblSender so both
            // sender headers match.
            lblTotalRuleCount.Text = TranslationService.Translate(TranslationKeys.Regeln);
            lblKeyword.Text = TranslationService.Translate(TranslationKeys.Schluesselwort);
            lblSender.Text = TranslationService.Translate(TranslationKeys.Absender);
            lblSender2.Text = lblSender.Text;

            _lblValueDefault = TranslationService.Translate(TranslationKeys.Wert);
            var format = TranslationService.Translate(TranslationKeys.Format);
            _lblValueFormat = _lblValueDefault + " (" + format + ")";

            lblValue.Text = _lblValueDefault;
        }

        /// <summary>
        /// Setting Data only stores the value and does not rebuild rows; Initialize does that.
        /// </summary>
        public StatisticOverviewData Data
        {
            get { return _data; }
            set
            {
                _data = value;
            }
        }

        /// <summary>
        /// The constructor subscribes this control's own handler, so raising the event with a
        /// column re-sorts and redisplays the rows.
        /// </summary>
        internal event SortElementsEventHandler SortElements;

        /// <summary>
        /// Sorts with the current direction and then flips it, so repeated sorts alternate.
        /// Starting from Descending, the first sort by Keyword runs Z to A and leaves Ascending for
        /// the next sort.
        /// </summary>
        private void OverviewRuleTempControl_SortElements(object sender, SortElementsEventArgs e)
        {
            _elements = SortElementControls(e.SortColumn);

            AddElementControls(_elements.GroupBy(c => c.RuleData.ListPositionIndex));

            _sortingOrder = _sortingOrder == SortOrder.Ascending
                            ? SortOrder.Descending
                            : SortOrder.Ascending;
        }

        /// <summary>
        /// Places the given rows into pnlRuleOverview group by group, with layout suspended so the
        /// panel lays out once after all rows are added.
        /// </summary>
        public void AddElementControls(IEnumerable<IGrouping<int, RuleOverviewElementControl>> controls)
        {
            pnlRuleOverview.SuspendLayout();
            // Clear only detaches the rows and does not dispose them, so the same controls can be
            // added back below.
            pnlRuleOverview.Controls.Clear();

            foreach (var control in pnlRuleOverview.Controls)
            {
                if (!controls.Any(c => c.Contains(control)))
                    (control as Control).Dispose();
            }

            foreach (var group in controls)
            {
                foreach (var ctrl in group)
                {
                    // Both calls are made on every row, whatever its position within its group.
                    ctrl.SetFirstControl();
                    ctrl.SetLastControl();
                    // The handlers are detached before being attached, so a control passed in
                    // again by a later sort keeps a single subscription and a click runs the
                    // handler once.
                    ctrl.LabelViewClicked -= Ctrl_OnLabelViewClicked;
                    ctrl.LabelViewClicked += Ctrl_OnLabelViewClicked;
                    ctrl.LabelEditClicked -= Ctrl_OnLabelEditClicked;
                    ctrl.LabelEditClicked += Ctrl_OnLabelEditClicked;
                    ctrl.LabelDeleteClicked -= Ctrl_OnLabelDeleteClicked;
                    ctrl.LabelDeleteClicked += Ctrl_OnLabelDeleteClicked;
                    pnlRuleOverview.Controls.Add(ctrl);
                }

            }

            pnlRuleOverview.ResumeLayout();
        }


        /// <summary>
        /// Each row action is handed to OverviewHelper together with the full _elements list; any
        /// exception goes to HandleException with false instead of escaping the event handler.
        /// </summary>
        private void Ctrl_OnLabelDeleteClicked(object sender, LabelDeleteClickedEventArgs e)
        {
            try
            {
                OverviewHelper.OnLabelDeleteClicked(sender, _elements);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        private void Ctrl_OnLabelEditClicked(object sender, LabelEditClickedEventArgs e)
        {
            try
            {
                OverviewHelper.OnLabelEditClicked(sender, _elements);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        private void Ctrl_OnLabelViewClicked(object sender, LabelViewClickedEventArgs e)
        {
            try
            {
                OverviewHelper.OnLabelViewClicked(sender, _elements);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Disposes every row and empties the list but keeps _data; a later Initialize rebuilds
        /// everything.
        /// </summary>
        public void Clear()
        {
            pnlRuleOverview.SuspendLayout();
            _elements = new List<RuleOverviewElementControl>();

            // The controls are copied to a list first, because disposing a child control removes
            // it from its parent's collection during the loop.
            foreach (var control in pnlRuleOverview.Controls.Cast<Control>().ToList())
            {
                (control as Control).Dispose();
            }

            pnlRuleOverview.Controls.Clear();
            pnlRuleOverview.ResumeLayout();
        }

        /// <summary>
        /// The event manager and WorkingObject.Instance are shared objects; unsubscribing stops
        /// them from calling into this control after disposal and from keeping it reachable.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            var eventManager = Kernel.Instance.Get<IEventManager>();
            eventManager.LearningRuledDeleted -= MainManagerLearningRuledDeleted;
            WorkingObject.Instance.LearningRangeChanged -= workingObject_LearningRangeChanged;
            _eventSetted = false;

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public void Initialize(StatisticOverviewData statisticOverviewData)
        {
            // A null argument is rejected before any state changes.
            if (statisticOverviewData == null) throw new ArgumentNullException("statisticOverviewData");

            // The permission is checked only when a login exists; with no login, the menu item
            // keeps its previous Enabled state.
            if (WorkingObject.Instance.Login != null)
            {
                alleRegelnLöschenToolStripMenuItem.Enabled = _loginService.HasPermission(
                WorkingObject.Instance.Login.User,
                Permissions.ManuellMaintainingWithoutSupportAppointment);
            }

            fieldOverviewElementControl1.Initialize(statisticOverviewData, false);

            // Handlers are detached before being attached, so even if _eventSetted was reset by
            // Dispose, each handler stays subscribed once.
            if (!_eventSetted)
            {
                var eventManager = Kernel.Instance.Get<IEventManager>();
                eventManager.LearningRuledDeleted -= MainManagerLearningRuledDeleted;
                eventManager.LearningRuledDeleted += MainManagerLearningRuledDeleted;
                WorkingObject.Instance.LearningRangeChanged -= workingObject_LearningRangeChanged;
                WorkingObject.Instance.LearningRangeChanged += workingObject_LearningRangeChanged;
                _eventSetted = true;
            }

            var fieldService = Kernel.Instance.Get<IFieldService>();
            var field = fieldService.GetField(statisticOverviewData.FieldId);
            _fieldDisplayName = field.DisplayName;
            // The value column header switches to the format text when any of the field's types is
            // a FormatFieldType.
            lblValue.Text = field.FieldTypes.Any(x => x is FormatFieldType) ? _lblValueFormat : _lblValueDefault;
                      
            // Rows from a previous Initialize are disposed before new ones are built; the copy to
            // a list keeps the loop valid while controls leave the panel.
            foreach (var ctrl in pnlRuleOverview.Controls.Cast<Control>().ToList())
            {
                Control ctrlIn = ctrl as Control;
                if (ctrlIn != null)
                    ctrlIn.Dispose();
            }

            pnlRuleOverview.Controls.Clear();
            _elements = new List<RuleOverviewElementControl>();
            _data = statisticOverviewData;
            WorkingObject.Instance.LearningToolAction = LearningToolAction.LearningToolPageRulesOverviewByField;            

            // With null or empty RuleDatas, the panel stays empty and no sort runs.
            if (statisticOverviewData.RuleDatas != null && statisticOverviewData.RuleDatas.Count > 0)
            {               
                // Groups come out in order of first appearance, and count renumbers them from 1.
                // For example, position indexes 5, 5, 9 become 1, 1, 2. GroupBy buffers all groups
                // when enumeration starts, so rewriting ListPositionIndex inside the loop does not
                // regroup.
                var datas = statisticOverviewData.RuleDatas.GroupBy(c => c.ListPositionIndex);
                int count = 0;
                foreach (var data in datas)
                {
                    count++;

                    foreach (var rData in data)
                    {
                        // A rule whose row fails to build is logged and skipped; its group number
                        // has already been counted.
                        try
                        {
                            rData.ListPositionIndex = count;
                            var element = new RuleOverviewElementControl();
                            element.ContextMenuStrip = contextMenuStrip1;
                            element.Dock = DockStyle.Top;
                            element.Initialize(rData, WorkingObject.Instance, field);
                            _elements.Add(element);
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }
                    }
                }

                // Rulename sorts by the renumbered ListPositionIndex in the current direction,
                // which is Descending after construction, so group 2 is listed before group 1.
                _elements = SortElementControls(SortElementsEventArgs.ColumnSort.Rulename);

                AddElementControls(_elements.GroupBy(c => c.RuleData.ListPositionIndex));
            }
        }

        /// <summary>
        /// The navigation panel is rebuilt for the new range, with the field's display name as its
        /// path.
        /// </summary>
        private void workingObject_LearningRangeChanged(object sender, LearningRangeChangedEventArgs e)
        {
            navigationPanel1.Initialize(e.LearningRange, new string[] { _fieldDisplayName });
        }

        /// <summary>
        /// Only the first row whose rule has the deleted SupplierFingerprintId is removed. The row
        /// leaves the panel without being disposed here, and the field overview is reloaded only
        /// when FieldId is positive.
        /// </summary>
        private void MainManagerLearningRuledDeleted(object sender, LearningRuleDeletedEventArgs e)
        {
            // ReSharper disable once PossibleNullReferenceException
            RuleOverviewElementControl ele = _elements.FirstOrDefault(c => c.RuleData != null && c.RuleData.SupplierFingerprintId == e.SupplierFingerprintId);

            if (ele != null)
            {
                _elements.Remove(ele);

                pnlRuleOverview.Controls.Remove(ele);

                if (_data.FieldId > 0)
                {
                    var fieldService = Kernel.Instance.Get<IFieldService>();
                    var field = fieldService.GetField(_data.FieldId);

                    var eventManager = Kernel.Instance.Get<IEventManager>();
                    eventManager.OnFieldOverviewNeedsReloading(field);
                }
            }
        }

        /// <summary>
        /// Returns a new list ordered by the chosen column in the current direction. OrderBy is
        /// stable, so rows with equal keys keep their existing relative order. Unknown columns sort
        /// like Rulename.
        /// </summary>
        private List<RuleOverviewElementControl> SortElementControls(SortElementsEventArgs.ColumnSort sortType)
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
        /// The learning file of the current training session is reselected in the viewer, all three
        /// rule overviews are closed, and the tool action is then reset.
        /// </summary>
        private void btnReturnToFields_Click(object sender, EventArgs e)
        {
            try
            {
                var ltone = TrainingSession.Instance.LearningFile;
                WorkingObject.Instance.ViewerControl.SelectFile(ltone);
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
        /// After a Yes confirmation, every shown rule is deleted.
        /// </summary>
        private void alleRegelnLöschenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
               
                var message = TranslationService.Translate(TranslationKeys.Frage_alle_trainierten_Regeln_löschen);
                var title = TranslationService.Translate(TranslationKeys.Frage);

                if (MessageBoxAdapter.Show(message, title, MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question, MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
                {
                    // The rule data are captured before the rows and _elements are cleared,
                    // because the deletions below still need them.
                    var allDatas = _elements.Select(c => c.RuleData).ToList();

                    foreach (var control in pnlRuleOverview.Controls.Cast<Control>().ToList())
                    {
                        (control as Control).Dispose();
                    }

                    _elements.Clear();
                    pnlRuleOverview.Controls.Clear();

                    var fieldStatisticService = Kernel.Instance.Get<IFieldStatisticService>();
                    var cacheFieldService = WorkingObject.Instance.MainManager.CacheFieldManager;

                    // For each rule, file information is filled first, because DeleteLearningField
                    // takes LearningField and CacheField from that item; the field overview is
                    // refreshed after each deletion. An exception ends the loop, and by then all
                    // rows have already been removed.
                    foreach (var item in allDatas)
                    {
                        fieldStatisticService.FillFileInfos(item, cacheFieldService);

                        WorkingObject.Instance.LearningForm.DeleteLearningField(item.LearningField, item.CacheField);
                        WorkingObject.Instance.LearningForm.FillFieldOverviewDatas();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        private void lblFormat_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Lays out five rows: the navigation header (29), the sender header (34), the field
        /// summary (56), the column header (43), and the rule list, which fills the rest and
        /// scrolls. The field summary, the rule panel and every row built in Initialize share
        /// contextMenuStrip1.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.alleRegelnLöschenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.pnlfieldOverview = new System.Windows.Forms.Panel();
            this.fieldOverviewElementControl1 = new valreza.LearningTool.UI.FieldOverviewElementControl();
            this.pnlRuleOverview = new System.Windows.Forms.Panel();
            this.pnlNavigationHeader = new System.Windows.Forms.Panel();
            this.btnReturnToFields = new DevExpress.XtraEditors.SimpleButton();
            this.navigationPanel1 = new valreza.LearningTool.UI.ToolControls.NavigationPanel();
            this.panel8 = new System.Windows.Forms.Panel();
            this.tableLayoutPanelSender = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblTotalRuleCount = new System.Windows.Forms.Label();
            this.pIgnoring3 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.lblSender2 = new System.Windows.Forms.Label();
            this.panel9 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.panel10 = new System.Windows.Forms.Panel();
            this.label6 = new System.Windows.Forms.Label();
            this.lblKeyword = new System.Windows.Forms.Label();
            this.panel13 = new System.Windows.Forms.Panel();
            this.lblSender = new System.Windows.Forms.Label();
            this.panel14 = new System.Windows.Forms.Panel();
            this.panel15 = new System.Windows.Forms.Panel();
            this.panel16 = new System.Windows.Forms.Panel();
            this.lblValue = new System.Windows.Forms.Label();
            this.contextMenuStrip1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.pnlfieldOverview.SuspendLayout();
            this.pnlNavigationHeader.SuspendLayout();
            this.panel8.SuspendLayout();
            this.tableLayoutPanelSender.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel9.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.panel10.SuspendLayout();
            this.panel13.SuspendLayout();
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
            this.tableLayoutPanel1.Controls.Add(this.pnlfieldOverview, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.pnlRuleOverview, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.pnlNavigationHeader, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel8, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel9, 0, 3);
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
            // pnlfieldOverview
            // 
            this.pnlfieldOverview.Controls.Add(this.fieldOverviewElementControl1);
            this.pnlfieldOverview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlfieldOverview.Location = new System.Drawing.Point(0, 63);
            this.pnlfieldOverview.Margin = new System.Windows.Forms.Padding(0);
            this.pnlfieldOverview.Name = "pnlfieldOverview";
            this.pnlfieldOverview.Size = new System.Drawing.Size(1061, 56);
            this.pnlfieldOverview.TabIndex = 1;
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
            this.fieldOverviewElementControl1.Prefix = null;
            this.fieldOverviewElementControl1.Size = new System.Drawing.Size(1061, 56);
            this.fieldOverviewElementControl1.TabIndex = 0;
            // 
            // pnlRuleOverview
            // 
            this.pnlRuleOverview.AutoScroll = true;
            this.pnlRuleOverview.ContextMenuStrip = this.contextMenuStrip1;
            this.pnlRuleOverview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlRuleOverview.Location = new System.Drawing.Point(0, 162);
            this.pnlRuleOverview.Margin = new System.Windows.Forms.Padding(0);
            this.pnlRuleOverview.Name = "pnlRuleOverview";
            this.pnlRuleOverview.Size = new System.Drawing.Size(1061, 524);
            this.pnlRuleOverview.TabIndex = 0;
            // 
            // pnlNavigationHeader
            // 
            this.pnlNavigationHeader.Controls.Add(this.btnReturnToFields);
            this.pnlNavigationHeader.Controls.Add(this.navigationPanel1);
            this.pnlNavigationHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlNavigationHeader.Location = new System.Drawing.Point(0, 0);
            this.pnlNavigationHeader.Margin = new System.Windows.Forms.Padding(0);
            this.pnlNavigationHeader.Name = "pnlNavigationHeader";
            this.pnlNavigationHeader.Size = new System.Drawing.Size(1061, 29);
            this.pnlNavigationHeader.TabIndex = 2;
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
            this.navigationPanel1.Prefix = null;
            this.navigationPanel1.Size = new System.Drawing.Size(1061, 29);
            this.navigationPanel1.TabIndex = 0;
            // 
            // panel8
            // 
            this.panel8.Controls.Add(this.tableLayoutPanelSender);
            this.panel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel8.Location = new System.Drawing.Point(3, 32);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(1055, 28);
            this.panel8.TabIndex = 3;
            // 
            // tableLayoutPanelSender
            // 
            this.tableLayoutPanelSender.ColumnCount = 7;
            this.tableLayoutPanelSender.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelSender.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanelSender.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.tableLayoutPanelSender.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.tableLayoutPanelSender.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 195F));
            this.tableLayoutPanelSender.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 85F));
            this.tableLayoutPanelSender.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 85F));
            this.tableLayoutPanelSender.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelSender.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelSender.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelSender.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelSender.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelSender.Controls.Add(this.panel1, 1, 0);
            this.tableLayoutPanelSender.Controls.Add(this.pIgnoring3, 6, 0);
            this.tableLayoutPanelSender.Controls.Add(this.panel5, 0, 0);
            this.tableLayoutPanelSender.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelSender.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelSender.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.tableLayoutPanelSender.Name = "tableLayoutPanelSender";
            this.tableLayoutPanelSender.RowCount = 1;
            this.tableLayoutPanelSender.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelSender.Size = new System.Drawing.Size(1055, 28);
            this.tableLayoutPanelSender.TabIndex = 20;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblTotalRuleCount);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(440, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(100, 28);
            this.panel1.TabIndex = 1;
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
            // pIgnoring3
            // 
            this.pIgnoring3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pIgnoring3.Location = new System.Drawing.Point(973, 3);
            this.pIgnoring3.Name = "pIgnoring3";
            this.pIgnoring3.Size = new System.Drawing.Size(79, 22);
            this.pIgnoring3.TabIndex = 5;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.lblSender2);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel5.Location = new System.Drawing.Point(3, 3);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(434, 22);
            this.panel5.TabIndex = 6;
            // 
            // lblSender2
            // 
            this.lblSender2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSender2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSender2.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSender2.Location = new System.Drawing.Point(0, 0);
            this.lblSender2.Name = "lblSender2";
            this.lblSender2.Size = new System.Drawing.Size(434, 22);
            this.lblSender2.TabIndex = 0;
            this.lblSender2.Text = "Absender";
            this.lblSender2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel9
            // 
            this.panel9.Controls.Add(this.tableLayoutPanel3);
            this.panel9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel9.Location = new System.Drawing.Point(3, 122);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(1055, 37);
            this.panel9.TabIndex = 4;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(230)))), ((int)(((byte)(236)))));
            this.tableLayoutPanel3.ColumnCount = 7;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 57F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 157F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 190F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 142F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Controls.Add(this.panel10, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.lblKeyword, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.panel13, 3, 0);
            this.tableLayoutPanel3.Controls.Add(this.panel14, 4, 0);
            this.tableLayoutPanel3.Controls.Add(this.panel15, 5, 0);
            this.tableLayoutPanel3.Controls.Add(this.panel16, 6, 0);
            this.tableLayoutPanel3.Controls.Add(this.lblValue, 2, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(1055, 37);
            this.tableLayoutPanel3.TabIndex = 23;
            // 
            // panel10
            // 
            this.panel10.Controls.Add(this.label6);
            this.panel10.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel10.Location = new System.Drawing.Point(0, 0);
            this.panel10.Margin = new System.Windows.Forms.Padding(0);
            this.panel10.Name = "panel10";
            this.panel10.Size = new System.Drawing.Size(57, 37);
            this.panel10.TabIndex = 0;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(1, 12);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(14, 13);
            this.label6.TabIndex = 0;
            this.label6.Text = "#";
            // 
            // lblKeyword
            // 
            this.lblKeyword.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblKeyword.Location = new System.Drawing.Point(57, 0);
            this.lblKeyword.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.lblKeyword.Name = "lblKeyword";
            this.lblKeyword.Size = new System.Drawing.Size(154, 37);
            this.lblKeyword.TabIndex = 0;
            this.lblKeyword.Text = "Schlüsselwort";
            this.lblKeyword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel13
            // 
            this.panel13.Controls.Add(this.lblSender);
            this.panel13.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel13.Location = new System.Drawing.Point(404, 0);
            this.panel13.Margin = new System.Windows.Forms.Padding(0);
            this.panel13.Name = "panel13";
            this.panel13.Size = new System.Drawing.Size(142, 37);
            this.panel13.TabIndex = 3;
            // 
            // lblSender
            // 
            this.lblSender.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSender.Location = new System.Drawing.Point(0, 0);
            this.lblSender.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.lblSender.Name = "lblSender";
            this.lblSender.Size = new System.Drawing.Size(142, 37);
            this.lblSender.TabIndex = 1;
            this.lblSender.Text = "Absender";
            this.lblSender.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel14
            // 
            this.panel14.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel14.Location = new System.Drawing.Point(546, 0);
            this.panel14.Margin = new System.Windows.Forms.Padding(0);
            this.panel14.Name = "panel14";
            this.panel14.Size = new System.Drawing.Size(33, 37);
            this.panel14.TabIndex = 4;
            // 
            // panel15
            // 
            this.panel15.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel15.Location = new System.Drawing.Point(579, 0);
            this.panel15.Margin = new System.Windows.Forms.Padding(0);
            this.panel15.Name = "panel15";
            this.panel15.Size = new System.Drawing.Size(102, 37);
            this.panel15.TabIndex = 5;
            // 
            // panel16
            // 
            this.panel16.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel16.Location = new System.Drawing.Point(681, 0);
            this.panel16.Margin = new System.Windows.Forms.Padding(0);
            this.panel16.Name = "panel16";
            this.panel16.Size = new System.Drawing.Size(374, 37);
            this.panel16.TabIndex = 6;
            // 
            // lblValue
            // 
            this.lblValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblValue.Location = new System.Drawing.Point(214, 0);
            this.lblValue.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.lblValue.Name = "lblValue";
            this.lblValue.Size = new System.Drawing.Size(187, 37);
            this.lblValue.TabIndex = 0;
            this.lblValue.Text = "Wert";
            this.lblValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblValue.Click += new System.EventHandler(this.lblFormat_Click);
            // 
            // SenderRuleOverviewControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "SenderRuleOverviewControl";
            this.Size = new System.Drawing.Size(1061, 686);
            this.contextMenuStrip1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.pnlfieldOverview.ResumeLayout(false);
            this.pnlNavigationHeader.ResumeLayout(false);
            this.panel8.ResumeLayout(false);
            this.tableLayoutPanelSender.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel9.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.panel10.ResumeLayout(false);
            this.panel10.PerformLayout();
            this.panel13.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}

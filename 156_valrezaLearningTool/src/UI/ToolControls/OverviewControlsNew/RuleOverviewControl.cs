/*
 * A WinForms user control that lists the learned rules of one field, with one
 * RuleOverviewElementControl row per rule, grouped by the file the rule was learned on. Initialize
 * resolves the field, builds the rows, caches the archive id and barcode once per FileId, and
 * passes the groups to AddElementControls, which refills the scrolling panel pElements. The
 * SortElements event reorders the rows through SortElementControls and then flips the sort order
 * used for the next request. The event-manager and WorkingObject subscriptions are added once, on
 * the first Initialize, and are removed again in Dispose.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using valreza.LearningTool.UI.ToolControls.HeaderControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.ValueObjects.Files;
using Ninject;

namespace valreza.LearningTool.UI.ToolControls.OverviewControlsNew
{
    public class RuleOverviewControl : ControlBaseWithServices
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(RuleOverviewControl));
        private readonly IUserLoginService _loginService;
        /// <summary>
        /// Statistic data from the last Initialize call; MainManagerLearningRuledDeleted reads its
        /// FieldId.
        /// </summary>
        private StatisticOverviewData _data;

        /// <summary>
        /// Guards the event subscriptions in Initialize so that repeated calls do not attach the
        /// handlers more than once.
        /// </summary>
        private bool _eventSetted;

        /// <summary>
        /// One row control per rule, in the current sort order. It stays null in the designer
        /// because the constructor skips its runtime setup there.
        /// </summary>
        private List<RuleOverviewElementControl> _elements;
        /// <summary>
        /// Direction used by the next sort. For ordinary fields it alternates between Ascending and
        /// Descending after each sort request.
        /// </summary>
        private SortOrder _sortingOrder;

        /// <summary>
        /// Translated header texts for the value column: the plain one, and the one with the format
        /// suffix that Initialize uses when the field has a FormatFieldType.
        /// </summary>
        private string _lblValueFormat_Value;
        private string _lblValueFormat_ValueFormat;

        public System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel pElements;
        private System.Windows.Forms.Panel panel3;
        private DevExpress.XtraEditors.SimpleButton btnReturnToFields;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem alleRegelnLöschenToolStripMenuItem;
        private FieldOverviewElementControl fieldOverviewElementControl1;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Panel panel10;
        private System.Windows.Forms.Label numberLabel;
        private System.Windows.Forms.Label labelKeyword;
        private System.Windows.Forms.Label lblValueFormat;
        private System.Windows.Forms.Panel panel13;
        private System.Windows.Forms.Panel panel14;
        private System.Windows.Forms.Panel panel15;
        private System.Windows.Forms.Panel panel16;
        private NavigationPanel navigationPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelFields;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblTotalRuleCount;
        private System.Windows.Forms.Panel pIgnoring2;
        private System.Windows.Forms.Panel pName2;
        private System.Windows.Forms.Label lblFieldname;
        private System.Windows.Forms.Label lblSender;

        public StatisticOverviewData Data
        {
            get { return _data; }
            set { _data = value; }
        }
        /// <summary>
        /// Display name of the current field, passed to the navigation panel whenever the learning
        /// range changes.
        /// </summary>
        string _fieldDisplayName = "";
        /// <summary>
        /// True when the field's InternalName is "ReceiverRegion". This switches AddElementControls
        /// to page and position ordering within each file group.
        /// </summary>
        private bool _isReceiverRegion = false;

        private System.ComponentModel.IContainer components = null;

        public RuleOverviewControl()
        {
            InitializeComponent();
            // The runtime setup is skipped at design time, so the designer can build the control
            // without the IoC kernel or the translation service.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                _elements = new List<RuleOverviewElementControl>();
                _sortingOrder = SortOrder.Descending;
                SortElements += OverviewRuleTempControl_SortElements;
                _loginService = IoC_Kernel.Kernel.Instance.Get<IUserLoginService>();
                Translate();
            }
        }

        void Translate()
        {
            btnReturnToFields.Text = TranslationService.Translate(Translation.TranslationKeys.Zur_FeldDokumenttyp_Uebersicht, btnReturnToFields.Text);
            lblSender.Text = TranslationService.Translate(Translation.TranslationKeys.Absender, "Absender");
            lblFieldname.Text = TranslationService.Translate(Translation.TranslationKeys.Feldname, "Feldname");
            labelKeyword.Text = TranslationService.Translate(Translation.TranslationKeys.Schluesselwort, "Schlüsselwort");
            lblTotalRuleCount.Text = TranslationService.Translate(Translation.TranslationKeys.Regeln, "Regeln");
            string format = TranslationService.Translate(Translation.TranslationKeys.Format, "Format");
            _lblValueFormat_Value = TranslationService.Translate(Translation.TranslationKeys.Wert, "Wert");
            // With the fallback texts given here, the result is "Wert(Format)".
            _lblValueFormat_ValueFormat = _lblValueFormat_Value + "(" + format + ")";
            lblValueFormat.Text = _lblValueFormat_Value;
            alleRegelnLöschenToolStripMenuItem.Text = TranslationService.Translate(Translation.TranslationKeys.Alle_Regeln_Loeschen, alleRegelnLöschenToolStripMenuItem.Text);
        }

        internal event SortElementsEventHandler SortElements;

        /// <summary>
        /// Sorts with the direction stored before this click and only then toggles it. For an
        /// ordinary field, Ascending becomes Descending and Descending becomes Ascending. For a
        /// receiver region it is always set back to Ascending.
        /// </summary>
        private void OverviewRuleTempControl_SortElements(object sender, SortElementsEventArgs e)
        {
            _elements = SortElementControls(e.SortColumn);
            // Rows are regrouped by ListPositionIndex, so each file's rules stay together however
            // they were sorted.
            var chunks = _elements.GroupBy(c => c.RuleData.ListPositionIndex);
            AddElementControls(chunks);
            _sortingOrder = _isReceiverRegion == false && _sortingOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
        }

        /// <summary>
        /// Rebuilds the panel from the given groups. Old child controls that do not appear in any
        /// group are disposed; those that do appear are removed and added again in the new order.
        /// </summary>
        public void AddElementControls(IEnumerable<IGrouping<int, RuleOverviewElementControl>> controls)
        {
            pElements.SuspendLayout();
            foreach (var control in pElements.Controls.Cast<Control>().ToList())
            {
                if (!controls.Any(c => c.Contains(control)))
                    (control as IDisposable)?.Dispose();
            }
            pElements.Controls.Clear();
            foreach (var grouping in controls)
            {
                var orgIndex = 0;
                // For a receiver region, the rows inside each file group are ordered by page and
                // then by the vertical position of the value region, in the current sort
                // direction.
                if (_isReceiverRegion)
                {
                    var list = grouping.ToList(); //this sorts the area
                    list =
                      (_sortingOrder == SortOrder.Ascending
                        ? list.OrderBy(x => x.RuleData.LearningField.PageNo).ThenBy(v => v.RuleData.LearningField.ValueRegion.Location.Y)
                        : list.OrderByDescending(x => x.RuleData.LearningField.PageNo).ThenByDescending(v => v.RuleData.LearningField.ValueRegion.Location.Y))
                          .ToList();

                    // Handlers are removed from every row first, so that a row can never hold a
                    // handler twice, and they are reattached only to the last row of the sorted
                    // group.
                    foreach (var ctrl in list)
                    {
                        ctrl.LabelViewClicked -= Ctrl_OnLabelViewClicked;
                        ctrl.LabelEditClicked -= Ctrl_OnLabelEditClicked;
                        ctrl.LabelDeleteClicked -= Ctrl_OnLabelDeleteClicked;
                        // Panel rows are docked Top, and a control added later is laid out above
                        // the earlier ones. So the first control added ends up at the bottom, and
                        // the last added shows at the top of its group. In a group of three, the
                        // first row added gets SetLastControl and the third gets SetFirstControl
                        // together with the handlers. A single row receives both calls.
                        if (orgIndex++ == 0)
                            //first ist last because sorting is reversed
                            ctrl.SetLastControl();
                        if (orgIndex == list.Count)
                        {
                            //again sorting reversed for the last!
                            ctrl.SetFirstControl();
                            ctrl.LabelViewClicked += Ctrl_OnLabelViewClicked;
                            ctrl.LabelEditClicked += Ctrl_OnLabelEditClicked;
                            ctrl.LabelDeleteClicked += Ctrl_OnLabelDeleteClicked;
                        }
                        pElements.Controls.Add(ctrl);
                    }
                }
                else
                {
                    // Every row of an ordinary field is marked as a first control and is wired to
                    // the view, edit and delete handlers. Removing before adding keeps exactly one
                    // subscription each.
                    foreach (var ctrl in grouping)
                    {
                        ctrl.SetFirstControl();
                        ctrl.LabelViewClicked -= Ctrl_OnLabelViewClicked;
                        ctrl.LabelEditClicked -= Ctrl_OnLabelEditClicked;
                        ctrl.LabelDeleteClicked -= Ctrl_OnLabelDeleteClicked;
                        ctrl.LabelViewClicked += Ctrl_OnLabelViewClicked;
                        ctrl.LabelEditClicked += Ctrl_OnLabelEditClicked;
                        ctrl.LabelDeleteClicked += Ctrl_OnLabelDeleteClicked;

                        pElements.Controls.Add(ctrl);
                    }
                }
            }
            pElements.ResumeLayout(true);
        }

        /// <summary>
        /// The row handlers hand the clicked row and the full element list to OverviewHelper. Any
        /// exception goes to HandleException, so it never leaves the UI event.
        /// </summary>
        private void Ctrl_OnLabelDeleteClicked(object sender, LabelDeleteClickedEventArgs e)
        {
            try
            {
                OverviewHelper.OnLabelDeleteClicked(sender, _elements);
            }
            catch (Exception ex)
            {
                HandleException(ex);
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
                HandleException(ex);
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
                HandleException(ex);
            }
        }

        /// <summary>
        /// Empties the control. It starts a new element list and disposes every child of the panel
        /// before clearing it.
        /// </summary>
        public void Clear()
        {
            pElements.SuspendLayout();
            _elements = new List<RuleOverviewElementControl>();
            foreach (object control in pElements.Controls.Cast<Control>().ToList())
            {
                (control as IDisposable)?.Dispose();
            }
            pElements.Controls.Clear();
            pElements.ResumeLayout();
        }
        protected override void Dispose(bool disposing)
        {

            // The subscriptions are removed whatever the value of disposing, so the singletons
            // stop calling back into a disposed control.
            IEventManager ev = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
            ev.LearningRuledDeleted -= MainManagerLearningRuledDeleted;
            WorkingObject.Instance.LearningRangeChanged -= workingObject_LearningRangeChanged;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Loads the rules for one field. It may be called again on the same instance: the previous
        /// rows are disposed and _elements is rebuilt from scratch.
        /// </summary>
        public void Initialize(StatisticOverviewData data)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            // The delete-all menu entry is enabled only if the logged-in user has WriteRules.
            // Without a login its state is left unchanged.
            if (WorkingObject.Instance.Login != null)
                alleRegelnLöschenToolStripMenuItem.Enabled = _loginService.HasPermission(WorkingObject.Instance.Login.User, Permissions.WriteRules);

            fieldOverviewElementControl1.Initialize(data, false);
            if (!_eventSetted)
            {
                IEventManager ev = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
                ev.LearningRuledDeleted += MainManagerLearningRuledDeleted;
                WorkingObject.Instance.LearningRangeChanged += workingObject_LearningRangeChanged;
                _eventSetted = true;
            }

            IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var field = fieldService.GetField(data.FieldId);

            _fieldDisplayName = field.DisplayName;

            // The value column header gets the format suffix only when at least one of the field's
            // types is a FormatFieldType.
            if (field.FieldTypes.Any(x => x is FormatFieldType))
            {
                lblValueFormat.Text = _lblValueFormat_ValueFormat;
            }
            else
            {
                lblValueFormat.Text = _lblValueFormat_Value;
            }

            pElements.Controls.Clear();
            // The null check is needed because _elements is null if the constructor ran in design
            // mode.
            if (_elements != null)
            {
                foreach (RuleOverviewElementControl control in _elements)
                {
                    control.Dispose();
                }
            }
            _elements = new List<RuleOverviewElementControl>();
            Data = data;
            _isReceiverRegion = field.InternalName.Equals("ReceiverRegion");

            WorkingObject.Instance.LearningToolAction = LearningToolAction.LearningMoveInRange;



            // With no rule data the panel is simply emptied and the sort order keeps its old
            // value.
            if (data.RuleDatas != null && data.RuleDatas.Count > 0)
            {

                // GroupBy keeps the order in which each FileId first appears. If the rules have
                // FileIds 7, 7, 9, the rules of file 7 get ListPositionIndex 1 and GroupIndex 1
                // and 2, and the rule of file 9 gets ListPositionIndex 2 and GroupIndex 1.
                OverviewHelper.FillEmptyLeaningFields(data);


                // chain files
                var chunks = data.RuleDatas.GroupBy(c => c.FileId);
                int ctlIndex = 0;
                // Cache keyed by FileId, so that OverviewHelper.FillFileInfos runs once per file
                // and later rules of the same file reuse its archive id and barcode.
                Dictionary<int, Tuple<string, string>> fileinfos = new Dictionary<int, Tuple<string, string>>();
                foreach (var chunk in chunks)
                {
                    ctlIndex++;
                    int orgIndex = 0;
                    // OrderBy is stable, so rules with the same LearningFieldId keep their
                    // original relative order.
                    var rulesForFileId = chunk.OrderBy(r => r.LearningFieldId); // sort regions for identical fileId in order of fieldId
                    foreach (var ruleData in rulesForFileId)
                    {
                        if (fileinfos.ContainsKey(ruleData.FileId) == false)
                        {
                            string fp, id;
                            OverviewHelper.FillFileInfos(ruleData, out fp, out id);
                            fileinfos.Add(ruleData.FileId, new Tuple<string, string>(fp, id));
                            ruleData.ArchiveId = fp;
                            ruleData.Barcode = id;
                        }
                        else
                        {
                            var item = fileinfos[ruleData.FileId];
                            ruleData.ArchiveId = item.Item1;
                            ruleData.Barcode = item.Item2;
                        }

                        orgIndex++; //we need it for sorting
                        bool isLast = (orgIndex == chunk.Count());
                        // ListPositionIndex is the same for all rules of one file. Later sorts and
                        // groupings use it as the key that keeps them together.
                        ruleData.ListPositionIndex = ctlIndex;
                        RuleOverviewElementControl oec = new RuleOverviewElementControl();
                        // Each row shares the control's context menu, so "delete all rules" can be
                        // reached from any row.
                        oec.ContextMenuStrip = contextMenuStrip1;
                        oec.Dock = DockStyle.Top;
                        oec.GroupIndex = orgIndex;
                        oec.Initialize(ruleData, WorkingObject.Instance, field);
                        _elements.Add(oec);
                    }
                }

                if (_isReceiverRegion == true)
                {
                    // Receiver regions start in Descending order for the page and position sort
                    // done in AddElementControls.
                    _sortingOrder = SortOrder.Descending; //since we want to sort differently
                    IEnumerable<IGrouping<int, RuleOverviewElementControl>> chunks2 = _elements.GroupBy(e => e.RuleData.ListPositionIndex);
                    AddElementControls(chunks2);
                }
                else
                {
                    // Ordinary fields start Ascending and are sorted by ListPositionIndex through
                    // the Rulename case, so the files keep their order of first appearance.
                    _sortingOrder = SortOrder.Ascending;
                    _elements = SortElementControls(SortElementsEventArgs.ColumnSort.Rulename);
                    var chunks2 = _elements.GroupBy(c => c.RuleData.ListPositionIndex);

                    AddElementControls(chunks2);
                }
            }
            else
                pElements.Controls.Clear();
        }

        /// <summary>
        /// Refreshes the breadcrumb navigation with the new learning range and the current field's
        /// display name.
        /// </summary>
        void workingObject_LearningRangeChanged(object sender, LearningRangeChangedEventArgs e)
        {
            navigationPanel1.Initialize(e.LearningRange, new[] { _fieldDisplayName });
        }

        /// <summary>
        /// Reacts to a deleted learning field. Only the first row whose rule refers to that field
        /// id is removed from both the list and the panel.
        /// </summary>
        private void MainManagerLearningRuledDeleted(object sender, LearningRuleDeletedEventArgs e)
        {
            if (e.LearningField == null)
                return;

            var element = _elements.FirstOrDefault(c => c.RuleData != null && c.RuleData.LearningFieldId == e.LearningField.Id);
            if (element != null)
            {
                _elements.Remove(element);
                pElements.Controls.Remove(element);
                SortElementControls(SortElementsEventArgs.ColumnSort.GroupIndex);

                // A FieldId of zero or less skips the request to reload the field overview.
                if (_data.FieldId > 0)
                {
                    IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                    var field = fieldService.GetField(_data.FieldId);
                    IEventManager ev = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
                    ev.OnFieldOverviewNeedsReloading(field);
                }
            }
        }

        /// <summary>
        /// Returns a new sorted list and leaves _elements unchanged; callers must assign the
        /// result. The direction comes from _sortingOrder. Any unlisted column falls back to
        /// ordering by ListPositionIndex, the same as Rulename.
        /// </summary>
        List<RuleOverviewElementControl> SortElementControls(SortElementsEventArgs.ColumnSort sortType)
        {
            switch (sortType)
            {
                case SortElementsEventArgs.ColumnSort.Fieldvalue:

                    if (_sortingOrder == SortOrder.Ascending)
                    {
                        return _elements.OrderBy(v => v.RuleData.Fieldvalue).ToList();
                    }
                    else
                    {
                        return _elements.OrderByDescending(v => v.RuleData.Fieldvalue).ToList();
                    }

                case SortElementsEventArgs.ColumnSort.Keyword:
                    if (_sortingOrder == SortOrder.Ascending)
                    {
                        return _elements.OrderBy(v => v.RuleData.Keyword).ToList();
                    }
                    else
                    {
                        return _elements.OrderByDescending(v => v.RuleData.Keyword).ToList();
                    }

                case SortElementsEventArgs.ColumnSort.Rulename:
                    if (_sortingOrder == SortOrder.Ascending)
                    {
                        return _elements.OrderBy(v => v.RuleData.ListPositionIndex).ToList();
                    }
                    else
                    {
                        return _elements.OrderByDescending(v => v.RuleData.ListPositionIndex).ToList();
                    }

                case SortElementsEventArgs.ColumnSort.GroupIndex:
                    if (_sortingOrder == SortOrder.Ascending)
                    {
                        return _elements.OrderBy(v => v.GroupIndex).ToList();
                    }
                    else
                    {
                        return _elements.OrderByDescending(v => v.GroupIndex).ToList();
                    }

                // DocumentPosition orders rows by the top edge of the value region only and
                // ignores the page number.
                case SortElementsEventArgs.ColumnSort.DocumentPosition:
                    if (_sortingOrder == SortOrder.Ascending)
                    {
                        return _elements.OrderBy(v => v.RuleData.LearningField.ValueRegion.Top).ToList();
                    }
                    else
                    {
                        return _elements.OrderByDescending(v => v.RuleData.LearningField.ValueRegion.Top).ToList();
                    }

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
        /// Returns to the field and document type overview. It reselects the training session's
        /// learning file in the viewer, closes the rule, document type and sender overviews, and
        /// restores the learning tool action.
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
                HandleException(ex);
            }
        }

        /// <summary>
        /// After a Yes, the rule data is copied out before the rows are cleared and disposed. The
        /// deletions below then work from that snapshot and do not depend on the controls.
        /// </summary>
        private void alleRegelnLöschenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (MessageBoxAdapter.Show(TranslationService.Translate(Translation.TranslationKeys.Frage_alle_trainierten_Regeln_löschen), TranslationService.Translate(Translation.TranslationKeys.Loeschen), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
                {
                    var data = _elements.Select(c => c.RuleData).ToList();
                    _elements.Clear();
                    foreach (var control in pElements.Controls.Cast<Control>().ToList())
                    {
                        (control as Control).Dispose();
                    }
                    pElements.Controls.Clear();
                    var service = IoC_Kernel.Kernel.Instance.Get<IFieldStatisticService>();
                    var cacheFieldService = WorkingObject.Instance.MainManager.CacheFieldManager;
                    // For each rule, the file info is filled through the statistic service and the
                    // cache field manager, the learning field is deleted, and the field overview
                    // data is refreshed after every single deletion.
                    foreach (var item in data)
                    {
                        service.FillFileInfos(item, cacheFieldService);
                        WorkingObject.Instance.LearningForm.DeleteLearningField(item.LearningField, item.CacheField);
                        WorkingObject.Instance.LearningForm.FillFieldOverviewDatas();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Designer layout. The outer table stacks, from top to bottom: the navigation bar with the
        /// return button (29 px), the column captions (34 px), the field summary row (56 px), the
        /// rule column headers (43 px), and the scrolling rule panel, which fills the remaining
        /// height.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.alleRegelnLöschenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.fieldOverviewElementControl1 = new FieldOverviewElementControl();
            this.pElements = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.btnReturnToFields = new DevExpress.XtraEditors.SimpleButton();
            this.navigationPanel1 = new NavigationPanel();
            this.panel8 = new System.Windows.Forms.Panel();
            this.tableLayoutPanelFields = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblTotalRuleCount = new System.Windows.Forms.Label();
            this.pIgnoring2 = new System.Windows.Forms.Panel();
            this.pName2 = new System.Windows.Forms.Panel();
            this.lblFieldname = new System.Windows.Forms.Label();
            this.panel9 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.lblValueFormat = new System.Windows.Forms.Label();
            this.labelKeyword = new System.Windows.Forms.Label();
            this.panel10 = new System.Windows.Forms.Panel();
            this.numberLabel = new System.Windows.Forms.Label();
            this.panel13 = new System.Windows.Forms.Panel();
            this.lblSender = new System.Windows.Forms.Label();
            this.panel14 = new System.Windows.Forms.Panel();
            this.panel15 = new System.Windows.Forms.Panel();
            this.panel16 = new System.Windows.Forms.Panel();
            this.contextMenuStrip1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel8.SuspendLayout();
            this.tableLayoutPanelFields.SuspendLayout();
            this.panel1.SuspendLayout();
            this.pName2.SuspendLayout();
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
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.pElements, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.panel3, 0, 0);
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
            this.fieldOverviewElementControl1.Prefix = null;
            this.fieldOverviewElementControl1.Size = new System.Drawing.Size(1061, 56);
            this.fieldOverviewElementControl1.TabIndex = 0;
            // 
            // pElements
            // 
            this.pElements.AutoScroll = true;
            this.pElements.ContextMenuStrip = this.contextMenuStrip1;
            this.pElements.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pElements.Location = new System.Drawing.Point(0, 162);
            this.pElements.Margin = new System.Windows.Forms.Padding(0);
            this.pElements.Name = "pElements";
            this.pElements.Size = new System.Drawing.Size(1061, 524);
            this.pElements.TabIndex = 0;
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
            this.navigationPanel1.Prefix = null;
            this.navigationPanel1.Size = new System.Drawing.Size(1061, 29);
            this.navigationPanel1.TabIndex = 0;
            // 
            // panel8
            // 
            this.panel8.Controls.Add(this.tableLayoutPanelFields);
            this.panel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel8.Location = new System.Drawing.Point(3, 32);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(1055, 28);
            this.panel8.TabIndex = 3;
            // 
            // tableLayoutPanelFields
            // 
            this.tableLayoutPanelFields.ColumnCount = 7;
            this.tableLayoutPanelFields.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelFields.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanelFields.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.tableLayoutPanelFields.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.tableLayoutPanelFields.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 195F));
            this.tableLayoutPanelFields.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 85F));
            this.tableLayoutPanelFields.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 85F));
            this.tableLayoutPanelFields.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelFields.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelFields.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelFields.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelFields.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelFields.Controls.Add(this.panel1, 1, 0);
            this.tableLayoutPanelFields.Controls.Add(this.pIgnoring2, 6, 0);
            this.tableLayoutPanelFields.Controls.Add(this.pName2, 0, 0);
            this.tableLayoutPanelFields.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelFields.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelFields.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.tableLayoutPanelFields.Name = "tableLayoutPanelFields";
            this.tableLayoutPanelFields.RowCount = 1;
            this.tableLayoutPanelFields.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelFields.Size = new System.Drawing.Size(1055, 28);
            this.tableLayoutPanelFields.TabIndex = 23;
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
            // pIgnoring2
            // 
            this.pIgnoring2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pIgnoring2.Location = new System.Drawing.Point(973, 3);
            this.pIgnoring2.Name = "pIgnoring2";
            this.pIgnoring2.Size = new System.Drawing.Size(79, 22);
            this.pIgnoring2.TabIndex = 5;
            // 
            // pName2
            // 
            this.pName2.Controls.Add(this.lblFieldname);
            this.pName2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pName2.Location = new System.Drawing.Point(3, 3);
            this.pName2.Name = "pName2";
            this.pName2.Size = new System.Drawing.Size(434, 22);
            this.pName2.TabIndex = 6;
            // 
            // lblFieldname
            // 
            this.lblFieldname.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblFieldname.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFieldname.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblFieldname.Location = new System.Drawing.Point(0, 0);
            this.lblFieldname.Name = "lblFieldname";
            this.lblFieldname.Size = new System.Drawing.Size(434, 22);
            this.lblFieldname.TabIndex = 0;
            this.lblFieldname.Text = "Feldname";
            this.lblFieldname.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 62F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Controls.Add(this.lblValueFormat, 2, 0);
            this.tableLayoutPanel3.Controls.Add(this.labelKeyword, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.panel10, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.panel13, 3, 0);
            this.tableLayoutPanel3.Controls.Add(this.panel14, 4, 0);
            this.tableLayoutPanel3.Controls.Add(this.panel15, 5, 0);
            this.tableLayoutPanel3.Controls.Add(this.panel16, 6, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(1055, 37);
            this.tableLayoutPanel3.TabIndex = 23;
            // 
            // lblValueFormat
            // 
            this.lblValueFormat.AutoSize = true;
            this.lblValueFormat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblValueFormat.Location = new System.Drawing.Point(214, 0);
            this.lblValueFormat.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.lblValueFormat.Name = "lblValueFormat";
            this.lblValueFormat.Size = new System.Drawing.Size(187, 37);
            this.lblValueFormat.TabIndex = 0;
            this.lblValueFormat.Text = "Wert";
            this.lblValueFormat.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelKeyword
            // 
            this.labelKeyword.AutoSize = true;
            this.labelKeyword.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelKeyword.Location = new System.Drawing.Point(57, 0);
            this.labelKeyword.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.labelKeyword.Name = "labelKeyword";
            this.labelKeyword.Size = new System.Drawing.Size(154, 37);
            this.labelKeyword.TabIndex = 0;
            this.labelKeyword.Text = "Schlüsselwort";
            this.labelKeyword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel10
            // 
            this.panel10.Controls.Add(this.numberLabel);
            this.panel10.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel10.Location = new System.Drawing.Point(0, 0);
            this.panel10.Margin = new System.Windows.Forms.Padding(0);
            this.panel10.Name = "panel10";
            this.panel10.Size = new System.Drawing.Size(57, 37);
            this.panel10.TabIndex = 0;
            // 
            // numberLabel
            // 
            this.numberLabel.AutoSize = true;
            this.numberLabel.Location = new System.Drawing.Point(1, 12);
            this.numberLabel.Name = "numberLabel";
            this.numberLabel.Size = new System.Drawing.Size(14, 13);
            this.numberLabel.TabIndex = 0;
            this.numberLabel.Text = "#";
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
            this.panel15.Size = new System.Drawing.Size(62, 37);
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
            // RuleOverviewControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "RuleOverviewControl";
            this.Size = new System.Drawing.Size(1061, 686);
            this.contextMenuStrip1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel8.ResumeLayout(false);
            this.tableLayoutPanelFields.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.pName2.ResumeLayout(false);
            this.panel9.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.panel10.ResumeLayout(false);
            this.panel10.PerformLayout();
            this.panel13.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}

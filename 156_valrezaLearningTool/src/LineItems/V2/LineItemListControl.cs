using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Training;
using valreza.Learning;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services.LineItems.Training;
using valreza.Learning.Data.IRepositories.LineItems;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.LearningTool.LineItemSelection;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.LearningTool;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using Iesi.Collections.Generic;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Workflow;
using Ninject;
using Ninject.Parameters;
using valreza.Translation;

namespace valreza.LearningTool.LineItems.V2
{
    public partial class LineItemListControl : ControlBaseWithServices, UI.ToolControls.HeaderControls.ICanShowAsReadonly
    {
        #region Members

        private static readonly ILog _log = LogManager.GetLogger(typeof (LineItemListControl));
        /// <summary>
        /// Maps each rule opened in the editor to a clone taken when it was first opened or last
        /// saved; MustSafe compares key with value to detect edits. LoadTrainedLineItems replaces
        /// the whole dictionary, so snapshots of rules from a previous file or table are dropped.
        /// </summary>
        private Dictionary<TrainedLineItem, TrainedLineItem> _clonedTrainedLineItems = new Dictionary<TrainedLineItem, TrainedLineItem>();
        private Profile _profile;
        /// <summary>
        /// Rules stored for the current file plus its active propositions; GetAsDataTable builds
        /// the grid rows from this list.
        /// </summary>
        private List<TrainedLineItem> _trainedLineItems;
        /// <summary>
        /// While this controller is disabled, cbTables_SelectedIndexChanged and
        /// dgRules_CellValueChanged return at once, so combo and grid values changed by code during
        /// loading do not trigger a reload or write back into a rule.
        /// </summary>
        private readonly EventController _eventController;
        private LineItemTable _selectedTable;

        /// <summary>
        /// Set true at the end of a completed Initialize and set false again by Reset.
        /// </summary>
        public bool Initialized { get; set; }

        /// <summary>
        /// The setter is private and raises SelectedTableChanged and updates visibility only when
        /// the new value differs from the current one.
        /// </summary>
        public LineItemTable SelectedTable
        {
            get { return _selectedTable; }
            private set
            {
                if (_selectedTable != value)
                {
                    _selectedTable = value;
                    OnSelectedTableChanged();
                }
            }
        }

        public event EventHandler SelectedTableChanged;

        /// <summary>
        /// Raises the event first, then adjusts visibility. A null table counts as virtual, so with
        /// no table selected the grid and the management buttons are hidden.
        /// </summary>
        private void OnSelectedTableChanged()
        {
            if (SelectedTableChanged != null)
            {
                SelectedTableChanged(this, new EventArgs());
            }

            bool isVirtual = _selectedTable == null || _selectedTable.IsVirtual;
            bool isPhysical = !isVirtual;
            contentManagementControl1.Visible = !_showAsReadonly && isPhysical;

            // The split container's visibility is changed here only when DebugTools.IsDeveloperPC
            // returns true; otherwise only the grid and the buttons follow the table.
            if (DebugTools.IsDeveloperPC(null))
            {
                splitContainer1.Visible = !(isVirtual);
            }
            dgRules.Visible = isPhysical;
        }

        /// <summary>
        /// Set by ShowAsReadonly; keeps contentManagementControl1 hidden even for a physical table,
        /// both here and in Initialize.
        /// </summary>
        private bool _showAsReadonly = false;
        /// <summary>
        /// Editor for the currently opened rule, docked in Panel2; null when no rule is open. Save,
        /// Copy, Cancel, Delete and the Tab key all act on its Rule.
        /// </summary>
        private LineItemObjectControl _lastAddedControl;
        private TrainedLineItem _lastCreatedRule;
        private bool eventsSetted = false;
        /// <summary>
        /// Data source of dgRules. Grid row indexes and DataTable row indexes are used
        /// interchangeably in SelectRow, which holds because every column is made not sortable when
        /// the grid is built.
        /// </summary>
        private DataTable _dataTable;

        /// <summary>
        /// Set together with _selectedRow in SelectRow(int); Delete and Cancel remove _selectedRow
        /// from the table, and the rule-change handler writes the rule name into it.
        /// </summary>
        private DataGridViewRow _selectedGridViewRow = null;
        private DataRow _selectedRow = null;
        private LearningFile _learningFile;
        /// <summary>
        /// Guards Initialize against reentry and makes dgRules_RowEnter ignore row changes while
        /// initializing, deleting or resetting.
        /// </summary>
        private readonly valreza.AF.Presentation.IEventController _initializeControllEventController;

        #endregion

        #region Properties

        /// <summary>
        /// While true, Initialize and LoadTrainedLineItems return without doing anything, so a
        /// pending edit blocks loading another file; changing the table asks before clearing it.
        /// </summary>
        private bool _anyNonSavedChanges;
        public bool AnyNonSavedChanges
        {
            get { return _anyNonSavedChanges; }
            set
            {
                _anyNonSavedChanges = value;
            }
        }

        /// <summary>
        /// Recomputes the flag from all snapshots rather than tracking each edit, so it is called
        /// after delete, cancel, save and every rule change.
        /// </summary>
        private void SetChanged()
        {
            AnyNonSavedChanges = MustSafe();
        }

        //true, if ocr should only be done for the current file, else false
        private bool _recognizeOnlyCurrentSelectedFile = false;

        #endregion

        #region CTOR
        /// <summary>
        /// Captured together with _originalHeight the first time Initialize collapses the control
        /// to its actions panel, and used to restore the layout afterwards.
        /// </summary>
        private Size _originalMinimumSize;
        /// <summary>
        /// Service-dependent set-up is skipped in the designer and under Visual Studio, so the two
        /// event controllers are only created at run time. The instance registers itself in
        /// TrainingSession so other parts of the session can reach it, and only the New button
        /// starts enabled.
        /// </summary>
        public LineItemListControl()
        {
            InitializeComponent();

            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                Translate();

                _eventController = new EventController(this, ""); //ignore recursive event
                _initializeControllEventController = new EventController(this, ""); //ignore recursive event

                contentManagementControl1.AllButNewEnabled = false;
                contentManagementControl1.Initialize(TranslationService.Translate(TranslationKeys.Regel));
                contentManagementControl1.MenuButtonClicked += contentManagementControl1_MenuButtonClicked;

                TrainingSession.Instance.LineItemListControl = this;

                splitContainer1.Paint += splitContainer1_Paint;

                // The more-options button is shown unless the profile setting turns it off; the
                // default passed is true.
                bool showAdditionalFormattingOptions = WorkingObject.Instance.ChosenProfile.GetCustomSettingValue(ProfileCustomSettingConstants.TRAINING_SHOW_MORE_OPTIONS_IN_LINEITEMS, true);
                btnMoreOptions.Visible = showAdditionalFormattingOptions;
            }
        }

        private void Translate()
        {
            TranslationService.Translate(btnMoreOptions);
            TranslationService.Translate(lblTable);
            showInformationTablesToolStripMenuItem.Text = TranslationService.Translate(TranslationKeys.WeitereInformationen);

        }

        /// <summary>
        /// Draws the splitter line on each paint of the split container.
        /// </summary>
        private void splitContainer1_Paint(object sender, PaintEventArgs e)
        {
            SplitContainer cont = sender as SplitContainer;
            SplitContainerLinePainter.PaintHorizontal(cont, e.Graphics);
        }

        /// <summary>
        /// Returns at once when called while an outer Initialize has events disabled, or while
        /// unsaved changes exist, leaving the current file and rules in place. ignoreLoading
        /// refreshes the table list but keeps the grid as it is. The finally block re-enables both
        /// controllers and the control even when loading throws.
        /// </summary>
        public void Initialize(Profile profile, Doctype doctype, LearningFile learningFile, bool ignoreLoading = false)
        {
            try
            {
                if (!_initializeControllEventController.AreEventsEnabled) return;
                if (AnyNonSavedChanges) return;

                _learningFile = learningFile;
                TrainingSession.Instance.LineItemListControl = this;

                _initializeControllEventController.DisableEvents();
                _eventController.DisableEvents();

                // Drops any open editor before the table list and the rules change; the field is
                // cleared separately because RemoveTrainedLineItemControl disposes the editor but
                // does not null it.
                RemoveTrainedLineItemControl();
                _lastAddedControl = null;
                DoubleBuffered = true;

                _profile = profile;

                InitializeTableCombobox(doctype);

                if (!ignoreLoading)
                {
                    LoadTrainedLineItems(_learningFile);
                }
                
                // In ERP address mode outside workflow mode the control shrinks to the actions
                // panel plus 6 pixels and hides the grid area; with a 30-pixel panel both
                // MinimumSize height and Height become 36. Height and minimum size are stored only
                // the first time, while _originalHeight is still 0.
                if (TrainingSession.Instance.AddressType == AddressType.ERP && TrainingSession.Instance.TrainControlMode != TrainControlMode.Workflow)
                {
                    if (this._originalHeight == 0)
                    {
                        this._originalHeight = this.Height;
                        this._originalMinimumSize = MinimumSize;
                    }

                    splitContainer1.Visible = false;
                    contentManagementControl1.Visible = false;
                    AutoSize = false;
                    MinimumSize = new Size(this.MinimumSize.Width, this.actionsPanel.Height + 6);
                    Height = this.actionsPanel.Height + 6;
                }
                else
                {
                    // A non-zero _originalHeight means the control was collapsed earlier, so the
                    // stored size is restored; otherwise the layout is left untouched.
                    if (this._originalHeight != 0)
                    {
                        MinimumSize = _originalMinimumSize;
                        splitContainer1.Visible = true;
                        contentManagementControl1.Visible = !_showAsReadonly;
                        Height = this._originalHeight;
                    }
                }
                Initialized = true;
            }
            finally
            {
                _eventController.EnableEvents();
                _initializeControllEventController.EnableEvents();
                this.Enabled = true;
            }
        }

        /// <summary>
        /// With a doctype, the tables come from the doctype's table ids, fetched one at a time;
        /// without one, from the profile's relevant tables. The list is sorted by InternalName,
        /// tables flagged DoNotShowInTraining are skipped, and the table named
        /// CommoditiesManagementDelivered is listed only when showERPTableInTraining is true.
        /// </summary>
        private void InitializeTableCombobox(Doctype doctype)
        {
            List<LineItemTable> relevantTablesForProfile = new List<LineItemTable>();

            Profile profile = WorkingObject.Instance.ChosenProfile;
            // True only when the factual check task setting (default false) and the ERP show-table
            // setting (default true) are both on.
            bool showERPTableInTraining = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Task_FactualCheck, false)
                && profile.GetCustomSettingValue(ProfileCustomSettingConstants.ERP_SHOW_ERP_TABLE_IN_TRAINING_AND_COMPLETION, true);

            if (doctype != null)
            {
                IDoctypeService service = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
                List<int> list = service.GetTableIdsForDoctype(doctype);
                if (list != null && list.Count > 0)
                {
                    ILineItemService ls = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
                    foreach (int id in list)
                    {
                        LineItemTable lineItemTable = ls.GetTable(id);
                        relevantTablesForProfile.Add(lineItemTable);
                    }
                }
            }
            else
            {
                IProfileService service = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                relevantTablesForProfile = service.GetRelevantTablesForProfile(profile);
            }


            // BeginUpdate and EndUpdate avoid a repaint per added item. This method runs only
            // inside Initialize, where _eventController is disabled, so selection changes caused
            // by clearing and refilling the combo do not reach the reload in
            // cbTables_SelectedIndexChanged.
            cbTables.BeginUpdate();
            cbTables.Items.Clear();
            if (relevantTablesForProfile != null && relevantTablesForProfile.Any())
            {
                foreach (var item in relevantTablesForProfile.OrderBy(c => c.InternalName))
                {
                    if (item.DoNotShowInTraining)
                        continue;

                    if (item.InternalName == "CommoditiesManagementDelivered")
                    {
                        if (showERPTableInTraining == false)
                            continue;
                    }

                    cbTables.Items.Add(item);
                }
            }
            cbTables.Visible = true;
            lblTable.Visible = true;
            cbTables.EndUpdate();

            // The table is chosen first and the combo is then set to show it.
            InitSelectedTable();
            cbTables.SelectedItem = SelectedTable;
        }

        /// <summary>
        /// Keeps the current table when one with the same Id is still listed, switching to the
        /// listed instance; otherwise prefers the table named AccountingTable, then the first
        /// listed, or null for an empty list. Example: current Id 7 with Id 7 in the list keeps
        /// table 7; without it but with AccountingTable present, AccountingTable is chosen.
        /// </summary>
        private void InitSelectedTable()
        {
            List<LineItemTable> relevantTablesForProfile = cbTables.Items.Cast<LineItemTable>().ToList();

            // With no table set, the combo's current selection seeds it. The field is written
            // directly, so no change event fires for this intermediate value; the assignments
            // below go through the property.
            if (_selectedTable == null && cbTables.SelectedItem != null)
            {
                _selectedTable = cbTables.SelectedItem as LineItemTable;
            }

            if (_selectedTable != null && relevantTablesForProfile.Any(x => x.Id == _selectedTable.Id))
            {
                this.SelectedTable = relevantTablesForProfile.First(x => x.Id == _selectedTable.Id);
            }
            else
            {
                var accountingTable = relevantTablesForProfile.FirstOrDefault(x => x.InternalName == "AccountingTable");

                if (accountingTable != null)
                {
                    this.SelectedTable = accountingTable;
                }
                else
                {
                    this.SelectedTable = relevantTablesForProfile.FirstOrDefault();
                }
            }
        }

        #endregion

        #region load all TrainedLineItemRules data for a file into the dataGridView

        /// <summary>
        /// Rebuilds the grid from scratch: fetches the file's rules, appends the active
        /// propositions for its archive, resets the button states and binds a DataTable built for
        /// SelectedTable. Returns at once while unsaved changes exist. When no table is selected
        /// the method returns after clearing the grid, before the unit of work is committed.
        /// </summary>
        private void LoadTrainedLineItems(LearningFile learningFile)
        {
            try
            {
                if (AnyNonSavedChanges) return;

                // A fresh snapshot dictionary, since the rules loaded below are new objects.
                _clonedTrainedLineItems = new Dictionary<TrainedLineItem, TrainedLineItem>();
                _eventController.DisableEvents();
                Stopwatch trainedLineItemsSw = new Stopwatch();
                trainedLineItemsSw.Start();

                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ILineItemService service = ServiceFactory.Get<ILineItemService>(uow);
                    TrainingSession ts = TrainingSession.Instance;

                    if (learningFile != null)
                    {
                        this._trainedLineItems = service.GetTrainedLineItemsForFile(learningFile.File.Id);

                        var lineItemPropositionService = ServiceFactory.Get<ITrainedLineItemPropositionService>(uow);
                        var propositions = lineItemPropositionService.GetTrainedLineItemPropositions(learningFile.ArchiveId);
                        // Propositions are added only when at least one is active. Each gets Id
                        // -1, which MustSafe treats as unsaved because it is below 1, and the
                        // session's fingerprint id; inactive ones are given these values too
                        // before being filtered out.
                        if (propositions != null && propositions.Any(c => c.Active))
                        {
                            foreach (var item in propositions)
                            {
                                item.Id = -1;
                                item.FingerprintId = ts.GetFingerprintId();
                            }
                            this._trainedLineItems.AddRange(propositions.Where(c => c.Active));
                        }
                    }
                    else
                    {
                        _trainedLineItems = new List<TrainedLineItem>();
                    }

                    // The measured time covers only fetching rules and propositions.
                    trainedLineItemsSw.Stop();
                    _log.DebugFormat("Laden alle TrainedLineItem Regeln " + trainedLineItemsSw.ElapsedMilliseconds);

                    if (_lastAddedControl != null)
                    {
                        _lastAddedControl.Dispose();
                        _lastAddedControl = null;
                    }

                    // After a reload no row is open, so New and Copy are enabled; Copy shows a
                    // notice while no editor is open.
                    contentManagementControl1.DeleteEnabled = false;
                    contentManagementControl1.CopyEnabled = true;
                    contentManagementControl1.SaveEnabled = false;
                    contentManagementControl1.CancelEnabled = false;
                    contentManagementControl1.NewEnabled = true;
                    _dataTable = null;
                    dgRules.DataSource = null;

                    if (SelectedTable == null)
                    {
                        return;
                    }

                    LayoutContainer lc = LayoutContainer.CurrentLayoutContainer;
                    // GetAsDataTable builds one row per rule for the selected table, given the
                    // profile and the four LayoutContainer values.
                    _dataTable = service.GetAsDataTable(this._trainedLineItems, _profile.Id, SelectedTable, lc.FF_Source_16, lc.T_Source_16, lc.XML_FF_Source_16, lc.XML_T_Source_16);
                    dgRules.DataSource = _dataTable;

                    // The TrainedLineItem column holds the rule object itself and stays hidden;
                    // SelectTrainedLineItem and SelectRow(int) read rules from it. Active and Id
                    // are shown in debug mode, and Id also when the profile setting (default true)
                    // asks for rule numbers.
                    if (dgRules.Columns.Count > 0)
                    {
                        if (dgRules.Columns["TrainedLineItem"] != null)
                        {
                            dgRules.Columns["TrainedLineItem"].Visible = false;
                        }

                       var learningSettings = IoC_Kernel.Kernel.Instance.Get<LearningSettings>();
                        bool showColumn= learningSettings.IsDebug;
                        if (dgRules.Columns["Active"] != null)
                        {
                            dgRules.Columns["Active"].Visible = showColumn;
                        }
                        if (dgRules.Columns["Id"] != null)
                        {
                            dgRules.Columns["Id"].HeaderText = "#";
                            dgRules.Columns["Id"].Width = 50;
                            dgRules.Columns["Id"].AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
                            dgRules.Columns["Id"].Visible = showColumn || WorkingObject.Instance.ChosenProfile.GetCustomSettingValue(ProfileCustomSettingConstants.LineItemTraining_ShowRuleNumber, true);
                            dgRules.Columns["Id"].ReadOnly = true;
                        }
                        if (dgRules.Columns["RuleName"] != null)
                        {
                            dgRules.Columns["RuleName"].HeaderText = TranslationService.Translate(TranslationKeys.Trainierte_Regel, "Trainierte Regel");

                        }
                        // Sorting is turned off on every column so grid rows keep the DataTable
                        // order. Bool and Image columns become narrow columns without header text,
                        // RecognitionSource columns are hidden, and the rest fill the width as
                        // read-only, except Id, which keeps its settings. Bool columns stay
                        // editable; dgRules_CellValueChanged treats column 0 as the Active
                        // checkbox.
                        foreach (DataGridViewColumn column in dgRules.Columns)
                        {
                            column.SortMode = DataGridViewColumnSortMode.NotSortable;
                            if (column.ValueType == typeof(bool))
                            {
                                column.Width = 20;
                                column.HeaderText = "";
                            }
                            else if (column.ValueType == typeof(Image))
                            {
                                column.Width = 20;
                                column.HeaderText = "";
                            }
                            else if (column.ValueType == typeof(RecognitionSource))
                            {
                                column.Width = 20;
                                column.HeaderText = "";
                                column.Visible = false;
                            }
                            else
                            {
                                if (column.Name == "Id")
                                {
                                    continue;
                                }
                                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                                column.ReadOnly = true;
                            }
                        }

                        // A rule requested through TrainingSession is opened once the grid is
                        // built, only when it has columns.
                        if (ts.TrainedLineItemToSelect is TrainedLineItem)
                        {
                            SelectTrainedLineItem((TrainedLineItem)ts.TrainedLineItemToSelect);
                        }
                    }

                    uow.Commit();
                }
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        /// <summary>
        /// Opens the first row whose hidden rule has the same Id as the given one; a null argument
        /// or no match leaves the selection unchanged.
        /// </summary>
        public void SelectTrainedLineItem(TrainedLineItem trainedLineItemToSelect)
        {
            if (trainedLineItemToSelect != null)
            {
                foreach (DataGridViewRow row in dgRules.Rows)
                {
                    DataGridViewCell cell = row.Cells["TrainedLineItem"];
                    if (cell != null)
                    {
                        TrainedLineItem t = cell.Value as TrainedLineItem;
                        if (t != null && t.Id == trainedLineItemToSelect.Id)
                        {
                            SelectRow(row.Index);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Used after a row was appended: finds its index in the DataTable, selects the grid row at
        /// that index, makes its first visible cell current, since a DataGridView only accepts a
        /// visible cell as CurrentCell, and opens the editor through SelectRow(int).
        /// </summary>
        private void SelectRow(DataRow row)
        {
            int rowIndex = _dataTable.Rows.IndexOf(row);
            dgRules.ClearSelection();
            if (dgRules.RowCount > rowIndex)
            {                
                var gridRow = dgRules.Rows[rowIndex];
                foreach (DataGridViewCell cell in gridRow.Cells)
                {
                    if (cell.Visible)
                    {
                        dgRules.CurrentCell = cell;
                        break;
                    }
                }
                gridRow.Selected = true;
                SelectRow(rowIndex);
            }

            // Moves focus to the editor that SelectRow(int) just created.
            if (_lastAddedControl != null) _lastAddedControl.Select();
        }
        #endregion

        #region Train DataGrid Control

        #region Add TrainedLineItem Control, Train, Delete, Copy, Cancel

        #region to Panel, contentManagementControl1_MenuButtonClicked

        /// <summary>
        /// Each click restarts the session lock timer before the action runs. Exceptions are logged
        /// and passed to HandleException, and the finally block re-enables the control, since the
        /// actions disable it while they run. After a save, focus returns to the grid.
        /// </summary>
        private void contentManagementControl1_MenuButtonClicked(object sender, ContentManagementControl.MenuButtonClickedEventArgs e)
        {
            try
            {
                TrainingSession.Instance.ResetAndStartLockTimer();
                switch (e.clickedButton)
                {
                    case ContentManagementControl.Action.createNew:
                        CreateNewLineItemRule(Rectangle.Empty);
                        break;
                    case ContentManagementControl.Action.copy:
                        Copy();
                        break;
                    case ContentManagementControl.Action.save:
                        Save();
                        dgRules.Select();
                        break;
                    case ContentManagementControl.Action.cancel:
                        Cancel();
                        break;
                    case ContentManagementControl.Action.delete:
                        Delete();
                        break;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                HandleException(ex);
            }
            finally
            {
                Enabled = true;
            }
        }

        /// <summary>
        /// Receives an OCR selection from the viewer: with an editor open it is passed to that
        /// editor, otherwise a new rule is created for the selected region. Ignored after disposal
        /// and for a virtual table; a null table goes on to CreateNewLineItemRule, which tries to
        /// choose one.
        /// </summary>
        public void TrainLineItems(ReportOcrItemEventArgs e)
        {
            if (IsDisposed) return;
            if (_selectedTable != null && _selectedTable.IsVirtual)
            {
                return;
            }

            if (_lastAddedControl != null)
            {
                _lastAddedControl.OcrSelect(e);
            }
            else
            {
                CreateNewLineItemRule(e.Region);
            }
        }

        /// <summary>
        /// Creates an unsaved rule through the service for the profile, the current file, the
        /// session fingerprint, the supplier in training (-1 without one) and the table, stores the
        /// viewer region, appends a row for it and selects that row, which opens the editor. The
        /// New button passes Rectangle.Empty. Nothing is stored until Save; errors are shown in a
        /// message box and the control is re-enabled either way.
        /// </summary>
        private void CreateNewLineItemRule(Rectangle region)
        {
            Enabled = false;
            try
            {
                if (SelectedTable == null)
                {
                    InitSelectedTable();
                    // The throw lands in the catch below, so the user sees the message and no null
                    // table reaches the service.
                    if (SelectedTable == null) throw new OperationCanceledException("Die Tabelle für die neue Regel wurde nicht ausgewählt!");
                }

                int tableId = SelectedTable.Id;

                ILineItemService service = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
                LearningFile file = TrainingSession.Instance.LearningFile;
                int fingerprintId = TrainingSession.Instance.GetFingerprintId();
                int supplierId = TrainingSession.Instance.CurrentSupplierInTraining != null ? TrainingSession.Instance.CurrentSupplierInTraining.Id : -1;
                TrainedLineItem trainedLineItem = service.Create(_profile.Id, file.File.Id, fingerprintId, supplierId, tableId);

                var profile = WorkingObject.Instance.ChosenProfile;
                // Both defaults are true when the profile has no setting.
                trainedLineItem.AllowUndefinedCells = profile.GetCustomSettingValue(ProfileCustomSettingConstants.LineItemTraining_AllowUndefinedCellsDefaultValue, true);
                trainedLineItem.IgnoreLineCount = profile.GetCustomSettingValue(ProfileCustomSettingConstants.LineItemTraining_IgnoreLineCountDefaultValue, true);

                trainedLineItem.Data.RegionFromViewer = region;
                LayoutContainer lc = LayoutContainer.CurrentLayoutContainer;
                // DataRowCollection.Add assigns array values to columns by position, so this list
                // must follow the column order of _dataTable; the rule object lands in the hidden
                // TrainedLineItem column that SelectRow(int) reads.
                List<object> rowContentsForTrainedLineItem = service.GetRowContentsForTrainedLineItem(_profile.Id, trainedLineItem, null, SelectedTable, lc.FF_Source_16, lc.T_Source_16, lc.XML_FF_Source_16, lc.XML_T_Source_16, region);
                DataRow newRow = _dataTable.Rows.Add(rowContentsForTrainedLineItem.ToArray());
                dgRules.Refresh();
                SelectRow(newRow);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                string error = TranslationService.Translate(TranslationKeys.Erstellen_ist_fehlgeschlagen) + " " +
                    TranslationService.Translate(TranslationKeys.Folgender_Fehler_ist_aufgetreten) + System.Environment.NewLine +
                    ex.Message;
                string caption = TranslationService.Translate(TranslationKeys.Fehler);
                MessageBoxAdapter.Show(error, caption,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                Enabled = true;
            }
            Enabled = true;
            FocusLastSelectedControl();
        }

        /// <summary>
        /// Besides focusing the editor, puts the cursor into its first empty field.
        /// </summary>
        private void FocusLastSelectedControl()
        {
            if (_lastAddedControl != null)
            {
                _lastAddedControl.Focus();
                _lastAddedControl.Select();
                _lastAddedControl.SelectFirstEmptyControl();
            }
        }

        /// <summary>
        /// Replaces whatever editor is in Panel2 with a new LineItemObjectControl for the rule.
        /// Stops with a notice for a missing or virtual table, and when no fingerprint exists
        /// unless the dummy variant setting is on outside workflow mode. A clone is recorded only
        /// the first time a rule is opened, so reopening keeps the earlier snapshot. Exceptions go
        /// to HandleException.
        /// </summary>
        public void AddTrainedLineItemControl(TrainedLineItem trainedLineItem, Rectangle regionOnViewer)
        {
            try
            {
                if (_selectedTable == null || _selectedTable.IsVirtual)
                {
                    string message = TranslationService.Translate(TranslationKeys.Tabelle_nicht_trainierbar);
                    string caption = TranslationService.Translate(TranslationKeys.Hinweis);
                    MessageBoxAdapter.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.None,
                               MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    return;
                }

                splitContainer1.Panel2.SuspendLayout();
                int fingerprintId = TrainingSession.Instance.GetFingerprintId();

                // Example: fingerprint 0 with DummyVariantActive true and a mode other than
                // Workflow continues; the same in Workflow mode stops with a notice. Panel2's
                // layout is resumed before returning because it was suspended above.
                if (fingerprintId <= 0 &&
                    (LearningTool.Properties.Settings.Default.DummyVariantActive == false
                    || TrainingSession.Instance.TrainControlMode == TrainControlMode.Workflow))
                {
                    splitContainer1.Panel2.ResumeLayout();
                    string message = TranslationService.Translate(TranslationKeys.Klassifizierung_für_ein_Dokument_Starten);
                    string caption = TranslationService.Translate(TranslationKeys.Hinweis);

                    MessageBoxAdapter.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information,
                                   MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    return;
                }

                RemoveTrainedLineItemControl();

                var lineItemControl = new LineItemObjectControl();
                // Placed right after the grid in tab order; dgRules_KeyDown also moves focus here
                // on Tab.
                lineItemControl.TabIndex = dgRules.TabIndex + 1;
                lineItemControl.Margin = new Padding(0);
                // The editor reports edits through this event, which refreshes the row's rule name
                // and the Save and Cancel buttons.
                lineItemControl.OnTrainedTrainedLineItemChanged += trainedLineItemControl_OnTrainedTrainedLineItemChanged;
                LineItemTable table = SelectedTable;
                lineItemControl.Initialize(regionOnViewer, table, this, trainedLineItem, false, false);

                if (trainedLineItem != null && !_clonedTrainedLineItems.ContainsKey(trainedLineItem))
                {
                    _clonedTrainedLineItems.Add(trainedLineItem, (TrainedLineItem)trainedLineItem.Clone());
                }

                splitContainer1.Panel2.Controls.Add(lineItemControl);
                lineItemControl.Dock = DockStyle.Fill;

                _lastAddedControl = lineItemControl;

                splitContainer1.Panel2.ResumeLayout();

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        #endregion

        #region Mustsave

        /// <summary>
        /// True when any opened rule has unsaved edits. Only rules whose Source is SenderTraining
        /// are checked; others are skipped even when changed.
        /// </summary>
        public bool MustSafe()
        {
            foreach (var trainedItems in _clonedTrainedLineItems)
            {
                if (trainedItems.Key.Source != valreza.CaptureThis.Common.Recognition.RecognitionSource.SenderTraining)
                    continue;
                if (MustSafe(trainedItems.Key, trainedItems.Value))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Sets Save and Cancel for the editor's rule: both off when unchanged; when changed, Save
        /// on and Cancel only for a positive Id, the case Cancel restores from the service. Does
        /// nothing for a null control or a rule without snapshot.
        /// </summary>
        public void MustSafe(LineItemObjectControl c)
        {
            if (c == null) return;
            if (_clonedTrainedLineItems.ContainsKey(c.Rule))
            {
                if (MustSafe(c.Rule, _clonedTrainedLineItems[c.Rule]))
                {
                    contentManagementControl1.SaveEnabled = true;
                    if (c.Rule.Id > 0)
                    {
                        contentManagementControl1.CancelEnabled = true;
                    }
                    else
                    {
                        contentManagementControl1.CancelEnabled = false;
                    }
                }
                else
                {
                    contentManagementControl1.SaveEnabled = false;
                    contentManagementControl1.CancelEnabled = false;
                }
            }
        }

        /// <summary>
        /// Any rule with Id below 1 (new, copied or proposition) counts as unsaved, whatever its
        /// content. The same reference counts as unchanged; otherwise CompareTo decides, false
        /// meaning different. Example: Id 0 gives true; Id 12 with CompareTo true gives false. A
        /// null rule throws ArgumentException.
        /// </summary>
        public bool MustSafe(TrainedLineItem rule, TrainedLineItem clone)
        {
            if (rule == null) throw new ArgumentException("rule");

            if (rule.Id < 1) return true;
            if (rule == clone) return false;

            if (!rule.CompareTo(clone))
                return true;
            return false;
        }
        #endregion

        /// <summary>
        /// Ignored during initialize, delete and reset, and whenever the grid lacks focus, so rows
        /// entered through binding or code do not open editors; keyboard moves in the focused grid
        /// do. SelectRow without force skips the row that is already open.
        /// </summary>
        private void dgRules_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (!_initializeControllEventController.AreEventsEnabled) return;

            if (dgRules.Focused == false)
                return;

            SelectRow(e.RowIndex);
        }

        /// <summary>
        /// Ends editing of the column 0 checkbox on mouse-up so the new value is committed and
        /// CellValueChanged fires at once instead of when the cell is left.
        /// </summary>
        private void dgRules_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex == 0 && e.RowIndex > -1 && dgRules.Rows[e.RowIndex].Cells[0].IsInEditMode)
            {
                dgRules.EndEdit();
            }
        }

        /// <summary>
        /// Delete runs only after a row has been opened; Delete itself also needs an open editor.
        /// Tab moves focus into the editor and is marked handled so the grid does not move to its
        /// next cell.
        /// </summary>
        private void dgRules_KeyDown(object sender, KeyEventArgs e)
        {
            if (_selectedGridViewRow != null && e.KeyCode == Keys.Delete)
            {
                Delete();
            }
            if (e.KeyCode == Keys.Tab && _lastAddedControl != null)
            {
                _lastAddedControl.Select();
                _lastAddedControl.Focus();
                e.Handled = true;
            }
        }

        private void btnMoreOptions_Click(object sender, EventArgs e)
        {
            try
            {
                // Places the menu below the button with its right edge at the button's right edge:
                // x is button width minus menu width, so a 22-pixel button and a 194-pixel menu
                // give -172 relative to the button.
                Point screenLocation = btnMoreOptions.PointToScreen(new Point(btnMoreOptions.Width - contextMenuStrip1.Width, btnMoreOptions.Height));
                this.contextMenuStrip1.Show(screenLocation);
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }

        /// <summary>
        /// Ignored while _eventController is disabled, so values set during loading are not written
        /// back. Only column 0, the Active checkbox, is handled: its value is copied into the row's
        /// rule, then the buttons are recomputed for the open editor.
        /// </summary>
        private void dgRules_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (!_eventController.AreEventsEnabled) return;
            if (e.ColumnIndex == 0)
            {
                //Active checkbox modified from user
                bool active = (bool)dgRules.Rows[e.RowIndex].Cells[0].Value;
                TrainedLineItem lineItem = dgRules.Rows[e.RowIndex].Cells["TrainedLineItem"].Value as TrainedLineItem;
                if (lineItem != null)
                {
                    lineItem.Active = active;
                    MustSafe(_lastAddedControl);
                }
            }
        }

        #endregion

        #region Delete

        /// <summary>
        /// Asks for confirmation, naming the selected row. A stored rule (Id above 0) is deleted
        /// through the service and announced to the IEventManager; a new rule is only dropped from
        /// the grid. Then its snapshot, row, viewer regions and editor are removed, the change flag
        /// is recomputed, and recognition re-runs for stored rules only. Without an open editor
        /// nothing happens.
        /// </summary>
        private void Delete()
        {
            Enabled = false;
            if (_lastAddedControl != null)
            {
                string ruleName = _selectedRow["RuleName"].ToString();
                string messageDialog = string.Format(TranslationService.Translate(TranslationKeys.Regel_Löschen_frage), ruleName);
                string caption = TranslationService.Translate(TranslationKeys.Regel_Löschen);
                if (MessageBoxAdapter.Show(messageDialog, caption,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
                {
                    if (_lastAddedControl == null)
                    {
                        Enabled = true;
                        return;
                    }
                    try
                    {
                        // Keeps dgRules_RowEnter from opening another row's editor while the grid
                        // reacts to the row being removed.
                        _initializeControllEventController.DisableEvents();

                        TrainedLineItem trainedLineItem = _lastAddedControl.Rule;
                        if (trainedLineItem.Id > 0)
                        {
                            var service = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
                            service.Delete(trainedLineItem);
                            IoC_Kernel.Kernel.Instance.Get<IEventManager>().OnTrainedLineItemDeleted(trainedLineItem);
                        }
                        _clonedTrainedLineItems.Remove(trainedLineItem);
                        _dataTable.Rows.Remove(_selectedRow);
                        dgRules.Refresh();
                        _lastAddedControl = null;

                        WorkingObject.Instance.Viewer.ClearRegions();
                        RemoveTrainedLineItemControl();
                        SetChanged();
                        if (trainedLineItem.Id > 0)
                        {
                            RecognizeAndShow();
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                        messageDialog = TranslationService.Translate(TranslationKeys.Erstellen_ist_fehlgeschlagen) + " "
                            + TranslationService.Translate(TranslationKeys.Folgender_Fehler_ist_aufgetreten) + Environment.NewLine + ex.Message;
                        caption = TranslationService.Translate(TranslationKeys.Fehler_beim_Erstellen);
                        MessageBoxAdapter.Show(messageDialog, caption,
                            MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        Enabled = true;
                    }
                    finally
                    {
                        _initializeControllEventController.EnableEvents();
                    }
                }
            }

            Enabled = true;
            FocusLastSelectedControl();
        }
        /// <summary>
        /// Disposes the editor, empties Panel2 and disables Save; _lastAddedControl keeps its
        /// value, so callers null it where needed.
        /// </summary>
        private void RemoveTrainedLineItemControl()
        {
            _lastAddedControl?.Dispose();
            splitContainer1.Panel2.Controls.Clear();
            contentManagementControl1.SaveEnabled = false;
        }

        /// <summary>
        /// A new rule (Id 0 or below) has its row removed. A stored rule is reloaded from the
        /// service, the editor is initialized again with it, and the change handler is called
        /// directly to refresh the row name and the buttons. The snapshot is not touched in either
        /// case.
        /// </summary>
        private void Cancel()
        {
            Enabled = false;
            if (_lastAddedControl != null)
            {
                try
                {
                    if (_lastAddedControl.Rule.Id <= 0)
                    {
                        _dataTable.Rows.Remove(_selectedRow);
                        dgRules.Refresh();
                    }
                    else
                    {
                        ILineItemService service = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
                        service.RefreshTrainedLineItem(_lastAddedControl.Rule);
                        _lastAddedControl.Initialize(Rectangle.Empty, SelectedTable, this, _lastAddedControl.Rule, false, true);

                        trainedLineItemControl_OnTrainedTrainedLineItemChanged(_lastAddedControl, new TrainedLineItemChangedEventArgs());
                    }

                    SetChanged();
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    string message = TranslationService.Translate(TranslationKeys.Rückgängigmachen_ist_fehlgeschlagen) + " "
                        + TranslationService.Translate(TranslationKeys.Folgender_Fehler_ist_aufgetreten) + Environment.NewLine + ex.Message;
                    string caption = TranslationService.Translate(TranslationKeys.Fehler);
                    MessageBoxAdapter.Show(message, caption,
                        MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    Enabled = true;
                }
            }
            Enabled = true;
        }

        #endregion

        #region Save

        /// <summary>
        /// Saves the editor's rule, then recomputes the change flag and buttons and notifies the
        /// IEventManager. Save(rule) handles its own exceptions, so these steps run whether or not
        /// training succeeded. Without an open editor nothing happens.
        /// </summary>
        private void Save()
        {
            if (_lastAddedControl != null)
            {
                Enabled = false;
                try
                {
                    TrainedLineItem rule = _lastAddedControl.Rule;
                    Save(rule);
                    SetChanged();
                    MustSafe(_lastAddedControl);

                    IEventManager eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
                    eventManager.OnTrainedLineItemsChanged(this);
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    string message = TranslationService.Translate(TranslationKeys.Speichern_ist_fehlgeschlagen) + " " +
                        TranslationService.Translate(TranslationKeys.Folgender_Fehler_ist_aufgetreten) + Environment.NewLine + ex.Message;
                    string caption = TranslationService.Translate(TranslationKeys.Fehler);
                    MessageBoxAdapter.Show(message, caption,
                        MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    Enabled = true;
                }
                finally
                {
                    Enabled = true;
                }
            }
        }

        /// <summary>
        /// Trains the rule; only when SaveTrainedLineItem returns normally is the snapshot replaced
        /// by a fresh clone, after which MustSafe reports the rule unchanged once its Id is
        /// positive. Other exceptions are logged and shown, and the control is re-enabled in every
        /// case.
        /// </summary>
        private void Save(TrainedLineItem rule)
        {
            Enabled = false;
            try
            {
                SaveTrainedLineItem(rule);
                // The snapshot is replaced only after SaveTrainedLineItem returns. If training
                // reports NoTrainingPossibleException, that method shows the error itself and
                // rethrows it, so the snapshot is kept.
                if (_clonedTrainedLineItems.ContainsKey(rule))
                {
                    _clonedTrainedLineItems[rule] = (TrainedLineItem)rule.Clone();
                }
                else
                {
                    _clonedTrainedLineItems.Add(rule, (TrainedLineItem)rule.Clone());
                }
            }
            catch (NoTrainingPossibleException)
            {
                Enabled = true;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                string message = TranslationService.Translate(TranslationKeys.Speichern_ist_fehlgeschlagen) + " "
                    + TranslationService.Translate(TranslationKeys.Folgender_Fehler_ist_aufgetreten) + Environment.NewLine + ex.Message;
                string caption = TranslationService.Translate(TranslationKeys.Fehler_beim_Speichern);

                MessageBoxAdapter.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                Enabled = true;
            }
            finally
            {
                Enabled = true;
            }
        }

        #endregion

        #region Copy

        /// <summary>
        /// Clones the open rule with Id 0, appends it as a new row with the same viewer region and
        /// selects it, which opens the editor on the copy. The copy counts as unsaved until Save.
        /// Without an open editor a notice is shown instead.
        /// </summary>
        private void Copy()
        {
            Enabled = false;
            if (_lastAddedControl != null)
            {
                try
                {
                    TrainedLineItem copiedTrainedLineItem = (TrainedLineItem)_lastAddedControl.Rule.Clone();
                    copiedTrainedLineItem.Id = 0;
                    LayoutContainer lc = LayoutContainer.CurrentLayoutContainer;
                    ILineItemService service = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();

                    List<object> item = service.GetRowContentsForTrainedLineItem(_profile.Id, copiedTrainedLineItem, null, SelectedTable, lc.FF_Source_16, lc.T_Source_16, lc.XML_FF_Source_16, lc.XML_T_Source_16, copiedTrainedLineItem.Data.RegionFromViewer);
                    DataRow newRow = _dataTable.Rows.Add(item.ToArray());
                    dgRules.Refresh();
                    SelectRow(newRow);
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    string message = TranslationService.Translate(TranslationKeys.Kopieren_ist_fehlgeschlagen) + " "
                        + TranslationService.Translate(TranslationKeys.Folgender_Fehler_ist_aufgetreten) + Environment.NewLine + ex.Message;
                    string caption = TranslationService.Translate(TranslationKeys.Fehler);
                    MessageBoxAdapter.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    Enabled = true;
                }
            }
            else
            {
                string message = TranslationService.Translate(TranslationKeys.Kein_Feld_ausgewaehlt);
                string caption = TranslationService.Translate(TranslationKeys.Fehler);
                MessageBoxAdapter.Show(
                      message,
                      caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
            Enabled = true;

            FocusLastSelectedControl();
        }

        #endregion

        #endregion TrainDataGrid

        #region Cellevents and so on.

        /// <summary>
        /// Skipped when the selected row has been removed from the table. Otherwise the rule name
        /// is recomputed through the service and written into the selected row, then the change
        /// flag and the buttons are updated. Exceptions go to HandleException.
        /// </summary>
        private void trainedLineItemControl_OnTrainedTrainedLineItemChanged(object sender, EventArgs e)
        {
            try
            {
                if (_selectedRow.RowState != DataRowState.Detached)
                {
                    LineItemObjectControl trainedLineItemControl = sender as LineItemObjectControl;
                    if (trainedLineItemControl != null)
                    {
                        ILineItemService service = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
                        object trainedLineItemName = service.GetTrainedLineItemName(_profile.Id, trainedLineItemControl.Rule, SelectedTable);
                        string oldRuleName = _selectedRow["RuleName"]?.ToString() ?? "";
                        if (oldRuleName != trainedLineItemName)
                        {
                            _selectedRow["RuleName"] = trainedLineItemName;
                            dgRules.Refresh();
                        }

                        SetChanged();
                        MustSafe(trainedLineItemControl);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Restarts the lock timer and forces reopening, so a click on the row already open
        /// rebuilds its editor; a click with row index -1 closes the editor.
        /// </summary>
        private void dgRules_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            TrainingSession.Instance.ResetAndStartLockTimer();
            int rowIndex = e.RowIndex;
            SelectRow(rowIndex, true);
        }
        /// <summary>
        /// For a virtual table only a notice is shown. Index -1 closes the editor and disables
        /// Delete. Unless forced, the row already open is skipped. Otherwise the row becomes the
        /// selection, its rule opens in a new editor and the buttons are set for it.
        /// </summary>
        private void SelectRow(int rowIndex, bool force=false)
        {
            if (_selectedTable != null && _selectedTable.IsVirtual)
            {
                string message = TranslationService.Translate(TranslationKeys.Virtuelle_tabellen_nicht_trainierbar);
                string caption = TranslationService.Translate(TranslationKeys.Hinweis);
                MessageBoxAdapter.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return;
            }

            if (rowIndex == -1)
            {
                contentManagementControl1.DeleteEnabled = false;
                WorkingObject.Instance.Viewer.ClearRegions();
                RemoveTrainedLineItemControl();
                _lastAddedControl = null;
                return;
            }
            DataRow row = _dataTable.Rows[rowIndex];
            if (!force) {
                if (row == _selectedRow) {
                    return;
                }
            }
            DataGridViewRow gridRow = dgRules.Rows[rowIndex];
            contentManagementControl1.DeleteEnabled = true;
            _selectedGridViewRow = gridRow;
            _selectedRow = row;
            var trainedLineItem = (TrainedLineItem)_selectedGridViewRow.Cells["TrainedLineItem"].Value;
            AddTrainedLineItemControl(trainedLineItem, trainedLineItem.Data.RegionFromViewer);
            MustSafe(_lastAddedControl);

        }

        #endregion

        /// <summary>
        /// Ignored while events are disabled or when the table did not change. With unsaved changes
        /// the user is asked; on No the combo is set back to the old table, which re-enters this
        /// handler, finds it equal to SelectedTable and returns. On Yes the flag is cleared, since
        /// LoadTrainedLineItems returns early while it is set, and the rules are loaded for the new
        /// table.
        /// </summary>
        private void cbTables_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_eventController.AreEventsEnabled) return;
            var tbl = SelectedTable;
            var selectedTable = cbTables.SelectedItem as LineItemTable;
            if (tbl != selectedTable)
            {
                if (AnyNonSavedChanges)
                {
                    string question = TranslationService.Translate(TranslationKeys.Aktuelle_Tabelle_wird_verworfen);
                    string caption = TranslationService.Translate(TranslationKeys.Achtung);
                    if (MessageBoxAdapter.Show(question
                          , caption,
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly)
                              != DialogResult.Yes)
                    {
                        cbTables.SelectedItem = tbl;
                        return;
                    }
                }
                SelectedTable = selectedTable;
                AnyNonSavedChanges = false;
                LoadTrainedLineItems(_learningFile);
            }
        }



        /// <summary>
        /// Runs recognition unless the session disables it for training actions; forceRecognition
        /// overrides that. Exceptions go to HandleException.
        /// </summary>
        public void RecognizeAndShow(bool forceRecognition= false)
        {
            try
            {
                TrainingSession.Instance.ResetAndStartLockTimer();

                if (forceRecognition || !TrainingSession.Instance.DisableRecognitionOnTrainingAction)
                {
                    RecognizeCurrentFile();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

        }

        /// <summary>
        /// Clears the viewer highlights, then recognizes only the current file's archive id when
        /// the session asks for it, and otherwise resets the recognition state of all documents in
        /// the viewer.
        /// </summary>
        private void RecognizeCurrentFile()
        {
            TrainingSession.Instance.ResetAndStartLockTimer();

            WorkingObject.Instance.Viewer.ClearRegions();
             LearningFile file = TrainingSession.Instance.LearningFile;
            if (file != null && TrainingSession.Instance.RecognizeOnlyCurrentSelectedFile)
            {
                List<string> archiveIds = new List<string>() { file.ArchiveId };
                WorkingObject.Instance.ViewerControl.RecognizeDocuments( archiveIds);
            }
            else
            {
                WorkingObject.Instance.ViewerControl.ResetAllRecognitionStates();
            }
        }

        public event TrainedLineItemInsertedEventHandler TrainedLineItemInserted;
        public event TrainedLineItemUpdatedEventHandler TrainedLineItemUpdated;

        /// <summary>
        /// Notifies subscribers of the new rule, then re-runs recognition so the viewer shows its
        /// effect.
        /// </summary>
        private void OnTrainedLineItemInserted(LearningFile file, TrainedLineItem lineItem)
        {
            if (this.TrainedLineItemInserted != null)
            {
                TrainedLineItemInserted(this,
                    new TrainedLineItemsInsertedEventArgs(lineItem, file));
            }

            RecognizeAndShow();
        }

        /// <summary>
        /// Notifies subscribers of the changed rule, then re-runs recognition so the viewer shows
        /// its effect.
        /// </summary>
        private void OnTrainedLineItemUpdated(LearningFile file, TrainedLineItem lineItem)
        {
            if (this.TrainedLineItemUpdated != null)
            {
                TrainedLineItemUpdated(this,
                    new TrainedLineItemsUpdatedEventArgs(lineItem, file));
            }

            RecognizeAndShow();
        }

        #region Initializing the Control (functions needed to be done after loading the control)

        #region save

        /// <summary>
        /// The empty-regions handler is attached before Train so the user can decide during
        /// training. Train returns whether training took place and reports through inserted whether
        /// a new rule was stored, choosing between the insert and the update event. For
        /// NoTrainingPossibleException the file is logged too before the message is shown.
        /// </summary>
        private void SaveTrainedLineItem(TrainedLineItem trainedLineItem)
        {
            try
            {
                ILineItemTrainingService trainingService = IoC_Kernel.Kernel.Instance.Get<ILineItemTrainingService>();
                trainingService.ItemsInEmptyRegionsFound += trainingService_ItemsInEmptyRegionsFound;

                bool inserted;
                bool trained = trainingService.Train(trainedLineItem, TrainingSession.Instance.LearningFile, WorkingObject.Instance.ChosenProfile, trainedLineItem.FingerprintId, SelectedTable, TrainingSession.Instance.TrainControlMode, TrainingSession.Instance.DmsName, out inserted, TrainingSession.Instance.ClientId);
                if (trained)
                {
                    if (inserted)
                    {
                        OnTrainedLineItemInserted(TrainingSession.Instance.LearningFile, trainedLineItem);
                    }
                    else
                    {
                        OnTrainedLineItemUpdated(TrainingSession.Instance.LearningFile, trainedLineItem);
                    }
                }
            }
            catch (NoTrainingPossibleException eopt)
            {
                _log.Error(eopt);

                if (TrainingSession.Instance.LearningFile != null)
                {
                    _log.Error(TrainingSession.Instance.LearningFile.ToString());
                }
                
                MessageBoxAdapter.Show(eopt.Message, TranslationService.Translate(TranslationKeys.Fehler),
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                throw;
            }
        }


        /// <summary>
        /// Marks each reported OCR item in red on the viewer, lists their texts and asks whether
        /// the line should be trained anyway; only Yes sets CanContain, otherwise it keeps its
        /// value.
        /// </summary>
        private void trainingService_ItemsInEmptyRegionsFound(object sender, ItemsInEmptyRegionsFoundEventArgs e)
        {
            StringBuilder sb = new StringBuilder();

            foreach (var ocrItem in e.OcrItems)
            {
                HighlightRegion t = new HighlightRegion("Text: " + ocrItem.Text, ocrItem.OriginalRegion, Color.Red, ocrItem.Page);
                WorkingObject.Instance.Viewer.DrawRectangle(t);
                sb.AppendLine(ocrItem.Text);
            }

            string caption = TranslationService.Translate(TranslationKeys.Frage);
            var message = TranslationService.Translate(TranslationKeys.undefinierte_Woerter_enthalten) + sb + Environment.NewLine + TranslationService.Translate(TranslationKeys.Frage_Zeile_trainieren);
            var result = MessageBoxAdapter.Show(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            if (result == DialogResult.Yes)
            {
                e.CanContain = true;
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// With a file loaded, prepares the file's value rows for a fixed set of field names that
        /// the profile lists as relevant, then shows them in a non-modal window owned by this
        /// control. ArticleReferenceData is also prepared when the factual check articles setting
        /// is on. Without a file a notice is shown.
        /// </summary>
        private void showInformationTablesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                #region validtype

                if (_learningFile != null)
                {
                    IProfileService service = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                    Profile profile = WorkingObject.Instance.ChosenProfile;
                    var relevantFieldsForProfile = service.GetRelevantFieldsForProfile(profile);

                    bool showArticleReferenceData = profile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckArticlesEnabled, false);
                    Init(relevantFieldsForProfile, "ArticleReferenceData", showArticleReferenceData);
                    Init(relevantFieldsForProfile, "OrderNo");
                    Init(relevantFieldsForProfile, "OrderPositionData");
                    Init(relevantFieldsForProfile, "DeliveryNoteNumber");
                    Init(relevantFieldsForProfile, "DeliveryPositionData");
                    Init(relevantFieldsForProfile, "MainJobNumber1");
                    Init(relevantFieldsForProfile, "MainJobNumber2");
                    Init(relevantFieldsForProfile, "MainJobNumber3");
                    Init(relevantFieldsForProfile, "JobReference1");
                    Init(relevantFieldsForProfile, "JobReference2");
                    Init(relevantFieldsForProfile, "JobReference3");
                    Init(relevantFieldsForProfile, "JobNumber");
                    Init(relevantFieldsForProfile, "JobPositionData");

                    FormBaseWithServices fb = new FormBaseWithServices();
                    fb.Text = TranslationKeys.Details;
                    ValueRowDisplayControl vrdc = new ValueRowDisplayControl();
                    fb.Controls.Add(vrdc);
                    vrdc.Dock = DockStyle.Fill;
                    vrdc.ValueRows = this._learningFile.ValueRowsByInternalNameOfField;
                    vrdc.Initialize();
                    fb.Show(this);

                }
                #endregion
                else
                {
                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Keine_Daten_vorhanden),
                    TranslationService.Translate(TranslationKeys.Hinweis),
                    MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
        /// <summary>
        /// Initializes the value rows for the field only when the profile has a field with that
        /// internal name or forceCreation is set.
        /// </summary>
        private void Init(List<Field> relevantFieldsForProfile, string internalNameOfField, bool forceCreation = false)
        {
            if (relevantFieldsForProfile.Any(x => x.InternalName == internalNameOfField) || forceCreation)
            {
                _learningFile.ValueRowsByInternalNameOfField.Initialize(internalNameOfField);
            }
        }
        /// <summary>
        /// Disables the grid and the editor panel; the management buttons take the setting the next
        /// time the table changes or Initialize runs.
        /// </summary>
        public void ShowAsReadonly(bool showAsReadonly)
        {
            _showAsReadonly = showAsReadonly;
            dgRules.Enabled = !showAsReadonly;
            splitContainer1.Panel2.Enabled = !showAsReadonly;
        }
        #region Reset and SaveAll
        /// <summary>
        /// Clears file, grid, table and editor with both controllers disabled, so clearing triggers
        /// no reload; SelectedTableChanged is raised when a table was set. The finally block marks
        /// the control not initialized and enables events again.
        /// </summary>
        public void Reset()
        {
            try
            {
                _eventController.DisableEvents();
                _initializeControllEventController.DisableEvents();
                _learningFile = null;
                dgRules.DataSource = null;
                dgRules.Rows.Clear();
                SelectedTable = null;
                _lastAddedControl = null;
                RemoveTrainedLineItemControl();
            }
            finally
            {
                Initialized = false;
                InitializationState = CaptureThis.Common.InitializationState.NotInitialized;

                _eventController.EnableEvents();
                _initializeControllEventController.EnableEvents();
            }
        }

        /// <summary>
        /// Saves only the rule open in the editor; without one nothing happens.
        /// </summary>
        public void SaveAll()
        {
            Save();
        }
        #endregion
        /// <summary>
        /// Zero until Initialize collapses the control in ERP mode for the first time; it then
        /// holds the height to restore.
        /// </summary>
        public int _originalHeight { get; set; }


    }
}

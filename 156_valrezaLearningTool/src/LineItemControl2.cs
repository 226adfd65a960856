/*
 * Hosts the training view for line-item tables. It shows a list of tables, the recognised rows of
 * the selected table in a grid, and a footer that compares a header amount with the sum of a table
 * column. A doctype change, a list selection or a finished recognition leads to
 * SetTableAndShowLearning: SetTable loads types, columns and reference fields, then
 * ShowLearningFileTable picks the matching data table and hands it to LoadTable and ShowTable.
 * While it changes controls itself, the code turns events off through _eventController, so the
 * combobox and checkbox handlers do not save statistics settings. Dispose detaches the global
 * event handlers that Initialize, Load and the constructor attach.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.Tools;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Workflow;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Data.IRepositories.LineItems;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.LearningTool.LineItems;
using valreza.LearningTool.LineItems.Normalization;
using valreza.LearningTool.UI.ToolControls.HeaderControls;
using valreza.LearningTool.UI.Training;
using valreza.Recognition;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;
using valreza.LearningTool.LineItems.V2;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Training;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.Entities.Suppliers;
using DevExpress.XtraEditors;

namespace valreza.LearningTool
{
    public sealed class LineItemControl2 : ControlBaseWithServices, ICanShowAsReadonly
    {

        #region private members

        /// <summary>
        /// Shared logger. Grid formatting, the sum calculation, the exports and right-click
        /// handling write their caught exceptions here instead of rethrowing.
        /// </summary>
        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(LineItemControl2));

        /// <summary>
        /// Column name of the cell last right-clicked in the grid, taken from _recognizedTable. The
        /// "train format" and "normalise" menu actions read it later, so it always refers to the
        /// most recent right-click.
        /// </summary>
        private string _columnName;

        /// <summary>
        /// Guards SetEvents and UnSetEvents so the four global handlers are attached at most once.
        /// Both Initialize and the Load event call SetEvents.
        /// </summary>
        private volatile bool _eventsSetted;

        /// <summary>
        /// Text of the right-clicked cell, stored only when the cell exists and its column has a
        /// FieldId above 0; "train format" passes it to UpdateFormats.
        /// </summary>
        private string _fieldValue;

        /// <summary>
        /// Letzte ausgewählte Zeile (vom RightClick on Cell)
        /// </summary>
        private LineItemDataRow _lastSelectedLineItemRow;

        /// <summary>
        /// Cell under the last right-click. Every mouse-down in the grid clears it, and the details
        /// window receives it.
        /// </summary>
        private LineItemDataCell _lastSelectedCell;

        /// <summary>
        /// Data table currently bound to the grid. LoadTable compares it by reference to decide
        /// whether to rebind. The sum calculation and the right-click handler index it with grid
        /// row and column numbers, so its order must match the grid's.
        /// </summary>
        private LineItemDataTable _recognizedTable;

        /// <summary>
        /// Placeholder shown in the three amount boxes whenever a value is missing or cannot be
        /// computed.
        /// </summary>
        private const string TextForEmptyAmountResults = "-";

        /// <summary>
        /// The menu label fields below are filled once in Translate. contextMenuStrip1_ItemClicked
        /// matches clicked items against these strings, so the texts added in view_CellMouseDown
        /// must be exactly these values or start with them.
        /// </summary>
        private string _contextMenuTextTrainierteZeileLöschen;

        private string _contextMenuTextLineItemDetails;

        private string _contextMenuTextNormalizeColumn;

        private string _contextMenuTextZuTrainiertemBelegWechseln;

        private string _contextMenuTextFormatUngültig;

        private string _contextMenuTextFormatTrainieren;

        /// <summary>
        /// Not translated. The item added to the menu and the equality check in ItemClicked both
        /// use this same field, so they always match.
        /// </summary>
        private string _contextMenuCSVExport;

        /// <summary>
        /// Set by the first Initialize call. It keeps the deletion event from being subscribed
        /// twice, and RefreshRunnerDocumentRefreshCompleted ignores results until it is set.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Read once when the type loads. When false, ShowTable skips its trace output, but it
        /// still times the work with its stopwatch.
        /// </summary>
        private static readonly bool _writeLineForDebug = DebugCTTools.EnableWriteLine4Debug;

        /// <summary>
        /// Created in the constructor only outside the designer. Callers wrap programmatic changes
        /// in DisableEvents/EnableEvents, and the UI handlers check AreEventsEnabled before
        /// persisting anything.
        /// </summary>
        private readonly IEventController _eventController;

        /// <summary>
        /// Doctype the table list was last built for. InitializeControlsForDoctype uses it to skip
        /// rebuilding for the same Id, the deletion handler reuses it, and Reset clears it.
        /// </summary>
        private Doctype _lastSelectedDoctype;

        /// <summary>
        /// This field and _originalSplitterDIstance record the splitter sizes from before the first
        /// script-mode layout in LoadTable. The zero check there keeps later calls from overwriting
        /// them with the collapsed values.
        /// </summary>
        private int _originalMinSizePanel1;

        private int _originalSplitterDIstance;

        #endregion

        #region controls

        /// <summary>
        /// Holds the context menu and the tooltip component created in InitializeComponent; Dispose
        /// disposes it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Grid for the recognised rows. ShowTable binds it through both DataSource and
        /// LinkedTable, and the column formatting loop reads LinkedTable by position.
        /// </summary>
        private TrDatagridView recTableData;
        private System.Windows.Forms.TextBox txtAmountField;
        private System.Windows.Forms.TextBox txtCalculatedAmount;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ToolTip toolTip1;
        /// <summary>
        /// Owns the table list and the current selection. Its SelectedTableChanged event,
        /// subscribed in the constructor, drives SetTableAndShowLearning.
        /// </summary>
        private LineItemListControl lineItemListControl1;
        /// <summary>
        /// Lists the table columns whose values are summed. Its selected Id is stored as
        /// ReferenceSumColumnId.
        /// </summary>
        private System.Windows.Forms.ComboBox referenceSumColumnComboBox;
        /// <summary>
        /// Lists the header fields whose amount is compared with the column sum. Its selected Id is
        /// stored as ReferenceSumFieldId.
        /// </summary>
        private System.Windows.Forms.ComboBox referenceSumFieldComboBox;
        /// <summary>
        /// Shows the inverse of IgnoreForStatistic: checked means the table counts for statistics.
        /// </summary>
        private CheckEdit chkMandatoryTable;
        /// <summary>
        /// Shows the header field amount minus the column sum, rounded to two decimals.
        /// </summary>
        private System.Windows.Forms.TextBox txtAmountDifference;
        private System.Windows.Forms.Panel statisticPanel;
        private System.Windows.Forms.Label lblAmountDifference;
        private System.Windows.Forms.Label lblInfoMandatoryTable;
        private TrainingActionButtonsControl trainingActionButtonsControl1;
        private System.Windows.Forms.Panel footerPanel;
        private System.Windows.Forms.TableLayoutPanel footerTableLayoutPanel;
        private System.Windows.Forms.ToolStripMenuItem detailsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cSVExportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem powerGridToolStripMenuItem;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel pnlTable;
        /// <summary>
        /// Kept in sync with TrainingSession.ShowRuleFields, and shows or hides the rule columns in
        /// the grid.
        /// </summary>
        private CheckEdit chkShowRuleFields;

        #endregion

        /// <summary>
        /// Selected table of the list control, read anew on each access. It is null until the list
        /// has a selection, and many methods check for that before use.
        /// </summary>
        public LineItemTable LineItemTable => lineItemListControl1.SelectedTable;

        public LineItemControl2()
        {
            InitializeComponent();

            // Everything in this block uses global session objects and services. The block is
            // skipped when the designer or the IDE hosts the control, which also leaves
            // _eventController unset there.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                // The training button's click ends in SaveAll, which delegates to the list
                // control.
                trainingActionButtonsControl1.BtnTrainDocument.Click += btnTrainDocument_Click;

                // Translate must run before any right-click, because view_CellMouseDown builds the
                // menu from the label fields it fills.
                Translate();

                this._eventController = new EventController(this);

                this.AutoScroll = true;
                recTableData.AutoGenerateColumns = true;
                recTableData.BackgroundColor = Color.White;

                // A layout container without a small info icon falls back to the built-in resource
                // icon.
                var layout = LayoutContainer.CurrentLayoutContainer;

                if (layout.InfoIconSmall != null)
                {
                    lblInfoMandatoryTable.Image = layout.InfoIconSmall;
                }
                // Wenn LayoutContainer ohne SmallIcons es wird Default verwendet
                else
                {
                    lblInfoMandatoryTable.Image = Properties.Resources._109_AllAnnotations_Info_16x16_72;
                }

                var profile = WorkingObject.Instance.ChosenProfile;
                // RightClick on Table-Header only for Root
                if (CurrentUserHelper.IsCurrentUserRoot && DebugTools.IsValrezaPC())
                {
                    recTableData.ContextMenuStrip = contextMenuStrip1;
                }

                // The 3D border from InitializeComponent is replaced by a line that
                // splitContainer1_Paint draws.
                splitContainer1.BorderStyle = BorderStyle.None;
                splitContainer1.Paint += splitContainer1_Paint;

                // The PowerGrid entry under Details is visible only to root or admin accounts.
                powerGridToolStripMenuItem.Visible = CurrentUserHelper.IsCurrentUserRootOrAdminAccount;

                // Dispose removes this subscription. It keeps chkShowRuleFields in step when the
                // session-wide setting changes elsewhere.
                TrainingSession.Instance.ShowRuleFieldsChangedEvent += OnShowRuleFieldsChangedEvent;
            }

            // Subscribe to event from ListControl
            lineItemListControl1.SelectedTableChanged += lineItemListControl1_SelectedTableChanged;
        }

        /// <summary>
        /// Setting Checked raises chkShowRuleFields_CheckedChanged, which then applies the new
        /// visibility to the grid columns.
        /// </summary>
        private void OnShowRuleFieldsChangedEvent(object sender, EventArgs e)
        {
            chkShowRuleFields.Checked = TrainingSession.Instance.ShowRuleFields;
        }

        /// <summary>
        /// Fills the menu label fields and the tooltips from the translation service. The checkbox
        /// and its info icon share one tooltip text.
        /// </summary>
        private void Translate()
        {
            _contextMenuTextTrainierteZeileLöschen = TranslationService.Translate(TranslationKeys.Trainierte_Zeile_Loeschen);
            _contextMenuTextLineItemDetails = TranslationService.Translate(TranslationKeys.Details);
            _contextMenuCSVExport = "CSV-Export";
            _contextMenuTextNormalizeColumn = TranslationService.Translate(TranslationKeys.Normalisieren);
            _contextMenuTextZuTrainiertemBelegWechseln = TranslationService.Translate(TranslationKeys.Zu_trainiertem_Dokument_wechseln);
            _contextMenuTextFormatUngültig = TranslationService.Translate(TranslationKeys.Format_ungueltig);
            _contextMenuTextFormatTrainieren = TranslationService.Translate(TranslationKeys.Format_trainieren);

            // This overload translates the label from the control itself instead of from an
            // explicit key.
            TranslationService.Translate(lblAmountDifference);
            this.chkMandatoryTable.Text = TranslationService.Translate(TranslationKeys.Pflichttabelle);
            var tooltipTextStatistic = TranslationService.Translate(TranslationKeys.Summenvergleich);
            toolTip1.SetToolTip(this.referenceSumColumnComboBox, tooltipTextStatistic);

            string mandatoryTooltipText = TranslationService.Translate(TranslationKeys.Tabelle_in_Entscheidungen_beachten_ToolTip);

            toolTip1.SetToolTip(this.chkMandatoryTable, mandatoryTooltipText);
            toolTip1.SetToolTip(lblInfoMandatoryTable, mandatoryTooltipText);

            var tooltipTextReferenceField = TranslationService.Translate(TranslationKeys.Referenzfeld_zum_Vergleich);
            toolTip1.SetToolTip(this.referenceSumFieldComboBox, tooltipTextReferenceField);

            chkShowRuleFields.Text = TranslationService.Translate(TranslationKeys.RegelfelderEinblenden);
        }

        /// <summary>
        /// Draws the horizontal divider for the split container, which replaces the removed border.
        /// </summary>
        private void splitContainer1_Paint(object sender, PaintEventArgs e)
        {
            var splitContainer = sender as SplitContainer;
            CaptureThis.Common.Presentation.SplitContainerLinePainter.PaintHorizontal(splitContainer, e.Graphics);
        }

        /// <summary>
        /// Initialize Control (called from outside [TrainingForm])
        /// </summary>
        public void Initialize()
        {
            // SetEvents is idempotent, so calling Initialize after Load has already attached
            // handlers does no harm. The deletion event is subscribed only on the first call,
            // because _isInitialized is set afterwards.
            SetEvents();

            if (!_isInitialized)
            {
                var eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
                eventManager.TrainedLineItemDeleted += LineItemControl2_TrainedLineItemDeleted;
            }

            _isInitialized = true;
        }

        /// <summary>
        /// After a trained row is deleted, the list is rebuilt for the last doctype and the
        /// session's current file, so deleted rows vanish from the list.
        /// </summary>
        void LineItemControl2_TrainedLineItemDeleted(object sender, EventArgs e)
        {
            lineItemListControl1.Initialize(WorkingObject.Instance.ChosenProfile, _lastSelectedDoctype, TrainingSession.Instance.LearningFile, false);
        }

        /// <summary>
        /// Initialize default header table-list
        /// </summary>
        public void InitializeControlsForDoctype(Doctype doctype)
        {
            try
            {
                // Events stay off while the list rebuilds and the table loads, so refilling the
                // comboboxes does not write statistics config. The finally block turns them back
                // on even after an exception.
                _eventController.DisableEvents();
                // The list is rebuilt unless both doctypes are non-null and share an Id. Example:
                // last Id 5 and new Id 5 skips the rebuild; a null new doctype always rebuilds and
                // also stores null as the last doctype.
                if (!(_lastSelectedDoctype != null && doctype != null && doctype.Id == _lastSelectedDoctype.Id))
                {
                    _lastSelectedDoctype = doctype;
                    // Initialize list with table(s) based on file doctype.
                    lineItemListControl1.Initialize(WorkingObject.Instance.ChosenProfile, doctype, TrainingSession.Instance.LearningFile, false);
                }

                // Show in industry mode
                SetTableAndShowLearning(lineItemListControl1.SelectedTable, false);
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        /// <summary>
        /// SetTable runs first because it loads the table's types and columns, which ShowTable
        /// reads for column order. The flag is passed on to LoadTable; it is true when the list
        /// raised the change itself, which keeps LoadTable from rebuilding that same list.
        /// </summary>
        private void SetTableAndShowLearning(LineItemTable table, bool ignoreLoadingInListControl)
        {
            //set TABLE
            SetTable(table);
            // Show appropriate LearningFile-Table
            ShowLearningFileTable(TrainingSession.Instance.LearningFile, ignoreLoadingInListControl);
        }

        /// <summary>
        /// Valreza viewer ChangedPage
        /// </summary>
        private void ValrezaViewerControlChangedPage(object sender, ChangedPageEventArgs e)
        {
            // ShowTable skips rebinding when the same table is already bound, so a page change
            // mostly repeats the viewer setup and highlight for the current table.
            if (WorkingObject.Instance.LearningToolAction == LearningToolAction.LinesTraining)
            {
                // An dieser Stelle die Tabelle ohne Darstellung auf dem Viewer anzeigen, da die Tabelle bereits im Event Reportitems gezeichnet wird
                ShowTable(_recognizedTable);
            }
        }

        /// <summary>
        /// Valreza viewer reportItems
        /// </summary>
        private void ValrezaViewerControlReportItems(object sender, ReportOcrItemEventArgs e)
        {
            // Item reports from the viewer matter only in line training; other actions ignore them
            // here.
            if (WorkingObject.Instance.LearningToolAction == LearningToolAction.LinesTraining)
            {
                TrainLineItems(e);
            }
        }

        private void RefreshRunnerDocumentRefreshCompleted(object sender, DocumentRecognitionCompletedEventArgs e)
        {
            // Results arriving after disposal, during disposal or before Initialize are dropped.
            if (!(!IsDisposed && _isInitialized) || Disposing) return;
            var learningFile = e.LearningFile;
            // Recognition may finish for a file other than the one being trained; only the current
            // file updates the grid.
            if (learningFile == TrainingSession.Instance.LearningFile)
            {
                // Load LearningFile-Table
                ShowLearningFileTable(learningFile, false);
            }
        }

        /// <summary>
        /// Does nothing unless the file is the session's current file and a table is selected; if
        /// the file's Tables is null, the grid keeps its previous content.
        /// </summary>
        private void ShowLearningFileTable(LearningFile learningFile, bool ignoreLoadingInListControl)
        {
            if (learningFile == TrainingSession.Instance.LearningFile)
            {
                // Load LearningFile-Table
                var lineItemTable = LineItemTable;
                if (learningFile != null && lineItemTable != null)
                {
                    // Queries the release state for the current fingerprint each time a file table
                    // is shown.
                    RefreshReleaseDate();

                    if (learningFile.Tables != null)
                    {
                        LineItemDataTable recognizedTable;

                        // The source lookup order for the selected table's data is fixed. Local
                        // training tries training, supplier and default mapping tables; cloud mode
                        // uses the cloud tables. After that come script tables (for script
                        // addresses outside cloud mode), database tables, script tables again, and
                        // finally the plain recognised tables. The first table whose TableId
                        // matches wins.
                        switch (TrainingSession.Instance.TrainControlMode)
                        {
                            case TrainControlMode.SupplierTraining:
                            case TrainControlMode.DmsSupplierTraining:
                                // These three collections are null-checked, and a missing one
                                // counts as no match. Each lookup returns the first entry whose
                                // TableId equals the selected table's Id.
                                recognizedTable = learningFile.XmlTrainingTables?.Values.FirstOrDefault(c => c != null && c.TableId == lineItemTable.Id);
                                if (recognizedTable == null)
                                {
                                    recognizedTable = learningFile.SupplierTables?.Values.FirstOrDefault(c => c != null && c.TableId == lineItemTable.Id);
                                }
                                if (recognizedTable == null)
                                {
                                    recognizedTable = learningFile.XmlDefaultMappingTables?.Values.FirstOrDefault(c => c != null && c.TableId == lineItemTable.Id);
                                }
                                break;
                            case TrainControlMode.LearningCloud:
                                recognizedTable = learningFile.CloudTables.Values.FirstOrDefault(c => c != null && c.TableId == lineItemTable.Id);
                                break;
                            default:
                                // Any mode other than the two supplier modes and the cloud mode
                                // throws, with the mode name as the message; the exception leaves
                                // this method.
                                throw new NotSupportedException(TrainingSession.Instance.TrainControlMode.ToString());
                        }

                        // Only for script addresses outside cloud mode are script tables checked
                        // before the database tables.
                        if (recognizedTable == null && TrainingSession.Instance.AddressType == Learning.Domain.Entities.Addresses.AddressConnections.AddressType.Script && TrainingSession.Instance.TrainControlMode != TrainControlMode.LearningCloud)
                        {
                            recognizedTable = learningFile.ScriptTables.Values.FirstOrDefault(c => c != null && c.TableId == lineItemTable.Id);
                        }

                        if (recognizedTable == null)
                        {
                            recognizedTable = learningFile.DatabaseTables.Values.FirstOrDefault(c => c != null && c.TableId == lineItemTable.Id);
                        }

                        if (recognizedTable == null)
                        {
                            recognizedTable = learningFile.ScriptTables.Values.FirstOrDefault(c => c != null && c.TableId == lineItemTable.Id);
                        }

                        // Example: in SupplierTraining with a non-script address and no match in
                        // training, supplier or mapping tables, the search goes on to database
                        // tables, script tables and then Tables. If all of them miss, null reaches
                        // LoadTable, which then unbinds the grid.
                        if (recognizedTable == null)
                        {
                            recognizedTable = learningFile.Tables.FirstOrDefault(c => c != null && c.TableId == lineItemTable.Id);
                        }

                        LoadTable(recognizedTable, ignoreLoadingInListControl);
                    }
                }
            }
        }

        /// <summary>
        /// Hole den ReleaseDate indem schaue, ob diese Figerprint bereits mal eindeutig trainiert worden ist
        /// </summary>
        private void RefreshReleaseDate()
        {
            // Gets the fingerprint of the current session and asks the line item service for a
            // release date recorded for that fingerprint.
            TrainingSession trainingSession = TrainingSession.Instance;
            int fingerPrintId = trainingSession.GetFingerprintId();
            ILineItemService lineItemService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
            DateTime? _currentlyReleaseDate = lineItemService.ReleaseForLineItemsExist(fingerPrintId);
        }

        public void LoadTable(LineItemDataTable recognizedTable, bool ignoreLoadingInListControl)
        {
            // For script addresses outside cloud mode, the top panel is reduced to a 36 px minimum
            // with the splitter at 40, keeping the splitter bar visible.
            if (TrainingSession.Instance.AddressType == Learning.Domain.Entities.Addresses.AddressConnections.AddressType.Script && TrainingSession.Instance.TrainControlMode != TrainControlMode.LearningCloud)
            {
                // damit der Splitter-Balken erhalten bleibt, muss Min gesetzt werden
                if (_originalMinSizePanel1 == 0)
                {
                    // Saved only while the stored minimum is still 0, that is on the first
                    // script-mode call; later calls would otherwise save the reduced 36/40 values.
                    _originalMinSizePanel1 = splitContainer1.Panel1MinSize;
                    _originalSplitterDIstance = splitContainer1.SplitterDistance;
                }
                splitContainer1.Panel1MinSize = 36;
                splitContainer1.SplitterDistance = 40;
            }
            else
            {
                // für gemergte Tabellen den Ausfüllbereich, dass er einzeilig wird
                var lineTable = LineItemTable;
                // Virtual (merged) tables get a single-line top area of 36 px; all other tables
                // get a 270 px minimum, which matches InitializeComponent, and a 331 px splitter.
                if (lineTable != null && lineTable.IsVirtual)
                {
                    this.splitContainer1.Panel1MinSize = 36;
                    this.splitContainer1.SplitterDistance = 36;
                }
                else
                {
                    splitContainer1.Panel1MinSize = 270;
                    splitContainer1.SplitterDistance = 331;
                }
            }

            // A different instance resets the amounts, recomputes the sums and rebinds the grid.
            // The same instance skips all of that, but the repaint and the optional list rebuild
            // below still run.
            if (!ReferenceEquals(_recognizedTable, recognizedTable))
            {
                // Die Tabelle schon mal setzen, obwohl sie noch nicht gezeichnet wurde
                _recognizedTable = recognizedTable;

                // Ganze Tabelle anzeigen
                txtCalculatedAmount.Text = TextForEmptyAmountResults;
                // Placeholders are set first, because SetTableAndFieldSum returns without touching
                // the texts when no statistics configuration exists.
                txtAmountField.Text = TextForEmptyAmountResults;
                this.SetTableAndFieldSum();
                ShowTable(_recognizedTable);
            }
            this.Refresh();

            // Unless the caller set the flag, the list is rebuilt for the session's ChosenDoctype,
            // which is not necessarily _lastSelectedDoctype.
            if (WorkingObject.Instance != null && TrainingSession.Instance.LearningFile != null && !ignoreLoadingInListControl)
            {
                if (WorkingObject.Instance.ChosenProfile != null)
                {
                    lineItemListControl1.Initialize(WorkingObject.Instance.ChosenProfile, TrainingSession.Instance.ChosenDoctype, TrainingSession.Instance.LearningFile, false);
                }
            }
        }

        /// <summary>
        /// Die beiden referenzfelder für Statistik auf der rechten Seite befüllen
        /// </summary>
        private void SetReferenceFieldsForStatistic()
        {
            // The comboboxes are cleared, refilled and preselected with events off. Otherwise each
            // SelectedIndexChanged and CheckedChanged would call UpdateTableStatConfig and save
            // partial state.
            try
            {
                // Events disablen, weil wir die neu füllen und Statistik berechnen, was in Werteänderung (CHange) resultiert
                _eventController.DisableEvents();

                // ResetTime for timed lock
                TrainingSession.Instance.ResetAndStartLockTimer();

                // Clear Original Items
                referenceSumFieldComboBox.Items.Clear();
                referenceSumColumnComboBox.Items.Clear();

                var lineItemTable = LineItemTable;
                Supplier supplier = TrainingSession.Instance.CurrentSupplierInTraining;
                // Without a selected table or a supplier in training both comboboxes stay empty;
                // the finally block still turns events back on.
                if (lineItemTable == null || supplier == null)
                {
                    return;
                }

                // Both lists must be filled before ConfigureStatisticReferenceFields, because it
                // selects items by Id from the current Items.
                FillReferenceSumHeaderFieldComboBox(lineItemTable);

                FillReferenceSumColumnComboBox(lineItemTable);

                // Werte annehmen, wenn table.statistic eingetragen
                ConfigureStatisticReferenceFields();
            }
            finally
            {
                // Events wieder anschalten
                _eventController.EnableEvents();
            }
        }

        /// <summary>
        /// Element-Combo befüllen
        /// </summary>
        private void ConfigureStatisticReferenceFields()
        {
            // Gets or creates the configuration for the selected table and supplier. A stored Id
            // with no matching item makes FirstOrDefault return null, which clears that combobox's
            // selection.
            var entity = GetTablesStatisticConfiguration();
            if (entity != null)
            {
                // Selektieren des eingelesenen Feldes
                this.referenceSumColumnComboBox.SelectedItem =
                    this.referenceSumColumnComboBox.Items.Cast<FieldDisplayNameContainer>()
                        .Where(x => x.Id == entity.ReferenceSumColumnId).FirstOrDefault();
                this.referenceSumFieldComboBox.SelectedItem =
                    this.referenceSumFieldComboBox.Items.Cast<FieldDisplayNameContainer>()
                        .Where(x => x.Id == entity.ReferenceSumFieldId).FirstOrDefault();
                // Inverted mapping: IgnoreForStatistic false shows a checked box, true shows it
                // unchecked.
                this.chkMandatoryTable.Checked = !entity.IgnoreForStatistic;
            }
        }


        /// <summary>
        /// Asks the resolver for the header fields that can serve as reference sums for this table
        /// and adds them sorted by display name.
        /// </summary>
        private void FillReferenceSumHeaderFieldComboBox(valreza.Learning.Domain.Entities.Recognition.LineItems.LineItemTable lineItemTable)
        {
            var referenceSumHeaderfields = valreza.LearningTool.LineItems.V2.ReferenceSumFieldResolverForLineItems.GetReferenceSumHeaderFieldsByLineItemTable(lineItemTable);
            var fieldsContainer = ConvertToFieldDisplayNameContainer(referenceSumHeaderfields);
            referenceSumFieldComboBox.Items.AddRange(fieldsContainer.OrderBy(x => x.DisplayName).ToArray());
        }

        /// <summary>
        /// Same as the header list, but for the columns whose values can be summed.
        /// </summary>
        private void FillReferenceSumColumnComboBox(valreza.Learning.Domain.Entities.Recognition.LineItems.LineItemTable lineItemTable)
        {
            var referenceSumColumns = valreza.LearningTool.LineItems.V2.ReferenceSumFieldResolverForLineItems.GetReferenceSumColumnFieldsByLineItemTable(lineItemTable);
            var fieldsContainer = ConvertToFieldDisplayNameContainer(referenceSumColumns);
            referenceSumColumnComboBox.Items.AddRange(fieldsContainer.OrderBy(x => x.DisplayName).ToArray());
        }

        /// <summary>
        /// Builds one container per field with a display name. A doctype-specific display name for
        /// this field and the selected table wins; otherwise the field's own DisplayName is used.
        /// Example: doctype 12 with a setting named "Net" shows "Net"; no setting, or a blank name,
        /// shows field.DisplayName.
        /// </summary>
        private List<valreza.LearningTool.FieldDisplayNameContainer> ConvertToFieldDisplayNameContainer(IEnumerable<valreza.Learning.Domain.Entities.Recognition.Field> fields)
        {
            var completionFieldService = IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();
            var fieldsContainer = new List<valreza.LearningTool.FieldDisplayNameContainer>();
            var learningToolDoctype = TrainingSession.Instance.ChosenDoctype;
            // -1 stands for "no doctype" and fails the > 0 check, so no per-doctype lookup
            // happens.
            int doctypeId = -1;
            if (learningToolDoctype != null) doctypeId = learningToolDoctype.Id;
            foreach (valreza.Learning.Domain.Entities.Recognition.Field field in fields)
            {
                string oldDisplayName = null;
                if (doctypeId > 0)
                {
                    // Reads LineItemTable on every iteration; the callers pass fields only after
                    // checking that a table is selected.
                    DoctypeDisplaySettingContainer settingsContainer = completionFieldService.GetSettingContainer(field.Id, LineItemTable.Id);
                    if (settingsContainer != null)
                    {
                        DoctypeDisplaySetting displaySetting = settingsContainer[doctypeId];
                        if (displaySetting != null) oldDisplayName = displaySetting.DisplayName;
                    }
                }
                if (string.IsNullOrWhiteSpace(oldDisplayName))
                {
                    oldDisplayName = field.DisplayName;
                }
                FieldDisplayNameContainer container = new FieldDisplayNameContainer(field, oldDisplayName);
                fieldsContainer.Add(container);
            }

            return fieldsContainer;
        }

        /// <summary>
        /// Tabelle Summe und das Feld befüllen
        /// </summary>
        private void SetTableAndFieldSum(TablesStatisticConfiguration conf = null)
        {
            // UpdateTableStatConfig passes the entity it just saved; other callers let the method
            // fetch it. With no configuration (no supplier or no table) the method returns and
            // leaves the texts and colours as they are.
            if (conf == null)
            {
                conf = GetTablesStatisticConfiguration();
                if (conf == null)
                {
                    return;
                }
            }
            try
            {
                var tableStatisticService = IoC_Kernel.Kernel.Instance.Get<ITableStatisticService>();
                // Header amount from the recognition document. It is rounded to two decimals and
                // printed with invariant culture, so it always uses a dot separator.
                decimal? @decimal = tableStatisticService.GetRelatedAmountFromRefField(conf, TrainingSession.Instance.LearningFile.RecognitionDocument);
                txtAmountField.Text = @decimal.HasValue ? Math.Round(@decimal.Value, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) : "-";

                // Starts false, so any path that does not prove the difference is within tolerance
                // colours the boxes as invalid.
                bool amountIsOk = false;
                if (_recognizedTable != null)
                {
                    // ToString liefert Problem wegen Punkt und Komma, wurde schon mehrfach behoben, aber trotzdem taucht es wieder auf, deswegen erzwungen immer die deutsche Culture
                    var cultureInfo = new System.Globalization.CultureInfo(1031);
                    // Sums the reference column of the bound table with culture 1031. That same
                    // culture also formats the calculated and difference texts, so their separator
                    // can differ from the header amount's.
                    decimal? decimal2 = tableStatisticService.GetCalculatedAmountFromRefColumn(conf, _recognizedTable, cultureInfo);
                    if (decimal2.HasValue)
                        txtCalculatedAmount.Text = Math.Round(decimal2.Value, 2).ToString(cultureInfo);
                    else
                        txtCalculatedAmount.Text = TextForEmptyAmountResults;

                    // Lifted subtraction: if either amount is null, the difference is null and
                    // shows "-". Example: field 119.00 and column sum 118.99 give 0.01.
                    decimal? decimal3 = @decimal - (decimal2);
                    if (decimal3.HasValue)
                        txtAmountDifference.Text = Math.Round(decimal3.Value, 2).ToString(cultureInfo);
                    else
                        txtAmountDifference.Text = TextForEmptyAmountResults;

                    // Tolerance comes from the profile's custom setting, default 0.019. The 0.01
                    // difference above passes and turns green; a difference of 0.02 fails and
                    // stays red.
                    var tolerance = WorkingObject.Instance.ChosenProfile.GetCustomSettingValue(ProfileCustomSettingConstants.Validation_SumTolerance, (decimal)0.019);
                    // A tolerance of 1 or more stops an attached debugger once; without a debugger
                    // nothing happens.
                    if (tolerance >= 1) DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Toleranz ist über 1");
                    amountIsOk = (decimal3.HasValue && Math.Abs(decimal3.Value) <= tolerance);

                }
                else
                {
                    txtCalculatedAmount.Text = TextForEmptyAmountResults;
                    txtAmountDifference.Text = TextForEmptyAmountResults;
                }

                if (amountIsOk)
                {
                    // Background farbe ändern zum grünen Farbe
                    txtAmountField.BackColor = ColorLibrary.lineItem_ValidCell;
                    txtCalculatedAmount.BackColor = ColorLibrary.lineItem_ValidCell;
                    txtAmountDifference.BackColor = ColorLibrary.lineItem_ValidCell;
                }
                else
                {
                    //  Default Farbe
                    txtAmountField.BackColor = ColorLibrary.lineItem_InvalidCell;
                    txtCalculatedAmount.BackColor = ColorLibrary.lineItem_InvalidCell;
                    txtAmountDifference.BackColor = ColorLibrary.lineItem_InvalidCell;
                }
            }
            catch (Exception ex)
            {
                // Background farbe ändern zum roten Farbe
                txtAmountField.BackColor = ColorLibrary.lineItem_InvalidCell;
                txtCalculatedAmount.BackColor = ColorLibrary.lineItem_InvalidCell;
                txtAmountDifference.BackColor = ColorLibrary.lineItem_InvalidCell;

                _log.Error(ex);
            }
        }

        public void Reset()
        {
            try
            {
                // With events off, clearing the comboboxes cannot save an empty selection into the
                // statistics configuration.
                _eventController.DisableEvents();
                lineItemListControl1.Reset();
                // The data source must be removed first: WinForms does not allow clearing the rows
                // of a data-bound grid.
                recTableData.DataSource = null;
                recTableData.Rows.Clear();
                _recognizedTable = null;
                _lastSelectedLineItemRow = null;
                _lastSelectedCell = null;
                // Clearing the last doctype forces the next InitializeControlsForDoctype to
                // rebuild the list, even for the same doctype Id.
                _lastSelectedDoctype = null;

                txtAmountField.Text = TextForEmptyAmountResults;
                txtCalculatedAmount.Text = TextForEmptyAmountResults;
                txtAmountDifference.Text = TextForEmptyAmountResults;
                txtAmountField.BackColor = ColorLibrary.lineItem_InvalidCell;
                txtCalculatedAmount.BackColor = ColorLibrary.lineItem_InvalidCell;
                txtAmountDifference.BackColor = ColorLibrary.lineItem_InvalidCell;

                referenceSumFieldComboBox.Items.Clear();
                referenceSumColumnComboBox.Items.Clear();
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        /// <param name="mergedTable"></param>
        /// <param name="drawOnViewer">Damit wird auf dem Viewer gemalt. Bei CAD war der Wert sonst false und LineTableControl (centralTrainingTablesSelector1) übernahm das Malen (Fix v3.4)</param>
        public void ShowTable(LineItemDataTable mergedTable, bool drawOnViewer = true)
        {
            // Rebinding and column formatting run only for a new table instance; the viewer setup
            // after this block runs on every call.
            if (!ReferenceEquals(recTableData.DataSource, mergedTable))
            {
                var swShowTable = Stopwatch.StartNew();
                if (_writeLineForDebug) DebugCTTools.WriteLine4Debug("LineItemControl.ShowTable(" + mergedTable?.InternalName + ") started...");

                // Aktuelle geladene LineItem-Typen holen
                ILineItemService lineItemService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
                // Only the first line item type whose internal name is "Data" sets the column order;
                // without one, columnOrder stays null and SortColumns receives null.
                LineItemType dataLineItemType = LineItemTable.Types.Find(x => x.InternalName == "Data");

                // Stays null when the table has no "Data" type; the sort then works without a
                // stored field order.
                Dictionary<int, int> columnOrder = null;

                if (dataLineItemType != null)
                {
                    // Field order of the "Data" type as the service stores it; SortColumns uses it
                    // to order the table's columns before binding.
                    columnOrder = lineItemService.GetLineItemTypeFieldsOrder(dataLineItemType.Id);
                }

                if (mergedTable != null)
                {
                    // Columns der Tabelle sortieren nach SortOrder
                    LineItemDataTableFactory.SortColumns(LineItemTable, mergedTable, columnOrder);
                    if (_writeLineForDebug) DebugCTTools.WriteLine4Debug("LineItemControl.ShowTable(" + mergedTable?.InternalName + ") Columns sorted...");
                }

                try
                {
                    // Fortsetzung unbedingt notwendig, auch wenn ein Exception kommt !!!!
                    this.recTableData.SuspendLayout();
                    // Drawing stays off while the columns are rebuilt and formatted. The finally
                    // block turns it back on even if formatting throws.
                    this.recTableData.DisableDraw = true;

                    // Old columns are cleared so that binding, with AutoGenerateColumns set in the
                    // constructor, creates a fresh set for the new table.
                    recTableData.Columns.Clear();
                    // Scroll bars are hidden during formatting and restored to Both in the finally
                    // block.
                    recTableData.ScrollBars = ScrollBars.None;
                    // LinkedTable is set before DataSource because the loop below reads
                    // LinkedTable.Columns by position.
                    recTableData.LinkedTable = mergedTable;
                    recTableData.DataSource = mergedTable;

                    var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                    var types = lineItemService.GetLineItemTypes();

                    int colCount = 0;

                    if (_writeLineForDebug) DebugCTTools.WriteLine4Debug("LineItemControl.ShowTable(" + mergedTable?.InternalName + ") Column-Format started...");
                    // Relies on the generated grid columns having the same order and count as
                    // LinkedTable.Columns, which colCount indexes. Every column becomes read-only,
                    // not sortable and resizable.
                    foreach (DataGridViewColumn viewColumn in recTableData.Columns)
                    {
                        viewColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
                        viewColumn.ReadOnly = true;
                        viewColumn.Resizable = DataGridViewTriState.True;
                        LineItemDataColumn column = recTableData.LinkedTable.Columns[colCount];
                        if (_writeLineForDebug) DebugCTTools.WriteLine4Debug($"LineItemControl.ShowTable({mergedTable?.InternalName}) Column-Format for {colCount}-{column.InternalNameOfField} ...");
                        // Boolean columns get a narrow 20 px width. The "Id" column gets 35 px and
                        // the header "#"; neither gets further formatting.
                        if (viewColumn.ValueType == typeof(bool))
                        {
                            viewColumn.Width = 20;
                        }
                        else if (viewColumn.Name == "Id")
                        {
                            viewColumn.Width = 35;
                            viewColumn.HeaderText = "#";
                        }
                        else
                        {
                            // The "Typ" column gets a fixed 84 px, and its cell texts are
                            // rewritten to the display names of the known line item types.
                            if (viewColumn.DataPropertyName == "Typ")
                            {
                                const int width = 84;
                                viewColumn.Width = viewColumn.MinimumWidth = width;
                                foreach (var dataCell in column.LinkedDataCells.Cast<LineItemDataCell>())
                                {
                                    try
                                    {
                                        // Removes the language markers before comparing with the
                                        // type names.
                                        string cellText = dataCell.Text.Replace("[en]", "")
                                            .Replace("[fr]", "")
                                            .Replace("[de]", "");

                                        // A text that already equals a type's DisplayName stays as
                                        // it is. Otherwise a type matched by Name, InternalName or
                                        // its translation list supplies the new text; with no
                                        // match the stripped text is written back. Example:
                                        // "[en]Item" with no matching type becomes "Item".
                                        bool typeFound = types.Any(x => x.DisplayName.Equals(cellText));
                                        if (!typeFound)
                                        {
                                            var type = types.SingleOrDefaultSilent(x => x.Name.Equals(cellText) ||
                                                                      x.InternalName.Equals(cellText) ||
                                                                      x.DisplayNameTranslationCSV.Contains(cellText));
                                            var newText = type?.DisplayName ?? cellText;

                                            if (dataCell.Text != newText)
                                            {
                                                dataCell.Text = newText;
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // A failing cell is logged and the loop moves on, so one
                                        // bad value does not stop the column formatting.
                                        _log.Error(ex);
                                    }
                                }
                            }
                            else
                            {
                                viewColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                                viewColumn.ReadOnly = true;

                                // Feldname setzen
                                if (!string.IsNullOrWhiteSpace(column.InternalNameOfField))
                                {
                                    viewColumn.HeaderText = fieldService.GetFieldByInternalName(column.InternalNameOfField)?.DisplayName ?? column.FieldName;
                                }

                                const int width = 64;
                                // Adjust width
                                if (InternalNameFieldMapper.IsFactualCheckField(column.InternalNameOfField) || InternalNameFieldMapper.IsFactualCheckHeaderStatusField(column.InternalNameOfField))
                                {
                                    if (column.InternalNameOfField.EndsWith("Text"))
                                    {
                                        viewColumn.MinimumWidth = 30;
                                        viewColumn.Width = 200;
                                        viewColumn.ToolTipText = viewColumn.HeaderText;
                                    }
                                    // ReconciliationStatus
                                    else if (column.InternalNameOfField.EndsWith("Status"))
                                    {
                                        viewColumn.MinimumWidth = 30;
                                        viewColumn.Width = 130;
                                        viewColumn.ToolTipText = viewColumn.HeaderText;
                                    }
                                }
                                else if (!string.IsNullOrWhiteSpace(viewColumn.HeaderText))
                                {
                                    // Width is about 6 px per header character, at least 64.
                                    // Example: "Quantity" (8 chars) gives 48, raised to 64; "Unit
                                    // price net" (14 chars) gives 84.
                                    int neededPx = viewColumn.HeaderText.Length * 6;
                                    int minwidth = (neededPx > width ? neededPx : width);
                                    viewColumn.Width = viewColumn.MinimumWidth = minwidth;
                                }
                                else
                                {
                                    // A blank header gets a fixed 50 px.
                                    viewColumn.MinimumWidth = 50;
                                    viewColumn.Width = 50;
                                }

                                // Bezeichner in Beleg-ID Sprache ändern
                                string checkstring = viewColumn.HeaderText.ToLower();
                                // Cells of reconciliation-status or check-text columns are run
                                // through the translation service after stripping the markers; a
                                // cell is rewritten only when the result differs from its current
                                // text.
                                if (checkstring.Contains("reconciliation status") || checkstring.Contains("check text"))
                                {
                                    List<LineItemDataCell> cells = column.LinkedDataCells;
                                    foreach (var dataCell in cells)
                                    {
                                        try
                                        {
                                            string cellText = dataCell.Text.Replace("[en]", "")
                                            .Replace("[fr]", "")
                                            .Replace("[de]", "");

                                            string newText = TranslationService.Translate(cellText);
                                            if (newText != dataCell.Text)
                                            {
                                                dataCell.Text = newText;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            _log.Error(ex);
                                        }
                                    }
                                }
                            }
                        }

                        colCount++;
                    }

                    if (_writeLineForDebug) DebugCTTools.WriteLine4Debug("LineItemControl.ShowTable(" + mergedTable?.InternalName + ") Column-Format finished...");
                }
                finally
                {
                    // Always runs, so the grid never stays frozen with drawing off or scroll bars
                    // hidden after a failed format.
                    this.recTableData.DisableDraw = false;
                    this.recTableData.ScrollBars = ScrollBars.Both;
                    this.recTableData.ReadOnly = true;

                    // Regelfelder ein-/ausblenden
                    this.recTableData.ShowRuleFields(chkShowRuleFields.Checked);

                    this.recTableData.ResumeLayout();
                }
                swShowTable.Stop();
                if (_writeLineForDebug) DebugCTTools.WriteLine4Debug("LineItemControl.ShowTable(" + mergedTable?.InternalName + ") finished in " + AF.Common.Tools.HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(swShowTable.Elapsed));
            }

            if (WorkingObject.Instance != null)
            {
                // The grid gets the viewer on every call, including calls where the same table was
                // already bound.
                recTableData.Viewer = WorkingObject.Instance.ViewerControl.ValrezaViewerControl;
                if (drawOnViewer && mergedTable != null)
                {
                    // The table is highlighted on the viewer only in line training, only when the
                    // caller allows it and only for a non-null table.
                    if (WorkingObject.Instance.LearningToolAction == LearningToolAction.LinesTraining)
                    {
                        // Die Tabelle, die von der recTable verwendet wird, malen
                        recTableData.HighlightTableOnViewer(mergedTable);
                    }
                }
            }
        }

        #region Events
        private void contextMenuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                // Dispatches by the clicked item's text. Prefix checks cover labels with appended
                // details, such as the delete entry with its row Id; the other entries must match
                // exactly. The "format invalid" branch is checked first and deliberately does
                // nothing.
                if (e.ClickedItem.Text.StartsWith(_contextMenuTextFormatUngültig))
                {
                    // Do Nothing
                }
                else if (e.ClickedItem.Text.StartsWith(_contextMenuTextFormatTrainieren))
                {
                    // Records the last right-clicked cell's text as a format for that column via
                    // UpdateFormats.
                    UpdateFormats(new List<string> { _fieldValue }, _columnName);
                }
                else if (e.ClickedItem.Text == _contextMenuTextZuTrainiertemBelegWechseln)
                {
                    var trainedLineItem = GetTrainedLineItemForLineItemDataRow(_lastSelectedLineItemRow);
                    if (trainedLineItem != null)
                    {
                        // Switches the training form to the file of the trained row. If a positive
                        // page is stored, the viewer jumps to it and outlines the trained row's
                        // region.
                        LearningFile learningFile = WorkingObject.Instance.LearningForm.SelectFile(trainedLineItem.FileId);
                        if (learningFile != null)
                        {
                            int page = trainedLineItem.Data.GetPage();
                            if (page > 0)
                            {
                                WorkingObject.Instance.ViewerControl.ValrezaViewerControl.Page = page;
                                WorkingObject.Instance.ViewerControl.ValrezaViewerControl.DrawRectangle(new HighlightRegion(trainedLineItem.LineItemRegion));
                            }
                        }

                    }
                    else
                    {
                        // Untrained rows (no trained line item found) get a notice instead of a
                        // switch.
                        MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Wechseln_Nicht_Moeglich, "Wechseln zum trainierten Dokument nicht möglich."), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    }
                }
                else if (e.ClickedItem.Text.StartsWith(_contextMenuTextTrainierteZeileLöschen))
                {
                    var trainedLineItem = GetTrainedLineItemForLineItemDataRow(_lastSelectedLineItemRow);
                    if (trainedLineItem != null)
                    {
                        var ts = TranslationService;
                        // The confirmation shows the trained row's Id. Deleting raises
                        // TrainedLineItemDeleted, which makes this control rebuild its list, and
                        // it resets recognition states unless the session disables that.
                        string displayMsg = string.Format(ts.Translate(TranslationKeys.Trainierte_Zeile_Loeschen_frage, "Sind Sie sicher, dass Sie die trainierte Zeile #{0} löschen möchten?"), trainedLineItem.Id);
                        if (MessageBoxAdapter.Show(displayMsg, TranslationService.Translate(TranslationKeys.Loeschen, "Löschen"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
                        {
                            WorkingObject.Instance.MainManager.LineItemService.Delete(trainedLineItem);
                            var evManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
                            evManager.OnTrainedLineItemDeleted(trainedLineItem);

                            if (!TrainingSession.Instance.DisableRecognitionOnTrainingAction) WorkingObject.Instance.ViewerControl.ResetAllRecognitionStates();
                        }
                    }
                }
                else if (e.ClickedItem.Text == _contextMenuCSVExport)
                {
                    // Exports the table linked to the grid, named after that table only.
                    var dt = recTableData.LinkedTable.ToDataTable();
                    DataTableToCSVHelper.ExportAsCSVWithFileDialog(dt, dt.TableName);
                }
                else if (e.ClickedItem.Text == _contextMenuTextLineItemDetails)
                {
                    if (_lastSelectedLineItemRow != null)
                    {
                        var trainedLineItem = GetTrainedLineItemForLineItemDataRow(_lastSelectedLineItemRow);

                        // Opens a non-modal 1024x768 window with the row, its trained item (null
                        // for an untrained row) and the last clicked cell.
                        var control = new TrainedLineItemDebugControl();

                        FormBase form = new FormBase { StoreOrLoadSizeAndLocation = false, Text = "Positionsdatendetails", Icon = Properties.Resources.captureThis };
                        form.Controls.Add(control);
                        form.StartPosition = FormStartPosition.CenterScreen;
                        form.Size = new Size(1024, 768);

                        control.ShowData(_lastSelectedLineItemRow, trainedLineItem, _lastSelectedCell);
                        control.Dock = DockStyle.Fill;

                        form.Show();
                    }
                    else
                    {
                        MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Anzeige_von_Details_nicht_moeglich, "Anzeige von Details nicht möglich."), null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    }
                }
                else if (e.ClickedItem.Text == _contextMenuTextNormalizeColumn)
                {
                    // Normalising needs a trained row, a current grid cell, a field for the
                    // clicked column name and a trained cell with that field's Id. Missing any of
                    // the first three does nothing silently; a missing trained cell shows a
                    // notice.
                    if (_lastSelectedLineItemRow != null)
                    {
                        var trainedLineItem = GetTrainedLineItemForLineItemDataRow(_lastSelectedLineItemRow);
                        if (trainedLineItem != null)
                        {
                            var cell = recTableData.CurrentCell;
                            if (cell != null)
                            {
                                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                                var field = fieldService.GetField(_columnName);
                                if (field != null)
                                {
                                    var cell2 = trainedLineItem.Data.AllCells.FirstOrDefault(x => x.FieldId == field.Id);
                                    if (cell2 != null)
                                    {
                                        int currentNormalizationId = cell2.NormalizationContainerId;

                                        using (var frm = new FrmNormalizationSelection(cell2.OcrItem.Text, currentNormalizationId, false))
                                        {
                                            frm.ShowDialog();
                                            if (frm.DialogResult == DialogResult.OK)
                                            {
                                                // The trained item is saved only when the dialog
                                                // returns OK with a different normalisation
                                                // container.
                                                if (cell2.NormalizationContainerId != frm.SelectedNormalizationContainerId)
                                                {
                                                    cell2.NormalizationContainerId = frm.SelectedNormalizationContainerId;
                                                    var lineItemService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
                                                    lineItemService.Update(trainedLineItem);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        string text = TranslationService.Translate(TranslationKeys.Zelle_nicht_ueber_datenzeile_trainiert, TranslationKeys.Zelle_nicht_ueber_datenzeile_trainiert);
                                        string text1 = TranslationService.Translate(TranslationKeys.Hinweis, TranslationKeys.Hinweis);
                                        MessageBoxAdapter.Show(text, text1, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure in the menu actions goes through HandleException, so a bad click
                // does not reach the message loop.
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Returns null for a null row or a TrainedLineItemId of 0 or less, that is for rows not
        /// produced by training; otherwise it returns what the service finds for that Id, which may
        /// also be null.
        /// </summary>
        private static TrainedLineItem GetTrainedLineItemForLineItemDataRow(LineItemDataRow lastSelectedLineItemRow)
        {
            TrainedLineItem trainedLineItem = null;
            if (lastSelectedLineItemRow != null && lastSelectedLineItemRow.TrainedLineItemId > 0)
            {
                var lineItemService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
                int id = lastSelectedLineItemRow.TrainedLineItemId;
                TrainedLineItem trainedLineItem1 = lineItemService.GetTrainedLineItem(id);
                trainedLineItem = trainedLineItem1;
            }
            return trainedLineItem;
        }

        private void view_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

                // Selection state is cleared on every mouse-down, any button. A later menu action
                // therefore never sees a row from an earlier click.
                _lastSelectedLineItemRow = null;
                _lastSelectedCell = null;

                // Only right-clicks on data cells build a menu; index -1 marks a header row or
                // header column.
                if (e.ColumnIndex != -1 && e.RowIndex != -1 && e.Button == MouseButtons.Right)
                {
                    var column = _recognizedTable.Columns[e.ColumnIndex];
                    _columnName = column.ColumnName;
                    var field = fieldService.GetField(_columnName);
                    int fieldId = column.FieldId;

                    // Neu Aufbau
                    contextMenuStrip1.Items.Clear();

                    var row = _recognizedTable.Rows[e.RowIndex];

                    var ws = IoC_Kernel.Kernel.Instance.Get<LearningSettings>();
                    bool isDebug = ws.IsDebug;

                    if (row != null)
                    {
                        _lastSelectedLineItemRow = row;

                        var ti = contextMenuStrip1.Items.Add(_contextMenuTextZuTrainiertemBelegWechseln);
                        // The delete entry appears only for trained rows, and its label ends in
                        // the row Id, for example "(#42)"; ItemClicked therefore matches it by
                        // prefix.
                        if (row.TrainedLineItemId > 0)
                        {
                            string text = $"{_contextMenuTextTrainierteZeileLöschen} (#{row.TrainedLineItemId})";
                            var ti3 = contextMenuStrip1.Items.Add(text);
                        }

                        // Details and CSV export appear only when the learning settings run in
                        // debug mode.
                        if (isDebug)
                        {
                            var ti1 = contextMenuStrip1.Items.Add(_contextMenuTextLineItemDetails);
                            var ti2 = contextMenuStrip1.Items.Add(_contextMenuCSVExport);
                        }

                        // Normalising is offered only for columns that resolve to a field, in
                        // tables that are neither virtual nor hidden from training.
                        if (field != null && !LineItemTable.IsVirtual && !LineItemTable.DoNotShowInTraining)
                        {
                            contextMenuStrip1.Items.Add(_contextMenuTextNormalizeColumn);
                        }

                        var cell = row[_columnName];
                        _lastSelectedCell = cell;

                        var cellDisplayrectangle = recTableData.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
                        Point pointOfTableCell = new Point(cellDisplayrectangle.X, cellDisplayrectangle.Bottom);
                        // Lookup entries are added only for cells with a field-backed column, and
                        // only when the profile's lookup feature is on (default true).
                        if (cell != null && fieldId>0)
                        {
                            _fieldValue = cell.Text;
                            if (field != null)
                            {
                                bool displayLookup = CompletionSession.Instance.ChosenProfile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableLookupFeature, true);
                                if (displayLookup)
                                {
                                    // For Lookup Fields in Context menu
                                    LookupContextMenuService.ShowContextMenu(cell.LookupViewResult, field, pointOfTableCell, cell.Text, recTableData, TrainingSession.Instance.LookupCompletionService, contextMenuStrip1);
                                }
                            }
                        }
                        // The menu opens at the bottom-left corner of the clicked cell, not at the
                        // mouse position.
                        contextMenuStrip1.Show(recTableData, pointOfTableCell);
                    }
                }
            }
            catch (Exception ex)
            {
                // Right-click failures are only logged as warnings and no menu is shown.
                _log.Warn(ex);
            }
        }

        /// <summary>
        /// For a non-null table, loads its line item types and fills each type's columns with its
        /// fields inside one unit of work, then refills the statistics reference fields. A null
        /// table leaves the comboboxes as they were.
        /// </summary>
        private void SetTable(LineItemTable lineItemTable)
        {
            if (lineItemTable != null)
            {
                // LineItems aus einer gesonderten Tabelle holen und zuweisen
                using (IUnitOfWork unitOfWork = CreateUnitOfWork())
                {
                    ILineItemService lineItemService = base.ServiceFactory.Get<ILineItemService>(unitOfWork);
                    lineItemService.LoadTypes(lineItemTable);
                    if (lineItemTable.Types != null)
                    {
                        foreach (var lineType in lineItemTable.Types)
                        {
                            List<Field> fields = lineItemService.GetFields(lineType.Id);
                            lineType.FillColumns(fields);
                        }
                    }
                    unitOfWork.Commit();
                }

                // Referenzfelder befüllen
                SetReferenceFieldsForStatistic();
            }
        }

        /// <summary>
        /// Viewer reports can arrive after disposal; in that case the handlers are detached.
        /// Virtual tables skip training; all others are trained by the list control.
        /// </summary>
        internal void TrainLineItems(ReportOcrItemEventArgs e)
        {
            if (IsDisposed)
            {
                this.UnSetEvents();
            }
            else if (LineItemTable != null && LineItemTable.IsVirtual)
            {
                // es ist egal, welche Control von den vielen, die dieses Event auslösen, selektiert ist, da wir für das Malen immer die linetable brauchen, und es muss nicht alles geladen werden
                return;
            }
            else
            {
                lineItemListControl1.TrainLineItems(e);
            }

        }
        #endregion

        /// <summary>
        /// Adds formats for a column to the stored format list of the selected table and current
        /// fingerprint. Only the first stored entry is used: if one exists it is updated under its
        /// key, otherwise a new one is written. Example: nothing stored, so {column: [value]} is
        /// written new. A value already in the list is appended again.
        /// </summary>
        public void UpdateFormats(List<string> formats, string columnName)
        {
            int fingerPrintId = TrainingSession.Instance.GetFingerprintId();
            ILineItemService lineItemService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
            Dictionary<int, Dictionary<string, List<string>>> lineItemFormats = lineItemService.GetLineItemFormats(LineItemTable.TableName, fingerPrintId);

            Dictionary<string, List<string>> oldFormats = new Dictionary<string, List<string>>();
            bool setExpKeyValue = false;
            int expKeyValue = 0;

            if (lineItemFormats != null && lineItemFormats.Count > 0)
            {
                oldFormats = lineItemFormats.First().Value;
                setExpKeyValue = true;
                expKeyValue = lineItemFormats.First().Key;
            }

            if (!oldFormats.ContainsKey(columnName))
            {
                oldFormats.Add(columnName, new List<string>());
            }

            oldFormats[columnName].AddRange(formats);

            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                ILineItemRepository lineItemMetadataRepository = IoC_Kernel.Kernel.Instance.Get<IRepositoryFactory>().Get<ILineItemRepository>(unitOfWork);

                if (setExpKeyValue)
                {
                    lineItemMetadataRepository.UpdateLineItemBadFormats(oldFormats, expKeyValue);
                }
                else
                {
                    lineItemMetadataRepository.WriteLineItemBadFormats(LineItemTable.TableName, fingerPrintId, oldFormats);
                }

                unitOfWork.Commit();
            }
        }

        private void LineItemControl_Load(object sender, EventArgs e)
        {
            // Attaching events on Load as well makes the control work even when Initialize is
            // never called.
            SetEvents();
        }

        private void SetEvents()
        {
            // Each handler is removed before it is added, so a handler is never registered twice.
            // The flag is set only outside the designer.
            if (!_eventsSetted)
            {
                if (!DesignMode && !DebugTools.IsVisualStudio)
                {
                    WorkingObject.Instance.RecognitionRunner.DocumentRefreshCompletedInternal -= RefreshRunnerDocumentRefreshCompleted;
                    WorkingObject.Instance.RecognitionRunner.DocumentRefreshCompletedInternal += RefreshRunnerDocumentRefreshCompleted;

                    // The doctype change handler is removed in UnSetEvents, like the other three.
                    TrainingSession.Instance.DoctypeFieldElementControl.DoctypeChanged -= DoctypeFieldElementControl_DoctypeChanged;
                    TrainingSession.Instance.DoctypeFieldElementControl.DoctypeChanged += DoctypeFieldElementControl_DoctypeChanged;

                    WorkingObject.Instance.Viewer.ReportItems -= ValrezaViewerControlReportItems;
                    WorkingObject.Instance.Viewer.ReportItems += ValrezaViewerControlReportItems;

                    WorkingObject.Instance.Viewer.ChangedPage -= ValrezaViewerControlChangedPage;
                    WorkingObject.Instance.Viewer.ChangedPage += ValrezaViewerControlChangedPage;

                    _eventsSetted = true;
                }
            }
        }

        /// <summary>
        /// A doctype change rebuilds this control for the new doctype; errors are handled here and
        /// do not reach the control that raised the event.
        /// </summary>
        private void DoctypeFieldElementControl_DoctypeChanged(object sender, DoctypeChangedEventArgs e)
        {
            try
            {
                this.InitializeControlsForDoctype(e.NewDoctype);
            }
            catch (Exception exc)
            {
                this.HandleException(exc, false);
            }
        }

        private void UnSetEvents()
        {
            // Detaches the same four handlers that SetEvents attached and clears the flag, so a
            // later SetEvents can attach them again.
            if (_eventsSetted)
            {
                if (!DesignMode && !DebugTools.IsVisualStudio)
                {
                    WorkingObject.Instance.RecognitionRunner.DocumentRefreshCompletedInternal -= RefreshRunnerDocumentRefreshCompleted;
                    TrainingSession.Instance.DoctypeFieldElementControl.DoctypeChanged -= DoctypeFieldElementControl_DoctypeChanged;
                    WorkingObject.Instance.Viewer.ReportItems -= ValrezaViewerControlReportItems;
                    WorkingObject.Instance.Viewer.ChangedPage -= ValrezaViewerControlChangedPage;

                    _eventsSetted = false;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Global objects outlive this control, so every subscription is removed here,
            // including the two made outside SetEvents.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                UnSetEvents();
                TrainingSession.Instance.ShowRuleFieldsChangedEvent -= OnShowRuleFieldsChangedEvent;
                IoC_Kernel.Kernel.Instance.Get<IEventManager>().TrainedLineItemDeleted -= LineItemControl2_TrainedLineItemDeleted;
            }
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void referenceSumFieldComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Runs only for user changes; programmatic refills run with events off and are
                // skipped here.
                if (_eventController.AreEventsEnabled) UpdateTableStatConfig();
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }
        }

        private void referenceSumColumnComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (_eventController.AreEventsEnabled) UpdateTableStatConfig();
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }
        }

        private void chkMandatoryTable_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_eventController.AreEventsEnabled) UpdateTableStatConfig();
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }
        }

        /// <summary>
        /// Copies the combobox selections and the checkbox into the stored configuration. A cleared
        /// combobox leaves the stored Id unchanged. Example: unchecking the mandatory box sets
        /// IgnoreForStatistic to true. If anything changed, the entity is saved, a supplier
        /// statistics job is queued, listeners are notified and the sums are recomputed.
        /// </summary>
        private void UpdateTableStatConfig()
        {
            var entity = GetTablesStatisticConfiguration();
            if (entity == null)
            {
                return;
            }
            bool changed = false;
            // Feld
            var selectedItem = referenceSumFieldComboBox.SelectedItem as valreza.LearningTool.FieldDisplayNameContainer;
            if (selectedItem != null && entity.ReferenceSumFieldId != selectedItem.Id)
            {
                entity.ReferenceSumFieldId = selectedItem.Id;
                changed = true;
            }
            // Column
            selectedItem = referenceSumColumnComboBox.SelectedItem as valreza.LearningTool.FieldDisplayNameContainer;
            if (selectedItem != null && entity.ReferenceSumColumnId != selectedItem.Id)
            {
                entity.ReferenceSumColumnId = selectedItem.Id;
                changed = true;
            }
            // IgnoreForStatistic
            if (entity.IgnoreForStatistic != !chkMandatoryTable.Checked)
            {
                entity.IgnoreForStatistic = !chkMandatoryTable.Checked;
                changed = true;
            }

            if (!changed)
            {
                return;
            }

            var tablesStatConfigSrv = IoC_Kernel.Kernel.Instance.Get<ITablesStatisticConfigurationService>();
            tablesStatConfigSrv.InsertOrUpdate(entity);

            // Update der Ergebnisse des Lieferanten
            Supplier supplier = TrainingSession.Instance.CurrentSupplierInTraining;
            // A non-null entity means a supplier was present when the configuration was fetched.
            // Sender groups queue a different statistics action than single suppliers.
            ActionType actionType = supplier.IsSenderGroup ? ActionType.SenderGroupStatistic : ActionType.SupplierStatistic;

            var srv = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();
            srv.InsertStatisticServiceQueueForSupplierStatistic(supplier.CustomerSupplierNumber, supplier.ClientId, WorkingObject.Instance.ChosenProfileId, actionType);

            // Event feuern, damit Tabelle aktuelle Stats aufnimmt
            var evManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
            // Notifies other listeners that line item data changed, so they pick up the new
            // statistics.
            evManager.OnTrainedLineItemsChanged(this);

            this.SetTableAndFieldSum(entity);
        }

        /// <summary>
        /// Returns null without a supplier in training, a selected table or a supplier Id above 0.
        /// Otherwise the service returns or creates the entry for table, supplier and the file's
        /// doctype Id, which is null when no learning file is loaded.
        /// </summary>
        private TablesStatisticConfiguration GetTablesStatisticConfiguration()
        {
            TablesStatisticConfiguration tablesStatConf = null;
            var supplier = TrainingSession.Instance.CurrentSupplierInTraining;
            if (supplier != null)
            {
                var curTable = lineItemListControl1.SelectedTable;
                int supplierId = supplier.Id;
                if (curTable != null && supplierId > 0)
                {
                    var tablesStatConfigSrv = IoC_Kernel.Kernel.Instance.Get<ITablesStatisticConfigurationService>();
                    tablesStatConf = tablesStatConfigSrv.GetOrCreateTablesStatisticConfiguration(curTable.Id, supplierId, TrainingSession.Instance.LearningFile?.LearningToolDoctypeId);
                }
            }

            return tablesStatConf;
        }

        private void lineItemListControl1_SelectedTableChanged(object sender, EventArgs e)
        {
            var param = sender as LineItemListControl;
            var table = param.SelectedTable;

            // Passes true so LoadTable does not rebuild the list that raised this event.
            SetTableAndShowLearning(table, true);
        }

        private void btnTrainDocument_Click(object sender, EventArgs e)
        {
            DebugCTTools.WriteLine4Debug("LineItemControl.btnTrainDocument_Click");
            this.SaveAll();
        }

        /// <summary>
        /// Aktuell geladene Content speichern!
        /// </summary>
        public void SaveAll()
        {
            this.lineItemListControl1.SaveAll();
        }

        bool _readOnly = false;
        public bool ReadOnly
        {
            get { return _readOnly; }
            // Also forwards the value to the training buttons, so their state follows this
            // control.
            set
            {
                _readOnly = value;
                this.trainingActionButtonsControl1.ReadOnly = value;
            }
        }

        /// <summary>
        /// Unlike the menu export, this reads the grid's DataSource and prefixes the file name with
        /// the current file's barcode and suffixes "-Details".
        /// </summary>
        private void cSVExportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                var table = recTableData.DataSource as LineItemDataTable;
                if (table != null)
                {
                    var dt = table.ToDataTable();
                    string barcode = TrainingSession.Instance.GetBarcodeOfCurrentFileInTraining();
                    DataTableToCSVHelper.ExportAsCSVWithFileDialog(dt, barcode + dt.TableName + "-Details");
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Builds the same barcode-based name as the CSV export and hands the data to a DevExpress
        /// grid form.
        /// </summary>
        private void powerGridToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                var table = recTableData.DataSource as LineItemDataTable;
                if (table != null)
                {
                    var dt = table.ToDataTable();
                    string barcode = TrainingSession.Instance.GetBarcodeOfCurrentFileInTraining();
                    DevExpressDataGridForm frm = new DevExpressDataGridForm();
                    frm.InitData(dt, barcode + dt.TableName + "-Details");
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        private void chkShowRuleFields_CheckedChanged(object sender, EventArgs e)
        {
            // Layout is suspended while columns are shown or hidden and laid out once at the end.
            SuspendLayout();
            try
            {
                recTableData.ShowRuleFields(chkShowRuleFields.Checked);
            }
            finally
            {
                ResumeLayout(performLayout: true);
            }
        }


        #region ICanShowAsReadonly

        public void ShowAsReadonly(bool showAsReadonly)
        {
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Builds the layout. The upper split panel holds the table list with the mandatory-table
        /// checkbox; the lower panel holds the grid with the rule-field checkbox. The footer holds
        /// the statistics boxes and the training buttons. It also wires the combobox, checkbox,
        /// grid mouse-down, menu click and Load handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.trainingActionButtonsControl1 = new TrainingActionButtonsControl();
            this.statisticPanel = new System.Windows.Forms.Panel();
            this.lblAmountDifference = new System.Windows.Forms.Label();
            this.txtAmountField = new System.Windows.Forms.TextBox();
            this.txtAmountDifference = new System.Windows.Forms.TextBox();
            this.txtCalculatedAmount = new System.Windows.Forms.TextBox();
            this.referenceSumFieldComboBox = new System.Windows.Forms.ComboBox();
            this.referenceSumColumnComboBox = new System.Windows.Forms.ComboBox();
            this.lblInfoMandatoryTable = new System.Windows.Forms.Label();
            this.chkMandatoryTable = new CheckEdit();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lineItemListControl1 = new LineItemListControl();
            this.pnlTable = new System.Windows.Forms.Panel();
            this.recTableData = new TrDatagridView();
            this.chkShowRuleFields = new CheckEdit();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.detailsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cSVExportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.powerGridToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.footerPanel = new System.Windows.Forms.Panel();
            this.footerTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.statisticPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkMandatoryTable.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.pnlTable.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.recTableData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkShowRuleFields.Properties)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.footerPanel.SuspendLayout();
            this.footerTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // trainingActionButtonsControl1
            // 
            this.trainingActionButtonsControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.trainingActionButtonsControl1.Location = new System.Drawing.Point(0, 33);
            this.trainingActionButtonsControl1.Margin = new System.Windows.Forms.Padding(0);
            this.trainingActionButtonsControl1.MinimumSize = new System.Drawing.Size(598, 44);
            this.trainingActionButtonsControl1.Name = "trainingActionButtonsControl1";
            this.trainingActionButtonsControl1.Prefix = null;
            this.trainingActionButtonsControl1.ReadOnly = false;
            this.trainingActionButtonsControl1.Size = new System.Drawing.Size(715, 44);
            this.trainingActionButtonsControl1.TabIndex = 19;
            // 
            // statisticPanel
            // 
            this.statisticPanel.Controls.Add(this.lblAmountDifference);
            this.statisticPanel.Controls.Add(this.txtAmountField);
            this.statisticPanel.Controls.Add(this.txtAmountDifference);
            this.statisticPanel.Controls.Add(this.txtCalculatedAmount);
            this.statisticPanel.Controls.Add(this.referenceSumFieldComboBox);
            this.statisticPanel.Controls.Add(this.referenceSumColumnComboBox);
            this.statisticPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.statisticPanel.Location = new System.Drawing.Point(0, 2);
            this.statisticPanel.Name = "statisticPanel";
            this.statisticPanel.Size = new System.Drawing.Size(715, 31);
            this.statisticPanel.TabIndex = 16;
            // 
            // lblAmountDifference
            // 
            this.lblAmountDifference.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblAmountDifference.Location = new System.Drawing.Point(463, 7);
            this.lblAmountDifference.Name = "lblAmountDifference";
            this.lblAmountDifference.Size = new System.Drawing.Size(162, 17);
            this.lblAmountDifference.TabIndex = 15;
            this.lblAmountDifference.Text = "Tabellen/Feld Differenz:";
            this.lblAmountDifference.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtAmountField
            // 
            this.txtAmountField.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.txtAmountField.Enabled = false;
            this.txtAmountField.Location = new System.Drawing.Point(182, 5);
            this.txtAmountField.Name = "txtAmountField";
            this.txtAmountField.Size = new System.Drawing.Size(58, 20);
            this.txtAmountField.TabIndex = 0;
            // 
            // txtAmountDifference
            // 
            this.txtAmountDifference.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.txtAmountDifference.Enabled = false;
            this.txtAmountDifference.Location = new System.Drawing.Point(633, 5);
            this.txtAmountDifference.Name = "txtAmountDifference";
            this.txtAmountDifference.Size = new System.Drawing.Size(58, 20);
            this.txtAmountDifference.TabIndex = 14;
            // 
            // txtCalculatedAmount
            // 
            this.txtCalculatedAmount.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.txtCalculatedAmount.Enabled = false;
            this.txtCalculatedAmount.Location = new System.Drawing.Point(397, 5);
            this.txtCalculatedAmount.Name = "txtCalculatedAmount";
            this.txtCalculatedAmount.Size = new System.Drawing.Size(58, 20);
            this.txtCalculatedAmount.TabIndex = 5;
            // 
            // referenceSumFieldComboBox
            // 
            this.referenceSumFieldComboBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.referenceSumFieldComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.referenceSumFieldComboBox.FormattingEnabled = true;
            this.referenceSumFieldComboBox.Location = new System.Drawing.Point(29, 5);
            this.referenceSumFieldComboBox.Name = "referenceSumFieldComboBox";
            this.referenceSumFieldComboBox.Size = new System.Drawing.Size(147, 21);
            this.referenceSumFieldComboBox.TabIndex = 10;
            this.referenceSumFieldComboBox.SelectedIndexChanged += new System.EventHandler(this.referenceSumFieldComboBox_SelectedIndexChanged);
            // 
            // referenceSumColumnComboBox
            // 
            this.referenceSumColumnComboBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.referenceSumColumnComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.referenceSumColumnComboBox.FormattingEnabled = true;
            this.referenceSumColumnComboBox.Location = new System.Drawing.Point(246, 5);
            this.referenceSumColumnComboBox.Name = "referenceSumColumnComboBox";
            this.referenceSumColumnComboBox.Size = new System.Drawing.Size(147, 21);
            this.referenceSumColumnComboBox.TabIndex = 10;
            this.referenceSumColumnComboBox.SelectedIndexChanged += new System.EventHandler(this.referenceSumColumnComboBox_SelectedIndexChanged);
            // 
            // lblInfoMandatoryTable
            // 
            this.lblInfoMandatoryTable.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblInfoMandatoryTable.Image = global::valreza.LearningTool.Properties.Resources._109_AllAnnotations_Info_16x16_72;
            this.lblInfoMandatoryTable.Location = new System.Drawing.Point(0, 4);
            this.lblInfoMandatoryTable.Margin = new System.Windows.Forms.Padding(0);
            this.lblInfoMandatoryTable.MaximumSize = new System.Drawing.Size(21, 21);
            this.lblInfoMandatoryTable.Name = "lblInfoMandatoryTable";
            this.lblInfoMandatoryTable.Size = new System.Drawing.Size(21, 21);
            this.lblInfoMandatoryTable.TabIndex = 45;
            // 
            // chkMandatoryTable
            // 
            this.chkMandatoryTable.Dock = System.Windows.Forms.DockStyle.Right;
            this.chkMandatoryTable.Location = new System.Drawing.Point(103, 3);
            this.chkMandatoryTable.MaximumSize = new System.Drawing.Size(500, 21);
            this.chkMandatoryTable.Name = "chkMandatoryTable";
            this.chkMandatoryTable.Properties.Caption = "Pflichttabelle (Automatischer Export)";
            this.chkMandatoryTable.Size = new System.Drawing.Size(202, 21);
            this.chkMandatoryTable.TabIndex = 11;
            this.chkMandatoryTable.CheckedChanged += new System.EventHandler(this.chkMandatoryTable_CheckedChanged);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer1.Location = new System.Drawing.Point(11, 3);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.panel1);
            this.splitContainer1.Panel1.Controls.Add(this.lineItemListControl1);
            this.splitContainer1.Panel1MinSize = 270;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.pnlTable);
            this.splitContainer1.Panel2MinSize = 75;
            this.splitContainer1.Size = new System.Drawing.Size(680, 521);
            this.splitContainer1.SplitterDistance = 294;
            this.splitContainer1.TabIndex = 13;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.AutoSize = true;
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Location = new System.Drawing.Point(350, 3);
            this.panel1.MaximumSize = new System.Drawing.Size(330, 25);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(328, 25);
            this.panel1.TabIndex = 46;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.chkMandatoryTable);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.panel3.Size = new System.Drawing.Size(305, 25);
            this.panel3.TabIndex = 47;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lblInfoMandatoryTable);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel2.Location = new System.Drawing.Point(305, 0);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.panel2.Size = new System.Drawing.Size(23, 25);
            this.panel2.TabIndex = 46;
            // 
            // lineItemListControl1
            // 
            this.lineItemListControl1._originalHeight = 0;
            this.lineItemListControl1.AnyNonSavedChanges = false;
            this.lineItemListControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lineItemListControl1.Initialized = false;
            this.lineItemListControl1.Location = new System.Drawing.Point(0, 0);
            this.lineItemListControl1.MinimumSize = new System.Drawing.Size(200, 263);
            this.lineItemListControl1.Name = "lineItemListControl1";
            this.lineItemListControl1.Prefix = null;
            this.lineItemListControl1.Size = new System.Drawing.Size(676, 290);
            this.lineItemListControl1.TabIndex = 3;
            // 
            // pnlTable
            // 
            this.pnlTable.Controls.Add(this.recTableData);
            this.pnlTable.Controls.Add(this.chkShowRuleFields);
            this.pnlTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTable.Location = new System.Drawing.Point(0, 0);
            this.pnlTable.Name = "pnlTable";
            this.pnlTable.Size = new System.Drawing.Size(676, 219);
            this.pnlTable.TabIndex = 13;
            // 
            // recTableData
            // 
            this.recTableData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.recTableData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.recTableData.Location = new System.Drawing.Point(0, 19);
            this.recTableData.Name = "recTableData";
            this.recTableData.Size = new System.Drawing.Size(676, 200);
            this.recTableData.TabIndex = 0;
            this.recTableData.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.view_CellMouseDown);
            // 
            // chkShowRuleFields
            // 
            this.chkShowRuleFields.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkShowRuleFields.Location = new System.Drawing.Point(0, 0);
            this.chkShowRuleFields.Name = "chkShowRuleFields";
            this.chkShowRuleFields.Properties.Caption = "Regelfelder einblenden";
            this.chkShowRuleFields.Size = new System.Drawing.Size(676, 19);
            this.chkShowRuleFields.TabIndex = 12;
            this.chkShowRuleFields.CheckedChanged += new System.EventHandler(this.chkShowRuleFields_CheckedChanged);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.detailsToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(110, 26);
            this.contextMenuStrip1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStrip1_ItemClicked);
            // 
            // detailsToolStripMenuItem
            // 
            this.detailsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cSVExportToolStripMenuItem,
            this.powerGridToolStripMenuItem});
            this.detailsToolStripMenuItem.Name = "detailsToolStripMenuItem";
            this.detailsToolStripMenuItem.Size = new System.Drawing.Size(109, 22);
            this.detailsToolStripMenuItem.Text = "Details";
            // 
            // cSVExportToolStripMenuItem
            // 
            this.cSVExportToolStripMenuItem.Name = "cSVExportToolStripMenuItem";
            this.cSVExportToolStripMenuItem.Size = new System.Drawing.Size(134, 22);
            this.cSVExportToolStripMenuItem.Text = "CSV-Export";
            this.cSVExportToolStripMenuItem.Click += new System.EventHandler(this.cSVExportToolStripMenuItem_Click);
            // 
            // powerGridToolStripMenuItem
            // 
            this.powerGridToolStripMenuItem.Name = "powerGridToolStripMenuItem";
            this.powerGridToolStripMenuItem.Size = new System.Drawing.Size(134, 22);
            this.powerGridToolStripMenuItem.Text = "PowerGrid";
            this.powerGridToolStripMenuItem.Click += new System.EventHandler(this.powerGridToolStripMenuItem_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            // 
            // footerPanel
            // 
            this.footerPanel.Controls.Add(this.statisticPanel);
            this.footerPanel.Controls.Add(this.trainingActionButtonsControl1);
            this.footerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.footerPanel.Location = new System.Drawing.Point(0, 0);
            this.footerPanel.Margin = new System.Windows.Forms.Padding(0);
            this.footerPanel.Name = "footerPanel";
            this.footerPanel.Size = new System.Drawing.Size(715, 77);
            this.footerPanel.TabIndex = 1;
            // 
            // footerTableLayoutPanel
            // 
            this.footerTableLayoutPanel.ColumnCount = 1;
            this.footerTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.footerTableLayoutPanel.Controls.Add(this.footerPanel, 0, 0);
            this.footerTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.footerTableLayoutPanel.Location = new System.Drawing.Point(0, 557);
            this.footerTableLayoutPanel.Name = "footerTableLayoutPanel";
            this.footerTableLayoutPanel.RowCount = 1;
            this.footerTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.footerTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 77F));
            this.footerTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 77F));
            this.footerTableLayoutPanel.Size = new System.Drawing.Size(715, 77);
            this.footerTableLayoutPanel.TabIndex = 1;
            // 
            // LineItemControl2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(715, 427);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.footerTableLayoutPanel);
            this.MinimumSize = new System.Drawing.Size(715, 427);
            this.Name = "LineItemControl2";
            this.Size = new System.Drawing.Size(715, 634);
            this.Load += new System.EventHandler(this.LineItemControl_Load);
            this.statisticPanel.ResumeLayout(false);
            this.statisticPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkMandatoryTable.Properties)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.pnlTable.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.recTableData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkShowRuleFields.Properties)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.footerPanel.ResumeLayout(false);
            this.footerTableLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}

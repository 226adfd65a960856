using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.CompletionV2.WinForm.Layout;
using valreza.Completion.Converter;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Workflow.Core;
using valreza.Translation;
using valreza.Translation.Service;


namespace valreza.Completion.DocumentMonitor.Support
{
    public class DocumentContainerDetailPanel : ControlBase
    {
        /// <summary>
        /// Shared by all instances; it logs exceptions swallowed in ShowDebugInfo and GetProfile,
        /// and its debug level is itself one of the triggers for showing debug info.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentContainerDetailPanel));

        private bool _showDocumentFromStatistic;
        /// <summary>
        /// Last text entered for Ctrl+F; it is kept between presses so the prompt opens with the
        /// previous search.
        /// </summary>
        private string _searchText;
        /// <summary>
        /// Fields currently listed, after exclusion, empty-text filtering and sorting; null until
        /// Initialize runs, and the right-click and detail-form handlers look rows up in it.
        /// </summary>
        private List<DocumentFieldWithDisplayName> _documentFields;
        public bool ShowDocumentFromStatistic
        {
            get => _showDocumentFromStatistic;
            set => _showDocumentFromStatistic = value;
        }

        // ReSharper disable once InconsistentNaming
        private Panel panel4Tables;
        private Label fieldHeadlineLabel;
        private Label tableHeadlineLabel;
        /// <summary>
        /// Panel1 holds the field grid, Panel2 the tables; Panel2 is collapsed when the container
        /// has no tables at all.
        /// </summary>
        private SplitContainer splitContainer1;
        private DataGridView fieldsDataGridView;

        /// <summary>
        /// Translation and the three extra grid handlers are hooked up only at run time outside
        /// Visual Studio, so the designer never reaches the kernel lookup in Translate.
        /// </summary>
        public DocumentContainerDetailPanel()
        {
            InitializeComponent();
            if (DesignMode == false && DebugTools.IsVisualStudio == false)
            {
                Translate();
                fieldsDataGridView.CellPainting += fieldsDataGridView_CellPainting;
                fieldsDataGridView.SortCompare += FieldsDataGridViewOnSortCompare;
                splitContainer1.Paint += SplitContainer1_Paint;
            }
        }

        /// <summary>
        /// Draws the horizontal splitter line on every paint of the split container.
        /// </summary>
        private void SplitContainer1_Paint(object sender, PaintEventArgs e)
        {
            SplitContainer c = sender as SplitContainer;
            SplitContainerLinePainter.PaintHorizontal(c, e.Graphics);
        }
        /// <summary>
        /// Takes over sorting only for the InternalValue column, comparing string forms ordinally
        /// with nulls treated as empty. For example, "10" sorts before "9" because '1' is below
        /// '9'. Other columns keep Handled false and use the grid's default comparison.
        /// </summary>
        private void FieldsDataGridViewOnSortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            bool internalValueColumn = e.Column.Name.Equals("InternalValue", StringComparison.InvariantCultureIgnoreCase);
            if (internalValueColumn == false) return;

            string str1 = e.CellValue1 == null ? string.Empty : e.CellValue1.ToString();
            string str2 = e.CellValue2 == null ? string.Empty : e.CellValue2.ToString();
            e.SortResult = string.CompareOrdinal(str1, str2);
            e.Handled = true;
        }

        /// <summary>
        /// Only the two headline labels are translated here; column headers get their texts while
        /// columns are built in Initialize.
        /// </summary>
        private void Translate()
        {
            var translationService = Kernel.Instance.Get<ITranslationService>();

            translationService.Translate(fieldHeadlineLabel);
            translationService.Translate(tableHeadlineLabel);
        }

        /// <summary>
        /// Converts the recognition result into a DocumentContainer and then runs the container
        /// overload, which does all the display work.
        /// </summary>
        public void Initialize(RecognitionDocument recognitionDocument)
        {
            if (recognitionDocument == null) throw new ArgumentNullException("recognitionDocument");
            RecognitionDocumentConverter converter = new RecognitionDocumentConverter();
            DocumentContainer container = converter.Convert(recognitionDocument);
            Initialize(container);
        }

        /// <summary>
        /// Rebuilds the whole panel for one container. It can be called repeatedly, because every
        /// step first removes what the previous call created.
        /// </summary>
        public void Initialize(DocumentContainer container)
        {
            if (container == null) throw new ArgumentNullException("container");

            // Unbinds the grid and disposes old table controls. Without this, tables from the
            // previous document would stay in panel4Tables, and the Rows.Clear below would fail on
            // a still-bound grid.
            ClearData();

            // The profile is read only for the column-mode setting below; it can be null when no
            // profile service is bound or every lookup failed.
            var profile = GetProfile(container);

            // Fields with these internal names are never listed, in any mode; List.Contains
            // compares exact, case-sensitive strings.
            var internalNameOfFieldsNotToShow = new List<string>();
            internalNameOfFieldsNotToShow.Add("FullText");
            internalNameOfFieldsNotToShow.Add("FullTextPage1");

            // Each field is wrapped for display and ordered by Category, then DisplayName, which
            // is the row order until the user sorts a column.
            _documentFields = container.FieldCollection.Values.Where(x => internalNameOfFieldsNotToShow.Contains(x.InternalNameOfField) == false).Select(x => new DocumentFieldWithDisplayName(x)).OrderBy(x => x.Category).ThenBy(x => x.DisplayName).ToList();

            // One flag controls two things: whether empty fields stay in the list and whether the
            // grey technical columns are visible.
            bool showDebugInfo = ShowDebugInfo();

            // Nur gefüllte Felder
            if (showDebugInfo == false)
            {
                // Whitespace-only text counts as empty, so a field whose Text is "  " is dropped
                // for normal users.
                _documentFields = _documentFields.Where(x => string.IsNullOrWhiteSpace(x.Text) == false).ToList();
            }

            // When this profile setting is true, the grid auto-generates a column for every
            // property of the field wrapper, and the hand-built column layout below is skipped.
            // GetProfile may return null, in which case the setting counts as false.
            var showAllFieldsProperties = profile.GetCustomSettingValue<bool>("DocumentContainerDetailPanel_ShowAllFieldProperties", false);

            // True binds the list straight to the grid; false adds rows one by one into the
            // hand-built columns.
            bool useDirectDataSource = false;
            if (showAllFieldsProperties == true)
            {
                // Columns are cleared in both branches so that repeated calls never stack
                // duplicate columns.
                fieldsDataGridView.Columns.Clear();
                fieldsDataGridView.AutoGenerateColumns = true;
                useDirectDataSource = true;
            }
            else
            {
                fieldsDataGridView.Columns.Clear();
                fieldsDataGridView.AutoGenerateColumns = false;

                // The fourteen columns here must stay in the same order as the Rows.Add arguments
                // below, because rows are filled by position. The handlers also find columns by
                // the names Validity, RecognitionSource, InternalNameOfField and FieldName.
                // Columns that are visible only with debug info are shaded light grey.
                var translationService = Kernel.Instance.Get<ITranslationService>();
                // The column name differs from the MainCategory property, which is harmless here
                // because rows are added positionally rather than bound.
                AddFieldColumn("Hauptkategorie", showDebugInfo, translationService.Translate(TranslationKeys.Hauptkategorie)).DefaultCellStyle.BackColor = Color.LightGray;
                AddFieldColumn("Category", true, translationService.Translate(TranslationKeys.Kategorie, "Kategorie"));

                AddFieldColumn("FieldName", showDebugInfo, "Feldname").DefaultCellStyle.BackColor = Color.LightGray;
                AddFieldColumn("DisplayName", true, translationService.Translate(TranslationKeys.Feld, "Feld"));

                AddFieldColumn("FieldId", showDebugInfo).DefaultCellStyle.BackColor = Color.LightGray;
                AddFieldColumn("InternalNameOfField", showDebugInfo, "InternalName").DefaultCellStyle.BackColor = Color.LightGray;
                AddFieldColumn("Text", true, translationService.Translate(TranslationKeys.Text, "Text"));

                AddFieldColumn("InternalValue", showDebugInfo, translationService.Translate(TranslationKeys.Wert, "Wert")).DefaultCellStyle.BackColor = Color.LightGray;
                AddFieldColumn("Validity", true, translationService.Translate(TranslationKeys.Validierungsstatus, "Validierungsstatus"));

                AddFieldColumn("RecognitionSource", true, translationService.Translate(TranslationKeys.Erkennungsquelle, "Erkennungsquelle"));
                AddFieldColumn("Page", true, translationService.Translate(TranslationKeys.Seite, "Seite"));
                AddFieldColumn("OcrLine", true, "Line");
                AddFieldColumn("Region", showDebugInfo, "Region").DefaultCellStyle.BackColor = Color.LightGray;
                AddFieldColumn("RecognitionDate", showDebugInfo).DefaultCellStyle.BackColor = Color.LightGray;
            }

            fieldsDataGridView.Rows.Clear();
            if (useDirectDataSource)
            {
                // In this mode the columns come from the wrapper's public properties, named after
                // those properties.
                fieldsDataGridView.DataSource = _documentFields;

            }
            else
            {
                // Manual Rows.Add needs an unbound grid; ClearData has already set this, and it is
                // repeated for this branch.
                fieldsDataGridView.DataSource = null;

                foreach (var documentField in _documentFields)
                {
                    // Values are passed in column order; moving a column above without moving its
                    // value here would put data under the wrong header.
                    fieldsDataGridView.Rows.Add(
                        documentField.MainCategory,
                        documentField.Category,
                        documentField.FieldName,
                        documentField.DisplayName,
                        documentField.FieldId,
                        documentField.InternalNameOfField,
                        documentField.Text,
                        documentField.InternalValue,
                        documentField.Validity,
                        documentField.RecognitionSource,
                        documentField.Page,
                        documentField.OcrLine,
                        documentField.Region,
                        documentField.RecognitionDate);
                }
            }

            var tables = container.LineItemData.Values.ToList();
            // Any table at all, even one that is filtered out below, keeps Panel2 visible.
            if (tables.Any())
            {
                foreach (LineItemDataTable lineItemLearnDataTable in tables)
                {
                    // Only tables with a positive TableId and at least one row get a control.
                    if (lineItemLearnDataTable.TableId > 0 && lineItemLearnDataTable.Rows.Count > 0)
                    {
                        TableDetailControl control = new TableDetailControl();
                        control.Table = lineItemLearnDataTable;
                        control.Dock = DockStyle.Top;

                        // Height is 25 pixels per row plus 125, clamped to between 150 and 500.
                        // One row gives 150, three rows give 200, and twenty rows (625) give 500.
                        // The width of 400 does not matter, since docking to the top stretches the
                        // control to the panel width.
                        var height = (lineItemLearnDataTable.Rows.Count * 25) + 125;
                        height = Math.Min(height, 500);
                        height = Math.Max(height, 150);
                        control.Size = new Size(400, height);

                        panel4Tables.Controls.Add(control);
                    }
                }
                splitContainer1.Panel2Collapsed = false;
            }
            else
            {
                // Without tables, the field grid takes the whole height.
                splitContainer1.Panel2Collapsed = true;
            }
        }

        /// <summary>
        /// Returns true at the first matching check, in this order: support data viewer, root user,
        /// debug logging, developer PC. If a check throws before any of them matched, the error is
        /// logged and the result is false.
        /// </summary>
        private static bool ShowDebugInfo()
        {
            try
            {
                if (ApplicationExecutableHelper.IsSupportDataViewer)
                {
                    return true;
                }
                var isCurrentUserRoot = CurrentUserHelper.IsCurrentUserRoot;
                if (isCurrentUserRoot)
                {
                    return true;
                }

                if (_log.IsDebugEnabled)
                {
                    return true;
                }

                var isDeveloperPc = DebugTools.IsDeveloperPC();
                if (isDeveloperPc)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return false;
        }

        /// <summary>
        /// Looks up the container's profile by AssignedProfileId when it is above zero, otherwise
        /// by AssignedProfileName when that is non-blank. If that yields nothing or throws, it
        /// falls back to the default profile. It returns null when no IProfileService is bound or
        /// the default lookup also fails.
        /// </summary>
        private static Learning.Domain.Entities.Profiles.Profile GetProfile(DocumentContainer container)
        {
            if (container == null) throw new ArgumentNullException("container");

            // TryGet yields null instead of throwing when the service is not registered, which
            // leaves the profile null.
            var profileService = Kernel.Instance.TryGet<IProfileService>();

            Learning.Domain.Entities.Profiles.Profile profile = null;
            if (profileService != null)
            {

                try
                {
                    var docHeader = container.Header;
                    // A positive id wins; the name is tried only when the id is zero or negative.
                    if (docHeader.AssignedProfileId > 0)
                    {
                        profile = profileService.GetById(docHeader.AssignedProfileId);
                    }
                    else if (string.IsNullOrWhiteSpace(docHeader.AssignedProfileName) == false)
                    {
                        profile = profileService.GetByName(docHeader.AssignedProfileName);
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }

                try
                {
                    // Also reached after a failed id or name lookup, since that exception left
                    // profile null.
                    if (profile == null)
                    {
                        _log.WarnFormat("Load Default Profile for {0}", container);
                        profile = profileService.GetDefaultProfile();
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }

            return profile;
        }

        /// <summary>
        /// The name serves as both column Name and DataPropertyName, and as the header text when no
        /// display name is given, so "FieldId" gets the header "FieldId". The column is returned so
        /// callers can set its cell style.
        /// </summary>
        private DataGridViewTextBoxColumn AddFieldColumn(string name, bool visible, string displayName = null)
        {
            if (string.IsNullOrWhiteSpace(displayName)) displayName = name;
            DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn();
            col.Name = name;
            col.DataPropertyName = name;
            col.HeaderText = displayName;
            col.SortMode = DataGridViewColumnSortMode.Automatic;
            col.Visible = visible;
            fieldsDataGridView.Columns.Add(col);
            return col;
        }

        /// <summary>
        /// Public, so owners can empty the panel; it unbinds the grid and removes and disposes all
        /// table controls, but it leaves manually added rows and columns to Initialize.
        /// </summary>
        public void ClearData()
        {
            fieldsDataGridView.DataSource = null;
            // The controls are copied out first because Controls.Clear empties the collection that
            // would otherwise be iterated for disposal.
            var oldTableControls = panel4Tables.Controls.Cast<Control>().ToList();
            panel4Tables.Controls.Clear();
            foreach (var oldTableControl in oldTableControls)
            {
                oldTableControl.Dispose();
            }
        }

        /// <summary>
        /// Only sets the cell background; Handled stays false, so the grid still paints the cell
        /// itself. Header cells, with index -1, are skipped.
        /// </summary>
        private void fieldsDataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                if (e.RowIndex != -1 && e.ColumnIndex != -1)
                {
                    DataGridViewRow row = fieldsDataGridView.Rows[e.RowIndex];
                    DataGridViewCell cell = row.Cells[e.ColumnIndex];
                    if (cell != null)
                    {
                        if (cell.OwningRow.IsNewRow) return;

                        if (cell.OwningColumn.Name == "Validity")
                        {
                            // A cell whose value is not a ValidityContainer keeps its default
                            // colour.
                            var validity = cell.Value as ValidityContainer;
                            if (validity != null)
                            {
                                var layoutForValidityStateFactory = Kernel.Instance.Get<ILayoutForValidityStateFactory>();
                                var layoutForValidityState = layoutForValidityStateFactory.Create(validity, CompletionFieldBehavior.Complete);
                                // A safe validity that came from the amount check on an amount
                                // field is shown with the Unsafe colour instead of the layout
                                // colour.
                                if (validity.Source == ValiditySource.Amount
                                    && validity.IsSafe() && IsAmountField(row))
                                {
                                    e.CellStyle.BackColor = ColorsForCompletion.Unsafe;
                                }
                                else
                                {
                                    e.CellStyle.BackColor = layoutForValidityState.Color;
                                }
                            }
                        }
                        else if (cell.OwningColumn.Name == "RecognitionSource")
                        {
                            // The cast unboxes the cell value; a value of another type throws, and
                            // the catch passes it to HandleException.
                            RecognitionSource recognitionSource = (RecognitionSource)cell.Value;
                            // The IsLearning check comes first, so any learning source gets the
                            // LearningResult colour before the specific cases below are tested.
                            // Sources not matched by any branch keep the default colour.
                            if (recognitionSource.IsLearning())
                            {
                                e.CellStyle.BackColor = ColorsForCompletion.LearningResult;
                            }
                            else if (recognitionSource == RecognitionSource.FormAnalyse || recognitionSource == RecognitionSource.FormatDefinition_Freeform)
                            {
                                e.CellStyle.BackColor = ColorsForCompletion.FreeFormResult;
                            }
                            else if (recognitionSource == RecognitionSource.KeywordCoordinates_PartialCompare)
                            {
                                e.CellStyle.BackColor = ColorsForCompletion.Safe;
                            }
                            else if (recognitionSource == RecognitionSource.KeywordCoordinates_ExactCompare)
                            {
                                e.CellStyle.BackColor = ColorsForCompletion.Safe;
                            }
                            else if (recognitionSource == RecognitionSource.Amount_HardCoded)
                            {
                                e.CellStyle.BackColor = ColorsForCompletion.Blue;
                            }
                            else if (recognitionSource == RecognitionSource.SimpleFreeformRecognition)
                            {
                                e.CellStyle.BackColor = ColorsForCompletion.Safe;
                            }
                            else if (recognitionSource == RecognitionSource.FormTechnology)
                            {
                                e.CellStyle.BackColor = ColorsForCompletion.LearningResult;
                            }
                            else if (recognitionSource == RecognitionSource.RemoteValidation)
                            {
                                e.CellStyle.BackColor = ColorsForCompletion.LearningResult;
                            }
                            else if (recognitionSource == RecognitionSource.KeywordCoordinates_FireAlarm)
                            {
                                e.CellStyle.BackColor = ColorsForCompletion.Blue;
                            }
                            else if (recognitionSource == RecognitionSource.Amount_RecalculateSum)
                            {
                                e.CellStyle.BackColor = ColorsForCompletion.Safe;
                            }
                            else if (recognitionSource == RecognitionSource.FormatDefinition_FormID)
                            {
                                e.CellStyle.BackColor = ColorsForCompletion.ValidatedByUser;
                            }
                            else if (recognitionSource == RecognitionSource.Unknown || recognitionSource == RecognitionSource.None || recognitionSource == RecognitionSource.InputScreen)
                            {
                                e.CellStyle.BackColor = ColorsForCompletion.White;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Passes false to HandleException for every error while painting; the same call is
                // used in the click handlers.
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Reads the internal name from the row's InternalNameOfField cell, which holds a value
        /// even while that column is hidden. Null or blank values give false; other names are
        /// classified by InternalNameFieldMapper.IsAmount.
        /// </summary>
        private static bool IsAmountField(DataGridViewRow dataGridViewRow)
        {
            var internalNameOfFieldCell = dataGridViewRow.Cells["InternalNameOfField"];
            if (internalNameOfFieldCell == null) return false;

            string internalNameOfField = internalNameOfFieldCell.Value?.ToString() ?? "";
            if(string.IsNullOrWhiteSpace(internalNameOfField)) return false;

            return InternalNameFieldMapper.IsAmount(internalNameOfField);
        }

        private void fieldsDataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// Double-clicking any cell content opens the table form of all listed fields, not of the
        /// clicked row.
        /// </summary>
        private void fieldsDataGridView_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                ShowDataGridForm();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Only the right button does anything. On a data cell it shows developer details for that
        /// row's field; on the top-left header corner (row and column -1) it opens the table form.
        /// </summary>
        private void fieldsDataGridView_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                try
                {
                    if (e.RowIndex != -1 && e.ColumnIndex != -1)
                    {
                        DataGridViewRow row = fieldsDataGridView.Rows[e.RowIndex];
                        if (row.IsNewRow) return;

                        DataGridViewCell cell = row.Cells[e.ColumnIndex];
                        if (cell != null)
                        {
                            var fieldNameCell = row.Cells["FieldName"];
                            if (fieldNameCell != null)
                            {
                                // Rows are matched to fields by FieldName, with null treated as
                                // "". If several fields share a FieldName, the first in the sorted
                                // list is shown.
                                var documentFieldWithDisplayName = _documentFields.FirstOrDefault(x => x.FieldName == (fieldNameCell.Value?.ToString() ?? ""));
                                if (documentFieldWithDisplayName != null)
                                {
                                    var info = CreateDocumentFieldDetailInfo(documentFieldWithDisplayName);
                                    // Nothing is shown when the printer returns blank text.
                                    if (string.IsNullOrWhiteSpace(info) == false)
                                    {
                                        MessageBoxAdapter.Show(info, "CellDeveloperinfo");
                                    }
                                }
                            }
                        }
                    }

                    if (e.RowIndex == -1 && e.ColumnIndex == -1)
                    {
                        ShowDataGridForm();
                    }
                }
                catch (Exception ex)
                {
                    HandleException(ex, false);
                }
            }
        }

        /// <summary>
        /// Turns _documentFields into a DataTable and shows it in a non-modal form owned by this
        /// panel. Its own catch handles errors, so callers' catch blocks rarely fire for it.
        /// </summary>
        private void ShowDataGridForm()
        {
            try
            {
                var tableWriter = new ObjectToDataTableWriter();
                DataTable resultTable = tableWriter.WriteToDataTable(_documentFields);
                DevExpressDataGridForm devExpressDataGridForm = new DevExpressDataGridForm();
                devExpressDataGridForm
                  .InitData(resultTable, "Details")
                  .Show(this);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Unwraps the underlying DocumentField and formats it with the base class translation
        /// service.
        /// </summary>
        private string CreateDocumentFieldDetailInfo(DocumentFieldWithDisplayName documentFieldWithDisplayName)
        {
            DocumentField documentField = documentFieldWithDisplayName.DocumentField;
            var printer = new SimpleRecognitionResultForDevPrinter(base.TranslationService);
            return printer.CreateDocumentFieldDetailInfo(documentField);
        }

        /// <summary>
        /// Ctrl+F prompts for a search text prefilled with the last one. A blank answer skips the
        /// search but is still stored, so the next prompt opens empty. Errors here are shown as a
        /// message box with the full exception text.
        /// </summary>
        private void fieldsDataGridView_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            try
            {
                if (e.Control && e.KeyCode == Keys.F)
                {
                    _searchText = InputBox.Show(_searchText, "Text zur Suche:");
                    if (string.IsNullOrWhiteSpace(_searchText) == false)
                    {
                        fieldsDataGridView.SearchAndSelectCell(_searchText);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBoxAdapter.Show(ex.ToString());
            }
        }

        #region Component
        /// <summary>
        /// Child controls in Controls, including the grid and the split container, are disposed by
        /// base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds the layout: the split container fills the panel, each pane has a headline label
        /// docked at the top above its fill control, and the grid is read-only with adding and
        /// deleting rows turned off. Four grid handlers are wired here; the other three are added
        /// in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel4Tables = new System.Windows.Forms.Panel();
            this.fieldHeadlineLabel = new System.Windows.Forms.Label();
            this.tableHeadlineLabel = new System.Windows.Forms.Label();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.fieldsDataGridView = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fieldsDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // panel4Tables
            // 
            this.panel4Tables.AutoScroll = true;
            this.panel4Tables.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4Tables.Location = new System.Drawing.Point(0, 13);
            this.panel4Tables.Name = "panel4Tables";
            this.panel4Tables.Size = new System.Drawing.Size(677, 211);
            this.panel4Tables.TabIndex = 1;
            // 
            // fieldHeadlineLabel
            // 
            this.fieldHeadlineLabel.AutoSize = true;
            this.fieldHeadlineLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.fieldHeadlineLabel.Location = new System.Drawing.Point(0, 0);
            this.fieldHeadlineLabel.Name = "fieldHeadlineLabel";
            this.fieldHeadlineLabel.Size = new System.Drawing.Size(39, 13);
            this.fieldHeadlineLabel.TabIndex = 2;
            this.fieldHeadlineLabel.Text = "Felder:";
            // 
            // tableHeadlineLabel
            // 
            this.tableHeadlineLabel.AutoSize = true;
            this.tableHeadlineLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableHeadlineLabel.Location = new System.Drawing.Point(0, 0);
            this.tableHeadlineLabel.Name = "tableHeadlineLabel";
            this.tableHeadlineLabel.Size = new System.Drawing.Size(51, 13);
            this.tableHeadlineLabel.TabIndex = 3;
            this.tableHeadlineLabel.Text = "Tabellen:";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.fieldsDataGridView);
            this.splitContainer1.Panel1.Controls.Add(this.fieldHeadlineLabel);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panel4Tables);
            this.splitContainer1.Panel2.Controls.Add(this.tableHeadlineLabel);
            this.splitContainer1.Size = new System.Drawing.Size(677, 455);
            this.splitContainer1.SplitterDistance = 227;
            this.splitContainer1.TabIndex = 4;
            // 
            // fieldsDataGridView
            // 
            this.fieldsDataGridView.AllowUserToAddRows = false;
            this.fieldsDataGridView.AllowUserToDeleteRows = false;
            this.fieldsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.fieldsDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fieldsDataGridView.Location = new System.Drawing.Point(0, 13);
            this.fieldsDataGridView.Name = "fieldsDataGridView";
            this.fieldsDataGridView.ReadOnly = true;
            this.fieldsDataGridView.Size = new System.Drawing.Size(677, 214);
            this.fieldsDataGridView.TabIndex = 3;
            this.fieldsDataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.fieldsDataGridView_CellContentClick);
            this.fieldsDataGridView.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.fieldsDataGridView_CellContentDoubleClick);
            this.fieldsDataGridView.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.fieldsDataGridView_CellMouseClick);
            this.fieldsDataGridView.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.fieldsDataGridView_PreviewKeyDown);
            // 
            // DocumentContainerDetailPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "DocumentContainerDetailPanel";
            this.Size = new System.Drawing.Size(677, 455);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.fieldsDataGridView)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}

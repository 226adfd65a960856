/*
 * Binds the line-item grid to one LineItemDataTable of the loaded document and keeps both in step.
 * LoadData (or SetLineItemTable) picks the table and ModelToRows refills the grid from it with the
 * event controller switched off. Edits flow back through ValidateCell and CellToModel, which write
 * each cell into its data row and raise the table's Revision. Grid rows and data rows are paired
 * by the Guid kept in each grid row's Tag. Cached validity, the NeedsValidation flag and the set
 * of rows with a hand-typed gross are shared by the edit, recalculation and difference-row paths.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Lookup.Completion;
using valreza.CompletionV2.Common;
using valreza.CompletionV2.WinForm.Base.Validations;
using valreza.Workflow.Core;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.Learning.Core.IServices.Completion;
using valreza.Translation.Service;
using valreza.CompletionV2.Services;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.AF.Common.IoC_Kernel;
using Ninject;
using valreza.Learning.Core.IServices.Booking;

namespace valreza.CompletionV2.WinForm.BaseControls
{
    /// <summary>
    /// State of the line-item grid and the members of its completion interfaces that the other
    /// parts of this class use: the grid shows one LineItemDataTable of the loaded document.
    /// </summary>
    public partial class CompletionDataGridView
    {
        /// <summary>
        /// One logger shared by every grid instance; HandleException writes to it.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(CompletionDataGridView));
        private readonly IEventController _eventController;
        private readonly object _lock = new object();
        /// <summary>
        /// Hooks told in ValidateCell when a field is left; the list starts empty, so no hook runs
        /// until one is added.
        /// </summary>
        private List<ICompletionEvents> _completionEvents = new List<ICompletionEvents>();
        /// <summary>
        /// The model behind the grid: null until LoadData or SetLineItemTable, and set back to null
        /// by Reset.
        /// </summary>
        private LineItemDataTable _lineItemTable;
        /// <summary>
        /// Cached validity, set to null whenever the content or the totals may have changed.
        /// </summary>
        private ValidityContainer _validity;
        private int _revisionForValidityState = -1;
        /// <summary>
        /// Set by LoadData; Reset leaves it set.
        /// </summary>
        private bool _isInitialized;
        private bool _setValueFromOCRSelect;
        /// <summary>
        /// Change it through NeedsValidation so that NeedsValidationChanged fires; only
        /// ForceNeedsValidation writes it directly.
        /// </summary>
        private bool _needsValidation;
        /// <summary>
        /// Linked ids of rows whose gross was typed by hand; ValidateCell uses this to recompute
        /// net from gross instead of gross from net. Reset does not clear it, only
        /// ResetManualGrossHistory does.
        /// </summary>
        private readonly HashSet<Guid> _rowsWithManualGross = new HashSet<Guid>();
        private ITranslationService _translationService;
        private ICompletionFieldBehaviorService _completionFieldBehaviorService;

        public CompletionDataGridView()
        {
            _eventController = new EventController(this);
        }

        /// <summary>
        /// When false, ValidateCell stops raising NeedsValidation; DeleteRow, InsertRow and
        /// DeleteAllRows still set it.
        /// </summary>
        public bool NeedsValidationEventsEnabled { get; set; } = true;
        private CompletionSession Session => CompletionSession.Instance;

        /// <summary>
        /// Null while no LinkedTable is set.
        /// </summary>
        private Field GetColumn(string name) => LinkedTable?.GetColumn(name);

        /// <summary>
        /// A cell whose column is not a completion column, or a null cell, yields no field.
        /// </summary>
        private Field GetFieldOfCell(ICompletionCell cell) =>
            (cell as DataGridViewCell)?.OwningColumn is IDataGridViewCompletionColumn column ? GetColumn(column.FieldName) : null;

        private Field GetFieldOfCurrentCell() => GetFieldOfCell(CurrentCompletionCell);

        /// <summary>
        /// Also true for a name with no column, since a null column is not a completion column.
        /// </summary>
        private bool IsNonFieldColumn(string columnName) => !(Columns[columnName] is IDataGridViewCompletionColumn);

        /// <summary>
        /// A row without a Guid tag maps to Guid.Empty.
        /// </summary>
        private static Guid GetLinkedIdForRow(DataGridViewRow row) => row.Tag is Guid id ? id : Guid.Empty;

        private LineItemDataRow GetRowByLinkedId(Guid linkedId) => _lineItemTable?.GetRowByLinkedId(linkedId);

        /// <summary>
        /// Page 0 when no completion cell is current.
        /// </summary>
        private int GetCurrentPage() => CurrentCompletionCell?.Page ?? 0;

        private void SetText(string text, object internalValue, Rectangle region, int page)
        {
            var cell = CurrentCompletionCell;
            if (cell == null) return;
            // SetTextInCell returns the cell to use, so region and page go to that returned cell.
            cell = SetTextInCell(cell, text, internalValue);
            cell.Region = region;
            cell.Page = page;
        }

        /// <summary>
        /// Null when the formatted value is not a string.
        /// </summary>
        private static string GetText(CompletionTextBoxCell cell) => cell?.FormattedValue as string;

        private void AddMissingColumns(LineItemDataTable table)
        {
            // Each validated column whose field the table lacks gets a table column, so
            // ModelToRows and CellToModel find a column for every grid field.
            foreach (var column in Columns.OfType<DataGridViewValidatedTextColumn>().Where(c => !table.Columns.Contains(c.FieldName)))
                table.Columns.Add(new LineItemDataColumn { FieldName = column.FieldName, FieldId = column.FieldId, DataTable = table });
        }

        private void HandleException(Exception ex) => _log.Error(ex);

        /// <summary>A row typed into the placeholder row gets its id, its debit/credit sign and its row in the table.</summary>
        public void InitializeNewRow(DataGridViewRow row, LineItemDataRow dataRow, IValueRow sign)
        {
            // Reusing the data row's id keeps grid row and table row paired; without a data row a
            // fresh Guid is taken.
            row.Tag = dataRow?.Id ?? Guid.NewGuid();
            SetDebitAndCreditForNewRow(row, sign);
            // Only a row with no data row behind it, and only once a table is loaded, gets a new
            // table row; AddRow takes the Tag set above.
            if (dataRow == null && _lineItemTable != null)
                AddRow(_lineItemTable, row, GetCurrentPage());
        }

        private void AddRow(LineItemDataTable table, DataGridViewRow row, int page)
        {
            var dataRow = table.CreateNewRow();
            // The pairing works both ways: an existing Guid tag becomes the data row's id,
            // otherwise the tag takes the new row's id.
            if (row.Tag is Guid id) dataRow.Id = id; else row.Tag = dataRow.Id;
            foreach (var cell in row.Cells.OfType<CompletionTextBoxCell>())
            {
                // Cells of non-validated columns are not copied into the model.
                if (cell.OwningColumn is DataGridViewValidatedTextColumn column)
                    GetOrCreateDataCell(dataRow, column)?.Set(cell.FormattedValue as string, cell.InternalValue);
            }
            // Raising Revision marks the table as changed.
            table.Revision++;
        }

        private static LineItemDataCell GetDataCell(LineItemDataRow dataRow, DataGridViewValidatedTextColumn column) =>
            dataRow.GetCellByFieldId(column.FieldId) ?? dataRow.LinkedDataCells.FirstOrDefault(c => c.FieldId == column.FieldId);

        /// <summary>The row's cell of the grid column's field; a missing one is added under the table's column of that field.</summary>
        private static LineItemDataCell GetOrCreateDataCell(LineItemDataRow dataRow, DataGridViewValidatedTextColumn column)
        {
            var cell = GetDataCell(dataRow, column);
            if (cell != null) return cell;
            // Creates the cell under the table column of that field id; it stays null when the row
            // has no table or no such column.
            cell = dataRow.GetOrCreateCell(dataRow.DataTable?.GetColumnByFieldId(column.FieldId));
            // The field id is stamped so that GetDataCell finds this cell next time.
            if (cell != null) cell.FieldId = column.FieldId;
            return cell;
        }

        /// <summary>
        /// The difference row (line category "DifferenceRow", as the ERP services add it) holds what
        /// the other rows lack against the document's net and gross totals: after a row is added
        /// its amounts are set anew, and it goes when nothing is missing any more.
        /// </summary>
        private void CreateAndAddDiffRow()
        {
            // Totals change below, so the cached validity is dropped first.
            _validity = null;
            var table = _lineItemTable;
            var document = Session.CurrentDocument;
            var categoryColumn = table?.GetColumnByInternalNameOrName("LineCategory");
            // Without a LineCategory column or a current document nothing is done.
            if (categoryColumn == null || document == null) return;

            // The difference row is found by the key of the IValueRow held in its category cell.
            var diffRow = table.Rows.FirstOrDefault(r => (r[categoryColumn.ColumnName]?.InternalValue as IValueRow)?.Key == "DifferenceRow");
            if (diffRow == null) return;

            // The first listed internal name with a column is used for each total.
            var diffNet = SetDifference(table, diffRow, document.GetResultByInternalName("NetTotal")?.InternalValue, "TotalPrice", "PostingNet");
            var diffGross = SetDifference(table, diffRow, document.GetResultByInternalName("GrossTotal")?.InternalValue, "TotalPriceGross", "PostingGross");
            // A null result counts as zero: for example net difference 0.00 and no gross column
            // gives null, so the row is removed.
            if ((diffNet ?? 0) == 0 && (diffGross ?? 0) == 0)
                table.Rows.Remove(diffRow);
            table.Revision++;
            // The grid is refilled so that the changed or removed row shows.
            ModelToRows();
        }

        /// <summary>Sets the difference row's cell of the amount column to the total less the other rows; null without total or column.</summary>
        private static decimal? SetDifference(LineItemDataTable table, LineItemDataRow diffRow, object total, params string[] internalNamesOfColumn)
        {
            var column = table.GetColumnByInternalNameOfField(internalNamesOfColumn);
            // Returns null when the column is missing, no total exists or the total does not parse
            // as a decimal.
            if (column == null || total == null || !decimal.TryParse(total.ToString(), out var totalValue)) return null;

            var cell = diffRow.GetOrCreateCell(column);
            // A value that fails to parse counts as 0.
            decimal.TryParse(Convert.ToString(cell.InternalValue), out var current);
            // The column sum still holds the difference row's own old value, so that value is
            // taken out: total 100, sum 130 with 20 in the difference row gives 100 − (130 − 20) =
            // −10.
            var difference = totalValue - (table.GetSumForColumn(column.FieldId, true) - current);
            // The text is formatted with two decimals, and the value is kept as a decimal.
            cell.Set(difference.ToString("N2"), difference);
            return difference;
        }

        private void SetDebitCreditColumnValue(DataGridViewColumn column, DataGridViewRow row, object value) =>
            (row.Cells[column.Name] as CompletionTextBoxCell)?.Set(Convert.ToString(value), value, new List<string>(),
                new ValidityContainer(ValidityState.Ignore, ValiditySource.CompletionCode));

        public void SetTaxRateCell(DataGridViewRow row)
        {
            var column = GetColumnByInternalNameOfField("TaxRate");
            var rate = GetTaxRateValue(row, this, out _);
            // The cell is set only when a TaxRate column exists and a rate was found.
            if (column != null && rate != null)
                (row.Cells[column.Name] as CompletionTextBoxCell)?.Set(rate.Value.ToString(), rate, new List<string>(),
                    new ValidityContainer(ValidityState.Ignore, ValiditySource.CompletionCode));
        }

        private void SelectFirstInvalidCell(bool onlyMandatory)
        {
            // Scans row by row, left to right, skipping the placeholder row, hidden cells and
            // cells without validity; the first cell neither Safe nor Ignore wins, and without one
            // the current cell stays.
            var cell = Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).SelectMany(r => r.Cells.OfType<CompletionTextBoxCell>())
                .FirstOrDefault(c => c.Visible && c.Validity != null && c.Validity.State != ValidityState.Safe && c.Validity.State != ValidityState.Ignore);
            if (cell != null) CurrentCell = cell;
        }

        /// <summary>
        /// A cell that is left (e given) or computed (e null) goes into the line-item table; a cell
        /// the user leaves also recomputes the amounts that follow from it (gross from net, net from
        /// gross, unit price from total and quantity or from the price before discount) and tells
        /// the script hooks that the field is left.
        /// </summary>
        private void ValidateCell(DataGridViewCellValidatingEventArgs e, DataGridViewValidatedTextColumn column, CompletionTextBoxCell cell,
            ValidationExecutionReason reason = ValidationExecutionReason.Unknown)
        {
            // Guards against header-row cells and calls without a column or cell.
            if (column == null || cell == null || cell.RowIndex < 0) return;
            var row = Rows[cell.RowIndex];
            // The placeholder row has no data row yet, so nothing is stored.
            if (row.IsNewRow) return;

            // The model gets the value before any derived amount is recalculated.
            CellToModel(row, column, cell);

            // A null e means a computed value: it is stored, but neither recalculates nor reaches
            // the hooks.
            if (e != null)
            {
                switch (column.InternalNameOfField)
                {
                    // Net or tax changes recompute gross, unless the gross was typed by hand.
                    case "TotalPrice":
                    case "PostingNet":
                    case "TaxRateKey":
                    case "TaxRate":
                        // a gross typed by hand stays, and the net follows it
                        if (_rowsWithManualGross.Contains(GetLinkedIdForRow(row))) BerechneNettoSpalte(row);
                        else BerechneBruttoSpalte(row);
                        BerechneEPNettoSpalte(row);
                        break;
                    // Typing a gross marks the row so that later net or tax changes keep it.
                    case "TotalPriceGross":
                    case "PostingGross":
                        _rowsWithManualGross.Add(GetLinkedIdForRow(row));
                        BerechneNettoSpalte(row);
                        break;
                    case "Quantity":
                    case "PartialQuantity":
                        BerechneEPNettoSpalte(row);
                        break;
                    case "UnitPriceNetBeforeDiscount":
                    case "Discount":
                        BerechneEPNettoSpalteDurchEPNettoVorRabattAndDiscount(row);
                        break;
                    case "DiscountRate":
                        BerechneEPNettoSpalteDurchEPNettoVorRabattAndDiscountRate(row);
                        break;
                }

                // The leaving flag is true only for the FieldLeaving reason.
                var args = new FieldLeavingEventArgs(GetFieldOfCell(cell), cell.InternalValue, GetText(cell), reason == ValidationExecutionReason.FieldLeaving,
                    false, Session.User?.Name, null, row, LinkedTable) { Validity = cell.Validity };
                // All hooks share one args object, so a later hook sees Cancel and Message as set
                // by an earlier one.
                foreach (var completionEvent in _completionEvents)
                    completionEvent.OnFieldLeaving(this, args);
                // A hook can keep the user in the cell; its message stands at the cell.
                e.Cancel = args.Cancel;
                // An empty message clears an error shown before.
                cell.ErrorText = args.Message ?? "";
            }

            // Each stored edit raises ValidationRevision; CellToModel has already raised Revision.
            if (_lineItemTable != null) _lineItemTable.ValidationRevision++;
            if (NeedsValidationEventsEnabled) NeedsValidation = true;
        }

        /// <summary>Writes the grid cell's text, value and validity into its cell of the row's line-item row.</summary>
        private void CellToModel(DataGridViewRow row, DataGridViewValidatedTextColumn column, CompletionTextBoxCell cell)
        {
            // The data row is found through the Guid in the grid row's Tag.
            var dataRow = GetRowByLinkedId(GetLinkedIdForRow(row));
            var dataCell = dataRow == null ? null : GetOrCreateDataCell(dataRow, column);
            // A row without a data row, or a field with no table column, is not stored.
            if (dataCell == null) return;
            dataCell.Set(GetText(cell), cell.InternalValue);
            // A cell without validity keeps the validity the data cell already had.
            if (cell.Validity != null) dataCell.Validity = cell.Validity;
            _lineItemTable.Revision++;
        }

        /// <summary>
        /// The control's Name identifies this grid in a ValidationResult.
        /// </summary>
        public string Context => Name;
        public bool DocumentLoaded { get; set; }
        public bool OcrSelectEnabled => true;
        public DocumentInputType DocumentInputType { get; set; }
        public int LineItemTableId { get; set; }
        public LineItemDataTable LineItemTable => _lineItemTable;
        public Learning.Domain.Entities.Recognition.LineItems.LineItemTable LinkedTable { get; set; }
        /// <summary>
        /// Reads null when the current cell is not a completion cell; setting it moves the grid's
        /// current cell.
        /// </summary>
        public CompletionTextBoxCell CurrentCompletionCell { get => CurrentCell as CompletionTextBoxCell; set => CurrentCell = value; }

        public event NeedsValidationChangedEventHandler NeedsValidationChanged;
        public event ValidityChangedEventHandler ValidityChanged;

        public bool NeedsValidation
        {
            get { return _needsValidation; }
            set
            {
                // NeedsValidationChanged fires only on a real change.
                if (_needsValidation == value) return;
                _needsValidation = value;
                NeedsValidationChanged?.Invoke(this, new NeedsValidationChangedEventHandlerArgs(value));
            }
        }

        public void PostValidation() => NeedsValidation = false;

        public void ValidateInput(bool force = false)
        {
            // Only clears the cached validity; nothing else is validated here.
            if (force || NeedsValidation)
                _validity = null;
        }

        public ValidationResult ValidateContent(ValidationExecutionReason validationExecutionReason)
        {
            // Cached validity is dropped before Validity is read for the result.
            _validity = null;
            return new ValidationResult(Context, MustBeSafe, Validity, Validity?.Message);
        }

        /// <summary>
        /// Shows the document's table of this grid's table id; a document without one gets an
        /// empty table, which joins the document so that what is typed is saved with it.
        /// </summary>
        public void LoadData(DocumentContainer container, ErrorProvider errorProvider)
        {
            ErrorProvider = errorProvider;
            // A document with no table under this id (or a null one) gets a new table stored under
            // that id, e.g. key 2 for LineItemTableId 2.
            if (!container.LineItemData.TryGetValue(LineItemTableId, out _lineItemTable) || _lineItemTable == null)
                container.LineItemData[LineItemTableId] = _lineItemTable = CreateDataTable();
            // A link that the table already has is kept.
            if (_lineItemTable.LinkedLineItemTable == null) _lineItemTable.LinkedLineItemTable = LinkedTable;
            AddMissingColumns(_lineItemTable);
            ModelToRows();
            _isInitialized = true;
            DocumentLoaded = true;
        }

        public void Reset()
        {
            // Clears the rows and the model; _isInitialized and the manual-gross set stay as they
            // are.
            Rows.Clear();
            _lineItemTable = null;
            _validity = null;
            DocumentLoaded = false;
        }

        public void SetText(SetTextContainer c) =>
            SetText(c.Text, c.Alternatives, c.InternalValue, c.Region, c.Page, c.Validity, c.DisableEvents, c.DisableValidation, c.FromOcrSelect);

        public void SetText(string text, object internalValue, LookupViewResultForCompletion lookupViewResult = null) =>
            SetText(text, new List<string>(), internalValue);

        public void SetValueInCurrentCell(object value, string columnName)
        {
            var cell = CurrentRow?.Cells[columnName] as CompletionTextBoxCell;
            // Nothing happens without a current row or when the named cell is not a completion
            // cell.
            cell?.SetValue(value);
        }

        public ICompletionCell GetCell(int fieldId, int rowId = -1)
        {
            var column = Columns.OfType<DataGridViewValidatedTextColumn>().FirstOrDefault(c => c.FieldId == fieldId);
            // rowId is a grid row index; the default −1 picks the current row. Only the first
            // column with the field id is used.
            var row = rowId >= 0 ? Rows[rowId] : CurrentRow;
            return column == null || row == null ? null : row.Cells[column.Index] as ICompletionCell;
        }

        public object GetFieldValue(int fieldId, int rowId = -1) => GetCell(fieldId, rowId)?.InternalValue;

        public void SetFieldValue(int fieldId, object internalValue, ValidityContainer state = null, int rowId = -1,
            LookupViewResultForCompletion lookupViewResult = null)
        {
            (GetCell(fieldId, rowId) as CompletionTextBoxCell)?.Set(internalValue, new List<string>(), state);
        }

        /// <summary>
        /// The placeholder row does not count.
        /// </summary>
        public int GetRowCount() => Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow);

        public Guid CurrentSelectedRowGuid() => CurrentRow == null ? Guid.Empty : GetLinkedIdForRow(CurrentRow);

        public bool AllColumnValuesEqual(string name, bool ignoreNewRow = true) =>
            Rows.Cast<DataGridViewRow>().Where(r => !ignoreNewRow || !r.IsNewRow)
                .Select(r => Convert.ToString((r.Cells[name] as ICompletionCell)?.InternalValue)).Distinct().Count() <= 1;

        public LineItemDataTable CreateDataTable() =>
            new LineItemDataTable(LinkedTable?.TableName, LineItemTableId) { LinkedLineItemTable = LinkedTable };

        /// <summary>
        /// Returns the live table itself, with every edit already stored through CellToModel.
        /// </summary>
        public LineItemDataTable Save() => _lineItemTable;

        public void ModelToRows(bool disableValidations = false)
        {
            // Events stay off while rows are rebuilt, so filling does not count as user input.
            _eventController.DisableEvents();
            DataState = DataState.VisualisationFromData;
            try
            {
                // Rows are cleared even when no table is loaded; the early return still runs the
                // finally block.
                Rows.Clear();
                if (_lineItemTable == null) return;
                foreach (var dataRow in _lineItemTable.Rows)
                {
                    var row = Rows[Rows.Add()];
                    // The tag pairs the new grid row with its data row.
                    row.Tag = dataRow.Id;
                    foreach (var column in Columns.OfType<DataGridViewValidatedTextColumn>())
                    {
                        var dataCell = GetDataCell(dataRow, column);
                        // Fields without a data cell stay empty in the grid.
                        if (dataCell != null)
                            ((CompletionTextBoxCell)row.Cells[column.Index]).Set(dataCell.Text, dataCell.InternalValue, dataCell.Alternatives, dataCell.Validity);
                    }
                }
            }
            finally
            {
                // The state is restored and events come back on even when filling throws.
                DataState = DataState.UserInput;
                _eventController.EnableEvents();
            }
        }

        public IEventController EventController => _eventController;
        public ErrorProvider ErrorProvider { get; private set; }
        /// <summary>VisualisationFromData while the rows are filled from the table, else UserInput.</summary>
        public DataState DataState { get; private set; }
        public bool IsEmpty => GetRowCount() == 0;
        /// <summary>
        /// A new list each call, without the placeholder row.
        /// </summary>
        public IList<DataGridViewRow> ListOfRows => Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).ToList();

        /// <summary>Raises NeedsValidationChanged even when the grid already needed validation.</summary>
        public void ForceNeedsValidation()
        {
            // Clearing the field first makes the setter see a change, so the event always fires.
            _needsValidation = false;
            NeedsValidation = true;
        }

        /// <summary>Forgets which rows got their gross by hand, so a changed tax rate recalculates their gross again.</summary>
        public void ResetManualGrossHistory() => _rowsWithManualGross.Clear();

        /// <summary>Shows the given table in place of the one loaded with the document.</summary>
        public void SetLineItemTable(LineItemDataTable table)
        {
            _lineItemTable = table;
            // The new table gets columns for any grid fields it lacks.
            if (table != null) AddMissingColumns(table);
            ModelToRows();
        }

        /// <summary>Gives every row the debit/credit sign that the doctype, input type and profile default to.</summary>
        public void SetDebitCreditColumn()
        {
            // Placeholder rows are skipped.
            foreach (var row in ListOfRows) SetDebitAndCreditForNewRow(row);
        }

        /// <summary>Sets the current row to credit (Keys.Add, "Haben": the sign of a credit note) or debit (Keys.Subtract, "Soll": the sign of an invoice).</summary>
        public bool SetDebitCreditColumn(Keys key)
        {
            var column = GetColumnByInternalNameOfField("DebitAndCreditSign");
            // Fails without a sign column or on the placeholder row.
            if (column == null || CurrentRow == null || CurrentRow.IsNewRow) return false;
            var service = Kernel.Instance.Get<ICreditDebitSignService>();
            // The sign code comes from the service, based on the document input type and the
            // chosen profile.
            var code = key == Keys.Add
                ? service.GetCreditDebitSignForCreditNote(DocumentInputType, Session.ChosenProfile)
                : service.GetCreditDebitSignForInvoice(DocumentInputType, Session.ChosenProfile);
            SetDebitCreditColumnValue(column, CurrentRow, code);
            // Passing null for e stores the sign in the model without recalculation or hooks.
            ValidateCell(null, column as DataGridViewValidatedTextColumn, CurrentRow.Cells[column.Name] as CompletionTextBoxCell);
            return true;
        }
    }

    /// <summary>Whether the grid's rows are being filled from its table or typed by the user.</summary>
    public enum DataState
    {
        /// <summary>
        /// Rows are being typed by the user.
        /// </summary>
        UserInput,
        /// <summary>
        /// Rows are being filled from the table by ModelToRows.
        /// </summary>
        VisualisationFromData
    }
}

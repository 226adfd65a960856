/*
 * Keeps a line-item grid and its LineItemDataTable in step during document completion. It parses
 * typed text into field values, with arithmetic and date fallbacks, and reformats cells when the
 * doctype changes. It pushes one value down a whole column, opens a value-list picker for the
 * current cell and adds user-created rows to the table. It also derives one validity for the whole
 * grid from the per-cell validities of mandatory and optional columns, caching the result against
 * the table's ValidationRevision and announcing changes to listeners. Bulk writes run between
 * _eventController.DisableEvents and EnableEvents, in a finally block, so the grid's own change
 * handlers don't fire on intermediate states, and OnRowsAdded ignores rows added while events are
 * off.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Controls;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Validation;
using valreza.CaptureThis.FormatProvider;
using valreza.CompletionV2.Common;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.Base.Layout;
using valreza.CompletionV2.WinForm.Controls;
using valreza.CompletionV2.WinForm.Controls.ValueLists;
using valreza.CompletionV2.WinForm.Events;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Booking;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Translation.Service;
using Ninject;
using valreza.CaptureThis.Common;
using valreza.Translation;
using valreza.Workflow.Core;
using System.Windows;

namespace valreza.CompletionV2.WinForm.BaseControls
{
    public partial class CompletionDataGridView : DataGridView, IExtendedLineItemCompletionControl
    {
        /// <summary>
        /// Parses text for the cell's field and writes the resulting value, formatted text and
        /// validity into the cell. It returns the cell actually written: when the given cell sits
        /// on the new-row placeholder, a real row is added and the cell in the matching column of
        /// that row is used instead, so callers must continue with the returned cell.
        /// </summary>
        private CompletionTextBoxCell SetTextInCell(
             CompletionTextBoxCell dataGridViewCell,
             string text,
             object internalValue,
             bool forceparsing = false,
             bool setEmptyTextToNull = false,
            ValidityContainer validityToSet = null)

        {
            if (dataGridViewCell == null)
                throw new ArgumentNullException("dataGridViewCell");

            // Without forceparsing, the call does nothing when both text and internal value
            // already match; the internal value is compared with == on object, so it matches only
            // by reference.
            if (!forceparsing)
            {
                if (dataGridViewCell.TextValue == text && dataGridViewCell.InternalValue == internalValue)
                {
                    return dataGridViewCell;
                }
            }

            try
            {
                // Events stay off until the finally block, which also runs when a step below
                // throws.
                _eventController.DisableEvents();

                // When no field is found for the column, nothing is parsed, formatted or
                // validated, and the cell is returned as it is (apart from the new-row handling).
                var field = GetColumn(dataGridViewCell.OwningColumn.Name);

                // The placeholder row can't hold values, so a real row is created for it.
                if (dataGridViewCell.OwningRow.IsNewRow)
                {
                    // Rows.Add(1) returns the index of the single row it appended.
                    int newRow = Rows.Add(1);
                    DataGridViewRow row = Rows[newRow];

                    // Valiudatiosn werden in InitializeNewRow mit AddRow defiialisiert
                    InitializeNewRow(row, null, null);

                    // Curennt cell ermitteln
                    int columnIndex = CurrentCompletionCell != null ? CurrentCompletionCell.ColumnIndex : dataGridViewCell.ColumnIndex;

                    //Temporär die TextBox CurrentCompletionCell setzten, da des sonst hier zu null wird
                    //und schließlich im Overriden eines DatagridViewTextBoxEditingControl eine Manage Childcell-Exception enmtsehen kann
                    CurrentCompletionCell = row.Cells[columnIndex] as CompletionTextBoxCell;

                    // From here on every write goes to the cell of the new row, not to the cell
                    // passed in.
                    dataGridViewCell = CurrentCompletionCell;

                    // If the cell in that column is not a CompletionTextBoxCell, the method stops
                    // with an exception; events are still re-enabled by the finally block.
                    if (dataGridViewCell == null)
                        throw new OperationCanceledException("CurrentCompletionCell");
                }

                if (field != null)
                {
                    // A value picked from a value list (IValueRow) is already resolved, so it
                    // skips parsing and goes straight to formatting.
                    if (!(internalValue is IValueRow))
                    {
                        var parser = Kernel.Instance.Get<IFieldFormatParser>();
                        ParseResult retVal = parser.Parse(field, text, CompletionSession.Instance.ClientId);

                        // Fallback parsing runs only when the configured field format rejected the
                        // text.
                        if (!retVal.Matched)
                        {
                            try
                            {
                                // For amount fields, any non-null result from
                                // Calculations.SolveText is taken as the parsed value; its message
                                // output is ignored.
                                if (field.IsAmountType())
                                {
                                    string message;
                                    //Versuchen wir mit der Berechnung
                                    decimal? result = Calculations.SolveText(text, out message, 2);

                                    //Wenn Wir hier kein NULL haben ist das ok weiter mit
                                    if (result.HasValue)
                                    {
                                        retVal.ParsedValue = result;
                                        retVal.Matched = true;
                                    }
                                }
                                else if (field.IsDateType() == true)
                                {
                                    // For date fields, empty or whitespace text gets no fallback,
                                    // and DateTime.MinValue from the helper means no date was
                                    // found.
                                    if (!string.IsNullOrWhiteSpace(text))
                                    {
                                        // Vorhandene Leerzeichen entfernen, damit die Prüfung auf Länge funktioniert
                                        text = text.Replace(" ", "");

                                        DateTime dtParseResult = text.GetDateFromTextForCompletion();

                                        if (dtParseResult != DateTime.MinValue)
                                        {
                                            retVal.ParsedValue = dtParseResult;
                                            retVal.Matched = true;
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Failures in the fallbacks are logged and swallowed; the result
                                // then stays unmatched unless a value had already been set before
                                // the throw.
                                _log.Error(ex);
                            }
                        }

                        // On a match the parsed value replaces the caller's internal value, the
                        // error text is cleared and the state is raised to at least
                        // ManuallyAdopted, using the Max that ValidityStateAnalyzer defines.
                        if (retVal.Matched)
                        {
                            internalValue = retVal.ParsedValue;

                            dataGridViewCell.ErrorText = string.Empty;
                            dataGridViewCell.Validity = new ValidityContainer(ValidityStateAnalyzer.Max(dataGridViewCell.Validity.State, ValidityState.ManuallyAdopted), ValiditySource.DataGrid_TextChanged, MatchingValidity.Match);
                        }
                        else
                        {
                            // On no match the caller's internal value is kept. setEmptyTextToNull
                            // only suppresses the parser's error message on the cell.
                            if (setEmptyTextToNull == false)
                            {
                                dataGridViewCell.ErrorText = retVal.Message;
                            }

                            // Both branches mark the cell Unsafe; format fields that are not text
                            // keep MatchingValidity.Match, all others get Unknown.
                            if ((field.IsFormatField() && field.IsTextType() == false))
                            {
                                dataGridViewCell.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.TextChanged, MatchingValidity.Match);
                            }
                            else
                            {
                                dataGridViewCell.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.TextChanged, MatchingValidity.Unknown);
                            }
                        }
                    }

                    // Formatting runs for parsed values, unmatched values and value-list rows
                    // alike, so the cell's displayed text always comes from internalValue and the
                    // column's format.
                    ColumnFormatter.FormatTextAndSetForColumn(dataGridViewCell, field, internalValue);

                    // An explicit validity overrides whatever the parsing branch computed, but the
                    // mandatory check below can still replace it.
                    if (validityToSet != null)
                    {
                        dataGridViewCell.Validity = validityToSet;
                    }

                    var doctype = CompletionSession.Instance.ChosenDoctype;

                    if (doctype != null)
                    {
                        // The behaviour is looked up per field, doctype and this grid's line-item
                        // table.
                        var behavior = _completionFieldBehaviorService.Get(field.Id, doctype.Id, LineItemTableId);

                        // A mandatory field whose cell ended up with no internal value is forced
                        // to Unsafe, even when validityToSet was given.
                        if (behavior == CompletionFieldBehavior.MandatoryField &&
                            dataGridViewCell.InternalValue == null)
                        {
                            if ((field.IsFormatField() && field.IsTextType() == false))
                            {
                                dataGridViewCell.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.TextChanged, MatchingValidity.Match);
                            }


                            else
                            {
                                dataGridViewCell.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.TextChanged, MatchingValidity.Unknown);
                            }
                        }
                    }
                }
            }

            finally
            {
                _eventController.EnableEvents();
            }

            return dataGridViewCell;
        }
        /// <summary>
        /// Re-labels the column headers and reformats every cell after a doctype switch, with
        /// events off throughout.
        /// </summary>
        public void OnDoctypeChanged()
        {
            try
            {
                _eventController.DisableEvents();

                // Zuerst die Spalten anpassen, da ansonsten die Formatierung einpiepen kann

                foreach (DataGridViewColumn col in Columns)
                {
                    // Every column not excluded here must implement IDataGridViewCompletionColumn,
                    // because the cast below is direct and throws otherwise.
                    if (IsNonFieldColumn(col.Name))
                        continue;

                    var compCol = (IDataGridViewCompletionColumn)col;

                    var field = GetColumn(compCol.FieldName);

                    if (field != null)
                    {
                        var service = CompletionSession.Instance.CompletionService;
                        // When the display setting for the field is null, the existing header text
                        // is kept.
                        var setting = service.GetDoctypeDisplaySettingForField(field.Id, null);

                        if (setting != null)
                        {
                            compCol.HeaderText = setting.DisplayName;
                        }
                    }

                    else
                    {
                        // A column whose field can't be resolved only gets a warning, and its
                        // header stays unchanged.
                        _log.WarnFormat("{0} wurde nicht gefunden!", compCol.FieldName);
                    }
                }

                // Jetzt die Datavalues holen und die Zellen abrufen um die Formatieung ggf anzupassen
                foreach (DataGridViewRow row in Rows)
                {
                    // Cells are reformatted from their stored internal values, so the displayed
                    // text follows the new doctype's formatting without the values being parsed
                    // again.
                    foreach (DataGridViewCell completionDataGridViewCell in row.Cells)
                    {
                        if (IsNonFieldColumn(completionDataGridViewCell.OwningColumn.Name))
                            continue;

                        // Cells that are not ICompletionCell are left untouched.
                        var compCell = completionDataGridViewCell as ICompletionCell;

                        if (compCell != null)
                        {
                            var field = GetFieldOfCell(compCell);

                            ColumnFormatter.FormatTextAndSetForColumn(compCell, field, compCell.InternalValue);
                        }
                    }
                }
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }
        /// <summary>
        /// Delegates to the four-argument SetText, with two temporary switches. When
        /// disableValidation is set, NeedsValidationEventsEnabled is turned off for the call, and
        /// _setValueFromOCRSelect carries fromOcrSelect during the call. In the finally block the
        /// validation switch gets back its earlier value, while the OCR flag is always reset to
        /// false. Exceptions are logged, not rethrown.
        /// </summary>
        public void SetText(string text, List<string> alternatives, object internalValue, Rectangle region = default(Rectangle), int page = 0, ValidityContainer validity = null, bool disableEvents = true, bool disableValidation = false, bool fromOcrSelect = false)
        {
            bool wasValidating = NeedsValidationEventsEnabled;
            try
            {
                if (disableValidation) NeedsValidationEventsEnabled = false;

                _setValueFromOCRSelect = fromOcrSelect;
                SetText(text, internalValue, region, page);
            }
            catch (System.Exception ex)
            {
                _log.Error(ex);
            }
            finally
            {
                _setValueFromOCRSelect = false;
                if (disableValidation) NeedsValidationEventsEnabled = wasValidating;
            }
        }
        public RecognitionSource RecognitionSource
        {
            // Without a line-item table the source is reported as AI.
            get { return _lineItemTable != null ? _lineItemTable.RecognitionSource : RecognitionSource.AI; }
        }
        /// <summary>
        /// Selects the grid first so that it is active, moves to the first invalid cell, then
        /// returns the result of Focus.
        /// </summary>
        public bool FocusInputControl()
        {
            //Wir müssen sicherstellen das das ganze Ding bereits ein Focus hat
            this.Select();

            SelectFirstInvalidCell(false);

            var ret = this.Focus();

            return ret;
        }
        public bool LocationIsFixed { get; set; }
        public string GetText()
        {
            // CurrentCompletionCell may be null here; that is passed on unchanged.
            var cell = CurrentCompletionCell;
            return GetText(cell);
        }
        /// <summary>
        /// Combines the behaviours of all fields of all types in the linked table into one value.
        /// Starting from DisplayField, any non-None behaviour with a lower enum value replaces it,
        /// and the loop stops at the first MandatoryField. For example, if the fields yield
        /// OptionalField and DisplayField and OptionalField sorts lower, the grid reports
        /// OptionalField. With no linked table or doctype, or with a read-only table, the result is
        /// DisplayField.
        /// </summary>
        public CompletionFieldBehavior Behavior
        {
            get
            {
                var behavior = CompletionFieldBehavior.DisplayField;
                var linkedTable = LinkedTable;
                var doctype = CompletionSession.Instance.ChosenDoctype;

                if (linkedTable != null && doctype != null)
                {
                    if (InternalNameTableMapper.IsReadOnly(linkedTable.InternalName))
                        return CompletionFieldBehavior.DisplayField;

                    int doctypeId = doctype.Id;

                    foreach (var type in linkedTable.Types)
                    {
                        foreach (var @field in type.Fields.Values)
                        {
                            var fieldBehavior = _completionFieldBehaviorService.Get(@field.Id, doctypeId, LineItemTableId);

                            if (fieldBehavior != CompletionFieldBehavior.None && fieldBehavior < behavior)
                            {
                                behavior = fieldBehavior;

                                if (fieldBehavior == CompletionFieldBehavior.MandatoryField)
                                {
                                    _log.InfoFormatOrConsole(string.Format("CompletionFieldBehavior for {0} in {1}/{2} is Mandatory", @field, linkedTable, type));
                                    return fieldBehavior;
                                }
                            }
                        }
                    }

                    _log.InfoFormatOrConsole(string.Format("CompletionFieldBehavior for {0} is {1}", linkedTable, behavior));
                }

                return behavior;
            }
        }
        /// <summary>
        /// Walks the same tables, types and fields as Behavior but does not stop early, so it
        /// returns every mandatory field. The list is empty when there is no table or doctype, or
        /// when the table is read-only.
        /// </summary>
        public List<Field> GetMandatory()
        {
            var mandatoryFields = new List<Field>();
            var linkedTable = LinkedTable;
            var doctype = CompletionSession.Instance.ChosenDoctype;

            if (linkedTable != null && doctype != null)
            {
                if (InternalNameTableMapper.IsReadOnly(linkedTable.InternalName))
                    return mandatoryFields;

                int doctypeId = doctype.Id;

                foreach (var type in linkedTable.Types)
                {
                    foreach (var field in type.Fields.Values)
                    {
                        var fieldBehavior = _completionFieldBehaviorService.Get(field.Id, doctypeId, LineItemTableId);

                        if (fieldBehavior == CompletionFieldBehavior.MandatoryField)
                        {
                            _log.InfoFormatOrConsole(string.Format("CompletionFieldBehavior for {0} in {1}/{2} is Mandatory", field, linkedTable, type));
                            mandatoryFields.Add(field);
                        }
                    }
                }
            }

            return mandatoryFields;
        }
        public bool IsMandatory
        {
            // Behavior is recomputed on each access, so this walks all fields every time.
            get { return Behavior == CompletionFieldBehavior.MandatoryField; }
        }
        public bool MustBeSafe
        {
            get { return CompletionFieldBehaviorAnalyzer.MustBeSafe(Behavior); }
        }
        /// <summary>
        /// In the designer the property returns null. Otherwise the cached container is rebuilt
        /// from the table's cells when there is no cache, its state is Unknown, or the table's
        /// ValidationRevision has moved on since the last rebuild. Reading it has side effects: a
        /// changed result is stored, NeedsValidation is cleared and OnValidityChanged is raised.
        /// The setter only logs a warning and ignores the value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ValidityContainer Validity
        {
            get
            {
                if (DebugTools.IsVisualStudio)
                    return null;
                ValidityContainer value = _validity;

                if (LineItemTable != null)
                {
                    if (_validity == null ||
                        _validity.State == ValidityState.Unknown ||
                        _validity.State == ValidityState.Unknown ||
                        _revisionForValidityState != LineItemTable.ValidationRevision)
                    {
                        value = GetValidityStateForCells(LineItemTable);

                        // Storing the revision makes later reads at the same revision return the
                        // cache without walking the cells again.
                        _revisionForValidityState = LineItemTable.ValidationRevision;

                    }
                }

                // With no table and no cache, the grid reports Unknown.
                if (value == null)
                    value = new ValidityContainer(ValidityState.Unknown, ValiditySource.DataGrid_TextChanged);

                // _validity is stored before the change event is raised because OnValidityChanged
                // reads Validity again; at that point the cache and revision match, so the getter
                // returns at once instead of recursing.
                if (_validity != value)
                {
                    _validity = value;
                    NeedsValidation = false;

                    OnValidityChanged();
                }

                return _validity;
            }
            set
            {
                _log.WarnFormat("Der Validierungsstatus muss aus dem Inhalt der LineItemTable zusammengesetzt werden und darf nicht von außen überschrieben werden!");
            }
        }
        /// <summary>
        /// Change notifications are held back until the document has finished loading. They go
        /// first to the ValidityChanged event, with row index -1, and then to each registered
        /// ICompletionEvents handler.
        /// </summary>
        private void OnValidityChanged()
        {
            if (CompletionSession.Instance.IsDocumentLoadingFinished)
            {
                if (ValidityChanged != null)
                {
                    ValidityChanged(this, new ValidityChangedEventArgs(this, Validity, "", null, LineItemTableId, -1));
                }

                foreach (var completionEvent in _completionEvents)
                {
                    completionEvent.OnValidityChanged(this, new OnValidityChangedEventArgs(LinkedTable, Validity));
                }
            }
        }
        /// <summary>
        /// Builds the grid's validity from the cells of all mandatory and optional columns.
        /// </summary>
        private ValidityContainer GetValidityStateForCells(LineItemDataTable lineItemTable)
        {
            string message = string.Empty;

            // Falls Spalten neu definiert wurden, z.B. per OnDoctypeChange, müssen die Zellen hinzugefügt werden
            AddMissingColumns(lineItemTable);

            // The collector holds one state per row for each relevant column.
            var mandatoryAndOptionalValidityStateCollector =
                GetValidityStateCollectorForCompletionBehaviour(
                    lineItemTable,
                    CompletionFieldBehavior.MandatoryField,
                    CompletionFieldBehavior.OptionalField);

            ValidityState fieldWorstValidityState;

            // An empty collector means that no doctype is chosen, the table has no rows, or no
            // column is mandatory or optional. It counts as Safe only when the grid itself is
            // mandatory and the table has rows; otherwise it is Unsafe with the "no rows" message.
            if (mandatoryAndOptionalValidityStateCollector.IsEmpty)
            {
                if (IsMandatory
                    && lineItemTable.Rows.Any())
                {
                    fieldWorstValidityState = ValidityState.Safe;
                }
                else
                {
                    // Es liegen noch keine Daten vor oder es werden gar keine erwartet -> Unsafe
                    message = _translationService.Translate(TranslationKeys.Keine_Zeilen_vorhanden);

                    fieldWorstValidityState = ValidityState.Unsafe;
                }
            }
            else
            {
                fieldWorstValidityState = mandatoryAndOptionalValidityStateCollector.Worst;
            }

            // A message already set by the empty case skips this block, so field names are only
            // added when the collector actually holds states.
            if (string.IsNullOrWhiteSpace(message)
                && !fieldWorstValidityState.IsSafe())
            {
                message = _translationService.Translate(TranslationKeys.Validierungsstatus_prüfen);

                List<string> fieldNames;
                // This also reassigns the worst state, from the same collector.
                mandatoryAndOptionalValidityStateCollector.GetWorstAndFieldNames(out fieldWorstValidityState, out fieldNames);

                if (fieldNames.Count > 0)
                {
                    var displayNames = new List<string>();
                    var fieldService = Kernel.Instance.Get<FieldService>();

                    foreach (var fieldName in fieldNames)
                    {
                        var field = fieldService.GetField(fieldName);

                        if (field != null)
                        {
                            displayNames.Add(field.DisplayName);
                        }
                    }

                    if (displayNames.Count > 0)
                    {
                        // Display names are sorted and joined with commas without spaces; for
                        // example, unsafe fields shown as "Net" and "Amount" give "…: Amount,Net".
                        message = message + ": " + string.Join(",", displayNames.OrderBy(x => x));
                    }
                }
            }

            var newContainer = new ValidityContainer(fieldWorstValidityState, ValiditySource.DataGrid_TextChanged, message, MatchingValidity.Unknown);

            return newContainer;
        }
        /// <summary>
        /// Builds a ValidityStateCollector from the table's cells. It throws when no behaviours are
        /// given. Only columns with FieldId &gt; 0 whose behaviour for the chosen doctype is in the
        /// list count, and each row adds one state under the column name. Without a chosen doctype
        /// the collector stays empty.
        /// </summary>
        private ValidityStateCollector GetValidityStateCollectorForCompletionBehaviour(LineItemDataTable lineItemTable, params CompletionFieldBehavior[] completionFieldBehaviorsToCheck)
        {
            if (completionFieldBehaviorsToCheck.Length == 0)
                throw new ArgumentOutOfRangeException("completionFieldBehaviorsToCheck", "Length == 0");

            var foundValidityStateCollector = new ValidityStateCollector();
            var doctype = CompletionSession.Instance.ChosenDoctype;

            if (doctype != null)
            {
                int doctypeId = doctype.Id;

                foreach (var dataColumn in lineItemTable.Columns)
                {
                    if (dataColumn.FieldId > 0)
                    {
                        var behavior = _completionFieldBehaviorService.Get(dataColumn.FieldId, doctypeId, lineItemTable.TableId);

                        if (completionFieldBehaviorsToCheck.Contains(behavior))
                        {
                            string columnName = dataColumn.ColumnName;

                            foreach (var dataRow in lineItemTable.Rows)
                            {
                                var cell = dataRow[columnName];

                                // A missing cell, a missing validity or an Unknown state all count
                                // as Unsafe. For example, with two rows and one mandatory column
                                // where the second row has no cell, that column collects its first
                                // cell's state plus Unsafe.
                                if (cell != null &&
                                     cell.Validity != null &&
                                     cell.Validity.State != ValidityState.Unknown &&
                                     cell.Validity.State != ValidityState.Unknown)
                                {

                                    foundValidityStateCollector.Add(cell.Validity.State, columnName);
                                }
                                else
                                {
                                    foundValidityStateCollector.Add(ValidityState.Unsafe, columnName);
                                }
                            }
                        }
                    }
                }
            }

            return foundValidityStateCollector;
        }

        public event FieldValueChangedEventHandler FieldValueChanged;

        /// <summary>
        /// Writes one value into the field's column in every real row and mirrors the changes into
        /// the LineItemDataTable. Cells with a null field, or with no matching column, get no
        /// write. Exceptions are logged as warnings; the finally block resets the session flag,
        /// re-enables events and, after a TaxRateKey change, asks for revalidation.
        /// </summary>
        public void SetTextIfFieldIsSet(
            string text,
            object internalValue,
            Field field,
            bool overrideExistingValues = true,
            bool clearExistingValues = false,
            ValidityContainer validity = null)
        {
            bool needsRaw = false;
            if (field == null)
                return;

            try

            {
                // The session flag is set to false in finally, not restored to a previous value.
                CompletionSession.Instance.ValidationsDisabledByEvent = true;


                _eventController.DisableEvents();

                var ownedColumn = GetColumn(field.Name);

                if (ownedColumn != null)
                {
                    var col = Columns[field.Name];

                    if (col != null)
                    {
                        // Checked once before the loop, so values written during the loop don't
                        // change the decision for later rows.
                        var allColumnValuesAreEqual = AllColumnValuesEqual(col.Name, true);

                        foreach (DataGridViewRow row in Rows)
                        {
                            if (row.IsNewRow)
                                continue;

                            var cell = row.Cells[col.Index];

                            bool needstaxratcalc = false;

                            var v = cell as ICompletionCell;

                            if (v != null)
                            {
                                // Completion cells are overwritten only when overriding is allowed
                                // and all values in the column are equal; an empty cell is always
                                // filled. A column with differing values therefore keeps them.
                                if ((overrideExistingValues && allColumnValuesAreEqual) || v.IsEmpty)
                                {
                                    // needsRaw is never reset between rows, so once one row
                                    // changes, every later row that is written is also copied into
                                    // its table row.
                                    if (v.InternalValue == null || !v.InternalValue.Equals(internalValue))
                                    {
                                        needsRaw = true;
                                    }

                                    ColumnFormatter.FormatTextAndSetForColumn(v, ownedColumn, internalValue);

                                    // Es müssen auch die Validitiy, InternalValue und TextValue der zugrundegelegten LineItemDataTable angepasst  we
                                    if (v.Validity != validity)
                                    {
                                        // A null validity argument clears the cell's validity.
                                        v.Validity = validity;
                                        needsRaw = true;
                                    }
                                    if (needsRaw)
                                    {
                                        // The grid row is matched to its table row by its linked
                                        // id, and the cell is created in the table row when it is
                                        // missing.
                                        Guid rowId = GetLinkedIdForRow(row);

                                        // Vorhandene Row finden
                                        LineItemDataRow drRow = _lineItemTable.GetRowByLinkedId(rowId);

                                        // Sicherstellen, dass eine Zelle zum Setzen des Wertes vorhanden
                                        LineItemDataCell drCell = drRow.GetOrCreateCell(col.Name);
                                        drCell.Validity = validity;
                                        drCell.InternalValue = v.InternalValue;
                                        drCell.Text = v.TextValue;
                                    }

                                  // A TaxRateKey change triggers the tax rate calculation for this
                                  // row after the write.
                                  if (field.InternalName == "TaxRateKey" )
                                   {
                                       needstaxratcalc = true;
                                   }
                                }
                            }
                            else
                            {
                                // Cells that are not completion cells take the raw text,
                                // overwritten when overriding is allowed or when they hold
                                // nothing.
                                if (overrideExistingValues || cell.Value == null)
                                {
                                    if (cell.Value != text)
                                    {
                                        needsRaw = true;
                                    }

                                    cell.Value = text;

                                    if (field.InternalName == "TaxRateKey")
                                    {
                                        needstaxratcalc = true;
                                    }


                                }
                            }

                            if (needstaxratcalc)
                            {
                                SetTaxRateCell(row);
                                // The flag is set again after SetTaxRateCell so that it stays on
                                // for the remaining rows until the finally block.
                                CompletionSession.Instance.ValidationsDisabledByEvent = true;
                            }
                        }
                    }
                }

                // The table revision goes up once per call, however many rows changed.
                if (needsRaw)
                {
                    _lineItemTable.Revision++;
                }
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }
            finally
            {
                CompletionSession.Instance.ValidationsDisabledByEvent = false;

                _eventController.EnableEvents();
                // Only a change to TaxRateKey asks for revalidation, after events are back on.
                if (needsRaw)
                {
                    if (field.InternalName == "TaxRateKey" )
                    {
                        NeedsValidation = true;
                    }

                }


            }
        }

       

        #region ValueList

        /// <summary>
        /// Opens the value-list form without blocking, placed by FormPositionizer relative to the
        /// grid, for the current cell's field. The form starts on the cell's current value row, if
        /// there is one. Fields without value lists get an information message instead. The method
        /// returns true in both cases.
        /// </summary>
        public bool ChangeValueList()
        {
            var field = GetFieldOfCurrentCell();

            if (field != null && field.ValueListIds.Count > 0)
            {
                var frmValueList = new frmValueList();

                FormPositionizer.SetPosition(this, frmValueList);

                //Das passende InternalValueRow hat die selbe Id wie die MasterRowId des CurrentCompletionCells
                IValueRow selectedValueRow = null;
                if (CurrentCompletionCell != null)
                {
                    selectedValueRow = CurrentCompletionCell.InternalValueRow;
                }

                frmValueList.Initialize(field, selectedValueRow);

                var owner = FindForm();

                // When the grid sits on a form, that form becomes the owner of the picker window.
                if (owner != null) frmValueList.Show(owner);
                else frmValueList.Show();
            }

            else
            {
                valreza.AF.Presentation.Forms.MessageBoxAdapter.Show(
                    _translationService.Translate(TranslationKeys.Werteliste_nicht_zugeordnet, "Diesem Feld ist keine Werteliste zugeordnet!"),
                    _translationService.Translate(TranslationKeys.Hinweis, TranslationKeys.Hinweis),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information,
                    MessageBoxDefaultButton.Button1,
                    System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly);
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Returns the live list, so handlers added to it receive the notifications from
        /// OnValidityChanged.
        /// </summary>
        public List<ICompletionEvents> CompletionEvents
        {
            get { return _completionEvents; }
        }
        public event RowSelectionDelegate RowSelect;
        public event DrawRegionsOnViewerEventHandler DrawRegionsOnViewer;

        /// <summary>
        /// Handlers run while _lock is held, so calls raised from several threads are handled one
        /// at a time.
        /// </summary>
        private void OnDrawRegionsOnViewer(List<HighlightRegion> regions, int page)
        {
            lock (_lock)
            {
                if (DrawRegionsOnViewer != null)
                {
                    DrawRegionsOnViewer(this, new DrawRegionsOnViewerEventArgs(regions, page));
                }
            }
        }
        private void RaiseRowSelect(int page, Rectangle region)
        {
            if (RowSelect != null)
            {
                RowSelect(this, new RowSelectionEventArgs() { Page = page, Region = region });
            }
        }
        /// <summary>
        /// Fills the DebitAndCreditSign column of a row, if the grid has that column. Without a
        /// given sign, the service computes one from the doctype, the document input type and the
        /// profile, and writes it even over an existing value. A given sign is written only when
        /// the cell is null or empty.
        /// </summary>
        public void SetDebitAndCreditForNewRow(DataGridViewRow row, IValueRow sign = null)
        {
            //Überprüfung ob Soll und Haben Spalte existiert
            if (row == null)
                return;

            var column = GetColumnByInternalNameOfField(
             new
             [] {
              "DebitAndCreditSign"});

            if (column != null)
            {
                //Überprüfung ob Soll Haben erfasst wurde
                if (sign == null)
                {
                    var service = Kernel.Instance.Get<ICreditDebitSignService>();

                    var code = service.GetCreditDebitSignForDoctype(
                         Session.ChosenDoctype,
                         DocumentInputType,
                         Session.ChosenProfile);

                    SetDebitCreditColumnValue(column, row, code);
                }
                else
                {
                    var cell = row.Cells[column.Name];
                    if (cell != null && (cell.Value == null || cell.Value.ToString() == ""))
                    {
                        SetDebitCreditColumnValue(column, row, sign);
                    }
                }
            }
        }

        /// <summary>
        /// Fügt die übergebene Row in die LineItemTable ein, sofern sie nicht bereits darin vorhanden ist
        /// </summary>
        /// <param name="e"></param>
        protected override void OnRowsAdded(DataGridViewRowsAddedEventArgs e)
        {
            // The base handler runs first. Rows are linked to the table only after initialisation
            // and document loading are finished, and only while events are enabled. A row added
            // with events off, like the one SetTextInCell creates, is not handled here.
            base.OnRowsAdded(e);

            if (!_isInitialized ||
                !CompletionSession.Instance.IsDocumentLoadingFinished)
                return;

            if (!_eventController.AreEventsEnabled)
                return;

            try
            {
                // When a current cell exists, its row is used instead of e.RowIndex, and only one
                // row is handled per event even when several were added.
                int index = CurrentCompletionCell != null ? CurrentCompletionCell.RowIndex : e.RowIndex;

                if (index >= 0)
                {
                    var row = Rows[index];

                    // The placeholder row is never put in the table, and this return also skips
                    // the diff-row step.
                    if (row.IsNewRow)
                    {
                        return;
                    }

                    LineItemDataRow foundRow = null;
                    var linkedId = GetLinkedIdForRow(row);

                    // An empty linked id counts as not linked, so the row is added as new.
                    if (linkedId != Guid.Empty)
                    {
                        foundRow = GetRowByLinkedId(linkedId);
                    }

                    if (foundRow == null)
                    {
                        int page = GetCurrentPage();
                        LineItemDataTable localCopy = LineItemTable;
                        AddRow(localCopy, row, page);
                    }

                    else
                    {
                        // A row that is already in the table is only logged, not added twice.
                        _log.WarnFormat("Hinzugefügte ROW existiert bereits in der LineItemTable");
                    }
                }

                //Diff Row verwalten
                CreateAndAddDiffRow();
            }
            catch (Exception ex)
            {
                // Any failure in linking the row goes to HandleException rather than to the
                // caller.
                HandleException(ex);
            }
        }
    }
}

/*
 * Wraps one CompletionDataGridView so a line-item table can sit on the completion screen as a
 * single control. Every interface member, including loading, validation, text setting, cell access
 * and saving, is forwarded unchanged to the grid, which holds all the state. The grid's
 * FieldValueChanged, DrawRegionsOnViewer and NeedsValidationChanged are passed on through this
 * control. Behaviour therefore lives in the grid; this class only maps the interfaces onto it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Lookup.Completion;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CompletionV2.WinForm.Base;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.Base.Validations;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Events;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;

namespace valreza.CompletionV2.WinForm.Controls
{
    /// <summary>
    /// The table control of a configured layout: one CompletionDataGridView that fills the control
    /// and does the work.
    /// </summary>
    public class LineItemCompletionControl : CompletionGridControlBase, IExtendedLineItemCompletionControl, CanReactOnDoctypeChanged
    {
        /// <summary>
        /// The one grid instance that every member delegates to; docked to fill, it takes the
        /// control's whole area.
        /// </summary>
        private readonly CompletionDataGridView _grid = new CompletionDataGridView { Dock = DockStyle.Fill };

        public LineItemCompletionControl()
        {
            Controls.Add(_grid);
            // The grid is passed on as sender, not this control, so handlers see the grid.
            _grid.FieldValueChanged += (s, e) => FieldValueChanged?.Invoke(s, e);
            _grid.DrawRegionsOnViewer += (s, e) => DrawRegionsOnViewer?.Invoke(s, e);
            // The grid's need for validation becomes the control's own through
            // OnNeedsValidationChanged.
            _grid.NeedsValidationChanged += (s, e) => OnNeedsValidationChanged(e.NeedsValidation);
            // Marked as prepared at construction; no separate initialization step runs here.
            InitializationState = CaptureThis.Common.InitializationState.Prepared;
        }

        public event FieldValueChangedEventHandler FieldValueChanged;
        public event DrawRegionsOnViewerEventHandler DrawRegionsOnViewer;

        public override string Context => _grid.Context;
        /// <summary>
        /// Validity exists only in the grid; reads and writes go straight to it.
        /// </summary>
        public override ValidityContainer Validity { get => _grid.Validity; set => _grid.Validity = value; }
        public bool LocationIsFixed { get; set; }
        /// <summary>
        /// ActiveCell and CurrentCompletionCell read the same grid cell; only ActiveCell can set
        /// it.
        /// </summary>
        public CompletionTextBoxCell ActiveCell { get => _grid.CurrentCompletionCell; set => _grid.CurrentCompletionCell = value; }
        public bool DocumentLoaded { get => _grid.DocumentLoaded; set => _grid.DocumentLoaded = value; }
        public bool OcrSelectEnabled => _grid.OcrSelectEnabled;
        public RecognitionSource RecognitionSource => _grid.RecognitionSource;
        public List<ICompletionEvents> CompletionEvents => _grid.CompletionEvents;
        public DocumentInputType DocumentInputType { get => _grid.DocumentInputType; set => _grid.DocumentInputType = value; }
        public int LineItemTableId { get => _grid.LineItemTableId; set => _grid.LineItemTableId = value; }
        public LineItemDataTable LineItemTable => _grid.LineItemTable;
        /// <summary>
        /// The type is written out in full because, inside this class, the simple name
        /// LineItemTable refers to the property above.
        /// </summary>
        public Learning.Domain.Entities.Recognition.LineItems.LineItemTable LinkedTable { get => _grid.LinkedTable; set => _grid.LinkedTable = value; }
        public CompletionTextBoxCell CurrentCompletionCell => _grid.CurrentCompletionCell;

        /// <summary>
        /// Loading runs entirely in the grid, which also receives the error provider for its cells.
        /// </summary>
        public void LoadData(DocumentContainer container, ErrorProvider errorProvider) => _grid.LoadData(container, errorProvider);
        public ValidationResult ValidateContent(ValidationExecutionReason reason) => _grid.ValidateContent(reason);
        public override void ValidateInput(bool force = false) => _grid.ValidateInput(force);
        public override void PostValidation() => _grid.PostValidation();
        /// <summary>
        /// Reset clears only the grid; the wrapper's own LocationIsFixed is left as it is.
        /// </summary>
        public override void Reset() => _grid.Reset();
        public bool FocusInputControl() => _grid.FocusInputControl();
        /// <summary>
        /// Doctype changes are passed straight to the grid.
        /// </summary>
        public void OnDoctypeChanged() => _grid.OnDoctypeChanged();
        public void SetText(SetTextContainer setTextContainer) => _grid.SetText(setTextContainer);
        public void SetText(string text, object internalValue, LookupViewResultForCompletion lookupViewResult = null) => _grid.SetText(text, internalValue, lookupViewResult);
        /// <summary>
        /// Every argument, including the defaults, is passed on explicitly, so callers of this
        /// control get the same text handling as callers of the grid.
        /// </summary>
        public void SetText(string text, List<string> alternatives, object internalValue, Rectangle region = default(Rectangle), int page = 0,
            ValidityContainer validity = null, bool disableEvents = true, bool disableValidation = false, bool ocrSelect = false) =>
            _grid.SetText(text, alternatives, internalValue, region, page, validity, disableEvents, disableValidation, ocrSelect);
        public void SetTextIfFieldIsSet(string text, object internalValue, Field field, bool overrideExistingValues = true, bool clearExistingValues = false,
            ValidityContainer validity = null) => _grid.SetTextIfFieldIsSet(text, internalValue, field, overrideExistingValues, clearExistingValues, validity);
        public string GetText() => _grid.GetText();
        public void SetValueInCurrentCell(object value, string columnName) => _grid.SetValueInCurrentCell(value, columnName);
        public void ClearSelection() => _grid.ClearSelection();
        /// <summary>
        /// The default rowId of -1 is passed through; its meaning is the grid's.
        /// </summary>
        public void SetFieldValue(int fieldId, object internalValue, ValidityContainer state = null, int rowId = -1,
            LookupViewResultForCompletion lookupViewResult = null) => _grid.SetFieldValue(fieldId, internalValue, state, rowId, lookupViewResult);
        public object GetFieldValue(int fieldId, int rowId = -1) => _grid.GetFieldValue(fieldId, rowId);
        public ICompletionCell GetCell(int fieldId, int rowId = -1) => _grid.GetCell(fieldId, rowId);
        public int GetRowCount() => _grid.GetRowCount();
        public Guid CurrentSelectedRowGuid() => _grid.CurrentSelectedRowGuid();
        public bool AllColumnValuesEqual(string name, bool ignoreNewRow = true) => _grid.AllColumnValuesEqual(name, ignoreNewRow);
        /// <summary>
        /// CreateDataTable, Save and ModelToRows are forwarded as well; what they build or copy is
        /// decided by the grid.
        /// </summary>
        public LineItemDataTable CreateDataTable() => _grid.CreateDataTable();
        public LineItemDataTable Save() => _grid.Save();
        public void ModelToRows(bool disableValidations = false) => _grid.ModelToRows(disableValidations);
    }
}

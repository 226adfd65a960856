/*
 * Event data describing a field value change: the field, its table and row, the new text and
 * internal value, the validity, the document field, and flags for overriding or clearing existing
 * values. Every constructor argument is optional, so callers pass only what applies.
 */
using System;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;

namespace valreza.CompletionV2.WinForm.BaseControls
{
    public class FieldValueChangedEventArgs : EventArgs
    {
        private readonly Field _field;
        /// <summary>
        /// -1 means no table, matching the constructor default.
        /// </summary>
        private readonly int _tableId;
        private readonly string _text;
        private readonly object _internalValue;
        /// <summary>
        /// These initializers repeat the constructor defaults, which always overwrite them:
        /// override true, clear false.
        /// </summary>
        private readonly bool _overrideExistingValues = true;
        private readonly bool _clearExistingValues = false;
        private readonly ValidityContainer _validity;
        /// <summary>
        /// -1 means no row; this is the only value that can be changed after construction, through
        /// RowId.
        /// </summary>
        private int _rowId = -1;
        private DocumentField _documentField = null;

        public FieldValueChangedEventArgs(Field field = null, int tableId = -1, string text = null, object internalValue = null, bool overrideExistingValues = true, bool clearExistingValues = false, ValidityContainer validity = null, DocumentField documentField = null, int rowId = -1)
        {
            _tableId = tableId;
            _field = field;
            _text = text;
            _internalValue = internalValue;
            _overrideExistingValues = overrideExistingValues;
            _clearExistingValues = clearExistingValues;
            _validity = validity;
            _rowId = rowId;
            _documentField = documentField;
        }

        public Field Field => _field;

        public int TableId => _tableId;

        public int RowId
        {
            get => _rowId;
            set => _rowId = value;
        }

        public string Text => _text;

        public object InternalValue => _internalValue;

        public bool OverrideExistingValues => _overrideExistingValues;

        public bool ClearExistingValues => _clearExistingValues;

        public ValidityContainer Validity => _validity;

        public DocumentField DocumentField => _documentField;
    }
}

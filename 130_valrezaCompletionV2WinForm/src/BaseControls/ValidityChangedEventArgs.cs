/*
 * Event data for a validity change: the sending object, the new validity and, optionally, text
 * value, field, table and row. It does not derive from EventArgs. Table and row default to -1, and
 * only RowId and TextValue can be changed after construction.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.CompletionV2.WinForm.BaseControls
{
    public class ValidityChangedEventArgs
    {
        private readonly ValidityContainer _validity;
        private readonly object _sender;
        private readonly Field _field;
        private readonly int _tableId;
        private int _rowId = -1;
        private string _textValue;

        public ValidityChangedEventArgs(object sender, ValidityContainer validity, string textValue = null
            , Field field = null, int tableId = -1, int rowId = -1)
        {
            _sender = sender;
            _field = field;
            _tableId = tableId;
            _rowId = rowId;
            _validity = validity;
            _textValue = textValue;
        }

        public object Sender => _sender;

        public ValidityContainer Validity => _validity;

        public Field Field => _field;

        public int TableId => _tableId;

        public int RowId
        {
            get => _rowId;
            set => _rowId = value;
        }

        public string TextValue
        {
            get => _textValue;
            set => _textValue = value;
        }
    }
}

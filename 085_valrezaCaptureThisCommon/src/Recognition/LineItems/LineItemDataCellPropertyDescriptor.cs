/*
 * Presents one line-item column as a string property of a LineItemDataRow, so ComponentModel-based
 * binding can read and write that column of a row. GetValue and SetValue both look up the row's
 * cell by the column name through the row indexer. Reading returns the cell's text, and writing
 * passes the value to the cell's Set method. A component that is not a row, or a row without that
 * cell, yields an empty string on read and is ignored on write.
 */
using System;
using System.ComponentModel;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Extensions;

namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    public class LineItemDataCellPropertyDescriptor : PropertyDescriptor
    {
        private readonly LineItemDataColumn _lineItemDataColumn;
        private readonly string _displayName;

        /// <summary>
        /// The display name is taken once here, so later changes to the column are not reflected in
        /// DisplayName. Name, by contrast, reads the column's name on every call.
        /// </summary>
        public LineItemDataCellPropertyDescriptor(LineItemDataColumn value) : base("LineItemDataCell", null)
        {
            _lineItemDataColumn = value;
            _displayName = value.GetDisplayName();
        }

        public override AttributeCollection Attributes {
            get { return new AttributeCollection(null); }
        }

        public override bool CanResetValue(object component)
        {
            return true;
        }

        public override Type ComponentType {
            get { return typeof (string); }
        }

        public override string DisplayName {
            get
            {
                return _displayName;
            }
        }

        public override string Description {
            get { return "Desc " + _lineItemDataColumn.ColumnName; }
        }

        public override object GetValue(object component)
        {
            if (_lineItemDataColumn != null)
            {
                LineItemDataRow lineItemDataRow = component as LineItemDataRow;
                if (lineItemDataRow != null)
                {
                    string fieldname = _lineItemDataColumn.ColumnName;
                    LineItemDataCell cel = lineItemDataRow[fieldname];
                    if (cel != null)
                    {
                        string value = cel.Text;
                        return value;
                    }
                }
            }

            return string.Empty;
        }

        public override bool IsReadOnly {
            get { return false; }
        }

        public override string Name {
            get
            {
                if (_lineItemDataColumn == null)
                {
                    return string.Empty;
                }
                return _lineItemDataColumn.ColumnName;
            }
        }

        public override Type PropertyType {
            get { return typeof (string); }
        }

        public override void ResetValue(object component)
        {
        }

        public override bool ShouldSerializeValue(object component)
        {
            return true;
        }

        public override void SetValue(object component, object value)
        {
            if (_lineItemDataColumn != null)
            {
                LineItemDataRow lineItemDataRow = component as LineItemDataRow;
                if (lineItemDataRow != null)
                {
                    string fieldname = _lineItemDataColumn.ColumnName;
                    LineItemDataCell cel = lineItemDataRow[fieldname];
                    if (cel != null)
                    {
                        DebugTools.BreakIfDebuggerIsAttached();
                        // Set(object) turns the value into text with ToStringByDefaultFormat and
                        // stores both the text and the internal value. The cell's ValueChanged
                        // handlers and its parent row are therefore notified when the internal
                        // value differs.
                        cel.Set(value);
                    }
                }
            }
        }
    }
}

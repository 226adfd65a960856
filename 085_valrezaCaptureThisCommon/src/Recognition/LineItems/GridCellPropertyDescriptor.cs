/*
 * Describes one grid column as a writable string property for ComponentModel binding, and
 * GridRow.GetProperties creates one per column of the row's grid, passing the column and its name.
 * Reads go through GetValue, which looks the column's name up in the bound component and returns
 * that entry's Text, with an empty string as the fallback.
 */
using System;
using System.ComponentModel;

namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    public class GridCellPropertyDescriptor : PropertyDescriptor
    {
        private GridColumn cell;

        private string column;

        /// <summary>
        /// The base name is the same for every instance; the Name override supplies the per-column
        /// name, and DisplayName comes from the separate column argument.
        /// </summary>
        public GridCellPropertyDescriptor(GridColumn value, string column) : base("GridCell", null)
        {
            cell = value;
            this.column = column;
        }

        public override AttributeCollection Attributes
        {
            get
            {
                return new AttributeCollection(null);
            }
        }

        public override bool CanResetValue(object component)
        {
            return true;
        }

        public override Type ComponentType
        {
            get
            {
                return typeof(string);
            }
        }

        public override string DisplayName
        {
            get
            {
                return column;
            }
        }

        public override string Description
        {
            get
            {
                return "Desc " + cell.ColumnName;
            }
        }

        public override object GetValue(object component)
        {
            // Without a column there is no name to look up, so the value is an empty string rather
            // than an exception.
            if (cell == null)
            {
                return string.Empty;
            }
            var c = (component as LineItemDataRow)[cell.ColumnName];
            if (c != null)
                return c.Text;
            return string.Empty;
        }

        public override bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public override string Name
        {
            get
            {
                if (cell == null)
                {
                    return string.Empty;
                }
                return cell.ColumnName;
            }
        }

        public override Type PropertyType
        {
            get
            {
                return typeof(string);
            }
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
            if (cell != null)
            {
            }
        }
    }
}

/*
 * Holds one column mapping as a display column name, a database column name and an internal name,
 * and can copy itself and compare itself with another mapping. The two-argument constructor reuses
 * the display name as the database name, while Clone and CompareTo read the fields directly.
 */
using System;
using valreza.Data;

namespace valreza.CaptureThis.Common.Profiles
{
    [Serializable()]
    public class Column : ICloneable
    {
        #region fields
        string columnName = null;
        string dbColumnName = null;
        string _internalName = null;
        #endregion

        #region standard implementation
        /// <summary>
        /// Example: new Column("Amount", "amt") yields ColumnName and DbColumnName both "Amount",
        /// with InternalName "amt".
        /// </summary>
        public Column(string columnName, string internalName)
            : this(columnName, columnName, internalName)
        {

        }

        public Column(string columnName, string dbColumnName, string internalName)
        {
            this.columnName = columnName;
            this.dbColumnName = dbColumnName;
            _internalName = internalName;
        }

        public string ColumnName
        {
            get { return columnName; }
            set { columnName = value; }
        }

        public string DbColumnName
        {
            get { return dbColumnName; }
            set { dbColumnName = value; }
        }
        #endregion

        #region explicit implementation
        public Column()
        {

        }

        public string InternalName
        {
            get { return _internalName; }
            set { _internalName = value; }
        }

        public object Clone()
        {
            Column c = new Column();
            c.columnName = this.columnName;
            c.dbColumnName = this.dbColumnName;
            c._internalName = this._internalName;
            return c;
        }

	    /// <summary>
	    /// Equal only when ColumnName and DbColumnName match by ordinal, case-sensitive string
	    /// comparison; InternalName is not compared, and two nulls count as equal.
	    /// </summary>
	    public bool CompareTo(Column column)
	    {
		    if(column == null)
			    return false;
		    if(columnName != column.columnName)
			    return false;
		    if(dbColumnName != column.dbColumnName)
			    return false;
		    return true;
	    }

	    #endregion

        /// <summary>
        /// Prints ColumnName and InternalName; DbColumnName is left out of the text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("ColumnName: {0}, InternalName: {1}", columnName, this.InternalName);
        }
    }
}

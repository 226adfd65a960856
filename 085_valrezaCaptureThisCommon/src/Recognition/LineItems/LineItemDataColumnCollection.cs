using valreza.AF.Common.Recognition;
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Translation;
using System.Data;
namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    /// <summary>
    /// a simple collection to manage <see cref="LineItemDataColumn">LineItemDataColumn </see> in a <see cref="LineItemDataTable">LineItemDataTable</see>
    /// </summary>
    [Serializable]
    public class LineItemDataColumnCollection : IEnumerable<LineItemDataColumn>
    {
        /// <summary>
        /// Set from outside the collection; Add and InsertAt copy this value into every column they
        /// take in.
        /// </summary>
        internal LineItemDataTable DataTable { get; set; }
        List<LineItemDataColumn> columns = new List<LineItemDataColumn>();

        /// <summary>
        /// readonly access to the internal collection
        /// </summary>
        public List<LineItemDataColumn> Columns { get { return columns; } set { columns = value; } }

        #region IEnumerable Member

        public IEnumerator<LineItemDataColumn> GetEnumerator()
        {
            foreach (LineItemDataColumn column in columns)
            {
                yield return column;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (LineItemDataColumn column in columns)
            {
                yield return column;
            }
        }

        #endregion
        /// <summary>
        /// sorts the columns using the default sorting <see cref="LineItemDataColumn.CompareTo"/>
        /// </summary>
        public void SortColumns()
        {
            if (columns != null && columns.Count > 1)
            {
                // List.Sort uses LineItemDataColumn.CompareTo, which needs each column's DataTable
                // to be set; a column with a null DataTable makes the sort throw.
                columns.Sort();
            }
        }

        /// <summary>
        /// the number of columns in this <see cref="LineItemDataColumnCollection">LineItemDataColumnCollection</see>
        /// </summary>
        public int Count { get { if (columns == null) { return 0; } else return columns.Count; } }
        /// <summary>
        /// readonly indexer to access the internal collection
        /// If index is out of range null will be returned
        /// </summary>
        /// <param name="index">the index</param>
        /// <returns>the column at the manual index or null if manual index ==  invalid</returns>
        public LineItemDataColumn this[int index]
        {
            // Only indexes past the end return null; a negative index still throws
            // ArgumentOutOfRangeException from the list.
            get { if (index >= columns.Count) return null; else return columns[index]; }
        }

        public LineItemDataColumn GetColumnByInternalNameOfField(string internalName)
        {
            return columns.FirstOrDefault(c => c.InternalNameOfField == internalName);
        }



        /// <summary>
        /// indexer to access the internal collection by column name
        /// <see cref="LineItemDataColumn.ColumnName"/>
        /// this may returns null if the columnNam was invalid
        /// </summary>
        /// <param name="columnName">the name of the column</param>
        /// <returns>a reference to the column or null</returns>
        public LineItemDataColumn this[string columnName]
        {
            get
            {
                // A null or empty name throws ArgumentNullException here, while Find and Contains
                // just return null or false for it.
                if (string.IsNullOrEmpty(columnName))
                {
                    throw new ArgumentNullException("columnName");
                }
                return columns.FirstOrDefault(c => c.ColumnName == columnName);
            }
        }
        /// <summary>
        /// test if the collection contains the column with the name. <see cref="LineItemDataColumn.ColumnName"/>
        /// </summary>
        /// <param name="columnName">the column name to test</param>
        /// <returns>true if exists</returns>
        public bool Contains(string columnName)
        {
            return columns.Any(c => c.ColumnName == columnName);
        }
        /// <summary>
        /// Add one column to the collection
        /// </summary>
        /// <param name="column">a <see cref="LineItemDataColumn">LineItemDataColumn</see>  object</param>
        /// <exception cref="ArgumentNullException">if the given column == null</exception>
        /// <exception cref="ArgumentException">if such a column allready exists</exception>
        public void Add(LineItemDataColumn column)
        {
            if (column == null)
            {
                throw new ArgumentNullException("column");
            }
            // Contains uses LineItemDataColumn.Equals, so a distinct column with the same name and
            // equal cells is also refused, while a different column that merely shares a name is
            // accepted.
            if (columns.Contains(column))
            {
                throw new ArgumentException("column");
            }
            columns.Add(column);
            // The column takes the collection's current table, which may be null if DataTable has
            // not been set yet.
            column.DataTable = DataTable;
        }

        /// <summary>
        /// Creates(and adds) a new LineItemDataColumn
        /// </summary>
        /// <param name="columnName">the column name</param>
        /// <returns>the new instance of the LineItemDataColumn</returns>
        /// <exception cref="ArgumentNullException">if the column name was invalid</exception>
        /// <exception cref="ArgumentException">if the column name was already registered</exception>
        [Obsolete("use Add(string columnName, string internalNameOfField, IEnumerable<string> internalNamesOfFieldtypes, int fieldId)")]
        public LineItemDataColumn Add(string columnName)
        {
            if (string.IsNullOrEmpty(columnName))
            {
                throw new ArgumentNullException("columnName");
            }
            // Names must be unique among the columns; this is checked before the column is built.
            if (columns.Any(c => c.ColumnName == columnName))
            {
                throw new ArgumentException("Column already exsits: " + columnName);
            }
            var n = new LineItemDataColumn();
            n.ColumnName = columnName;
            this.Add(n);
            return n;
        }
        /// <summary>
        /// Creates(and adds) a new LineItemDataColumn
        /// </summary>
        /// <param name="columnName">the column name</param>
        /// <param name="fieldtype">the internal type</param>
        /// <returns>the new instance of the LineItemDataColumn</returns>
        /// <exception cref="ArgumentNullException">if the column name was invalid</exception>
        /// <exception cref="ArgumentException">if the column name was already registered</exception>
        [Obsolete("use Add(string columnName, string internalNameOfField, IEnumerable<string> internalNamesOfFieldtypes, int fieldId)")]
        public LineItemDataColumn Add(string columnName, FieldType fieldtype)
        {
            if (string.IsNullOrEmpty(columnName))
            {
                throw new ArgumentNullException("columnName");
            }
            if (columns.Any(c => c.ColumnName == columnName))
            {
                throw new ArgumentException("Column already exsits: " + columnName);
            }
            var n = new LineItemDataColumn();
            n.ColumnName = columnName;
            n.FieldType = fieldtype;

            // Marks the field as "Undefined" so it is never left null.
            n.InternalNameOfField = "Undefined";
            this.Add(n);
            return n;
        }



        public LineItemDataColumn Add(string columnName, string internalNameOfField, IEnumerable<string> internalNamesOfFieldtypes,int fieldId)
        {
            if (string.IsNullOrEmpty(columnName))
            {
                throw new ArgumentNullException(nameof(columnName));
            }
            if (columns.Any(c => c.ColumnName == columnName))
            {
                throw new ArgumentException("Column already exists: " + columnName);
            }
            LineItemDataColumn column = new LineItemDataColumn();
            column.ColumnName = columnName;
            column.InternalNameOfField = internalNameOfField;
            // A null list of field types is allowed and leaves the column's list empty.
            if (internalNamesOfFieldtypes != null)
                column.InternalNameOfFieldType.AddRange(internalNamesOfFieldtypes);
            // Goes through the FieldId setter, so the obsolete LearningId receives the same value.
            column.FieldId = fieldId;
            this.Add(column);
            return column;
        }

        /// <summary>
        /// Clear all columns and disposes them
        /// </summary>
        public void Clear()
        {
            // Every column is disposed, which also disposes its cells, before the list is emptied.
            foreach (LineItemDataColumn column in columns)
            {
                column.Dispose();
            }
            columns.Clear();
        }
        /// <summary>
        /// access a column by its name
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public LineItemDataColumn Find(string columnName)
        {
            return columns.FirstOrDefault(c => c.ColumnName == columnName);
        }
        /// <summary>
        /// returns the index of the given column or -1
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        public int IndexOf(LineItemDataColumn column)
        {
            // This pre-check uses Equals, but the loop compares references, so a column that is
            // only equal to an entry, not the same object, gives -1.
            if (columns.Contains(column))
            {
                for (int i = 0; i < columns.Count; i++)
                {
                    if (columns[i] == column)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// Insert a Column at the given position
        /// </summary>
        /// <param name="column">a <see cref="LineItemDataColumn">LineItemDataColumn</see>  object</param>
        /// <exception cref="ArgumentNullException">if the given column == null</exception>
        /// <exception cref="ArgumentException">if such a column allready exists</exception>
        public void InsertAt(LineItemDataColumn column, int pos)
        {
            // No null check here, so a null column gets as far as the DataTable assignment and
            // throws NullReferenceException after it has been inserted.
            if (columns.Contains(column))
            {
                throw new ArgumentException("column");
            }
            // pos must be between 0 and Count, otherwise List.Insert throws before any change is
            // made.
            columns.Insert(pos, column);
            column.DataTable = DataTable;
        }
        /// <summary>
        /// remove the given column
        /// </summary>
        /// <param name="column">the column to remove</param>
        public void Remove(LineItemDataColumn column)
        {
            // Remove detaches the column from the table but does not dispose it, unlike RemoveAt.
            if (columns.Remove(column))
            {
                column.DataTable = null;
            }
        }
        /// <summary>
        /// Remove the column at i.e.
        /// </summary>
        /// <param name="index">the index to the column you want to remove</param>
        public void RemoveAt(int index)
        {
            // Indexes past the end are ignored; a negative index still throws.
            if (columns.Count > index)
            {
                // The column is detached and disposed before it is taken out of the list.
                columns[index].DataTable = null;
                columns[index].Dispose();
                columns.RemoveAt(index);
            }
        }

        /// <summary>
        /// Compares this collection to another one.
        /// if both hold equal columns in the same order the result is <b>true</b>
        /// else <b>false</b> is returned
        /// </summary>
        /// <param name="other">the other collection</param>
        /// <returns>true, if both collections hold equal columns in the same order</returns>
        public bool Compare(LineItemDataColumnCollection other)
        {

            if (other == null)
            {
                return false;
            }
            else if (columns == null && other.columns != null)
                return false;
            else if (columns != null && other.columns == null)
                return false;
            else
            {
                if (columns != null)
                {
                    if (!(columns.Count == other.columns.Count))
                    {
                        return false;
                    }
                    else
                    {
                        int i = 0;
                        foreach (var c in columns)
                        {
                            // Columns are compared position by position, so the same columns in a
                            // different order count as different.
                            if (!c.Equals(other[i]))
                                return false;
                            i++;
                        }
                    }
                }
            }
            return true;
        }

        public override string ToString()
        {
            // When the list is null, the default type name is returned.
            if (columns != null)
                return string.Format("Columns: {0}", string.Join(";", columns.Select(x => x.ColumnName)));
            return base.ToString();
        }
    }
}
